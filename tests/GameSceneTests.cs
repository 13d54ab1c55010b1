/*
 * Runs the full game scene through level loading, the intro and prologue cinemas, damage, death,
 * retries and traps, checking scene loads, UI texts, player state and logged sounds. InGameTest's
 * constructor resets the shared globals, the autosave and the static loading flag before each
 * test. Game then sets the map, loads SceneGame and runs two seconds until loading completes.
 * Texts, Shown and Loads read the result: the UI text at given paths, whether a path exists, and
 * the order of scenes from the log.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The game scene tests' helpers: a map continued into through "SceneGame", the game UI's texts.</summary>
    public abstract class InGameTest : GameTest
    {
        /// <summary>
        /// The slot number passed to Save for the autosave that continue, death and retry read.
        /// </summary>
        protected const int AutoSave = int.MaxValue;
        protected const string UI = "/GameInterface/";
        protected const string Alert = "/PopupManager/PopupCanvas/UIPopupAlert(Clone)/Panel/";

        protected InGameTest()
        {
            Global.Create();
            SaveAndLoadManager.DeleteAutoSave();    // the level table is static
            GameManager.isLoadingComplete = false;    // static, and the world reset sends no OnDestroy
        }

        protected static void Game(MapType map)
        {
            Global.playerInfo.mapID = map;
            Host.LoadScene("SceneGame");
            Host.Run(2f);
            Assert.True(GameManager.isLoadingComplete);
        }

        protected static GameManager GM
        {
            get { return GameManager.instance; }
        }

        protected static string[] Texts(params string[] paths)
        {
            return paths.Select(p => Find(p).GetComponent<Text>().text).ToArray();
        }

        /// <summary>
        /// Only checks Host.Find for null, so this is the check for paths that may be missing.
        /// </summary>
        protected static bool Shown(string path)
        {
            return Host.Find(path) != null;
        }

        /// The scenes loaded after the first one.
        protected string[] Loads()
        {
            // Strips the 15-character "[scene] loaded " prefix and skips the first load, the scene
            // the test itself asked for.
            return Lines.Where(l => l.StartsWith("[scene] loaded ")).Skip(1).Select(l => l.Substring(15)).ToArray();
        }
    }

    /// <summary>J14 level loading, J15 intro and prologue, J22 damage, death and retry.</summary>
    public class GameSceneTests : InGameTest
    {
        [Fact]
        public void ContinueShowsALoadingScreenLoadsMapBaseAndCinemaRestoresTheAutosaveFadesInAndRunsItsLoops()
        {
            Global.playerInfo.mapID = MapType.MainBuilding2;
            Global.playerInfo.playTime = 100f;
            Global.playerInfo.AddItem(40010, 2);
            SaveAndLoadManager.Save(AutoSave);
            // Reset clears the player, so the items and play time checked later come back from the
            // autosave.
            Global.playerInfo.Reset();
            Assert.True(SaveAndLoadManager.ContinuedAutoSave());
            Global.playerInfo.mapID = MapType.MainBuilding2;
            Host.LoadScene("SceneGame");
            // 0.1 s in, the loading screen is up with its tip and one of four loading images.
            Host.Run(0.1f);
            Assert.Equal(new[] { "Tip", "Hide when a guard comes near." }, Texts("/LoadingUI/Tip", "/LoadingUI/Description"));
            Assert.Matches("Loading_0[1-4]$", Find("/LoadingUI/Image").GetComponent<RawImage>().texture.name);

            Host.Run(1.5f);
            Assert.Equal(new[] { "SceneMainBuilding2", "SceneGameBase (additive)", "CinemaMainBuilding2 (additive)" }, Loads());
            Assert.False(Shown("/LoadingUI"));
            Assert.True(Find("/GameInterface").GetComponent<Canvas>().enabled);
            Assert.Equal(2, Global.playerInfo.GetItemQuantity(40010));
            Image fader = Find("/ScreenFader").GetComponent<Image>();
            Assert.True(fader.enabled);
            Host.Run(2f);
            Assert.False(fader.enabled);
            // The 100 s from the save plus roughly the 3.6 s run since.
            Assert.InRange(Global.playerInfo.playTime, 102f, 104f);
            Assert.Contains("[music] Ambience_Main2_Passageway", Lines);    // z > -51

            // -100 empties the breath, which plays the breath sound and the faster heartbeat.
            GM.UpdateBreath(-100f);
            Host.Run(0.5f);
            Assert.Equal(new[] { "[sound] breath", "[sound] SFX_System_Heartbeat_02" }, Lines.Where(l => l.StartsWith("[sound]")).Distinct());
            GM.UpdateBreath(30f);     // breathless ends above 10; the slower beat plays below 45
            Lines.Clear();
            Host.Run(1.5f);
            Assert.Equal(new[] { "[sound] SFX_System_Heartbeat_01" }, Lines.Distinct());
        }

        /// Loads the cinema scene with an entry node in its trigger, so that firing it flips isTriggered.
        static EventTrigger Cinema(string scene, string trigger)
        {
            Host.LoadScene(scene);
            EventTrigger t = Find(trigger).GetComponent<EventTrigger>();
            // Replacing the scene's nodes before Host.Run means that firing the trigger only flips
            // isTriggered, so the test sees loading finish without the cinema's own chain.
            t.nodes = new[] { new EventNode { nodeType = EventNodeType.None, intParam1 = (int)EventHandleType.OnTrigger } };
            Host.Run(0.5f);
            Assert.True(t.isTriggered);
            Assert.True(GameManager.isLoadingComplete);
            Assert.True(Find("/GameInterface").GetComponent<Canvas>().enabled);
            return t;
        }

        [Fact]
        public void IntroFillsItsCaptionsLoadsBaseThenCinemaPlacesThePlayerFiresItsTriggerAndShowsTheUI()
        {
            Cinema("Scene_School_night", "/IntroScene/IntroTrigger");
            Assert.Equal(new[] { "The school at night.", "The gate was left open.", "Something moves inside.", "There is no way back." },
                Texts("/IntroScene/Captions/Text1", "/IntroScene/Captions/Text2", "/IntroScene/Captions/Text3", "/IntroScene/Captions/Text4"));
            // The intro loads the base before its cinema; the prologue below does the reverse.
            Assert.Equal(new[] { "SceneGameBase (additive)", "CinemaSchoolNight (additive)" }, Loads());
            Assert.Equal(MapType.Intro, Global.playerInfo.mapID);
            Assert.Equal(new Vector3(0f, 0f, 69.2f), GM.player.transform.position);
            Assert.False(Shown("/BlackBoard"));
        }

        [Fact]
        public void PrologueFillsItsCaptionsLoadsCinemaThenBasePlacesThePlayerAndFiresItsTrigger()
        {
            Cinema("Scene_School_back", "/OpenningScene/OpenningTrigger");
            Assert.Equal(new[] { "Earlier that day.", "The doors closed behind him." }, Texts("/OpenningScene/Captions/Text1", "/OpenningScene/Captions/Text6"));
            Assert.Equal(new[] { "CinemaSchoolBack (additive)", "SceneGameBase (additive)" }, Loads());
            Assert.Equal(MapType.Openning, Global.playerInfo.mapID);
            Assert.Equal(new Vector3(0f, 2f, 0f), GM.player.transform.position);
            Assert.True(GM.mainCamera.enabled);
        }

        [Fact]
        public void DamageShowsTheBloodEdgeAndDeathShowsTheDiePanelThenRetriesFromTheAutosave()
        {
            Global.playerInfo.mapID = MapType.Hall;
            SaveAndLoadManager.Save(AutoSave);
            Game(MapType.MainBuilding1);
            GM.player.TakeDamage(30f, Vector3.forward);    // Normal: factor 1; a blood image per quarter lost
            Host.Frame();
            Assert.Equal(70f, Global.playerInfo.curHP);
            Assert.True(Shown(UI + "BloodyRect/Blood1"));
            Assert.False(Shown(UI + "BloodyRect/Blood2"));

            // 70 − 80 is held at 0, and the third blood image shows.
            GM.player.TakeDamage(80f, Vector3.forward);
            Host.Frame();
            Assert.Equal(0f, Global.playerInfo.curHP);
            Assert.True(Shown(UI + "BloodyRect/Blood3"));
            Assert.False(Shown(UI + "DiePanel"));
            // The die panel appears only after about five seconds; the retry follows about eight
            // seconds later and reloads SceneGame at the autosaved Hall.
            Host.Run(5.1f);
            Assert.Equal(new[] { "You were caught.", "" }, Texts(UI + "DiePanel/Description", UI + "DiePanel/MagicPenCount"));
            Host.Run(8.1f);
            Assert.Equal(new[] { "SceneGame" }, Host.ActiveScenes());
            Assert.Equal(MapType.Hall, Global.playerInfo.mapID);
        }

        [Fact]
        public void VeryHardCountsThePensAtStartAndDeathAndRetriesOnlyWithAPenInTheLobbyWithoutAutosave()
        {
            Global.playerInfo.difficulty = LevelofDifficulty.VeryHard;
            Global.playerInfo.AddItem(40040, 2);
            Game(MapType.MainBuilding1);
            Assert.False(Global.playerInfo.HasItem(40040));    // the level holds no unused pen
            // With no autosave, the reload leaves the game base loaded.
            GM.ReloadAutoSave();
            Host.Frame();
            Assert.Contains("SceneGameBase", Host.ActiveScenes());

            Global.playerInfo.AddItem(40040, 3);
            GM.player.DieSuddenly();
            Host.Run(0.1f);
            // Three of item 40040 were added and one is used, leaving the 2 shown.
            Assert.Equal(new[] { "A magic pen will be used to try again.", "Magic pens left: 2" }, Texts(UI + "DiePanel/Description", UI + "DiePanel/MagicPenCount"));
            // With no autosave, the retry goes to SceneMainLobby.
            Host.Run(8.1f);
            Assert.Equal(new[] { "SceneMainLobby" }, Host.ActiveScenes());
        }

        [Fact]
        public void ALaunchedTrapHurtsThePlayerOnceInRangeOnly()
        {
            Game(MapType.MainBuilding1);
            TrapBehaviour near = null, far = null;
            Host.Build(() =>
            {
                near = new GameObject("Trap").AddComponent<TrapBehaviour>();
                near.transform.position = new Vector3(0.3f, 2f, 0f);    // height is ignored
                near.hitSoundName = "SFX_Char_Hit";
                far = new GameObject("FarTrap").AddComponent<TrapBehaviour>();
                far.transform.position = new Vector3(0.6f, 0f, 0f);
            });
            // Both traps are launched with the same values; only the near one, 0.3 along x against
            // 0.6, hurts the player, and the 20 HP lost equals one hit of the second argument.
            near.Launch(1f, 20f);
            far.Launch(1f, 20f);
            Host.Run(1.2f);
            Assert.Equal(80f, Global.playerInfo.curHP);
            Assert.Contains("[sound] SFX_Char_Hit", Lines);
            Assert.False(near.gameObject.activeSelf);
        }
    }
}
