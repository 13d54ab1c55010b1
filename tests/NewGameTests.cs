/*
 * Checks the lobby paths that start or resume a game: level select for a new game, Continue from
 * the autosave, the Load screen with slot deletion, and the stage screen. SaveAs writes a save
 * from Global.playerInfo after setting its map, difficulty and play time. Slot int.MaxValue is the
 * save file named autosave, and slot 3 is gamedata3. Lobby(playedBefore) sets prev_play_game
 * before loading, which chooses between the New and Continue screens.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>J7 new game, J8 continue, J9 load and delete (the lobby), J13 the stage screen.</summary>
    public class NewGameTests : GameTest
    {
        /// <summary>
        /// Slot number that Save and GetSaveDataInfo treat as the autosave.
        /// </summary>
        const int AutoSave = int.MaxValue;
        const string Canvas = "/UILobby/Canvas/";

        public NewGameTests()
        {
            // Creates Global.playerInfo so SaveAs can run before any scene loads.
            Global.Create();
            SaveAndLoadManager.DeleteAutoSave();    // the level table is static
        }

        static void SaveAs(int slot, MapType map, LevelofDifficulty level, float playTime)
        {
            PlayerInfo p = Global.playerInfo;
            p.mapID = map;
            p.difficulty = level;
            p.playTime = playTime;
            // Each call adds one more of item 40010 to the same playerInfo, so later saves carry
            // the earlier additions.
            p.AddItem(40010, 1);
            SaveAndLoadManager.Save(slot);
        }

        static void Lobby(bool playedBefore)
        {
            // false opens UILobbyNew and true opens UILobbyContinue.
            PlayerPrefsEX.SetBool("prev_play_game", playedBefore);
            Host.LoadScene("SceneMainLobby");
            Host.Run(0.5f);
        }

        static string TextAt(string path)
        {
            return Find(path).GetComponent<Text>().text;
        }

        [Fact]
        public void NewGameOffersEachLevelAndStartsTheSchoolAtNightFromAFreshPlayer()
        {
            const string L = Canvas + "UILobbyLevelSelect(Clone)/";
            Lobby(false);
            Click(Canvas + "UILobbyNew(Clone)/Menu/NewGame");
            // No level is chosen yet, so there is no Detail panel.
            Assert.Null(Host.Find(L + "Detail"));
            // This autosave must be gone once the new game starts.
            SaveAs(AutoSave, MapType.Hall, LevelofDifficulty.Hard, 60f);      // an old game's autosave

            Click(L + "Levels/Easy");
            Assert.Equal(new[] { "Easy", "The guards are easy to escape.", "Gentle" },
                new[] { TextAt(L + "Detail/Title"), TextAt(L + "Detail/Desc/Text"), TextAt(L + "Detail/Comment") });
            Click(L + "Levels/VeryHard");
            Assert.Equal("Very Hard", TextAt(L + "Detail/Title"));
            // VeryHard shows its detail but no Start button.
            Assert.Null(Host.Find(L + "Detail/Start"));
            Click(L + "Levels/Hard");
            Assert.Equal("For experienced players", TextAt(L + "Detail/Comment"));
            Click(L + "Levels/Normal");
            Assert.Equal("Recommended", TextAt(L + "Detail/Comment"));

            // Starts with Normal, the last level clicked; playerInfo is fresh, holding only items
            // 10000 and 10010, so the 40010 added by SaveAs is gone.
            Click(L + "Detail/Start");
            PlayerInfo p = Global.playerInfo;
            Assert.Equal(new[] { "10000:1", "10010:1" }, p.items.Select(i => i.First + ":" + i.Second));
            Assert.Equal(LevelofDifficulty.Normal, p.difficulty);
            Assert.Equal(MapType.Intro, p.mapID);
            Assert.False(CommonUtil.CheckSaveFileExists("autosave"));
            Assert.Contains("[sound] start_game", Lines);
            // After 1.5 s prev_play_game is set and the night school scene is first among the
            // active scenes.
            Host.Run(1.5f);
            Assert.True(PlayerPrefsEX.GetBool("prev_play_game"));
            Assert.Equal("Scene_School_night", Host.ActiveScenes().First());
        }

        [Fact]
        public void ContinueShowsTheAutosaveAndLoadsItsMapOrTheEnding()
        {
            SaveAs(AutoSave, MapType.Hall, LevelofDifficulty.Hard, 3725f);
            Lobby(false);
            const string New = Canvas + "UILobbyNew(Clone)/Menu/NewGame/";
            // With an autosave, the New screen's NewGame button reads Continue, and 3725 s shows
            // as 01:02:05 after the difficulty, both in grey color tags.
            Assert.Equal("Continue", TextAt(New + "Text00"));
            Assert.Equal("Hall\n<color=#777777FF>Hard</color><color=#777777FF> / 01:02:05</color>", TextAt(New + "Text01"));
            Click(Canvas + "UILobbyNew(Clone)/Menu/NewGame");
            Host.Run(0.1f);
            Assert.Equal(new[] { "SceneGame" }, Host.ActiveScenes());
            Assert.Equal(MapType.Hall, Global.playerInfo.mapID);

            // An autosave on the Ending map loads that map's own scene instead of SceneGame; 7200
            // s shows as 02:00:00.
            SaveAs(AutoSave, MapType.Ending, LevelofDifficulty.VeryEasy, 7200f);
            Lobby(true);
            const string Continue = Canvas + "UILobbyContinue(Clone)/Menu/";
            Assert.Null(Host.Find(Canvas + "UILobbyNew(Clone)"));
            Assert.Equal("Ending\n<color=#777777FF>Very Easy</color><color=#777777FF> / 02:00:00</color>", TextAt(Continue + "Continue/Text01"));
            Click(Continue + "Continue");
            Host.Run(0.1f);
            Assert.Equal(new[] { GameHelper.GetMapSceneName(MapType.Ending) }, Host.ActiveScenes());
        }

        [Fact]
        public void LoadListsTheSlotsDeletesOneAfterAskingAndPlaysAnotherThroughTheAutosave()
        {
            const string Load = Canvas + "UILobbyLoad(Clone)/";
            SaveAs(1, MapType.Hall, LevelofDifficulty.Hard, 3725f);
            SaveAs(3, MapType.NewBuilding, LevelofDifficulty.Easy, 59f);
            Lobby(true);
            Click(Canvas + "UILobbyContinue(Clone)/Menu/Load");
            // Empty slots show grey text and cannot be toggled; Slot1 shows its map and time
            // inside a size tag.
            Assert.Equal("<color=#505050FF>Empty</color>", TextAt(Load + "Slots/Slot0/Text00"));
            Assert.False(Find(Load + "Slots/Slot0").GetComponent<Toggle>().interactable);
            Assert.Equal("Hall <size=18><color=#505050FF>01:02:05</color></size>", TextAt(Load + "Slots/Slot1/Text00"));
            Click(Load + "Slots/Slot3");
            Click(Load + "Back");                  // the chosen slot is forgotten on leaving
            Assert.True(Find(Canvas + "UILobbyContinue(Clone)").GetComponent<Animator>().enabled);
            Click(Canvas + "UILobbyContinue(Clone)/Menu/Load");
            Click(Load + "Slots/Slot1");
            // Selecting Slot1 turns Slot3 off.
            Assert.False(Find(Load + "Slots/Slot3").GetComponent<Toggle>().isOn);

            Click(Load + "Slots/Slot3");          // the same slot opens again
            // 59 s reads 00:00:59.
            Assert.Equal(new[] { "New Building", "00:00:59", "Easy" },
                new[] { TextAt(Load + "Detail/SaveFile/Desc"), TextAt(Load + "Detail/SaveFile/Time"), TextAt(Load + "Detail/SaveFile/Level") });
            Assert.Equal("ImgSaveSlotMap3", Find(Load + "Detail/SaveFile/Image").GetComponent<Image>().sprite.name);
            // After Positive, gamedata3 is deleted, Detail closes and Slot3 becomes an empty,
            // non-interactable slot.
            Click(Load + "Detail/Delete");
            const string Alert = "/PopupManager/PopupCanvas/UIPopupAlert(Clone)/Panel/";
            Assert.Equal("Delete this save?", TextAt(Alert + "Scroll/Content"));
            Click(Alert + "Positive");
            Assert.False(CommonUtil.CheckSaveFileExists("gamedata3"));
            Assert.Null(Host.Find(Load + "Detail"));
            Assert.Equal("<color=#505050FF>Empty</color>", TextAt(Load + "Slots/Slot3/Text00"));
            Assert.False(Find(Load + "Slots/Slot3").GetComponent<Toggle>().interactable);

            Click(Load + "Slots/Slot1");
            // Play copies the slot into the autosave and then loads SceneGame with its map.
            Click(Load + "Detail/Play");
            Host.Run(0.1f);
            Assert.Equal(MapType.Hall, SaveAndLoadManager.GetSaveDataInfo(AutoSave).mapID);
            Assert.Equal(MapType.Hall, Global.playerInfo.mapID);
            Assert.Equal(new[] { "SceneGame" }, Host.ActiveScenes());
        }

        static void Stage(string button)
        {
            Host.LoadScene("SceneStage");
            Host.Run(1.5f);
            // mapID is set to Maze before each click, so the map asserted afterwards is the one
            // the button chose.
            Global.playerInfo.mapID = MapType.Maze;
            Click("/UI/" + button);
            Host.Run(2f);
            Assert.Equal(new[] { "SceneGame" }, Host.ActiveScenes());
        }

        [Fact]
        public void StageStartsANewGameOrContinuesASlotThroughTheAutosave()
        {
            SaveAs(2, MapType.Hall, LevelofDifficulty.Normal, 10f);
            SaveAs(AutoSave, MapType.NewBuilding, LevelofDifficulty.Normal, 10f);

            // New Game starts at MainBuilding1 and removes the autosave written above.
            Stage("NewGame");
            Assert.Equal(MapType.MainBuilding1, Global.playerInfo.mapID);
            Assert.False(CommonUtil.CheckSaveFileExists("autosave"));

            // Slot2 loads save 2 and copies it into the autosave.
            Stage("Continue/Slot2");
            Assert.Equal(MapType.Hall, Global.playerInfo.mapID);
            Assert.Equal(MapType.Hall, SaveAndLoadManager.GetSaveDataInfo(AutoSave).mapID);

            // With no save at index 4, the player ends on MainBuilding1.
            Stage("Continue/Slot4");      // empty
            Assert.Equal(MapType.MainBuilding1, Global.playerInfo.mapID);
        }
    }
}
