/*
 * The constructor wires the close button to OnClose and sets the localized title. ShowAddGoldsTips
 * fills in the amount and shows the panel, and closing plays the click sound and hides it.
 */
using UnityEngine;
/// <summary>
/// Drives the reward panel that shows gold just gained, e.g. "+12" for the timed gift.
/// </summary>
public class RewardMediator
{
    private RewardView _view;

    public RewardMediator(RewardView view)
    {
        _view = view;
        // Get reuses the button's listener or adds one, and this assignment replaces any earlier
        // onClick handler.
        UIEventListener.Get(_view.closeRewardButton).onClick = OnClose;
        UpdateStringText();
    }

    public void UpdateStringText()
    {
        _view.rewardTitle.text = StringUtil.GetText("reward");
    }

    public void ShowAddGoldsTips(int n)
    {
        // Only displays the amount; no gold is added here.
        _view.rewardTips.text = "+" + n;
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
    }

    private void playClickSound()
    {
        AudioManager.instance.Play("button", 4f);
    }
}
