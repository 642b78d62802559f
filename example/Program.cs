// The start: plays the Unity player's part. It builds the scene, steps frames of 1/60 s and hands the
// game the input and contacts read from standard input, one command a line.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Start
{
    public static class Program
    {
        const float Frame = 1 / 60f;
        const string Usage = "commands: click NAME | tap [NAME | X Y] | drag NAME DX | touch NAME | wait SECONDS | show";

        public static void Main()
        {
            EngineHost.UsePlayerPrefsFile(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt");
            // However the player is closed (end of input, the game's own quit, Ctrl+C, kill), the game hears OnApplicationQuit.
            using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => EngineHost.Quit());
            using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => EngineHost.Quit());
            SceneBuilder.Build();
            EngineHost.Step(Frame);
            string line;
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() != "") Console.WriteLine(Run(line.Trim().Split(' ')));
            }
            EngineHost.Quit();
        }

        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>Runs one command, then frames until it is done; returns what to print.</summary>
        public static string Run(string[] w)
        {
            GameObject target = w.Length > 1 ? GameObject.Find(w[1]) : null;
            if (w.Length > 1 && target == null && w[0] != "wait" && !(w[0] == "tap" && w.Length == 3))
                return "no active object " + w[1];
            switch (w[0])
            {
                case "click":
                    target.SendMessage("OnClick");
                    break;
                case "tap":
                    Vector3 at = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                    if (w.Length == 3) at = new Vector3(Number(w[1]), Number(w[2]), 0);
                    else if (target != null) at = global::Main.instance.shopView.sceneCamera.WorldToScreenPoint(target.transform.position);
                    EngineHost.SetMouse(at, true);
                    break;
                case "drag":
                    target.SendMessage("OnDrag", new Vector2(Number(w[2]), 0));
                    break;
                case "touch":
                    // The contact the physics engine would report between the player and the object.
                    GameObject player = global::Main.instance.playerCube.gameObject;
                    Collider collider = target.GetComponent<Collider>();
                    if (collider != null && collider.isTrigger) target.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
                    else player.SendMessage("OnCollisionEnter", new Collision(target));
                    break;
                case "wait":
                    // Paced in real time, as the player runs: the timed gift reads the system clock.
                    var clock = Stopwatch.StartNew();
                    for (int i = 0; i < Math.Round(Number(w[1]) / Frame) && !EngineHost.QuitRequested; i++)
                    {
                        EngineHost.Step(Frame);
                        int ahead = (int)((i + 1) * Frame * 1000 - clock.ElapsedMilliseconds);
                        if (ahead > 0) System.Threading.Thread.Sleep(ahead);
                    }
                    return "waited " + w[1] + " s";
                case "show":
                    return Show();
                default:
                    return Usage;
            }
            EngineHost.Step(Frame);
            return "ok";
        }

        /// <summary>Every active UILabel as name: text, then score, gold and the selected role.</summary>
        public static string Show()
        {
            var labels = UnityEngine.Object.FindObjectsOfType<UILabel>().Select(l => l.name + ": " + l.text);
            global::Main main = global::Main.instance;
            return string.Join("\n", labels.Concat(new[] { "score: " + main.mainUIMediator.score, "gold: " + main.totalGold,
                "role: " + main.currentSelectRole.roleName }));
        }
    }
}
