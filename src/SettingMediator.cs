/*
 * Drives the settings panel: the constructor wires each button of a SettingView to a handler,
 * starts loading a device table that picks the first graphics quality, and fills the labels with
 * localized text from StringUtil. Quality, language, music and sound choices are applied straight
 * to shared objects such as Main.instance's scene light, the player's shadow object,
 * QualitySettings and AudioManager.instance. qualityText keeps the text key of the current quality
 * name, so UpdateStringText can redraw the quality label after a language change. The music and
 * sound flags live only in this instance and both start as on.
 */
using System;
using UnityEngine;
public class SettingMediator
{
    private SettingView _view;

    public bool isShowShadow = false;

    /// <summary>
    /// Changed only by ShowView and Close, and read through IsOpened.
    /// </summary>
    private bool _isOpened = false;
    /// <summary>
    /// Text key of the current quality name ("fast", "normal" or "best"); it stays empty until
    /// SetGameQuality first runs.
    /// </summary>
    private string qualityText = string.Empty;
    /// <summary>
    /// Mirror the on or off state shown by the music and sound buttons; both start true, so the
    /// first press of each turns it off.
    /// </summary>
    private bool isPlayingMusic = true;
    private bool isPlayingSounds = true;

    public SettingMediator(SettingView view)
    {
        _view = view;
        // init needs _view already set, because it attaches listeners to the view's buttons.
        init();
    }

    private void init()
    {
        // Assigning onClick replaces the button's handler rather than adding another one.
        UIEventListener.Get(_view.closeButton).onClick = OnReturn;
        UIEventListener.Get(_view.startRecordingButton).onClick = OnStartRecording;
        UIEventListener.Get(_view.stopRecordingButton).onClick = OnStopRecording;
        UIEventListener.Get(_view.musicButton).onClick = OnPlayOrStopMusic;
        UIEventListener.Get(_view.soundsBUtton).onClick = OnPlayOrStopSounds;
        UIEventListener.Get(_view.helpButton).onClick = OnPlayNewPlayerGuide;
        UIEventListener.Get(_view.restoreButton).onClick = OnRestore;
        // Despite its field name, this button cycles the quality level through
        // OnChangeQualityLevel.
        UIEventListener.Get(_view.shadowToggleButton).onClick = OnChangeQualityLevel;
        UIEventListener.Get(_view.languegeButton).onClick = OnChangeLanguage;
        // The quality label is drawn both by OnLoadOver, when the table arrives, and by
        // UpdateStringText below.
        InitGameQuality();
        UpdateStringText();
    }

    /// <summary>
    /// Cycles languages in a fixed ring: Simplified Chinese, Traditional, Dutch, Turkish, German,
    /// Russian, French, Japanese, Korean, Portuguese, Spanish, Italian, English, then
    /// Simplified Chinese again; plain Chinese goes on to Dutch. Swedish, Thai, Ukrainian, Vietnamese and any unlisted language leave the current
    /// language unchanged, so a press does nothing visible.
    /// </summary>
    private void OnChangeLanguage(GameObject go)
    {
        switch (StringUtil.currentLanguage)
        {
            case SystemLanguage.ChineseSimplified:
                StringUtil.SetLanguage(SystemLanguage.ChineseTraditional);
                break;
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseTraditional:
                StringUtil.SetLanguage(SystemLanguage.Dutch);
                break;
            case SystemLanguage.Dutch:
                StringUtil.SetLanguage(SystemLanguage.Turkish);
                break;
            case SystemLanguage.Turkish:
                StringUtil.SetLanguage(SystemLanguage.German);
                break;
            case SystemLanguage.German:
                StringUtil.SetLanguage(SystemLanguage.Russian);
                break;
            case SystemLanguage.Russian:
                StringUtil.SetLanguage(SystemLanguage.French);
                break;
            case SystemLanguage.French:
                StringUtil.SetLanguage(SystemLanguage.Japanese);
                break;
            case SystemLanguage.Japanese:
                StringUtil.SetLanguage(SystemLanguage.Korean);
                break;
            case SystemLanguage.Korean:
                StringUtil.SetLanguage(SystemLanguage.Portuguese);
                break;
            case SystemLanguage.Portuguese:
                StringUtil.SetLanguage(SystemLanguage.Spanish);
                break;
            case SystemLanguage.Spanish:
                StringUtil.SetLanguage(SystemLanguage.Italian);
                break;
            case SystemLanguage.Italian:
                StringUtil.SetLanguage(SystemLanguage.English);
                break;
            case SystemLanguage.English:
                StringUtil.SetLanguage(SystemLanguage.ChineseSimplified);
                break;
            case SystemLanguage.Swedish:
                break;
            case SystemLanguage.Thai:
                break;
            case SystemLanguage.Ukrainian:
                break;
            case SystemLanguage.Vietnamese:
                break;
        }
        // Only the language label is refreshed here; the other labels keep their old text until
        // UpdateStringText is called.
        _view.languegeText.text = StringUtil.currentLanguageText;
    }

