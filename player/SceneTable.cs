using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The scenes the game loads by name. Each builds only the root objects that its scripts look up
    /// by name or field; level content is scene data and is not written here.
    /// </summary>
    public static partial class SceneTable
    {
        /// The first scene: the one holding UIIntro.
        public const string Title = "SceneIntro";

        public static void Register()
        {
            Host.RegisterScene(Title, BuildTitle);
            Host.RegisterScene("SceneMainLobby", BuildMainLobby);
            Host.RegisterScene(Constants.sceneLogin, BuildLogin);
            Host.RegisterScene(Constants.sceneLobby, BuildLobby);
            Host.RegisterScene(Constants.sceneStage, BuildStage);
            RegisterGameScenes();
        }

        static GameObject Obj(string name, GameObject parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            go.SetActive(active);
            return go;
        }

        static Text Label(string name, GameObject parent, string text, bool active = true)
        {
            Text label = Obj(name, parent, active).AddComponent<Text>();
            label.text = text;
            return label;
        }

        static Button ButtonObj(string name, GameObject parent, string label, UnityEngine.Events.UnityAction onClick)
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            button.onClick.AddListener(onClick);
            Label("Text", go, label);
            return button;
        }

        /// The root object "/ScreenFader" that the scenes' scripts find by name.
        static ScreenFaderBehaviour Fader()
        {
            GameObject go = Obj("ScreenFader");
            ScreenFaderBehaviour fader = go.AddComponent<ScreenFaderBehaviour>();
            fader.image = go.AddComponent<Image>();
            return fader;
        }

        static void EventSystemObj()
        {
            Obj("EventSystem").AddComponent<EventSystem>();
        }

        /// Lobby: UILobby with its canvas (the screens open under it), black cloud and animators.
        static void BuildMainLobby()
        {
            Fader();
            EventSystemObj();
            GameObject root = Obj("UILobby");
            UILobby lobby = root.AddComponent<UILobby>();
            lobby.canvas = Obj("Canvas", root).AddComponent<Canvas>();
            lobby.canvas.gameObject.AddComponent<RectTransform>();
            lobby.blackCloud = Obj("BlackCloud", root);
            lobby.bgAnimator = Obj("Background", root).AddComponent<Animator>();
            lobby.lightningAnimator = Obj("Lightning", root);
            lobby.rainAnimator = Obj("Rain", root).AddComponent<Animator>();
            lobby.uiTextVersion = Label("Version", root, "");
        }

        /// Logo splash: the logo and the image it shows in turn, then the fade to "SceneLobby".
        static void BuildLogin()
        {
            Fader();
            Obj("LoginManager").AddComponent<LoginManager>();
            GameObject ui = Obj("UI");
            Label("Image-Logo", ui, "logo");
            Label("Image-Image", ui, "title image");
        }

        /// The older lobby: its start button fades to "SceneGame".
        static void BuildLobby()
        {
            Fader();
            EventSystemObj();
            LobbyManager manager = Obj("LobbyManager").AddComponent<LobbyManager>();
            ButtonObj("StartGame", Obj("UI"), "Start", manager.StartGame);
        }

        /// The stage screen: new game, or continue from one of the five slots.
        static void BuildStage()
        {
            Fader();
            EventSystemObj();
            StageManager manager = Obj("StageManager").AddComponent<StageManager>();
            GameObject ui = Obj("UI");
            manager.UI = ui.AddComponent<StageInterface>();
            manager.UI.newGame = ButtonObj("NewGame", ui, "New game", manager.StartNewGame).gameObject;
            manager.UI.continueGame = Obj("Continue", ui);
            for (int i = 0; i < 5; i++)
            {
                int slot = i;
                ButtonObj("Slot" + i, manager.UI.continueGame, "Slot " + (i + 1), () => manager.StartContinuousGame(slot));
            }
        }

        /// Title: the logos by language, the start button that calls OnNextScene, the fade-out image.
        static void BuildTitle()
        {
            GameObject root = Obj("UIIntro");
            UIIntro intro = root.AddComponent<UIIntro>();
            intro.uiCamera = Obj("UICamera", root).AddComponent<Camera>();
            intro.eventSystem = Obj("EventSystem", root);
            intro.eventSystem.AddComponent<EventSystem>();
            GameObject canvas = Obj("Canvas", root);
            canvas.AddComponent<Canvas>();
            intro.uiRoi = canvas;
            intro.mazeAnimator = Obj("Maze", canvas).AddComponent<Animator>();
            intro.wlogoAniamtor = Obj("WLogo", canvas).AddComponent<Animator>();
            intro.logoKoreanAnimator = Label("LogoKorean", canvas, "logo (Korean)", false).gameObject.AddComponent<Animator>();
            intro.logoChineseAnimator = Label("LogoChinese", canvas, "logo (Chinese)", false).gameObject.AddComponent<Animator>();
            intro.logoGlobalAnimator = Label("LogoGlobal", canvas, "logo", false).gameObject.AddComponent<Animator>();
            intro.startButton = Obj("StartButton", canvas);
            intro.startButton.AddComponent<Image>();
            intro.startButton.AddComponent<Button>().onClick.AddListener(intro.OnNextScene);
            intro.startTextAnimator = Label("StartText", intro.startButton, "TOUCH TO START").gameObject.AddComponent<Animator>();
            intro.fadeout = Obj("Fadeout", canvas, false).AddComponent<Image>();
            intro.fadeout.color = new Color(0f, 0f, 0f, 0f);
            // The game's analytics session (a class internal to the game's assembly).
            Obj("AdBrixSession").AddComponent(typeof(Global).Assembly.GetType("AdBrixSession"));
        }
    }
}
