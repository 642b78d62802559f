/*
 * Tests a run from boot to death by creating enemy groups directly through the enemy factory and
 * simulating collisions with "touch" commands on part names. Each test boots a fresh scene,
 * usually with the guide already finished, and then checks score, gold, saved preferences, effects
 * and pooled objects. A played sound is detected by the "Audio: <clip>" child object that appears
 * under the transform that emitted it. Group forms map each nonzero cell to a part named by its
 * value, so later commands can find that part by name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Boot, a run, jumps, the guide, enemy groups, death, coins, springs and gifts.</summary>
public class RunTests
{
    /// <summary>
    /// Saving needGuide as 0 before boot skips the guide, so the first tap jumps at once.
    /// </summary>
    static Main RunWithoutGuide()
    {
        Main main = Boot.Game(() => PlayerPrefs.SetInt("needGuide", 0));
        Boot.Do("click startButton");
        Boot.Wait(1);
        return main;
    }

    /// <summary>A group of the given form ("|" between height rows, "," between cells) from spawn point 0.</summary>
    static Enemy Group(string form, float speed = 0.01f)
    {
        // Each "|"-separated row is one height level and each comma-separated value is one cell,
        // with 0 for an empty cell. For "1,0,12|0,90", parts 1 and 12 sit at x 0 and 2.6 on the
        // ground row and part 90 at (1.3, 1.3), so cells are 1.3 apart. The default speed of 0.01
        // keeps the group almost still during a test.
        var vo = new EnemyVo { moveSpeed = speed };
        foreach (string row in form.Split('|')) vo.formInfo.Add(row.Split(',').Select(int.Parse).ToList());
        return EnemyFactory.instance.CreateEnemy(vo);
    }

    /// <summary>
    /// Finds the child that playing a clip adds under the emitter; this only works if the sound was
    /// played on that transform.
    /// </summary>
    static bool Heard(Transform emitter, string clip) { return emitter.Find("Audio: " + clip) != null; }

    [Fact]
    public void BootRestoresStateInTheSystemLanguage()
    {
        string lang = System.Environment.GetEnvironmentVariable("LANG");
        Main main = Boot.Game(() =>
        {
            System.Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
            PlayerPrefs.SetInt("totalGold", 150);
            PlayerPrefs.SetString("unlockRoleIds", "3");
            PlayerPrefs.SetInt("selectRoleId", 3);
            PlayerPrefs.SetInt("isShowNewRoleTips", 1);
            SystemInfo.deviceModel = "SM-G900F";
        });
        // LANG is put back right after boot, because the language has already been chosen by then
        // and other tests must not inherit German.
        System.Environment.SetEnvironmentVariable("LANG", lang);
        Assert.Equal("DE", StringUtil.currentLanguageText);
        Assert.Equal("Punkte", main.shopView.needScoreText.text);
        Assert.Equal(150, main.totalGold);
        Assert.Equal(3, main.currentSelectRole.id);
        Assert.True(main.GetRoleInfoById(3).isUnlock);
        Assert.DoesNotContain(3, main.lockedRoleIds);
        // Device "SM-G900F" is expected to map to quality level 2, which brings hard shadows.
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(LightShadows.Hard, main.scenelight.shadows);
        Assert.True(main.startView.gameObject.activeSelf && main.startView.gameLogo.activeSelf && main.startView.newRoleTips.activeSelf);
        AudioSource music = main.transform.Find("Audio: bgm3").GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop);
        Boot.Wait(10.5f);
        // After 10.5 seconds the music is expected below full volume but not under 0.5.
        Assert.InRange(music.volume, 0.5f, 0.99f);
    }

    [Fact]
    public void StartButtonStartsARunWithTheSelectedRole()
    {
        Main main = Boot.Game(() => PlayerPrefs.SetInt("selectRoleId", 2));
        Boot.Do("click startButton");
        // The start view stays visible until its one-second transition ends.
        Assert.True(main.startView.gameObject.activeSelf);
        Boot.Wait(1);
        Assert.False(main.startView.gameObject.activeSelf);
        Assert.Equal("0", main.mainUIView.scoreLabel.text);
        Assert.False(main.playerCube.isRoleOver);
        Assert.NotNull(main.playerCube.modelContainer.transform.Find("chick(Clone)"));
        Boot.Wait(2);
        // Two seconds into the run, the first group built by the factory has a box "1" and a coin
        // "9", and it moves toward negative x.
        Enemy first = main.enemyFactory.firstEnemyController;
        Assert.Equal(new[] { "1", "9" }, first.subCubes.Select(p => p.name));
        float x = first.transform.position.x;
        Boot.Wait(0.5f);
        Assert.True(first.transform.position.x < x);
    }

    [Fact]
    public void TapsJumpOnceFromTheGroundAndOnceInTheAir()
    {
        Main main = RunWithoutGuide();
        // A ground tap scores 1 and plays cubeJump; the second tap, in the air, plays
        // cubeDoubleJump. The third tap still leaves the score at 2, so only one air jump is
        // allowed.
        Boot.Do("tap");
        Assert.Equal(1, main.mainUIMediator.score);
        Assert.True(Heard(main.playerCube.transform, "cubeJump"));
        Boot.Wait(0.2f);
        Boot.Do("tap");
        Assert.True(Heard(main.playerCube.transform, "cubeDoubleJump"));
        Boot.Wait(0.2f);
        Boot.Do("tap");
        Assert.Equal(2, main.mainUIMediator.score);
        Assert.True(main.playerCube.transform.position.y > 3);
        Boot.Wait(2.5f);
        // After 2.5 seconds the player has landed again, so the next tap scores 3.
        Assert.True(main.playerCube.grounded);
        Boot.Do("tap");
        Assert.Equal("3", main.mainUIView.scoreLabel.text);
    }

    [Theory]
    [InlineData(0, 0, true)]
    [InlineData(-0.45f, 0.45f, true)]
    [InlineData(0.2f, 0.2f, false)]
    public void EachOfTheFiveProbesGroundsThePlayer(float x, float z, bool grounded)
    {
        Main main = RunWithoutGuide();
        Transform plant = GameObject.Find("Platform").transform;
        // A 0.05-wide platform tests one probe at a time: one at the centre and one near the
        // corner at (-0.45, 0.45) ground the player, while a spot at (0.2, 0.2) hits no probe.
        plant.position = new Vector3(x, -1, z);
        plant.localScale = new Vector3(0.05f, 1, 0.05f);
        Boot.Wait(0.1f);
        Assert.Equal(grounded, main.playerCube.grounded);
    }

    [Fact]
    public void TheGuideButtonJumpsAndEndsTheGuideForGood()
    {
        Main main = Boot.Game();
        Boot.Do("click startButton");
        Boot.Wait(1);
        Boot.Do("tap");
        // While the guide is showing, taps are ignored; only the guide button jumps.
        Assert.Equal(0, main.mainUIMediator.score);
        Boot.Do("click guideButton");
        Assert.Equal(1, main.mainUIMediator.score);
        Assert.False(main.mainUIView.guideButton.activeSelf);
        // The guide's end is saved to needGuide, so it stays off at the next boot.
        Assert.Equal(0, PlayerPrefs.GetInt("needGuide", 1));
        Boot.Wait(0.2f);
        Boot.Do("tap");
        Assert.Equal(2, main.mainUIMediator.score);
        Group("1");
        // Touching the box ends the run so the player can go home and reopen the guide through
        // settings help.
        Boot.Do("touch 1");
        Boot.Do("click homeButton");
        Boot.Do("click settingButton");
        Boot.Do("click helpButton");
        Boot.Wait(1);
        Assert.True(main.needGuide && main.mainUIView.guideButton.activeSelf);
    }

    [Fact]
    public void JumpedGroupsGoBackToThePoolAndArePartsReused()
    {
        Main main = RunWithoutGuide();
        Enemy group = Group("1,0,12|0,90");
        Assert.Equal(new[] { "1", "12", "90" }, group.subCubes.Select(p => p.name));
        Assert.Equal(new Vector3(2.6f, 0, 0), group.subCubes[1].transform.localPosition);
        Assert.Equal(new Vector3(1.3f, 1.3f, 0), group.subCubes[2].transform.localPosition);
        // The score trigger sits above the last column at height 3, so jumping over the group
        // passes through it.
        Assert.Equal(new Vector3(2.6f, 3, 0), group.transform.Find("enemyScoreCollision").localPosition);
        GameObject box = group.subCubes[0];
        Boot.Do("touch enemyScoreCollision");
        Assert.False(group.gameObject.activeSelf || box.activeSelf);
        // A jumped group is deactivated and its parts are moved back under the factory, and the
        // next group of the same kind reuses the same part object.
        Assert.Equal(main.enemyFactory.transform, box.transform.parent);
        Assert.Same(box, Group("1").subCubes[0]);
        Enemy other = Group("1");
        // When every group's health is over, its parts become ordinary physics bodies: not
        // kinematic and with gravity on.
        main.enemyFactory.AllEnemysHealthOver();
        Rigidbody part = other.subCubes[0].GetComponent<Rigidbody>();
        Assert.True(!part.isKinematic && part.useGravity);
    }

    [Fact]
    public void AnEnemyContactEndsTheRunWithTheScoreAndBest()
    {
        Main main = RunWithoutGuide();
        Boot.Do("tap");
        Enemy group = Group("1,1");
        // Hitting box "1" ends the run; the score of 1 comes from the earlier tap and is also the
        // best so far.
        Boot.Do("touch 1");
        Assert.True(main.playerCube.isRoleOver && !main.playerCube.gameObject.activeSelf);
        Assert.True(Heard(main.transform, "cubeHit") && main.playerCube.playerOverEffect.activeSelf);
        Assert.False(main.mainUIView.gameObject.activeSelf);
        Assert.Equal("Score: 1", main.gameOverView.overScoreLabel.text);
        Assert.Equal("Best: 1", main.gameOverView.bestScoreLabel.text);
        Boot.Do("click restartButton");
        // Restart clears the death flag and deactivates the old group before the main UI comes
        // back.
        Assert.False(main.playerCube.isRoleOver || group.gameObject.activeSelf);
        Assert.True(main.mainUIView.gameObject.activeSelf);
        Group("1");
        Boot.Do("touch 1");
        Boot.Do("click homeButton");
        Assert.True(main.startView.gameObject.activeSelf);
    }

    [Fact]
    public void ABombBoxExplodesEveryGroup()
    {
        Main main = RunWithoutGuide();
        Enemy other = Group("1");
        Enemy bombGroup = Group("12");
        GameObject bomb = bombGroup.subCubes[0];
        // Part "12" is the bomb: touching it ends the run, hides the bomb and sets every other
        // group moving.
        Boot.Do("touch 12");
        Assert.True(main.playerCube.isRoleOver && main.playerCube.boxBombEffect.activeSelf);
        Assert.False(bomb.activeSelf);
        Assert.True(Heard(main.transform, "bombBox"));
        Assert.True(other.isHealthOver && other.subCubes[0].GetComponent<Rigidbody>().velocity.magnitude > 0);
        Assert.True(main.gameOverView.gameObject.activeSelf);
    }

    [Fact]
    public void BeingPushedOffByAGroupEndsTheRun()
    {
        Main main = RunWithoutGuide();
        Group("1", 5);
        // A group moving at speed 5 pushes the player; the loop steps one frame at a time for at
        // most 240 frames (4 seconds) and stops as soon as the run ends.
        for (int i = 0; i < 240 && !main.playerCube.isRoleOver; i++) Boot.Wait(1 / 60f);
        Assert.True(Mathf.Abs(main.playerCube.transform.position.x) >= 0.5f);
        Assert.True(Heard(main.transform, "hit2"));
        Assert.True(main.gameOverView.gameObject.activeSelf);
    }

    [Fact]
    public void CoinsGiveGoldAndGoBackToThePool()
    {
        Main main = RunWithoutGuide();
        Enemy group = Group("1|9");
        GameObject coin = group.subCubes[1];
        Boot.Do("touch 9");
        Assert.Equal(1, main.totalGold);
        Assert.DoesNotContain(coin, group.subCubes);
        Assert.False(coin.activeSelf);
        Assert.True(main.playerCube.gainGoldEffect.activeSelf && Heard(main.transform, "gainCoin1"));
        // A gold gift of 1 drops a loose coin; after 0.1 seconds a coin named "9" has no parent,
        // and touching it brings the gold label to 2.
        main.playerCube.CollisionGift(Group("800").subCubes[0], new GiftVo { type = GiftVo.GIFT_TYPE.GOLD, goldCount = 1 });
        Boot.Wait(0.1f);
        Assert.Null(GameObject.Find("9").transform.parent);
        Boot.Do("touch 9");
        Assert.Equal("2", main.mainUIView.goldLabel.text);
    }

    [Fact]
    public void SpringsAndAirJumpPointsLaunchThePlayer()
    {
        Main main = RunWithoutGuide();
        Enemy group = Group("90,8");
        SpringCollider spring = group.subCubes[0].GetComponent<SpringCollider>();
        Boot.Do("touch 90");
        // The spring plays its animation and sound, launches the player faster than 10 upward and
        // scores 1; air-jump point 8 then hides itself and scores again.
        Assert.Equal("spring", spring.animation.animator.state);
        Assert.True(Heard(main.transform, "spring"));
        Assert.True(main.playerCube.playerRigidbody.velocity.y > 10);
        Assert.Equal(1, main.mainUIMediator.score);
        Boot.Wait(0.2f);
        Boot.Do("touch 8");
        Assert.True(main.playerCube.airJumpPointEffect.activeSelf);
        Assert.False(group.subCubes[1].activeSelf);
        Assert.Equal(2, main.mainUIMediator.score);
    }

    [Fact]
    public void GiftsGiveGoldARoleOrAPiece()
    {
        Main main = RunWithoutGuide();
        Group("1");
        Group("1");
        Group("800");
        // Gift 800 shows "+3" and, one second later, leaves three loose coins in the scene.
        Boot.Do("touch 800");
        Assert.Equal("+3", main.mainUIView.giftGoldTips.text);
        Boot.Wait(1);
        Assert.Equal(3, Object.FindObjectsOfType<CoinCollider>().Count(c => c.transform.parent == null));
        Group("810");
        // Gift 810 unlocks and selects role 7, flags the new-role tip, logs a bonus event and an
        // unlockRoleByScore event, and swaps in that role's model.
        Boot.Do("touch 810");
        Assert.Equal(7, main.currentSelectRole.id);
        Assert.True(main.GetRoleInfoById(7).isUnlock && main.startMediator.isShowNewRoleTips);
        Assert.Contains(Umeng.Analytics.Events, e => e.StartsWith("Bonus"));
        Assert.Equal("unlockRoleByScore", DeltaDNA.DDNA.Instance.Events.Last().Key);
        Assert.NotNull(main.playerCube.modelContainer.transform.Find("alien(Clone)"));
        Group("820");
        // With role 7 already owned, the next gift touch adds one to rolePatCount instead.
        Boot.Do("touch 810");
        Assert.Equal(1, PlayerPrefs.GetInt("rolePatCount"));
    }
}
