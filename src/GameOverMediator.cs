/*
 * Shows the end-of-run panel: ShowView records the run's score, reads the saved best, saves a
 * higher score as the new best and then refreshes the labels before showing the panel. The restart
 * and home buttons play the click sound, hide the panel and pass control back to Main, either to
 * start a new run or to return to the start screen.
 */
using UnityEngine;
/// <summary>
/// Drives the game over panel: the run's score and the best score (saved in PlayerPrefs
/// "bestScore"), restart and home buttons.
/// </summary>
public class GameOverMediator
{
    private GameOverView _view;

    private int _score = 0;
    private int _bestScore = 0;

    public GameOverMediator(GameOverView view)
    {
        _view = view;
        UIEventListener.Get(_view.restartButton).onClick = OnRestart;
        UIEventListener.Get(_view.homeButton).onClick = OnReturnHome;
        // Until ShowView runs, both score labels read 0.
        UpdateStringText();
    }

    public void UpdateStringText()
    {
        _view.gameOverTitle.text = StringUtil.GetText("gameOver");
        _view.overScoreLabel.text = StringUtil.GetText("score") + ": " + _score;
        _view.bestScoreLabel.text = StringUtil.GetText("bestScore") + ": " + _bestScore;
    }

    public void ShowView(int score)
    {
        _score = score;
        // GetInt gives 0 for a missing key, so any positive score on a first run becomes the best.
        // With a stored 120, a score of 90 shows 120 and saves nothing, while 150 shows 150 and
        // saves it.
        _bestScore = PlayerPrefs.GetInt("bestScore");
        if (score > _bestScore)
        {
            _bestScore = score;
            PlayerPrefs.SetInt("bestScore", score);
        }
        UpdateStringText();
        _view.gameObject.SetActive(true);
    }

    public void HideView()
    {
        _view.gameObject.SetActive(false);
    }

    private void OnRestart(GameObject go)
    {
        playClickSound();
        HideView();
        Main.instance.StartGame();
    }

    private void OnReturnHome(GameObject go)
    {
        playClickSound();
        HideView();
        Main.instance.OnReturnStartView();
    }

    private void playClickSound()
    {
        AudioManager.instance.Play("button", 4f);
    }
}
