/*
 * Holds the Inspector-assigned buttons and labels of the settings panel. init creates the
 * SettingMediator that binds their handlers, so every field the mediator reads must be assigned
 * before init runs, and each later call replaces mediator with a new instance.
 */
using UnityEngine;

public class SettingView : MonoBehaviour
{
    public GameObject musicButton;
    public GameObject soundsBUtton;
    public GameObject helpButton;
    public GameObject startRecordingButton;
    public GameObject startRecordingSelectedButton;
    public GameObject stopRecordingButton;
    public GameObject stopRecordingSelectedButton;
    public GameObject closeButton;
    public GameObject restoreButton;
    public GameObject shadowToggleButton;

    public GameObject hideShadowLabel;
    public UILabel showShadowLabel;
    public SettingMediator mediator;

    public UILabel titleText;
    public UILabel musicText;
    public UILabel soundText;
    public UILabel helpText;
    public UILabel restoreText;
    public GameObject languegeButton;
    public UILabel languegeText;

    public void init()
    {
        mediator = new SettingMediator(this);
    }


}
