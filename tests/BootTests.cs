/*
 * Checks game start-up through the host: the title scene initialising Global and opening the
 * analytics session, the logo and localised text picked by the config's language, the config
 * file's save and load round trip, the screen, frame-rate and quality settings chosen from the
 * screen size and the system spec, and string expansion. Each test uses the Host, ConfigPath,
 * DataDir, Lines, Click and Find members it inherits from GameTest.
 */
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>J1 title screen, J2 settings file and display settings, J3 localised text.</summary>
    public class BootTests : GameTest
    {
        [Fact]
        public void TitleBootsGlobalAndItsStartButtonLoadsTheLobby()
        {
            // The call list is reached through its type, so it is static and would still hold the
            // calls from any boot an earlier test made.
            IgaworksUnityAOS.IgaworksUnityPluginAOS.calls.Clear();
            Host.LoadScene(SceneTable.Title);
            Host.Run(0.5f);
            Assert.True(Global.IsInitialized());
            // Assert.Equal on sequences compares element by element, so the plugin calls must come
            // in exactly this order, with none before or between them.
            Assert.Equal(new[] { "InitPlugin", "startApplication", "startSession", "retention:connect" }, IgaworksUnityAOS.IgaworksUnityPluginAOS.calls);   // the analytics session
            Assert.NotNull(Host.Find("/UIIntro/Canvas/LogoGlobal"));
            Assert.Null(Host.Find("/UIIntro/Canvas/LogoKorean"));
            Assert.Contains("[music] main_logo", Lines);

            // The click starts a fade: after 0.1 s the overlay's alpha is already above zero, and
            // 0.5 s later the lobby is the only active scene.
            Click("/UIIntro/Canvas/StartButton");
            Host.Run(0.1f);
            Assert.True(Find("/UIIntro/Canvas/Fadeout").GetComponent<UnityEngine.UI.Image>().color.a > 0f);
            Host.Run(0.5f);
            Assert.Equal(new[] { "SceneMainLobby" }, Host.ActiveScenes());
        }

        [Fact]
        public void KoreanConfigPicksTheKoreanLogo()
        {
            // The file is written before the title loads so that boot reads language 0, which the
            // asserts below tie to the Korean logo.
            File.WriteAllText(ConfigPath, "language=0\n");
            Host.LoadScene(SceneTable.Title);
            Host.Frame();
            Assert.NotNull(Host.Find("/UIIntro/Canvas/LogoKorean"));
            Assert.Null(Host.Find("/UIIntro/Canvas/LogoGlobal"));
            // The same language carries past the title: the lobby menu labels and the item table
            // both come out in Korean.
            Host.LoadScene("SceneMainLobby");
            Host.Run(0.5f);
            Assert.Equal(new[] { "새 게임", "설정" }, new[] { "NewGame/Text00", "Setting/Text" }.Select(p => Find("/UILobby/Canvas/UILobbyNew(Clone)/Menu/" + p).GetComponent<UnityEngine.UI.Text>().text));
            Assert.Equal("라이터", Global.itemManager.GetItemInfo(40010).name);
        }

        [Fact]
        public void ConfigIsWrittenAndReadBackByName()
        {
            // Every value differs from the ones a fresh Config is shown to hold, so each assert
            // below proves that the field was written and read back.
            var config = new Config { controlType = 0, musicVolume = 0.25f, disableTutorial = true, language = (int)Language.German };
            config.Save(ConfigPath);
            // Three bad lines follow the saved ones: an unknown key, a line with no '=', and a
            // value that is not a number.
            File.AppendAllText(ConfigPath, "noSuchField=1\nbroken line\nresolution=abc\n");

            var read = new Config();
            read.Load(ConfigPath);
            Assert.Equal(0, read.controlType);
            Assert.Equal(0.25f, read.musicVolume);
            Assert.True(read.disableTutorial);
            Assert.Equal((int)Language.German, read.language);
            // The later line "resolution=abc" wins over the saved value and reads as 0, not the 3
            // that a fresh Config keeps when its file is missing.
            Assert.Equal(0, read.resolution);

            var missing = new Config();
            missing.Load(Path.Combine(DataDir, "none.dat"));
            Assert.Equal(3, missing.resolution);
        }

        [Fact]
        public void PlayerSettingsCapResolutionByScreenAndForceLowSpec()
        {
            // A 1280×720 screen gives resolution index 2 and 60 fps, and the screen height stays
            // at 720.
            Screen.SetResolution(1280, 720, true);
            Global.Create();
            Assert.Equal(2, Global.config.resolution);
            Assert.Equal(720, Screen.height);
            Assert.Equal(60, Application.targetFrameRate);

            // Changing the spec only takes effect through UpdatePlayerSettings, which then turns
            // on lowSpecMode and sets 853×480, 30 fps and masterTextureLimit 2; 853 is 480 × 16/9
            // = 853.3 rounded down.
            Global.system.specs = SystemManager.SystemSpec.LowSpec;
            Global.UpdatePlayerSettings();
            Assert.True(Global.config.lowSpecMode);
            Assert.Equal(480, Screen.height);
            Assert.Equal(853, Screen.width);
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Equal(2, QualitySettings.masterTextureLimit);
            // Create returns false once Global already exists, here from the Create call above.
            Assert.False(Global.Create());
        }

        [Fact]
        public void StringsExpandItemsAndKeysAndFollowTheLanguage()
        {
            // GetString looks up a plain key, expands {ITEM:id} to the item's name and {STR:key}
            // to another string, writes "(unknown)" for an unknown id or key inside braces, and
            // returns an unknown plain key unchanged.
            Global.Create();
            Assert.Equal("Continue", Global.strings.GetString("CONTINUE"));
            Assert.Equal("Lighter on the Hall", Global.strings.GetString("{ITEM:40010} on the {STR:MAP_HALL}"));
            Assert.Equal("(unknown) (unknown)", Global.strings.GetString("{ITEM:1} {STR:NO_KEY}"));
            Assert.Equal("NO_KEY", Global.strings.GetString("NO_KEY"));
            Assert.Equal("Lighter", Global.itemManager.GetItemInfo(40010).name);

            // Setting the language alone does not change the text; LoadDataFiles reloads the
            // tables in the new language, and switching back to English restores the English text.
            Global.config.language = (int)Language.French;
            Global.LoadDataFiles();
            Assert.Equal("Briquet, Grande salle", Global.strings.GetString("{ITEM:40010}, {STR:MAP_HALL}"));

            Global.config.language = (int)Language.English;
            Global.LoadDataFiles();
            Assert.Equal("Continue", Global.strings.GetString("CONTINUE"));
        }
    }
}
