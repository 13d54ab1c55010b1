using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The scenes the game loads by name. Each builds only the root objects that its scripts look up
    /// by name or field; level content is scene data and is not written here.
    /// </summary>
    public static class SceneTable
    {
        /// The first scene: the one holding UIIntro.
        public const string Title = "SceneIntro";

        public static void Register()
        {
            Host.RegisterScene(Title, BuildTitle);
            Host.RegisterScene("SceneMainLobby", () => { });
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
        }
    }
}
