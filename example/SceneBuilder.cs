// Builds the game's scene as the Unity editor's scene file would hold it: every object under an inactive
// root, inspector fields filled, then the roots activated (Awake), as the Unity player does on load.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// Works in two phases. First every object is created inactive and its references are wired.
    /// Then the roots are switched on together, so no Awake (Main.Awake and EnemyFactory.Awake set
    /// their static instance) runs while a field is still unset.
    /// </summary>
    public static class SceneBuilder
    {
        /// <summary>Builds and activates the scene; the first frame then runs Main.Start.</summary>
        public static Main Build()
        {
            var roots = new List<GameObject>();
            // Every top-level object is made through this helper, so it starts inactive and joins
            // the list the final loop activates.
            Func<string, GameObject> root = n => { var go = new GameObject(n); go.SetActive(false); roots.Add(go); return go; };

            // Program's tap command converts world positions to screen points through this camera,
            // via shopView.sceneCamera; it sits 12 units along x, in line with ShopView.
            Camera sceneCamera = root("SceneCamera").AddComponent<Camera>();
            sceneCamera.transform.position = new Vector3(12, 5, -20);
            sceneCamera.orthographicSize = 10;

            // The music source goes on Main's own object, and Fill is never run on Main, so every
            // other Main field is set explicitly below.
            Main main = root("Main").AddComponent<Main>();
            main.backgroundMusicEffect = main.gameObject.AddComponent<AudioSource>();

            main.startView = root("StartView").AddComponent<StartView>();
            main.shopView = root("ShopView").AddComponent<ShopView>();
            main.shopView.transform.position = new Vector3(12, 0, 0);
            main.shopView.rolesContainer = Child(main.shopView.gameObject, "rolesContainer");
            // Placing the scroll behaviour on the container itself means a drag sent to
            // "rolesContainer" moves that container's local x.
            main.shopView.childCenter = main.shopView.rolesContainer.AddComponent<ChildCenterInScrollView>();
            main.shopView.sceneCamera = sceneCamera;
            main.settingView = root("SettingView").AddComponent<SettingView>();
            main.editLevelView = root("EditLevelView").AddComponent<EditLevelView>();
            // The grid runs along the view's local z, turned here to run along x in front of the scene camera.
            main.editLevelView.transform.localEulerAngles = new Vector3(0, 90, 0);
            // The template gets its components and layer before being switched off. Being a child
            // of an inactive root, it would stay hidden even without SetActive(false); that call
            // keeps it off once the root activates.
            GameObject tileModel = Child(main.editLevelView.gameObject, "tileModel");
            tileModel.AddComponent<TileVo>();
            tileModel.AddComponent<BoxCollider>();
            tileModel.layer = LayerMask.NameToLayer("tiles");
            tileModel.SetActive(false);
            main.editLevelView.tileModel = tileModel;
            main.editLevelView.levelButonModel = Child(main.editLevelView.gameObject, "levelButonModel");
            main.editLevelView.levelButonModel.AddComponent<UISprite>();
            main.editLevelView.levelButonModel.SetActive(false);
            main.mainUIView = root("MainUIView").AddComponent<MainUIView>();
            main.gameOverView = root("GameOverView").AddComponent<GameOverView>();
            main.goldShopView = root("GoldShopView").AddComponent<GoldShopView>();
            main.rewardView = root("RewardView").AddComponent<RewardView>();
            // Fill runs only after the explicit assignments, because it skips non-null fields:
            // rolesContainer, childCenter, sceneCamera and both models are kept, and only the
            // remaining fields get generated children.
            foreach (MonoBehaviour view in new MonoBehaviour[] { main.startView, main.shopView, main.settingView, main.editLevelView,
                main.mainUIView, main.gameOverView, main.goldShopView, main.rewardView })
                Fill(view);
            // settingButton and timeGift exist only after Fill above, so these lines must follow
            // it; the tweens are added disabled.
            main.startView.settingButton.AddComponent<TweenAlpha>().enabled = false;
            main.startView.timeGift.AddComponent<TweenScale>().enabled = false;
            // The mediators show and hide these containers, not the widgets inside them.
            main.startView.timeGift.transform.SetParent(main.startView.timeGiftContainer.transform, false);
            main.shopView.price.transform.SetParent(main.shopView.priceContainer.transform, false);
            main.shopView.needScore.transform.SetParent(main.shopView.needScoreContainer.transform, false);
            main.shopView.needScoreText.transform.SetParent(main.shopView.needScoreContainer.transform, false);

            GameObject player = root("Player");
            player.tag = "Player";
            CubeController cube = player.AddComponent<CubeController>();
            cube.playerRigidbody = player.AddComponent<Rigidbody>();
            cube.playerRigidbody.mass = 3;
            // Lifts the cube about 4 units: v = sqrt(2 g h), times the mass.
            cube.jumpForce = 3 * 8.86f;
            player.AddComponent<BoxCollider>();
            // Each row is an x, z offset: the centre and the four corners at ±0.45. Row i gives
            // startGroundCheck(i+1) at y -0.4 and endGroundCheck(i+1) at y -0.6, so row 1 gives
            // startGroundCheck2 at (-0.45, -0.4, -0.45) and endGroundCheck2 at (-0.45, -0.6,
            // -0.45).
            float[,] probes = { { 0, 0 }, { -0.45f, -0.45f }, { 0.45f, -0.45f }, { -0.45f, 0.45f }, { 0.45f, 0.45f } };
            for (int i = 1; i <= 5; i++)
            {
                foreach (string end in new[] { "start", "end" })
                {
                    Transform probe = Child(player, end + "GroundCheck" + i).transform;
                    probe.localPosition = new Vector3(probes[i - 1, 0], end == "start" ? -0.4f : -0.6f, probes[i - 1, 1]);
                    // Fields are looked up by name, so CubeController needs public fields
                    // startGroundCheck1 to 5 and endGroundCheck1 to 5; a missing one makes
                    // GetField return null and SetValue throw.
                    typeof(CubeController).GetField(end + "GroundCheck" + i).SetValue(cube, probe);
                }
            }
            // The shadow is its own root rather than a child of the player, so the player's
            // transform does not carry it.
            cube.playerShadows = root("playerShadows");
            cube.playerShadows.AddComponent<SpriteRenderer>();
            cube.currentDisplayModel = new PlayerModelVo();
            // The effects are scene objects of their own, hidden until the game shows them.
            foreach (string effect in new[] { "groundedEffect", "playerOverEffect", "gainGoldEffect", "gainGiftEffect",
                "boxBombEffect", "airJumpPointEffect", "landJumpPointEffect" })
            {
                // These objects are neither roots nor children of a root, so the final activation
                // loop leaves them inactive.
                var go = new GameObject(effect);
                go.SetActive(false);
                typeof(CubeController).GetField(effect).SetValue(cube, go);
            }
            // By now the probes and effects are set, so Fill only creates children for the cube's
            // remaining null fields.
            Fill(cube);
            main.playerCube = cube;

            GameObject platform = root("Platform");
            platform.layer = LayerMask.NameToLayer("plant");
            platform.AddComponent<BoxCollider>();
            // A unit BoxCollider scaled to 10×1×10 and centred at y -1 spans x and z from -5 to 5,
            // and its top face is at y -0.5.
            platform.transform.position = new Vector3(0, -1, 0);
            platform.transform.localScale = new Vector3(10, 1, 10);

            main.scenelight = root("Light").AddComponent<Light>();

            GameObject gameCamera = root("GameCamera");
            // The MainCamera tag makes this the camera Unity returns as Camera.main.
            gameCamera.tag = "MainCamera";
            gameCamera.AddComponent<Camera>();
            gameCamera.transform.position = new Vector3(0, 3, -20);
            CameraFollow follow = gameCamera.AddComponent<CameraFollow>();
            follow.player = player.transform;
            follow.minXAndY = new Vector2(-20, 3);
            follow.maxXAndY = new Vector2(20, 12);

            Fill(root("Background").AddComponent<BackgroundFullScene>());

            GameObject factory = root("EnemyFactory");
            main.enemyFactory = factory.AddComponent<EnemyFactory>();
            main.enemyManager = factory.AddComponent<EnemyManager>();
            // enemyTargets is indexed by createPositionId. With the player at the origin,
            // GetForceBy negates the spawn position and flattens it: id 0 at (15, 0, 0) moves
            // along (-1, 0, 0) × moveSpeed, and id 1 at (0, 0, 15) along (0, 0, -1) × moveSpeed.
            Transform spawn0 = Child(factory, "spawn0").transform, spawn1 = Child(factory, "spawn1").transform;
            spawn0.position = new Vector3(15, 0, 0);
            spawn1.position = new Vector3(0, 0, 15);
            spawn1.localEulerAngles = new Vector3(0, -90, 0);
            main.enemyFactory.enemyTargets = new[] { spawn0, spawn1 };

            root("winMod").AddComponent<winMod>();
            root("Example").AddComponent<Example>();

            // Activation follows creation order, so Main.Awake runs before the views and the enemy
            // objects wake; Main.Start waits for the first frame step.
            foreach (GameObject go in roots) go.SetActive(true);
            return main;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            // With false the child keeps a zero local pose, so it sits exactly at its parent, e.g.
            // rolesContainer ends up at world (12, 0, 0).
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>Each null public GameObject field gets a child named after it holding a UISprite (an NGUI
        /// widget); each null public Component field a child holding that component, itself filled.</summary>
        static void Fill(MonoBehaviour behaviour)
        {
            // Only public instance fields are considered; private and static fields are left
            // alone.
            foreach (FieldInfo f in behaviour.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Skipping non-null fields keeps explicit assignments, and a second Fill on the
                // same behaviour adds nothing.
                if (f.GetValue(behaviour) != null) continue;
                if (f.FieldType == typeof(GameObject))
                {
                    GameObject go = Child(behaviour.gameObject, f.Name);
                    go.AddComponent<UISprite>();
                    f.SetValue(behaviour, go);
                }
                else if (typeof(Component).IsAssignableFrom(f.FieldType))
                {
                    // The child holds a component of the field's exact declared type, e.g. a
                    // UILabel for a label field. A new MonoBehaviour is filled in turn, so nested
                    // views get their widgets too.
                    Component c = Child(behaviour.gameObject, f.Name).AddComponent(f.FieldType);
                    f.SetValue(behaviour, c);
                    if (c is MonoBehaviour) Fill((MonoBehaviour)c);
                }
            }
        }
    }
}
