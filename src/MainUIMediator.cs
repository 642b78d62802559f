using UnityEngine;
/// <summary>
/// Drives the in-game HUD: the run's score, the gold count, the gift gold tips and the guide's
/// tap-to-jump button.
/// </summary>
public class MainUIMediator
{
    private MainUIView _view;

    public int score = 0;

    public MainUIMediator(MainUIView view)
    {
        _view = view;
        UIEventListener.Get(_view.guideButton).onClick = OnGuideJump;
        UpdateStringText();
    }

    public void UpdateStringText()
    {
        _view.guideText.text = StringUtil.GetText("tapToJump");
    }

    public void ShowView()
    {
        score = 0;
        _view.scoreLabel.text = score.ToString();
        _view.goldLabel.text = Main.instance.totalGold.ToString();
        _view.giftGoldTips.gameObject.SetActive(false);
        SetGuideActive(false);
        _view.gameObject.SetActive(true);
    }

    public void HideView()
    {
        _view.gameObject.SetActive(false);
    }

    /// <summary>The player's GainScoreCallback: each jump adds its score.</summary>
    public void AddScore(int n)
    {
        score += n;
        _view.scoreLabel.text = score.ToString();
    }

    public void PlusGold(int n)
    {
        // totalGold saves itself.
        Main.instance.totalGold += n;
        _view.goldLabel.text = Main.instance.totalGold.ToString();
    }

    public void ShowGainGiftGoldTips(int n)
    {
        _view.giftGoldTips.text = "+" + n;
        _view.giftGoldTips.gameObject.SetActive(true);
    }

    public void ShowGuide()
    {
        SetGuideActive(true);
    }

    private void SetGuideActive(bool value)
    {
        _view.guideButton.SetActive(value);
        _view.guideText.gameObject.SetActive(value);
    }

    /// <summary>
    /// Taps are ignored while the guide shows; this button jumps instead and ends the guide for
    /// good.
    /// </summary>
    private void OnGuideJump(GameObject go)
    {
        playClickSound();
        Main.instance.needGuide = false;
        SetGuideActive(false);
        Main.instance.playerCube.PlayerJump();
    }

    private void playClickSound()
    {
        AudioManager.instance.Play("button", 4f);
    }
}
