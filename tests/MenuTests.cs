/*
 * Tests the menu screens by booting the scene, issuing the same click, tap and drag commands a
 * player would, and checking view visibility, labels, saved preferences and analytics events. Each
 * test starts from Boot.Game, which clears the engine host, audio singleton, analytics event lists
 * and store inventory and seeds the random generator with 1, so tests share no state apart from
 * the process-wide LANG and console output, which the helpers save and restore. Boot.Wait advances
 * 60 fixed steps per second, so a one-second wait lets one-second view transitions finish before
 * their results are checked. Helpers centre a shop role, open the shop with a given gold total, or
 * boot under a chosen system language.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Uses activeInHierarchy rather than activeSelf, so a child under a hidden view counts as off
    /// even if its own flag is set.
    /// </summary>
    static bool On(GameObject go) { return go.activeInHierarchy; }
    /// <summary>
    /// Returns the child names of the shop's role container in sibling order; the sort test
    /// compares them with role ids.
    /// </summary>
    static string[] Roles(Main m) { var c = m.shopView.rolesContainer.transform; return Enumerable.Range(0, c.childCount).Select(i => c.GetChild(i).name).ToArray(); }
    /// <summary>
    /// Drags by the difference between -3 times the role's index in roleModels and the container's
    /// current x, so the result does not depend on where the container starts. For example, role
    /// index 2 with the container at x -1 gives a drag of -6 - (-1) = -5.
    /// </summary>
    static void DragTo(Main m, int id) { Boot.Do("drag rolesContainer " + (-3 * m.roleModels.FindIndex(r => r.id == id) - m.shopView.rolesContainer.transform.localPosition.x).ToString(CultureInfo.InvariantCulture)); }
    /// <summary>
    /// Sets totalGold after boot but before the shop opens, so the shop labels are built from that
    /// amount; the one-second wait lets the open transition finish.
    /// </summary>
    static Main OpenShop(int gold) { Main m = Boot.Game(); m.totalGold = gold; Boot.Do("click shopButton"); Boot.Wait(1); return m; }
    /// <summary>
    /// LANG is changed inside the before callback so the language is already set when the scene is
    /// built and the language is chosen. The finally block puts the old value back even if the
    /// check fails, so later tests are not left in another language.
    /// </summary>
    static Main WithLang(string lang, Action<Main> check)
    {
        string old = Environment.GetEnvironmentVariable("LANG");
        try { Main m = Boot.Game(() => Environment.SetEnvironmentVariable("LANG", lang)); check(m); return m; }
        finally { Environment.SetEnvironmentVariable("LANG", old); }
    }

    [Fact] // shop opens on the gift, drag selects, home, play with the chosen role
    public void Shop_OpenSelectHomeAndPlay()
    {
        Main m = OpenShop(0);
        ShopView v = m.shopView;
        Assert.False(m.playerCube.gameObject.activeSelf);
        Assert.True(On(v.gameObject));
        // A fresh boot has two of the eight roles unlocked, and the shop opens centred on the gift
        // entry.
        Assert.Equal("2/8", v.unlockRoleNumberLabel.text);
        Assert.Equal("Gift", v.roleName.text);
        Assert.True(On(v.randomUnlockRoleButton) && !On(v.PlayButton));
        // Role 3 is locked and costs 100, so it shows a price and an unlock button instead of
        // Play.
        DragTo(m, 3);
        Assert.Equal("Robot", v.roleName.text);
        Assert.Equal("100", v.price.text);
        Assert.True(On(v.price.gameObject) && !On(v.needScore.gameObject));
        Assert.True(On(v.unlockButton) && On(v.lockSign) && !On(v.PlayButton));
        DragTo(m, 2);
        Assert.Equal("Chick", v.roleName.text);
        Assert.True(On(v.PlayButton) && !On(v.unlockButton));
        // The child named "2" is role 2's model in the container; only the centred role is
        // expected to have its Spin enabled.
        Assert.True(v.rolesContainer.transform.FindChild("2").GetComponent<Spin>().enabled);
        Boot.Do("click returnHomeButton");
        Boot.Wait(1);
        Assert.True(On(m.startView.gameObject) && !On(v.gameObject));
        Boot.Do("click shopButton");
        Boot.Wait(1);
        Boot.Do("click PlayButton");
        Boot.Wait(1);
        Assert.True(On(m.mainUIView.gameObject));
        // The chosen role has to reach three places: the current selection, the model shown on the
        // player cube, and the selectRoleId preference read at the next boot.
        Assert.Equal(2, m.currentSelectRole.id);
        Assert.Equal(2, m.playerCube.currentDisplayModel.id);
        Assert.Equal(2, PlayerPrefs.GetInt("selectRoleId"));
    }

    [Fact] // the gold shop shows the gold and closes back to the shop
    public void GoldShop_OpensWithGoldAndClosesToShop()
    {
        Main m = OpenShop(77);
        Boot.Do("click openPayButton");
        Boot.Wait(1);
        Assert.True(On(m.goldShopView.gameObject) && !On(m.shopView.gameObject));
        // The gold label shows the amount OpenShop set, 77, as plain text.
        Assert.Equal("77", m.goldShopView.goldShopGoldLabel.text);
        Assert.Equal("Gold shop", m.goldShopView.goldShopTitle.text);
        Boot.Do("click closeGoldShopButton");
        Boot.Wait(1);
        Assert.True(On(m.shopView.gameObject) && !On(m.goldShopView.gameObject));
    }

    [Fact] // unpaid remove-ads and restore unlock nothing; restore unlocks what the store reports bought
    public void RemoveAdsAndRestore_FollowTheStore()
    {
        const string sku = "com.melvifen.whatsjumping.noads";
        OpenShop(0);
        // With an empty store inventory, neither buying nor restoring may set the product's
        // preference key or send a "Pay" event.
        Boot.Do("click noAdsButton");
        Boot.Do("click returnHomeButton");
        Boot.Wait(1);
        Boot.Do("click settingButton");
        Boot.Do("click restoreButton");
        Assert.False(PlayerPrefs.HasKey(sku));
        Assert.DoesNotContain(Umeng.Analytics.Events, e => e.StartsWith("Pay"));
        // Once the inventory reports the product as owned, restore writes 1 under the product id
        // and logs the purchase with the store's name.
        AndroidInAppPurchaseManager.Instance.Inventory.AddProduct(sku);
        Boot.Do("click restoreButton");
        Assert.Equal(1, PlayerPrefs.GetInt(sku));
        Assert.Contains(Umeng.Analytics.Events, e => e.StartsWith("Pay") && e.Contains("GooglePlay"));
    }

    [Fact] // settings open/close, music, sounds, recording blink, help
    public void Settings_ButtonsDoWhatTheyShow()
    {
        Main m = Boot.Game();
        SettingView v = m.settingView;
        Boot.Do("click settingButton");
        Assert.True(On(v.gameObject));
        Assert.Equal("Options", v.titleText.text);
        Boot.Do("click musicButton");
        Assert.False(m.backgroundMusicEffect.enabled);
        // The sprite names are compared exactly as the atlas stores them, so renaming a sprite
        // breaks this assertion.
        Assert.Equal("音乐关", v.musicButton.GetComponent<UISprite>().spriteName);
        Boot.Do("click musicButton");
        Assert.True(m.backgroundMusicEffect.enabled);
        Boot.Do("click soundsBUtton");
        Assert.Equal("音效关", v.soundsBUtton.GetComponent<UISprite>().spriteName);
        // While sounds are off, Play returns null instead of an AudioSource, so callers must allow
        // for a null result.
        Assert.Null(AudioManager.instance.Play("button"));
        Boot.Do("click startRecordingButton");
        // Recording is signalled by a TweenAlpha blink on the start view's setting button;
        // stopping must disable it and set alpha back to 1, otherwise the button would stay half
        // faded.
        Assert.True(m.startView.settingButton.GetComponent<TweenAlpha>().enabled);
        Assert.True(On(v.stopRecordingButton) && !On(v.startRecordingButton));
        Boot.Do("click stopRecordingButton");
        Assert.False(m.startView.settingButton.GetComponent<TweenAlpha>().enabled);
        Assert.Equal(1f, m.startView.settingButton.GetComponent<UISprite>().alpha);
        Boot.Do("click closeButton");
        Assert.False(On(v.gameObject));
        // needGuide is cleared first, so the guide button that appears afterwards can only come
        // from the help button turning the guide back on.
        m.needGuide = false;
        Boot.Do("click settingButton");
        Boot.Do("click helpButton");
        Boot.Wait(1);
        Assert.False(On(v.gameObject));
        Assert.True(On(m.mainUIView.gameObject) && On(m.mainUIView.guideButton));
    }

    [Fact] // a claimable gift gives 10 to 29 gold with the reward popup and the 30-minute wait starts again
    public void TimedGift_ClaimGivesGoldAndRestartsWait()
    {
        // The claim time is saved as DateTime ticks in a string; one hour ago is past the
        // 30-minute wait, so the gift can be claimed at boot.
        Main m = Boot.Game(() => PlayerPrefs.SetString("claimGiftTime", DateTime.Now.AddHours(-1).Ticks.ToString()));
        StartView v = m.startView;
        Assert.True(On(v.timeGiftContainer));
        Assert.Equal("0:00", v.timeCountDown.text);
        Boot.Do("click timeGift");
        Assert.InRange(m.totalGold, 10, 29);
        Assert.True(On(m.rewardView.gameObject));
        Assert.Equal("+" + m.totalGold, m.rewardView.rewardTips.text);
        // 1.1 seconds is 66 steps, just long enough for the one-second reward handling to hide the
        // gift container.
        Boot.Wait(1.1f);
        Assert.False(On(v.timeGiftContainer));
        // Either value is accepted, because a wall-clock second may pass between the claim and the
        // label refresh.
        Assert.Contains(v.timeCountDown.text, new[] { "30:00", "29:59" });
        int gold = m.totalGold;
        // A second click during the new wait must not add gold.
        Boot.Do("click timeGift");
        Assert.Equal(gold, m.totalGold);
        Boot.Do("click closeRewardButton");
        Assert.False(On(m.rewardView.gameObject));
    }

    [Fact] // ranking asks the leaderboard, rate opens the store page
    public void RankingAndRate()
    {
        Boot.Game();
        // The recorded name is cleared first, so the assertion proves this click set it.
        GooglePlayManager.Instance.lastLeaderBoardName = null;
        Boot.Do("click rankingButton");
        Assert.Equal("leaderboard_best_score", GooglePlayManager.Instance.lastLeaderBoardName);
        // The URL open is only visible as a console line, so Console.Out is redirected for the
        // click and restored in a finally block even if the click throws.
        var old = Console.Out;
        var w = new System.IO.StringWriter();
        Console.SetOut(w);
        try { Boot.Do("click everyPlayButton"); } finally { Console.SetOut(old); }
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.melvifen.whatsjumping", w.ToString());
    }

    [Fact] // editor list, edit panel, palette paints and deletes a tile, plant drag, back; grid built once
    public void Editor_PaintsTilesAndBuildsGridOnce()
    {
        Main m = Boot.Game();
        EditLevelView v = m.editLevelView;
        Boot.Do("click editLevelButton");
        Assert.True(On(v.levelListPanel) && !On(v.levelEditPanel) && !On(m.startView.gameObject));
        Assert.False(m.playerCube.gameObject.activeSelf);
        Boot.Do("click 0");
        Assert.True(On(v.levelEditPanel) && !On(v.levelListPanel));
        Boot.Do("click tileBox1");
        Assert.Equal(Color.green, v.tileBox1.GetComponent<UISprite>().color);
        // Child 23 of the tile grid is used as a fixed cell; the name check confirms it was cloned
        // from the tile model.
        TileVo tile = v.levelTileContainer.transform.GetChild(23).GetComponent<TileVo>();
        Assert.Equal("tileModel(Clone)", tile.name);
        Vector3 p = m.shopView.sceneCamera.WorldToScreenPoint(tile.transform.position);
        // The screen point is formatted with the invariant culture so the decimal separator is
        // always '.', whatever the machine's locale, because the command is split on spaces and
        // parsed.
        string tap = string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y);
        Boot.Do(tap);
        Assert.Equal(TileVo.TileType.BOX1, tile.tileType);
        Assert.True(tile.box1.activeSelf);
        // The delete button deselects the palette (its sprite turns white again), so the same tap
        // now clears the tile back to EMPTY and hides its box.
        Boot.Do("click deleteTileButton");
        Assert.Equal(Color.white, v.tileBox1.GetComponent<UISprite>().color);
        Boot.Do(tap);
        Assert.Equal(TileVo.TileType.EMPTY, tile.tileType);
        Assert.False(tile.box1.activeSelf);
        float z = v.plantObject.transform.localPosition.z;
        Boot.Do("drag EditLevelView 2");
        // The drag of 2 should move the plant by 2 along z; the comparison uses 3 decimal places
        // to allow for float rounding.
        Assert.Equal(z + 2, v.plantObject.transform.localPosition.z, 3);
        Boot.Do("click returnListButton");
        Assert.True(On(v.levelListPanel) && !On(v.levelEditPanel));
        Boot.Do("click returnMainButton");
        Assert.True(On(m.startView.gameObject) && !On(v.gameObject) && m.playerCube.gameObject.activeSelf);
        Boot.Do("click editLevelButton");
        // After leaving and reopening, there should still be 200 tiles and one list entry, showing
        // that reopening does not build them a second time.
        Assert.Equal(200, v.levelTileContainer.transform.childCount);
        Assert.Equal(1, v.levelListTable.transform.childCount);
    }

    [Fact] // start music, named 2D clips, 3D play, background effect
    public void AudioManager_PlaysNamedClips()
    {
        Main m = Boot.Game();
        AudioSource bgm = m.transform.FindChild("Audio: bgm3").GetComponent<AudioSource>();
        Assert.True(bgm.isPlaying && bgm.loop);
        Assert.Equal(1f, bgm.volume);
        // The named overload plays a 2D clip at the given volume (spatialBlend 0), and 4 is kept
        // as given.
        AudioSource s = AudioManager.instance.Play("button", 4f);
        Assert.Equal("button", s.clip.name);
        Assert.Equal(0f, s.spatialBlend);
        Assert.Equal(4f, s.volume);
        // The position overload puts the source at the given world point and starts it playing.
        AudioSource p = AudioManager.instance.Play(s.clip, new Vector3(1, 2, 3));
        Assert.Equal(new Vector3(1, 2, 3), p.transform.position);
        Assert.True(p.isPlaying);
        AudioManager.instance.PlayBackgroundEffect("night");
        Assert.Equal("night", m.backgroundMusicEffect.clip.name);
        Assert.Equal(0.5f, m.backgroundMusicEffect.volume);
    }

    [Fact] // the camera follows the player's rise past the margin and stays clamped
    public void CameraFollow_FollowsAndClamps()
    {
        Main m = Boot.Game();
        Transform cam = GameObject.Find("GameCamera").transform;
        Transform player = m.playerCube.transform;
        float y0 = cam.position.y;
        // A rise of 0.5 stays inside the follow margin, so after 30 steps the camera y is
        // unchanged.
        player.position = new Vector3(0, player.position.y + 0.5f, 0);
        Boot.Wait(0.5f);
        Assert.Equal(y0, cam.position.y, 3);
        player.position = new Vector3(0, player.position.y + 4, 0);
        // The rigidbody is made kinematic so gravity cannot pull the player back down before the
        // camera reacts to the 4-unit rise.
        m.playerCube.playerRigidbody.isKinematic = true;
        Boot.Wait(0.1f);
        Assert.True(cam.position.y > y0);
        player.position = new Vector3(0, 100, 0);
        Boot.Wait(3);
        // With the player at y 100 and three seconds to settle, the camera stops at its upper
        // limit of 12.
        Assert.Equal(12f, cam.position.y, 3);
    }

    [Fact] // the background fills the screen
    public void BackgroundFullScene_ScalesToScreen()
    {
        Boot.Game();
        Vector3 s = GameObject.Find("Background").transform.localScale;
        // For a 1920x1080 screen the background is 2 units high and 2 * 1920 / 1080, about 3.556,
        // wide, which matches the screen's aspect ratio.
        Assert.Equal(1920 * 2f / 1080, s.x, 3);
        Assert.Equal(2f, s.y, 3);
    }

    [Fact] // winMod takes the full screen, hides the taskbar until the player closes, and its close button quits
    public void WinMod_FullScreenAndCloseQuits()
    {
        Boot.Game();
        winMod w = GameObject.Find("winMod").GetComponent<winMod>();
        // The taskbar's visibility is checked through ShowWindow's return value, which is nonzero
        // only if the window was visible before the call: 0 before the quit request and 1 after
        // it.
        Assert.Equal(new Rect(0, 0, 1920, 1080), w.screenPosition);
        int taskbar = winMod.FindWindow("Shell_TrayWnd", null);
        Assert.Equal(0, winMod.ShowWindow(taskbar, 0));
        EngineHost.Quit();
        Assert.Equal(1, winMod.ShowWindow(taskbar, 0));
        // The quit request alone must not leave QuitRequested set; only a tap on the close button
        // near the bottom-right corner of the 1920x1080 rect does.
        Assert.False(EngineHost.QuitRequested);
        Boot.Do("tap 1895 1055");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact] // Example starts the Umeng session and sends StartLevel / FinishLevel from its buttons
    public void Example_SessionAndLevelButtons()
    {
        Boot.Game();
        Assert.Contains("Start appKey=app key channel=App Store", Umeng.Analytics.Events);
        // These screen points land on the example's two buttons; each tap must append the matching
        // level event as the newest entry.
        Boot.Do("tap 400 930");
        Assert.Equal("StartLevel your level name", Umeng.Analytics.Events.Last());
        Boot.Do("tap 400 730");
        Assert.Equal("FinishLevel your level name", Umeng.Analytics.Events.Last());
    }

    /// <summary>
    /// Swedish has no column in the table, so the language falls back to EN, and a key that is not
    /// in the table comes back unchanged.
    /// </summary>
    [Theory] // 22: the system language picks the table column; unknown languages and keys fall back
    [InlineData("de_DE.UTF-8", "DE", "Optionen")]
    [InlineData("zh_TW.UTF-8", "TN", "選項")]
    [InlineData("sv_SE.UTF-8", "EN", "Options")]
    public void StringUtil_LanguageFromSystem(string lang, string code, string option)
    {
        WithLang(lang, m =>
        {
            Assert.Equal(code, StringUtil.currentLanguageText);
            Assert.Equal(option, m.settingView.titleText.text);
            Assert.Equal("noSuchKey", StringUtil.GetText("noSuchKey"));
        });
    }

    [Theory] // the language ring from English: Simplified, Traditional, Dutch ... back to English; every view re-translated
    [InlineData(1, "CN", "选项", "金币商店", "点击跳跃")]
    [InlineData(2, "TN", "選項", "金幣商店", "點擊跳躍")]
    [InlineData(3, "NL", "Opties", null, null)]
    [InlineData(13, "EN", "Options", "Gold shop", "Tap to jump")]
    public void LanguageRing_FromEnglish(int clicks, string code, string option, string goldShop, string guide)
    {
        WithLang("en_US.UTF-8", m =>
        {
            Boot.Do("click settingButton");
            // Each click moves one step around the language ring; after 13 clicks from English it
            // should be back at English, so the ring holds 13 entries.
            for (int i = 0; i < clicks; i++) Boot.Do("click languegeButton");
            Assert.Equal(code, m.settingView.languegeText.text);
            Assert.Equal(option, m.settingView.titleText.text);
            // For Dutch only the code and the settings title are checked; a null gold-shop text
            // ends the check there.
            if (goldShop == null) return;
            Assert.Equal(goldShop, m.goldShopView.goldShopTitle.text);
            Assert.Equal(guide, m.mainUIView.guideText.text);
            Assert.Equal(StringUtil.GetText("score"), m.shopView.needScoreText.text);
            Assert.Equal(StringUtil.GetText("reward"), m.rewardView.rewardTitle.text);
            Assert.StartsWith(StringUtil.GetText("gameOver"), m.gameOverView.gameOverTitle.text);
        });
    }

    [Theory] // quality from the device table, then the settings cycle 0 -> 1 -> 2 -> 0 with shadows
    [InlineData("iPhone4,1", 0, 1, "Quality: Normal")]
    [InlineData("PC", 1, 2, "Quality: Best")]
    [InlineData("iPhone8,1", 2, 0, "Quality: Fast")]
    public void QualityCycle(string device, int start, int next, string label)
    {
        // The device model is set before boot because the quality level is picked from the device
        // table at startup.
        Main m = Boot.Game(() => SystemInfo.deviceModel = device);
        Assert.Equal(start, QualitySettings.GetQualityLevel());
        Boot.Do("click settingButton");
        Boot.Do("click shadowToggleButton");
        Assert.Equal(next, QualitySettings.GetQualityLevel());
        Assert.Equal(label, m.settingView.showShadowLabel.text);
        // Hard shadows are used only at level 2; at the other levels the light casts no shadows
        // and the player's blob-shadow object is shown instead.
        Assert.Equal(next == 2 ? LightShadows.Hard : LightShadows.None, m.scenelight.shadows);
        Assert.Equal(next != 2, m.playerCube.playerShadows.activeSelf);
    }

    [Theory] // GetMS: minutes and zero-padded seconds
    [InlineData(9, "0:09")]
    [InlineData(70, "1:10")]
    [InlineData(1800, "30:00")]
    public void GetMS_Formats(int seconds, string text)
    {
        // Minutes are not padded and seconds are always two digits, so 70 gives "1:10" and 1800
        // gives "30:00".
        Assert.Equal(text, Boot.Game().startMediator.GetMS(seconds));
    }

    [Theory] // the countdown: 2 minutes on a first run, 30 minutes after a claim, claimable when past
    [InlineData(-1, "2:00", false)]
    [InlineData(100, "28:20", false)]
    [InlineData(3600, "0:00", true)]
    public void TimedGift_Countdown(int claimedSecondsAgo, string text, bool claimable)
    {
        // A negative value means no claim time is saved, which gives the first-run wait of 2:00.
        // At 100 seconds ago the remaining time is 1800 - 100 = 1700 seconds, shown as "28:20"; at
        // 3600 seconds ago the wait is over and shows "0:00".
        Main m = Boot.Game(() => { if (claimedSecondsAgo >= 0) PlayerPrefs.SetString("claimGiftTime", DateTime.Now.AddSeconds(-claimedSecondsAgo).Ticks.ToString()); });
        Assert.Equal(text, m.startView.timeCountDown.text);
        Assert.Equal(claimable, On(m.startView.timeGiftContainer));
        Boot.Do("click timeGift");
        // The click pays gold only when the gift is claimable; otherwise totalGold stays at 0.
        Assert.Equal(claimable, m.totalGold > 0);
    }

    [Fact] // shop sort: the gift first, then unlocked roles, then locked ones by price; children follow roleModels
    public void ShopSort_GiftThenUnlockedThenPrice()
    {
        // Saving role 6 as unlocked before boot lets the sort show an unlocked role outside the
        // two default ones.
        Main m = Boot.Game(() => PlayerPrefs.SetString("unlockRoleIds", "6"));
        string[] names = Roles(m);
        Assert.Equal(m.roleModels.Select(r => r.id.ToString()), names);
        Assert.Equal("8866", names[0]);
        // Roles 1 and 2, and later roles 7 and 8, are compared as sets because the test does not
        // fix their order among themselves.
        Assert.Equal(new[] { "1", "2" }, names.Skip(1).Take(2).OrderBy(n => n));
        Assert.Equal("6", names[3]);
        Assert.Equal(new[] { "7", "8" }, names.Skip(4).Take(2).OrderBy(n => n));
        // Roles 3, 4 and 5 must come last, in exactly this order.
        Assert.Equal(new[] { "3", "4", "5" }, names.Skip(6));
    }

    [Theory] // unlock with gold: only with enough gold, never a score role
    [InlineData(3, 99, false)]
    [InlineData(3, 100, true)]
    [InlineData(7, 1000, false)]
    public void UnlockRole_NeedsEnoughGold(int id, int gold, bool unlocked)
    {
        Main m = OpenShop(gold);
        DragTo(m, id);
        Boot.Do("click unlockButton");
        Assert.Equal(unlocked, m.GetRoleInfoById(id).isUnlock);
        // A successful unlock of role 3 costs exactly 100, so 100 gold leaves 0. Role 7 stays
        // locked even with 1000 gold, and no gold is taken.
        Assert.Equal(unlocked ? 0 : gold, m.totalGold);
        Assert.Equal(unlocked, On(m.shopView.PlayButton));
        Assert.Equal(unlocked ? "3/8" : "2/8", m.shopView.unlockRoleNumberLabel.text);
        Assert.Equal(unlocked, PlayerPrefs.GetString("unlockRoleIds") == id.ToString());
        // A successful purchase writes one "Buy" event and exactly one transaction event; a
        // refused one writes neither.
        Assert.Equal(unlocked, Umeng.Analytics.Events.Any(e => e.StartsWith("Buy")));
        Assert.Equal(unlocked ? 1 : 0, DeltaDNA.DDNA.Instance.Events.Count(e => e.Key == "transaction"));
    }

    [Theory] // random unlock (button, or a tap on the gift with another role centred) costs 200
    [InlineData(false, 199, 199, 4)]
    [InlineData(false, 200, 0, 3)]
    [InlineData(true, 250, 50, 3)]
    public void RandomUnlock_Costs200(bool tapGift, int gold, int left, int locked)
    {
        Main m = OpenShop(gold);
        // Tapping the gift entry while role 3 is centred must also run the random unlock.
        if (tapGift) { DragTo(m, 3); Boot.Do("tap 8866"); }
        else Boot.Do("click randomUnlockRoleButton");
        Assert.Equal(left, m.totalGold);
        // Success takes 200 gold and cuts the locked list from 4 to 3; with 199 gold nothing
        // changes.
        Assert.Equal(locked, m.lockedRoleIds.Count);
        Assert.Equal(locked == 3 ? "3/8" : "2/8", m.shopView.unlockRoleNumberLabel.text);
        if (locked == 4) return;
        Assert.True(m.playerCube.gainGiftEffect.activeSelf);
        // The gift effect shown on the player must be gone after 3.5 seconds, and the gift entry
        // must still be in the shop.
        Boot.Wait(3.5f);
        Assert.False(m.playerCube.gainGiftEffect.activeSelf);
        Assert.True(m.shopView.rolesContainer.transform.FindChild("8866").gameObject.activeSelf);
    }
}
