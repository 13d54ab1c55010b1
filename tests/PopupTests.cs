/*
 * Checks the popup manager's alert, store, download and server-notice popups over the lobby and
 * one stage scene, through their fluent Set... calls, the Escape key and clicks on named buttons.
 * Paths are built from the canvas constants, and each test expects a closed popup to leave nothing
 * at its path. The alert panel's height grows with its line count up to 600, after which the text
 * scrolls.
 */
using IgaworksUnityAOS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>J11: the alert, store, download and server-notice popups over the lobby.</summary>
    public class PopupTests : GameTest
    {
        const string Canvas = "/PopupManager/PopupCanvas/";
        /// <summary>
        /// Path to the alert's panel; Alert adds the trailing slash so child names can be appended.
        /// </summary>
        const string Panel = Canvas + "UIPopupAlert(Clone)/Panel";
        const string Alert = Panel + "/";

        static void Lobby()
        {
            Host.LoadScene("SceneMainLobby");
            // Half a second of frames lets the lobby finish loading before popups are made.
            Host.Run(0.5f);
        }

        static T Popup<T>() where T : UIPopup
        {
            return Singleton<PopupManager>.Instance.Generate<T>();
        }

        static string TextAt(string path)
        {
            return Find(path).GetComponent<Text>().text;
        }

        static RectTransform Rect(string path)
        {
            return Find(path).GetComponent<RectTransform>();
        }

        [Fact]
        public void AlertShowsTitleMessageAndButtonsAndGrowsWithItsText()
        {
            Lobby();
            string clicked = null;
            Popup<UIPopupAlert>().SetTitle("Notice").SetMessage("one<br>two")
                .SetPositiveListener("Yes", () => clicked = "yes").SetNegativeListener("No", () => clicked = "no").Show();
            Host.Frame();
            Assert.Equal("Notice", TextAt(Alert + "Title"));
            Assert.Null(Host.Find(Alert + "TitleImage"));
            Assert.Equal("one\ntwo", TextAt(Alert + "Scroll/Content"));
            // Two buttons sit at −150 and +150.
            Assert.Equal(new[] { -150f, 150f }, new[] { Rect(Alert + "Positive").anchoredPosition.x, Rect(Alert + "Negative").anchoredPosition.x });
            Click(Alert + "Negative");
            Assert.Equal("no", clicked);
            // Clicking a button runs its listener and removes the popup.
            Assert.Null(Host.Find(Alert));

            // One button, centred; no title shows the title image; ten lines grow the panel.
            Popup<UIPopupAlert>().SetTitle().SetMessage(string.Join("<br>", new string[10])).SetPositiveListener("OK").Show();
            Host.Frame();
            Assert.Null(Host.Find(Alert + "Negative"));
            Assert.Equal(0f, Rect(Alert + "Positive").anchoredPosition.x);
            Assert.NotNull(Host.Find(Alert + "TitleImage"));
            // Worked: 10 lines × 24 × 1.2 + 250 = 538 height, short enough that the text doesn't
            // scroll.
            Assert.Equal(10 * 24 * 1.2f + 250f, Rect(Panel).sizeDelta.y, 3);
            Assert.False(Find(Alert + "Scroll").GetComponent<ScrollRect>().vertical);
            Click(Alert + "Positive");
            // The OK button had no listener, so clicked keeps its earlier value.
            Assert.Equal("no", clicked);

            // Past 600 the panel stops growing and the text scrolls; two buttons go back to their places.
            Popup<UIPopupAlert>().SetMessage(string.Join("<br>", new string[20])).SetPositiveListener("A").SetNegativeListener("B").Show();
            Host.Frame();
            // Twenty lines would need 826 by the same sum, so the height is held at 600.
            Assert.Equal(600f, Rect(Panel).sizeDelta.y);
            Assert.True(Find(Alert + "Scroll").GetComponent<ScrollRect>().vertical);
            // Worked: −(576 − 350) / 2 = −113 puts the content's top at the view's top.
            Assert.Equal(-(576f - 350f) / 2f, Rect(Alert + "Scroll/Content").anchoredPosition.y, 3);   // its top at the view's top
            Assert.Equal(-150f, Rect(Alert + "Positive").anchoredPosition.x);
            Click(Alert + "Positive");
            Popup<UIPopupAlert>().SetMessage("short").SetPositiveListener("OK").Show();
            Host.Frame();
            // One short line gives a 380-high panel.
            Assert.Equal(380f, Rect(Panel).sizeDelta.y);
            Assert.False(Find(Alert + "Scroll").GetComponent<ScrollRect>().vertical);
        }

        [Fact]
        public void BackKeyClosesOnlyTheFrontPopupAsItsNegativeElsePositiveButNeverTheServerNotice()
        {
            Lobby();
            string called = null;
            Popup<UIPopupServerConnectNotice>().SetMessage("Connecting").Show();
            Popup<UIPopupAlert>().SetMessage("?").SetPositiveListener("Y", () => called = "yes").SetNegativeListener("N", () => called = "no").Show();
            // Escape reaches only the alert on top, and because it has a negative button that
            // listener runs.
            Host.PressKey(KeyCode.Escape);
            Assert.Equal("no", called);
            Assert.Null(Host.Find(Canvas + "UIPopupAlert(Clone)"));
            Assert.Equal("Connecting", TextAt(Canvas + "UIPopupServerConnectNotice(Clone)/Notice"));

            Host.PressKey(KeyCode.Escape);      // the notice stays, and the lobby does not offer to quit
            Assert.NotNull(Host.Find(Canvas + "UIPopupServerConnectNotice(Clone)"));
            Assert.Null(Host.Find(Canvas + "UIPopupAlert(Clone)"));
            // The notice is closed so the next Escape goes to the new alert.
            Popup<UIPopupServerConnectNotice>().ClosePopup();

            Popup<UIPopupAlert>().SetMessage("!").SetPositiveListener("OK", () => called = "ok").Show();
            Host.PressKey(KeyCode.Escape);
            // With no negative button, Escape runs the positive listener.
            Assert.Equal("ok", called);
            Assert.Null(Host.Find(Canvas + "UIPopupAlert(Clone)"));
            Assert.NotNull(Host.Find("/UILobby/Canvas/UILobbyNew(Clone)"));
        }

        [Fact]
        public void WithoutTheLobbyThePopupManagerTakesTheBackKeyItselfEvenWhilePaused()
        {
            Host.LoadScene("SceneStage");
            // Time is stopped to show that Escape is still handled while paused.
            Time.timeScale = 0f;
            string called = null;
            Popup<UIPopupAlert>().SetMessage("Paused").SetPositiveListener("OK", () => called = "ok").Show();
            Host.PressKey(KeyCode.Escape);
            // Time is restored before the asserts, so a failing assert does not leave it stopped.
            Time.timeScale = 1f;
            Assert.Equal("ok", called);
            Assert.Null(Host.Find(Canvas + "UIPopupAlert(Clone)"));
        }

        [Fact]
        public void StoreButtonRecordsTheEventAndOpensTheStorePage()
        {
            Lobby();
            // The plugin's recorded calls are cleared, so the assert below sees only this click's
            // call.
            IgaworksUnityPluginAOS.calls.Clear();
            Popup<UIPopupMarket>().SetTitle("Get the<br>full game").SetPositiveListener("Get", CommonUtil.MoveMarket).SetNegativeListener("Later").Show();
            Host.Frame();
            Assert.Equal("Get the\nfull game", TextAt(Canvas + "UIPopupMarket(Clone)/Panel/Title"));
            Click(Canvas + "UIPopupMarket(Clone)/Panel/Positive");
            Assert.Equal(new[] { "retention:openStore" }, IgaworksUnityPluginAOS.calls);
            // The store page is opened with the app's own identifier, as logged by the Host.
            Assert.Contains("[open] market://details?id=" + Application.identifier, Lines);
            Assert.Null(Host.Find(Canvas + "UIPopupMarket(Clone)"));
        }

        [Fact]
        public void DownloadPopupShowsItsProgressAndOffersOkWhenDone()
        {
            Lobby();
            const string D = Canvas + "UIPopupDownLoad(Clone)/";
            UIPopupDownLoad popup = Popup<UIPopupDownLoad>().SetTitle("Data").SetMessage("Get the voice data?");
            popup.Show();
            Host.Frame();
            // Before any download there is only a Negative button.
            Assert.Null(Host.Find(D + "Positive"));
            Assert.NotNull(Host.Find(D + "Negative"));

            popup.OnStartDownload();
            Assert.Equal("Downloading data...", TextAt(D + "Message"));
            Assert.Equal(0f, Rect(D + "Progress/Fill").sizeDelta.x);
            popup.OnDownLoadProgress("voice", 1, 2, 0.5f);
            // The fill is half of the 1280 full width after this progress report.
            Assert.Equal(640f, Rect(D + "Progress/Fill").sizeDelta.x);
            popup.OnEndDownload(true);
            Host.Frame();
            Assert.Equal("Download complete.", TextAt(D + "Message"));
            Assert.Equal(1280f, Rect(D + "Progress/Fill").sizeDelta.x);
            // Once the download succeeds, Negative is gone and Positive closes the popup.
            Assert.Null(Host.Find(D + "Negative"));
            Click(D + "Positive");
            Assert.Null(Host.Find(D));
        }
    }
}
