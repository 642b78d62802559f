using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the start's scene on a fresh stand-in world and drives it as the start's commands do.</summary>
static class Boot
{
    public static Main Game(System.Action before = null)
    {
        EngineHost.Reset();
        AudioManager.instance = null;
        Umeng.Analytics.Events.Clear();
        DeltaDNA.DDNA.Instance.Events.Clear();
        AndroidInAppPurchaseManager.Instance.Inventory = new AndroidInventory();
        UnityEngine.Random.InitState(1);
        if (before != null) before();
        Start.SceneBuilder.Build();
        EngineHost.Step(1 / 60f);
        return Main.instance;
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < System.Math.Round(seconds * 60); i++) EngineHost.Step(1 / 60f);
    }

    /// <summary>A start command other than wait, e.g. "click startButton".</summary>
    public static string Do(string command) { return Start.Program.Run(command.Split(' ')); }

    public static GameObject Find(string name) { return GameObject.Find(name); }

    /// <summary>Starts a first run and ends the guide with its button (a ground jump).</summary>
    public static Main Run()
    {
        Main main = Game();
        Do("click startButton");
        Wait(1);
        Do("click guideButton");
        Wait(1.5f);
        return main;
    }
}
