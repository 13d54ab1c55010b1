/*
 * Exercises saving and loading game state end to end. A registered test scene holds probe
 * components whose Save and Load receivers pass byte arrays through LevelInfoArgs. The tests fill
 * PlayerInfo, save to a numbered slot, reset, reload the scene and load the slot back. The
 * constructor registers the scenes, creates Global and deletes the autosave before each test,
 * because level state outlives a single test. Other tests corrupt the slot file on disk and expect
 * its slot info to read as null, copy a slot into the autosave, and check PlayerInfo's item
 * arithmetic without any save.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>A level object's state as EventTrigger keeps it: private Save/Load receivers.</summary>
    public class LevelStateProbe : MonoBehaviour
    {
        /// <summary>
        /// Bytes this component hands to the save; null unless a test sets it.
        /// </summary>
        public byte[] state;
        /// <summary>
        /// Bytes the load handed back; it stays null when the load found no state for this
        /// component, which the new-game test relies on.
        /// </summary>
        public byte[] loaded;

        void Save(LevelInfoArgs args)
        {
            args.data = state;
            args.proceed = true;
        }

        void Load(LevelInfoArgs args)
        {
            loaded = args.data;
            args.proceed = true;
        }
    }

    /// <summary>Saves: PlayerInfo, SaveAndLoadManager and the save file.</summary>
    public class SaveTests : GameTest
    {
        const string Level = "SaveTestLevel";
        /// <summary>
        /// Slot number the tests pass to Save, Load and GetSaveDataInfo to mean the autosave.
        /// </summary>
        const int AutoSave = int.MaxValue;

        public SaveTests()
        {
            // "/Door" carries two receivers; "/Hidden" is an inactive root when saved.
            Host.RegisterScene(Level, () =>
            {
                var door = new GameObject("Door");
                // Two probes on one object: the round-trip test expects each to get its own bytes
                // back, in component order, so state is kept per component and not per object.
                door.AddComponent<LevelStateProbe>();
                door.AddComponent<LevelStateProbe>();
                // The test deactivates Hidden before saving and still expects its state to come
                // back.
                new GameObject("Hidden").AddComponent<LevelStateProbe>();
            });
            Host.RegisterScene("SaveTestOtherLevel", () => { });
            Global.Create();
            SaveAndLoadManager.DeleteAutoSave();    // the level table is static
        }

        /// <summary>
        /// Finds every probe on the object at the given scene path; indexes 0 and 1 follow
        /// GetComponents order.
        /// </summary>
        static LevelStateProbe[] Probes(string path)
        {
            return GameObject.Find(path).GetComponents<LevelStateProbe>();
        }

        [Fact]
        public void SaveAndLoadBringBackThePlayerTheMapAndEachObjectsState()
        {
            PlayerInfo p = Global.playerInfo;
            p.AddItem(10000, 1);
            p.AddItem(40040, 3);
            p.AddMail(5);
            p.AddDocument(7);
            p.visitZones[ZoneType.Court] = true;
            p.difficulty = LevelofDifficulty.Hard;
            p.curHP = 42f;
            p.breath = 55f;
            p.friendlyPoint[1] = 120f;
            p.mapID = MapType.Hall;
            p.playTime = 3725f;
            p.magicPens[123] = true;
            // The false entry lets the later check tell a saved false from a missing key, and the
            // negative key shows negative ids survive the round trip.
            p.magicPens[-9] = false;

            // Probe states are set only after the scene loads, because loading builds fresh probe
            // objects.
            Host.LoadScene(Level);
            Probes("/Door")[0].state = new byte[] { 1 };
            Probes("/Door")[1].state = new byte[] { 2, 2 };
            LevelStateProbe hidden = Probes("/Hidden")[0];
            hidden.state = new byte[] { 3 };
            hidden.gameObject.SetActive(false);
            SaveAndLoadManager.Save(0);

            // Reset clears the player, and reloading the scene gives new probes with empty loaded
            // fields, so every assertion below can only come from the save file.
            p.Reset();
            Host.LoadScene(Level);
            SaveAndLoadManager.Load(0);

            // Items are compared as id:count strings, so both order and counts must survive.
            Assert.Equal(new[] { "10000:1", "40040:3" }, p.items.Select(i => i.First + ":" + i.Second));
            Assert.Equal(5, p.mails.Single().First);
            Assert.Equal(7, p.documents.Single().First);
            Assert.True(p.visitZones[ZoneType.Court]);
            Assert.Equal(LevelofDifficulty.Hard, p.difficulty);
            Assert.Equal(new[] { 42f, 55f, 120f }, new[] { p.curHP, p.breath, p.friendlyPoint[1] });
            Assert.Equal(MapType.Hall, p.mapID);
            Assert.True(p.magicPens[123]);
            Assert.False(p.magicPens[-9]);
            Assert.Equal(new byte[] { 1 }, Probes("/Door")[0].loaded);
            Assert.Equal(new byte[] { 2, 2 }, Probes("/Door")[1].loaded);
            Assert.Equal(new byte[] { 3 }, Probes("/Hidden")[0].loaded);

            // Slot info is read from the file written by Save(0), so it shows the map, play time
            // and difficulty held at save time.
            SaveSlotInfo info = SaveAndLoadManager.GetSaveDataInfo(0);
            Assert.Equal(MapType.Hall, info.mapID);
            Assert.Equal(3725f, info.playTime);
            Assert.Equal(LevelofDifficulty.Hard, info.levelDifficulty);
        }

        [Fact]
        public void SlotInfoIsNullForAnEmptyTruncatedOrForeignFile()
        {
            // Slot 3 has no file yet, so its info is null before the first save.
            Assert.Null(SaveAndLoadManager.GetSaveDataInfo(3));
            SaveAndLoadManager.Save(3);
            string path = SaveAndLoadManager.GetFilePath("gamedata3");
            // Save files sit under DataDir/save as name plus .dat.
            Assert.Equal(Path.Combine(DataDir, "save", "gamedata3.dat"), path);
            byte[] good = File.ReadAllBytes(path);
            Assert.NotNull(SaveAndLoadManager.GetSaveDataInfo(3));

            // Dropping the last 3 bytes makes a file shorter than its content needs; it must read
            // as null.
            File.WriteAllBytes(path, good.Take(good.Length - 3).ToArray());
            Assert.Null(SaveAndLoadManager.GetSaveDataInfo(3));
            byte[] cut = good.Take(good.Length - 3).ToArray();
            // Even with the first four bytes set to the cut file's real length, the truncated body
            // still reads as null.
            BitConverter.GetBytes(cut.Length).CopyTo(cut, 0);      // a size field that matches
            File.WriteAllBytes(path, cut);
            Assert.Null(SaveAndLoadManager.GetSaveDataInfo(3));
            // Only the first 20 bytes are kept, far short of a whole save.
            File.WriteAllBytes(path, good.Take(20).ToArray());
            Assert.Null(SaveAndLoadManager.GetSaveDataInfo(3));

            byte[] foreign = (byte[])good.Clone();
            // Writing 5000 into bytes 4 to 7 keeps the length right but changes that field; such a
            // file must also read as null.
            BitConverter.GetBytes(5000).CopyTo(foreign, 4);
            File.WriteAllBytes(path, foreign);
            Assert.Null(SaveAndLoadManager.GetSaveDataInfo(3));
        }

        [Fact]
        public void SlotsCopyToTheAutosaveAndANewGameLeavesNoLevelStateBehind()
        {
            int pens = -1;
            // pens starts at -1, so the later check shows the successful call wrote 0 into it.
            Assert.False(SaveAndLoadManager.IsAutoSaveContinuous(ref pens));
            Assert.False(SaveAndLoadManager.ContinuedAutoSave());

            Global.playerInfo.mapID = MapType.NewBuilding;
            Host.LoadScene(Level);
            Probes("/Door")[0].state = new byte[] { 1 };
            SaveAndLoadManager.Save(2);
            SaveAndLoadManager.CopySaveDataToAutoSaveSlot(4);   // empty slot: no autosave
            Assert.False(CommonUtil.CheckSaveFileExists("autosave"));
            SaveAndLoadManager.CopySaveDataToAutoSaveSlot(2);
            Assert.True(CommonUtil.CheckSaveFileExists("autosave"));
            // Once slot 2 is copied, the autosave counts as continuous.
            Assert.True(SaveAndLoadManager.IsAutoSaveContinuous(ref pens));
            Assert.Equal(0, pens);
            Assert.True(SaveAndLoadManager.ContinuedAutoSave());
            // The autosave's slot info carries the map of the slot it was copied from.
            Assert.Equal(MapType.NewBuilding, SaveAndLoadManager.GetSaveDataInfo(AutoSave).mapID);

            // Deleting the source slot must leave the copied autosave in place.
            SaveAndLoadManager.DeleteSaveFile(2);
            Assert.False(CommonUtil.CheckSaveFileExists("gamedata2"));
            Assert.True(CommonUtil.CheckSaveFileExists("autosave"));

            // New game: the autosave goes, its load finds nothing, and the next autosave (made on
            // another map) must not carry the old game's door along.
            SaveAndLoadManager.DeleteAutoSave();
            Assert.False(SaveAndLoadManager.IsAutoSaveContinuous(ref pens));
            // Loading an autosave that does not exist must not throw.
            SaveAndLoadManager.Load(AutoSave);
            Host.LoadScene("SaveTestOtherLevel");
            // This autosave is made on a map without the door, so it must carry no door state from
            // the earlier game.
            SaveAndLoadManager.Save(AutoSave);
            Host.LoadScene(Level);
            SaveAndLoadManager.Load(AutoSave);
            // loaded stays null because the load found nothing for the door.
            Assert.Null(Probes("/Door")[0].loaded);
        }

        [Fact]
        public void ItemsSumRemoveAllWith99999AndCountZeroWhenAbsent()
        {
            // A fresh PlayerInfo outside Global, so no save state is involved.
            var p = new PlayerInfo();
            p.AddItem(1, 2);
            p.AddItem(2, 1);
            // Adding an id already held adds to its count: 2 + 3 = 5, and the list keeps
            // first-seen order 1, 2.
            p.AddItem(1, 3);
            Assert.Equal(new[] { 1, 2 }, p.items.Select(i => i.First));
            Assert.Equal(5, p.GetItemQuantity(1));
            Assert.Equal(0, p.GetItemQuantity(9));
            Assert.False(p.HasItem(9));

            // 99999 removes the item whatever its count, here 5.
            p.RemoveItem(1, 99999);
            Assert.False(p.HasItem(1));
            p.RemoveItem(2, 1);
            // Removing the last unit of item 2 drops its entry, leaving the list empty.
            Assert.Empty(p.items);
        }
    }
}
