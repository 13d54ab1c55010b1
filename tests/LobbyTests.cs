/*
 * Loads the lobby and splash scenes and advances simulated time, checking which screens, sounds,
 * fades and scene switches are present at given moments. Shown only tests whether Host.Find
 * returns an object, which the base Find treats as an active one. Times add up from the scene
 * load, and Lobby() has already run 0.5 s of them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>J5 lobby start, J6 screen stack, J12 logo splash and the older lobby.</summary>
    public class LobbyTests : GameTest
    {
        const string Canvas = "/UILobby/Canvas/";
        const string New = Canvas + "UILobbyNew(Clone)";
        const string Setting = Canvas + "UILobbySetting(Clone)";
        const string Alert = "/PopupManager/PopupCanvas/UIPopupAlert(Clone)";

        static void Lobby()
        {
            Host.LoadScene("SceneMainLobby");
            Host.Run(0.5f);
        }

        static bool Shown(string path)
        {
            return Host.Find(path) != null;
        }

        [Fact]
        public void LobbyOpensOnNewWithMusicFadeInAndTheCloudGoneAfter2_5s()
        {
            Lobby();
            Assert.True(Shown(New));
            Assert.False(Shown(Canvas + "UILobbyContinue(Clone)"));
            Assert.Contains("[music] Ambience_New_Rooftop", Lines);
            Image fader = Find("/ScreenFader").GetComponent<Image>();
            // At 0.5 s the fader is mid-fade; at 2 s it is transparent and disabled while the
            // cloud remains, and by 2.6 s the cloud is gone.
            Assert.InRange(fader.color.a, 0.3f, 0.8f);

            Host.Run(1.5f);
            Assert.False(fader.enabled);
            Assert.Equal(0f, fader.color.a);
            Assert.True(Shown("/UILobby/BlackCloud"));
            Host.Run(0.6f);
            Assert.False(Shown("/UILobby/BlackCloud"));
            // With prev_play_game set the Continue screen opens instead: NewGameTests.ContinueShows...
        }

        [Fact]
        public void ScreensStackEscapeGoesBackHomeAndFadeSwitchBehindBlockedInputAndQuitPopup()
        {
            Lobby();
            Click(New + "/Menu/Setting");
            Assert.True(Shown(Setting));
            Assert.False(Shown(New));
            // Escape pops the top screen and re-enables the New screen's Animator.
            Host.PressKey(KeyCode.Escape);
            Assert.True(Shown(New));
            Assert.False(Shown(Setting));
            Assert.True(Find(New).GetComponent<Animator>().enabled);

            Click(New + "/Menu/Setting");
            Click(Setting + "/Home");
            Assert.True(Shown(New));
            Assert.False(Shown(Setting));

            EventSystem input = Find("/EventSystem").GetComponent<EventSystem>();
            // Input is off during the fade, with the old screen still up at 0.3 s and the new one
            // by 0.6 s; the LevelSelect request made during it never shows.
            Singleton<UIManager>.Instance.OnFadeUI(UILobby.eUIList.UILobbySetting);
            Singleton<UIManager>.Instance.OnFadeUI(UILobby.eUIList.UILobbyLevelSelect);   // dropped
            Host.Run(0.3f);
            Assert.True(Shown(New));
            Assert.False(input.enabled);
            Host.Run(0.3f);
            Assert.True(Shown(Setting));
            Assert.True(input.enabled);
            Host.Run(1f);
            Assert.False(Shown(Canvas + "UILobbyLevelSelect(Clone)"));
            Host.PressKey(KeyCode.Escape);
            Assert.True(Shown(New));

            Host.PressKey(KeyCode.Escape);    // bottom screen: the quit popup
            Assert.Equal("Quit the game?", Find(Alert + "/Panel/Scroll/Content").GetComponent<Text>().text);
            Host.PressKey(KeyCode.Escape);    // closes only the popup
            Assert.False(Shown(Alert));
            Assert.True(Shown(New));
            Assert.False(Host.HasQuit);

            // A fresh Escape opens the popup again, and Positive quits.
            Host.PressKey(KeyCode.Escape);
            Click(Alert + "/Panel/Positive");
            Assert.True(Host.HasQuit);
        }

        [Fact]
        public void LogoSplashShowsLogoThenImageThenTheOldLobbyWhoseStartGoesToTheGame()
        {
            Host.LoadScene("SceneLogin");
            // The logo shows at 1.5 s and the image at 8.5 s while still in SceneLogin; SceneLobby
            // is active by 15 s.
            Host.Run(1.5f);
            Assert.True(Shown("/UI/Image-Logo"));
            Assert.False(Shown("/UI/Image-Image"));
            Host.Run(7f);
            Assert.False(Shown("/UI/Image-Logo"));
            Assert.True(Shown("/UI/Image-Image"));
            Assert.Equal(new[] { "SceneLogin" }, Host.ActiveScenes());
            Host.Run(6.5f);
            Assert.Equal(new[] { "SceneLobby" }, Host.ActiveScenes());

            Host.Run(0.5f);
            // StartGame switches to SceneGame between 2 and 3 s after the click.
            Click("/UI/StartGame");
            Host.Run(2f);
            Assert.Equal(new[] { "SceneLobby" }, Host.ActiveScenes());
            Host.Run(1f);
            Assert.Equal(new[] { "SceneGame" }, Host.ActiveScenes());
        }
    }
}