    /// <summary>
    /// Re-reads each localized label from StringUtil, including the quality label through the
    /// stored qualityText key.
    /// </summary>
    public void UpdateStringText()
    {
        _view.titleText.text = StringUtil.GetText("option");
        _view.helpText.text = StringUtil.GetText("help");
        _view.musicText.text = StringUtil.GetText("music");
        _view.soundText.text = StringUtil.GetText("sound");
        _view.restoreText.text = StringUtil.GetText("restore");

        UpdateQualityText(qualityText);
    }

    private void InitGameQuality()
    {
        AssetsLoader.LoadTableFromLocal("modelLevel", OnLoadOver);
    }

    /// <summary>
    /// Expects lines separated by CRLF, each holding a device model name, a tab and an integer
    /// level. For example, a line "X\t2" on a device whose SystemInfo.deviceModel is "X" sets level
    /// 2 and stops; if no line matches, level 1 is used. A non-empty line without a tab makes
    /// info[1] throw, and a non-numeric level makes int.Parse throw FormatException.
    /// </summary>
    private void OnLoadOver(string text)
    {
        string[] datas = text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
        foreach (var data in datas)
        {
            // Skips blank lines, such as the empty last entry produced when the text ends with
            // CRLF.
            if (data == string.Empty)
            {
                continue;
            }
            string[] info = data.Split(new string[] { "\t" }, StringSplitOptions.None);
            string model = info[0];
            int level = int.Parse(info[1]);
            // The first matching line wins; later lines for the same model are ignored.
            if (SystemInfo.deviceModel == model)
            {
                SetGameQuality(level);
                return;
            }
        }
        SetGameQuality(1);
    }

    /// <summary>
    /// Levels 0 and 1 turn off the light's shadows and show the player's separate shadow object,
    /// while level 2 uses hard light shadows and hides that object. Any other level leaves
    /// qualityText and the lighting unchanged but is still passed to QualitySettings.
    /// </summary>
    private void SetGameQuality(int level)
    {
        if (level == 0)             //quality level set 0  
        {
            qualityText = "fast";
            Main.instance.scenelight.shadows = LightShadows.None;
            Main.instance.playerCube.playerShadows.SetActive(true);
        }
        else if (level == 1)       //quality level set 1  
        {
            qualityText = "normal";
            Main.instance.scenelight.shadows = LightShadows.None;
            Main.instance.playerCube.playerShadows.SetActive(true);
        }
        else if (level == 2)       //quality level set 2  
        {
            qualityText = "best";
            Main.instance.scenelight.shadows = LightShadows.Hard;
            Main.instance.playerCube.playerShadows.SetActive(false);
        }
        // The level is used directly as the Unity quality index, so the project's quality list
        // must be ordered fast, normal, best.
        QualitySettings.SetQualityLevel(level);
        UpdateQualityText(qualityText);
    }

    private void UpdateQualityText(string text)
    {
        // Both the prefix and the quality name go through StringUtil, so qualityText must hold a
        // text key, not display text.
        _view.showShadowLabel.text = string.Format("{0}: {1}", StringUtil.GetText("quality"), StringUtil.GetText(text));
    }

    /// <summary>
    /// Steps the Unity quality index from 0 to 1, 1 to 2 and 2 back to 0; any other current index
    /// leaves level at 0.
    /// </summary>
    private void OnChangeQualityLevel(GameObject go)
    {
        int level = 0;
        if (QualitySettings.GetQualityLevel() == 0)
        {
            level = 1;
        }
        else if (QualitySettings.GetQualityLevel() == 1)
        {
            level = 2;
        }
        else if (QualitySettings.GetQualityLevel() == 2)
        {
            level = 0;
        }
        SetGameQuality(level);
    }

    /// <summary>
    /// Reads the saved shadow flag from PlayerPrefs; any nonzero int counts as on, and a missing
    /// key also means on.
    /// </summary>
    private void InitShadowState()
    {

        if (PlayerPrefs.HasKey("isShowShadow"))
        {
            int value = PlayerPrefs.GetInt("isShowShadow");
            isShowShadow = value != 0;
        }
        else
        {
            isShowShadow = true;
        }
        UpdateShadowType();
    }

    /// <summary>
    /// Shows exactly one of the two shadow labels and sets the scene light's shadows to match
    /// isShowShadow.
    /// </summary>
    private void UpdateShadowType()
    {
        if (isShowShadow)
        {
            _view.showShadowLabel.gameObject.SetActive(false);
            _view.hideShadowLabel.SetActive(true);
            Main.instance.scenelight.shadows = LightShadows.Hard;
        }
        else
        {
            _view.showShadowLabel.gameObject.SetActive(true);
            _view.hideShadowLabel.SetActive(false);
            Main.instance.scenelight.shadows = LightShadows.None;

        }
    }

