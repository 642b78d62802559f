using UnityEngine;
/// <summary>
/// Drives the gold shop ("pay panel"), opened from the character shop; closing it goes back there.
/// </summary>
public class GoldShopMediator
{
    private GoldShopView _view;

    public GoldShopMediator(GoldShopView view)
    {
        _view = view;
        UIEventListener.Get(_view.closeGoldShopButton).onClick = OnClose;
        UpdateStringText();
    }

    public void UpdateStringText()
    {
        _view.goldShopTitle.text = StringUtil.GetText("goldShop");
    }

    public void ShowView()
    {
        _view.goldShopGoldLabel.text = Main.instance.totalGold.ToString();
        _view.gameObject.SetActive(true);
    }

    public void HideView()
    {
        _view.gameObject.SetActive(false);
    }

    private void OnClose(GameObject go)
    {
        playClickSound();
        HideView();
        Main.instance.shopMediator.ShowView();
    }

    private void playClickSound()
    {
        AudioManager.instance.Play("button", 4f);
    }
}
