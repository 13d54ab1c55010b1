/*
 * Registers builders for the game-side scenes with Host and, when a scene loads, builds only its
 * root objects. RegisterGameScenes maps names from Constants and GameHelper to builder delegates.
 * Each map scene gets one empty root object, and a cinema scene is registered only when GameHelper
 * gives a map a non-empty name. BuildGameBase does most of the work: it creates GameManager and
 * fills its fields with the UI view, the player and lighter, the NPCs, the guards, the ghost head
 * and the cameras, and it wires UI buttons to manager methods. Obj, Label, Fader and
 * EventSystemObj come from the other half of this partial class.
 */
using Sound;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The game's scenes: the loader, the game base (GameManager with the player, the characters, the
    /// cameras and the game UI), the map and cinema scenes (their root objects only: level content is
    /// scene data) and the intro and prologue scenes.
    /// </summary>
    public static partial class SceneTable
    {
        /// <summary>
        /// Each name here is parsed as a MapType member and also names the root object of that
        /// map's scene.
        /// </summary>
        static readonly string[] mapRoots = { "MainBuilding1", "MainBuilding2", "NewBuilding", "Hall", "Maze", "Ending" };

        static void RegisterGameScenes()
        {
            Host.RegisterScene(Constants.sceneGame, BuildGame);
            Host.RegisterScene(Constants.sceneGameBase, BuildGameBase);
            Host.RegisterScene(Constants.sceneSchoolNight, BuildIntro);
            Host.RegisterScene(Constants.sceneSchoolBack, BuildPrologue);
            foreach (string root in mapRoots)
            {
                // Enum.Parse without the ignore-case flag throws for any name that does not match
                // a member exactly.
                MapType map = (MapType)System.Enum.Parse(typeof(MapType), root);
                string name = GameHelper.GetMapSceneName(map);
                // The lambda captures root, and each foreach iteration has its own variable, so
                // every map scene builds its own root.
                Host.RegisterScene(name, () => Obj(root));
            }
            // Every MapType value is tried, not only the ones in mapRoots.
            foreach (MapType map in System.Enum.GetValues(typeof(MapType)))
            {
                string name = GameHelper.GetCinemaSceneName(map);
                // An empty cinema name means the map has no cinema scene, so nothing is registered
                // for it.
                if (name != string.Empty)
                {
                    // The same name serves as both the scene name and the name of its root object.
                    Host.RegisterScene(name, () => Obj(name));
                }
            }
        }

        /// A view placed in the scene being built: it wakes with the scene.
        static GameObject View(string path)
        {
            return Host.Place(Resources.Load<GameObject>(path), null);
        }

        static Button ButtonAt(GameInterface ui, string path)
        {
            // If the path is missing from the view, Find returns null and the GetComponent call
            // throws, so these paths must match the GameInterface hierarchy.
            return ui.transform.Find(path).GetComponent<Button>();
        }

        /// "SceneGame": the level loader with its loading screen.
        static void BuildGame()
        {
            // The loading screen is handed to the loader through its loadingUI field.
            LevelLoader loader = Obj("LevelLoader").AddComponent<LevelLoader>();
            loader.loadingUI = View("Prefabs/UI/Game/LoadingUI");
        }

        /// <summary>
        /// Builds a named, tagged character on the given layer and position with a
        /// CharacterController, adds T, and gives it the mesh prefab loaded from
        /// "Prefabs/Characters/" plus mesh.
        /// </summary>
        static T Character<T>(string name, string layer, string tag, string mesh, Vector3 position) where T : CharacterBehaviour
        {
            GameObject go = Obj(name);
            go.tag = tag;
            go.layer = LayerMask.NameToLayer(layer);
            go.transform.position = position;
            CharacterController controller = go.AddComponent<CharacterController>();
            // With a controller height of 2, the center is at y 1, so the capsule spans 0 to 2
            // above the object's origin.
            controller.center = new Vector3(0f, controller.height * 0.5f, 0f);   // standing on its feet
            // The test uses the type argument, so the agent is already on the object when
            // AddComponent<T> runs T's Awake.
            if (typeof(AICharacterBehaviour).IsAssignableFrom(typeof(T)))
            {
                go.AddComponent<NavMeshAgent>().enabled = false;
            }
            T character = go.AddComponent<T>();
            character.meshPrefab = Resources.Load<GameObject>("Prefabs/Characters/" + mesh);
            return character;
        }

        /// <summary>
        /// Every camera gets CC_Levels, and the tag defaults to "Untagged".
        /// </summary>
        static Camera CameraObj(string name, bool enabled, string tag = "Untagged")
        {
            GameObject go = Obj(name);
            go.tag = tag;
            Camera camera = go.AddComponent<Camera>();
            camera.enabled = enabled;
            go.AddComponent<CC_Levels>();
            return camera;
        }

        /// A cutscene camera with the effects the white-out and the CCTV mode switch.
        static Camera CinemaCameraObj(string name)
        {
            // Like every cutscene camera, it starts disabled, and its extra filters are added
            // switched off.
            Camera camera = CameraObj(name, false);
            camera.gameObject.AddComponent<CC_LookupFilter>().enabled = false;
            camera.gameObject.AddComponent<CameraFilterPack_Oculus_NightVision3>().enabled = false;
            camera.gameObject.AddComponent<FlareLayer>();
            return camera;
        }

        /// "SceneGameBase": GameManager and every object its fields name.
        static void BuildGameBase()
        {
            Fader();
            EventSystemObj();
            // The "2D" parent is created here, and the blackscreen under it starts inactive.
            GameObject blackscreen = Obj("blackscreen", Obj("2D"), false);
            blackscreen.AddComponent<Image>();

            GameManager manager = Obj("GameManager").AddComponent<GameManager>();
            GameInterface ui = View("Prefabs/UI/Game/GameInterface").GetComponent<GameInterface>();
            // The interface's Canvas starts disabled, so the game UI stays hidden until something
            // enables it.
            ui.GetComponent<Canvas>().enabled = false;
            manager.UI = ui;
            // The skip button is both stored on the manager and wired to SkipCurrentCinemaTake
            // just below.
            manager.cinemaSkip = ui.transform.Find("Letterbox/SkipButton").gameObject;
            manager.purchaseUI = ui.transform.Find("PurchaseUI").gameObject;
            ButtonAt(ui, "Letterbox/SkipButton").onClick.AddListener(manager.SkipCurrentCinemaTake);
            // The two selection buttons pass the fixed choices 1 and 2.
            ButtonAt(ui, "CinemaSelection/SelectionPanel/Selection1").onClick.AddListener(() => manager.ConfirmSelectionStatement(1));
            ButtonAt(ui, "CinemaSelection/SelectionPanel/Selection2").onClick.AddListener(() => manager.ConfirmSelectionStatement(2));
            ButtonAt(ui, "PurchaseUI/Market").onClick.AddListener(manager.GoMarket);
            ButtonAt(ui, "Inventory/SystemPanel/ExitToLobby").onClick.AddListener(manager.OnExitToLobby);

            manager.player = Character<PlayerBehaviour>("Player", Constants.layerPlayer, Constants.tagPlayer, "Player", Vector3.zero);
            // The lighter behaviour sits on the player, while its Light lives on a child object
            // named "Lighter".
            LighterBehaviour lighter = manager.player.gameObject.AddComponent<LighterBehaviour>();
            manager.player.lighter = lighter;
            lighter.lighter = Obj("Lighter", manager.player.gameObject);
            lighter.light = lighter.lighter.AddComponent<Light>();
            ButtonAt(ui, "Controls/Lighter").onClick.AddListener(() => lighter.Toggle(false));

            // The four girls share the "Girl" mesh and stand 2 units apart on x, from 10 to 16;
            // the guards stand at -20 and -22.
            manager.heeMin = Character<NonPlayerBehaviour>("HeeMin", Constants.layerHeeMin, Constants.tagNonPlayer, "Girl", new Vector3(10f, 0f, 0f));
            manager.sungA = Character<NonPlayerBehaviour>("SungA", Constants.layerSungA, Constants.tagNonPlayer, "Girl", new Vector3(12f, 0f, 0f));
            manager.jiHyeon = Character<NonPlayerBehaviour>("JiHyeon", Constants.layerJiHyeon, Constants.tagNonPlayer, "Girl", new Vector3(14f, 0f, 0f));
            manager.soYoung = Character<NonPlayerBehaviour>("SoYoung", Constants.layerSoYoung, Constants.tagNonPlayer, "Girl", new Vector3(16f, 0f, 0f));
            manager.bonGu = Character<SecurityGuardBehaviour>("BonGu", Constants.layerBonGu, Constants.tagEnemy, "Guard", new Vector3(-20f, 0f, 0f));
            manager.dalSu = Character<SecurityGuardBehaviour>("DalSu", Constants.layerDalSu, Constants.tagEnemy, "Guard", new Vector3(-22f, 0f, 0f));
            manager.bonGu.attackStateName = manager.dalSu.attackStateName = "Attack";   // the guards' swing state (inspector value)
            // The head is not built through Character, so it has no CharacterController; its
            // MeshRenderer is added before the behaviour.
            GameObject head = Obj("WomanHead");
            head.layer = LayerMask.NameToLayer(Constants.layerGhost);
            head.AddComponent<MeshRenderer>();
            manager.womanHead = head.AddComponent<GhostWomanHeadBehaviour>();

            // This is the only camera built enabled and tagged "MainCamera", which is what
            // Camera.main looks for.
            Camera main = CameraObj("MainCamera", true, "MainCamera");
            main.gameObject.AddComponent<CC_RadialBlur>();
            main.gameObject.AddComponent<FlareLayer>();
            main.gameObject.AddComponent<CameraFilterPack_Oculus_NightVision3>().enabled = false;
            manager.mainCamera = main.gameObject.AddComponent<MainCameraBehaviour>();
            manager.mainCamera.thirdPersonCameraPos = new Vector3(0.3f, 1.5f, 2.0f);   // the offset its code comments name
            Camera point = CameraObj("PointCamera", false);
            point.gameObject.AddComponent<CC_RadialBlur>();
            Obj("Light", point.gameObject).AddComponent<Light>().enabled = false;
            manager.pointCamera = point.gameObject.AddComponent<PointCameraBehaviour>();
            // The touch panel comes from the interface view, so a wrong path throws here as in
            // ButtonAt.
            manager.pointCamera.touchPanel = ui.transform.Find("Controls/TouchPanel").GetComponent<TouchPanelBehaviour>();
            manager.cinemaCamera = CameraObj("CinemaCamera", false);
            manager.cinemaCamera1 = CinemaCameraObj("CinemaCamera1");
            manager.cinemaCamera2 = CinemaCameraObj("CinemaCamera2");
            manager.cinemaAssets = Obj("CinemaAssets");
            // The item renderer is optional: when View yields null, manager.itemRenderer is left
            // unset.
            GameObject itemRenderer = View("Prefabs/Game/ItemRenderer");
            if (itemRenderer != null)
            {
                manager.itemRenderer = itemRenderer.GetComponent<ItemRendererBehaviour>();
            }
        }

        /// <summary>
        /// Makes count empty labels named Text1 to TextN under parent; for example, count 4 gives
        /// Text1 to Text4.
        /// </summary>
        static Text[] Captions(GameObject parent, int count)
        {
            var texts = new Text[count];
            for (int i = 0; i < count; i++)
            {
                texts[i] = Label("Text" + (i + 1), parent, "");
            }
            return texts;
        }

        /// "Scene_School_night": the intro cinema with its captions and trigger.
        static void BuildIntro()
        {
            GameObject root = Obj("IntroScene");
            IntroScene intro = root.AddComponent<IntroScene>();
            intro._intro_trigger = Obj("IntroTrigger", root).AddComponent<EventTrigger>();
            // The intro has four captions, and BlackBoard is a bare root object with no
            // components.
            intro._local_texts = Captions(Obj("Captions", root), 4);
            Obj("BlackBoard");
        }

        /// "Scene_School_back": the prologue cinema with its captions and trigger.
        static void BuildPrologue()
        {
            GameObject root = Obj("OpenningScene");
            OpenningScene prologue = root.AddComponent<OpenningScene>();
            prologue._openning_trigger = Obj("OpenningTrigger", root).AddComponent<EventTrigger>();
            // The prologue has six captions.
            prologue._local_texts = Captions(Obj("Captions", root), 6);
        }
    }
}
