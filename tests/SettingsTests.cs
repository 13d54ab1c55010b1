/*
 * Drives the lobby settings screen through clicks and slider values, then reads config.dat into a
 * fresh Config to see what was written. Each panel edits Global.config at once, but the file is
 * written only when the panel closes, either by switching tabs or by Back. Turning on low-spec
 * mode or changing the language raises a restart popup on Back. For low-spec mode, Negative saves
 * the other edits without it. Positive saves everything and quits.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>J10: the settings screen, its four panels, config.dat and the restart popups.</summary>
    public class SettingsTests : GameTest
    {
        /// <summary>
        /// Path prefix of the settings screen under the lobby canvas; every panel path is appended
        /// to it.
        /// </summary>
        const string S = "/UILobby/Canvas/UILobbySetting(Clone)/";
        /// <summary>
        /// Path prefix of the alert popup that asks about restarting.
        /// </summary>
        const string Popup = "/PopupManager/PopupCanvas/UIPopupAlert(Clone)/Panel/";

        static void OpenSettings()
        {
            Host.LoadScene("SceneMainLobby");
            Host.Run(0.5f);
            Click("/UILobby/Canvas/UILobbyNew(Clone)/Menu/Setting");
        }

        static Toggle Toggle(string path)
        {
            return Find(S + path).GetComponent<Toggle>();
        }

        /// <summary>
        /// Reads config.dat from disk into a new Config, so it shows only what was written and not
        /// the live Global.config.
        /// </summary>
        Config Saved()
        {
            var saved = new Config();
            saved.Load(ConfigPath);
            return saved;
        }

        [Fact]
        public void PanelsChangeTheConfigWhichIsSavedWhenThePanelCloses()
        {
            // On a 1280x720 screen, HD is the current resolution and FHD cannot be chosen, as
            // checked after the tab switch.
            Screen.SetResolution(1280, 720, true);
            OpenSettings();
            Config config = Global.config;

            Click(S + "Tabs/Control");
            Assert.NotNull(Host.Find(S + "Bg"));
            // The sensitivity slider starts at 0.5 with the default config.
            Assert.Equal(0.5f, Find(S + "ControlSetting/Sensitivity").GetComponent<Slider>().value);
            Click(S + "ControlSetting/ControlType/OneHand");
            Assert.Equal(0, config.controlType);
            Assert.False(Toggle("ControlSetting/ControlType/Pro").isOn);
            Host.Set(Find(S + "ControlSetting/Sensitivity"), "0.25");
            // Worked values: slider 0.25 gives 0.5 / 0.75 ≈ 0.6667, and slider 0.75 gives 1.5;
            // both are compared to 4 decimal places.
            Assert.Equal(0.5f / 0.75f, config.controlSensitivity, 4);
            Host.Set(Find(S + "ControlSetting/Sensitivity"), "0.75");
            Assert.Equal(1.5f, config.controlSensitivity, 4);
            Click(S + "ControlSetting/Tutorial");
            Click(S + "ControlSetting/Prologue");
            Assert.True(config.disableTutorial && config.disablePrologue);

            Click(S + "Tabs/Graphic");     // the control panel closes and saves
            Assert.Null(Host.Find(S + "ControlSetting"));
            // controlType 0 is already in the file right after the tab switch, so closing the
            // control panel wrote it.
            Assert.Equal(0, Saved().controlType);
            Assert.True(Toggle("GraphicSetting/Resolution/HD").isOn);
            Assert.False(Toggle("GraphicSetting/Resolution/FHD").interactable);
            Assert.Equal("SD (853x 480)", Find(S + "GraphicSetting/Resolution/SD/Text").GetComponent<Text>().text);
            Click(S + "GraphicSetting/Resolution/SD");
            Assert.Equal(1, config.resolution);
            // Choosing SD sets resolution to 1 and brings the screen height to 480 at once.
            Assert.Equal(480, Screen.height);
            Click(S + "GraphicSetting/AnimationBlend");
            // Turning AnimationBlend off clears screenEffect and disables the brightness slider;
            // the second click turns it back on before brightness is set.
            Assert.False(config.screenEffect);
            Assert.False(Find(S + "GraphicSetting/Brightness").GetComponent<Slider>().interactable);
            Click(S + "GraphicSetting/AnimationBlend");
            Host.Set(Find(S + "GraphicSetting/Brightness"), "0.4");
            Assert.Equal(0.4f, config.gamma);

            Click(S + "Tabs/Sound");
            Assert.Null(Host.Find(S + "GraphicSetting"));
            Click(S + "SoundSetting/EnableSound");
            Click(S + "SoundSetting/EnableMusic");
            Host.Set(Find(S + "SoundSetting/MusicVolume"), "0.3");
            // Both toggles start on, and one click each turns them off.
            Assert.False(config.enableSound || config.enableMusic);
            Assert.Equal(0.7f, Saved().musicVolume);      // not saved while the panel shows

            Click(S + "Back");
            Config saved = Saved();
            // After Back, the file holds the edits from all three panels, and the lobby menu shows
            // again.
            Assert.Equal(new object[] { 0, 1.5f, true, true }, new object[] { saved.controlType, saved.controlSensitivity, saved.disableTutorial, saved.disablePrologue });
            Assert.Equal(new object[] { 1, true, 0.4f }, new object[] { saved.resolution, saved.screenEffect, saved.gamma });
            Assert.Equal(new object[] { false, false, 0.3f }, new object[] { saved.enableSound, saved.enableMusic, saved.musicVolume });
            Assert.True(Host.Find("/UILobby/Canvas/UILobbyNew(Clone)") != null);
        }

        [Fact]
        public void LowSpecModeAsksToRestartCancelSavesWithoutItConfirmSavesAndQuits()
        {
            OpenSettings();
            Click(S + "Tabs/Graphic");
            // Brightness is changed along with low-spec mode so the cancel path can show that the
            // other edits are still written.
            Click(S + "GraphicSetting/LowSpecMode");
            Host.Set(Find(S + "GraphicSetting/Brightness"), "0.2");
            Click(S + "Back");
            Assert.Equal("The game will close to apply the graphics settings. Continue?", Find(Popup + "Scroll/Content").GetComponent<Text>().text);
            Click(Popup + "Negative");
            // After Negative, lowSpecMode is not written, gamma 0.2 is written, and the game keeps
            // running.
            Assert.False(Saved().lowSpecMode);
            Assert.Equal(0.2f, Saved().gamma);
            Assert.False(Host.HasQuit);

            Click("/UILobby/Canvas/UILobbyNew(Clone)/Menu/Setting");
            Click(S + "Tabs/Graphic");
            // After reopening the screen, the low-spec toggle reads off again.
            Assert.False(Toggle("GraphicSetting/LowSpecMode").isOn);
            Click(S + "GraphicSetting/LowSpecMode");
            Click(S + "Back");
            Click(Popup + "Positive");
            Assert.True(Saved().lowSpecMode);
            Assert.True(Host.HasQuit);
        }

        [Fact]
        public void LanguageChangeAsksToRestartAndConfirmSavesLanguageAndVoiceAndQuits()
        {
            OpenSettings();
            Click(S + "Tabs/Language");
            Assert.True(Toggle("LanguageSetting/Languages/English").isOn);
            Click(S + "LanguageSetting/Languages/French");
            Click(S + "LanguageSetting/Voices/VoiceKorean");
            Assert.Equal((int)Language.English, Global.config.language);   // pending until confirmed
            Click(S + "Back");
            Assert.Equal("The game will close to apply the language. Continue?", Find(Popup + "Scroll/Content").GetComponent<Text>().text);
            Click(Popup + "Positive");
            // Positive writes both the chosen language and the chosen voice before quitting.
            Assert.Equal((int)Language.French, Saved().language);
            Assert.Equal((int)Language.Korean, Saved().voice);
            Assert.True(Host.HasQuit);
        }
    }
}