    /// <summary>
    /// Saves the flipped flag under the same PlayerPrefs key that InitShadowState reads, then
    /// applies it.
    /// </summary>
    private void OnToggleShadow(GameObject go)
    {
        isShowShadow = !isShowShadow;
        PlayerPrefs.SetInt("isShowShadow", isShowShadow ? 1 : 0);
        UpdateShadowType();
    }

    /// <summary>
    /// The no-ads product is unlocked again through IOSPaymentManager only when the Android
    /// inventory reports it as purchased; otherwise the press just plays the click sound.
    /// </summary>
    private void OnRestore(GameObject go)
    {
        playClickSound();
        if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased("com.melvifen.whatsjumping.noads"))
        {
            IOSPaymentManager.UnlockProducts("com.melvifen.whatsjumping.noads", Umeng.GA.PaySource.GooglePlay);

        }
    }

    /// <summary>
    /// Closes the settings first, then clears the first enemy controller and raises Main's guide
    /// flag, so both are in place before OnStartGame starts the game.
    /// </summary>
    private void OnPlayNewPlayerGuide(GameObject go)
    {
        playClickSound();
        Close();
        Main.instance.enemyFactory.firstEnemyController = null;
        Main.instance._needGuide = true;
        Main.instance.startMediator.OnStartGame(null);
    }

    /// <summary>
    /// Flips the music flag and swaps the button sprite, then starts or stops the background audio
    /// through UpdateMusicToggle; the click sound is played last.
    /// </summary>
    private void OnPlayOrStopMusic(GameObject go)
    {
        if (isPlayingMusic)
        {
            isPlayingMusic = false;
            _view.musicButton.GetComponent<UISprite>().spriteName = "音乐关";
        }
        else
        {
            isPlayingMusic = true;
            _view.musicButton.GetComponent<UISprite>().spriteName = "音乐开";
        }
        UpdateMusicToggle();
        playClickSound();
    }

    private void UpdateMusicToggle()
    {
        if (!isPlayingMusic)
        {
            AudioManager.instance.StopBackgroundEffect();
        }
        else
        {
            AudioManager.instance.PlayBackgroundEffect();
        }
    }

    private void OnPlayOrStopSounds(GameObject go)
    {
        if (isPlayingSounds)
        {
            isPlayingSounds = false;
            _view.soundsBUtton.GetComponent<UISprite>().spriteName = "音效关";
        }
        else
        {
            isPlayingSounds = true;
            _view.soundsBUtton.GetComponent<UISprite>().spriteName = "音效开";
        }
        // Sound effects are switched by writing AudioManager's isPlayAudio flag rather than by
        // stopping playback; the click below is played after the flag changes.
        AudioManager.instance.isPlayAudio = isPlayingSounds;
        playClickSound();
    }

    /// <summary>
    /// Shows the start button again and stops the alpha tween on the start view's settingButton,
    /// resetting its alpha to 1 so it does not stay partly faded. go defaults to null, so code can
    /// call this without a click.
    /// </summary>
    public void OnStopRecording(GameObject go = null)
    {
        playClickSound();
        _view.stopRecordingButton.SetActive(false);
        _view.startRecordingButton.SetActive(true);
        Main.instance.startView.settingButton.GetComponent<TweenAlpha>().enabled = false;
        Main.instance.startView.settingButton.GetComponent<UISprite>().alpha = 1f;
    }

    /// <summary>
    /// Starts the alpha tween on the start view's settingButton and shows the stop button;
    /// OnStopRecording undoes both.
    /// </summary>
    private void OnStartRecording(GameObject go)
    {
        playClickSound();
        Main.instance.startView.settingButton.GetComponent<TweenAlpha>().enabled = true;
        _view.stopRecordingButton.SetActive(true);
        _view.startRecordingButton.SetActive(false);
    }

    private void OnReturn(GameObject go)
    {
        playClickSound();
        Close();
    }

    private void playClickSound()
    {
        AudioManager.instance.Play("button", 4f);
    }

    public bool IsOpened
    {
        get
        {
            return _isOpened;
        }
    }

    /// <summary>
    /// IsOpened follows only ShowView and Close; hiding the view object any other way leaves it
    /// stale.
    /// </summary>
    public void ShowView()
    {
        _isOpened = true;
        _view.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only hides the view; the listeners set in init stay attached for the next ShowView.
    /// </summary>
    public void Close()
    {
        _isOpened = false;
        _view.gameObject.SetActive(false);
    }
        
}
