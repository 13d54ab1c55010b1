/*
 * Drives the in-game UI of a MainBuilding2 run through clicks, key and axis input and simulated
 * frames, then checks the resulting texts, toggles, sounds written to Lines, time scale and saved
 * data. Click advances one frame after each click, so a panel opened by one click exists before
 * the next path is looked up. Menu opens the inventory from the HUD button first, because every
 * Inv path lives inside it. Global state changed by a test, such as the difficulty or config, is
 * not restored here; each test relies on the fresh Global statics its own instance gets from the
 * base constructor.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>J19 items, mails, documents; J20 in-game save; J21 options and rebinding; J33 in-game messages.</summary>
    public class GameUITests : InGameTest
    {
        /// <summary>
        /// Paths nest: Opt expands to UI + "Inventory/SystemPanel/OptionPanel/", so a wrong segment
        /// in Inv breaks every path built on it.
        /// </summary>
        const string Inv = UI + "Inventory/";
        const string Sys = Inv + "SystemPanel/";
        const string Opt = Sys + "OptionPanel/";

        /// <summary>
        /// Every test starts inside MainBuilding2; the Map_MainBuilding2 panels, the "Main Building
        /// 2" slot text and the ImgSaveSlotMap2 sprite asserted below depend on this map.
        /// </summary>
        public GameUITests()
        {
            Game(MapType.MainBuilding2);
        }

        /// <summary>
        /// Find asserts that the object is active, so IsOn fails on a hidden toggle instead of
        /// reading its stored state.
        /// </summary>
        static bool IsOn(string path)
        {
            return Find(path).GetComponent<Toggle>().isOn;
        }

        /// Opens the inventory with the HUD button, then clicks along the paths.
        static void Menu(params string[] paths)
        {
            Click(UI + "Controls/InventoryButton");
            // Paths are clicked in order with a frame after each, so a later path may name an
            // object that an earlier click opened.
            foreach (string path in paths)
            {
                Click(path);
            }
        }

        [Fact]
        public void PickupsOpenTheInventoryOnTheNewEntryOrSayObtainedAndItListsThem()
        {
            // On a first pickup with the last argument true, the inventory opens on the new entry
            // and renders its model; the same call later, once the item is owned, gives the
            // Obtained message instead.
            GM.AddItem(10010, 1, true);
            Host.Frame();
            Assert.Contains("[sound] item_get (item_get)", Lines);
            Assert.Equal(new[] { "> Notebook", "Notebook", "A school notebook." }, Texts(Inv + "BackpackPanel/List", Inv + "Titlebar/Title", Inv + "Titlebar/Description"));
            Assert.Equal("Item_Notebook(Clone)", GM.itemRenderer.item.name);
            Click(Inv + "Close");
            // Closing the inventory clears the rendered item.
            Assert.Null(GM.itemRenderer.item);

            GM.AddItem(40010, 1, false);
            GM.AddItem(10010, 1, true);     // not new: a message instead
            Assert.Equal("Obtained Notebook.", Texts(UI + "MonologueMessageBar/Text")[0]);
            Assert.True(Shown(UI + "Controls/InventoryButton/InventoryNotice"));
            GM.AddMail(10000);
            Assert.Contains("[sound] SFX_System_Get_Massage", Lines);
            Assert.True(Shown(UI + "Controls/InventoryButton/MailNotice"));
            GM.AddDocument(7, false);
            GM.RemoveItem(40010, 1);
            Menu();
            // Opening the menu clears the mail notice that AddMail set.
            Assert.False(Shown(UI + "Controls/InventoryButton/MailNotice"));
            Assert.Equal("> A message from an unknown number.", Texts(Inv + "MailPanel/List")[0]);
            Click(Inv + "Tabs/Backpack");
            // The second Notebook stacks onto the first row with a count rather than adding a row.
            Assert.Equal("> Notebook x2", Texts(Inv + "BackpackPanel/List")[0]);
            Click(Inv + "Tabs/Document");
            Assert.Equal("> 7", Texts(Inv + "DocumentPanel/List")[0]);    // no document data ships
            Global.playerInfo.difficulty = LevelofDifficulty.VeryHard;    // only the first mail comes
            GM.AddMail(10001);
            Assert.Single(Global.playerInfo.mails);
        }

        [Fact]
        public void MapTabNeedsTheMapItemAndMarksThePlayerOnHisFloor()
        {
            const string Map = Inv + "MapPanel/";
            // y = 3.5 lies on floor 2 by GetCurrentFloor (3 ≤ y < 6), so the 2F toggle and its map
            // are the ones chosen when the map view opens.
            GM.player.transform.position = new Vector3(30f, 3.5f, -20f);
            Menu(Inv + "Tabs/Map");
            Assert.Equal("Map", Texts(Inv + "Titlebar/Title")[0]);
            Assert.Contains("[sound] inventory_map_open", Lines);
            // Without item 10020 the Map tab still opens, but no floor map is shown.
            Assert.False(Shown(Map + "Scroll/Map_MainBuilding2_2F"));

            Click(Inv + "Close");
            Global.playerInfo.AddItem(10020, 1);
            // No tab is clicked here, yet the map floors are found, so the inventory reopens on
            // the map view it was closed on.
            Menu();
            Assert.True(IsOn(Map + "Floors_MainBuilding2/2F"));
            Transform marker = Find(Map + "Scroll/Map_MainBuilding2_2F/PlayerMarker").transform;
            Assert.Equal(new Vector3(-3f, 2f, 0f), marker.localPosition);
            // The marker shows only on the player's floor: choosing 3F swaps the maps and hides
            // it.
            Click(Map + "Floors_MainBuilding2/3F");
            Assert.True(Shown(Map + "Scroll/Map_MainBuilding2_3F"));
            Assert.False(Shown(Map + "Scroll/Map_MainBuilding2_2F"));
            Assert.False(marker.gameObject.activeSelf);
        }

        [Fact]
        public void FieldSavePanelPausesShowsTheSlotsRefusesWhenDisabledOrVeryHardAndWritesAfterTheAlert()
        {
            const string Slots = UI + "SavePanel/Slots/";
            Global.playerInfo.difficulty = LevelofDifficulty.Hard;
            Global.playerInfo.playTime = 3725f;
            // Index 2 is shown as Slot3, with Hard and 3725 s of play time, displayed as 01:02:05
            // (3725 = 3600 + 120 + 5).
            SaveAndLoadManager.Save(2);
            GM.TRG_ShowSavePanel();
            Host.Frame();
            Assert.Contains("[sound] SFX_UI_Save_Up", Lines);
            // The panel pauses the game; time scale returns to 1 only after the post-save delay.
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("Save markers: 0", Texts(UI + "SavePanel/MarkerCount")[0]);
            // Neither the click with saving disabled nor the click on VeryHard may open the alert;
            // the Shown check after them covers both.
            GM.isSaveEnable = false;
            Click(Slots + "Slot2");
            GM.isSaveEnable = true;
            Global.playerInfo.difficulty = LevelofDifficulty.VeryHard;
            Click(Slots + "Slot2");
            Assert.False(Shown(Alert));
            Global.playerInfo.difficulty = LevelofDifficulty.Hard;
            // Slot1 holds no save: a blank description and a --:--:-- time.
            Assert.Equal(new[] { "", "--:--:--", "Main Building 2", "01:02:05", "Hard" },
                Texts(Slots + "Slot1/Desc", Slots + "Slot1/Time", Slots + "Slot3/Desc", Slots + "Slot3/Time", Slots + "Slot3/Text_level"));
            Assert.Equal("ImgSaveSlotMap2", Find(Slots + "Slot3/Image_pic").GetComponent<Image>().sprite.name);

            // An occupied slot asks to overwrite and names the save; Negative closes without
            // writing, and an empty slot asks plainly.
            Click(Slots + "Slot3");
            Assert.Equal("Overwrite this save?\nMain Building 2 / 01:02:05", Texts(Alert + "Scroll/Content")[0]);
            Click(Alert + "Negative");
            Click(Slots + "Slot2");
            Assert.Equal("Save the game here?", Texts(Alert + "Scroll/Content")[0]);
            Click(Alert + "Positive");
            // UI slots count from 1 while save indices count from 0: Slot2 wrote index 1.
            Assert.Equal(MapType.MainBuilding2, SaveAndLoadManager.GetSaveDataInfo(1).mapID);
            // By 1.6 s after Positive the panel has closed, the saved message shows and time runs
            // again.
            Host.Run(1.6f);
            Assert.False(Shown(UI + "SavePanel"));
            Assert.Equal("The game was saved.", Texts(UI + "MonologueMessageBar/Text")[0]);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void SystemTabSavePanelSpendsASaveMarkerAndIsInvalidWhileSavingIsDisabled()
        {
            // Two markers: saving from the system tab costs one, so the count drops from 2 to 1,
            // and Slot5 writes index 4.
            Global.playerInfo.AddItem((int)ItemID.SavedMarker, 2);
            Menu(Inv + "Tabs/System");
            Assert.Equal("System", Texts(Inv + "Titlebar/Title")[0]);
            Assert.Contains("[sound] inventory_system_open", Lines);
            Click(Sys + "Menus/Save");
            Assert.Equal("Save markers: 2", Texts(Sys + "SavePanel/MarkerCount")[0]);
            Click(Sys + "SavePanel/Slots/Slot5");
            Click(Alert + "Positive");
            Assert.NotNull(SaveAndLoadManager.GetSaveDataInfo(4));
            Assert.Equal("Save markers: 1", Texts(Sys + "SavePanel/MarkerCount")[0]);

            // Switching to Option hides the save panel; reopening Save while saving is disabled
            // shows the Invalid notice and no slots.
            Click(Sys + "Menus/Option");
            Assert.False(Shown(Sys + "SavePanel"));
            GM.isSaveEnable = false;
            Click(Sys + "Menus/Save");
            Assert.True(Shown(Sys + "SavePanel/Invalid"));
            Assert.False(Shown(Sys + "SavePanel/Slots/Slot1"));
        }

        [Fact]
        public void OptionsReachTheConfigAndConfigDatOnCloseAndComeBackAsSet()
        {
            // One click on AnimationBlend leaves blendWeights at 2, and after reopening the toggle
            // reads off.
            Menu(Inv + "Tabs/System", Sys + "Menus/Option", Opt + "Tabs/Graphic", Opt + "Graphic/AnimationBlend", Opt + "Tabs/Control");
            Host.Set(Find(Opt + "Control/Sensitivity"), "0.25");
            Click(Opt + "Tabs/Sound");
            Click(Opt + "Sound/EnableMusic");
            Host.Set(Find(Opt + "Sound/MusicVolume"), "0.3");
            Host.Frame();
            Assert.Equal(2, Global.config.blendWeights);
            Assert.Equal(0.5f / 0.75f, Global.config.controlSensitivity, 4);
            Assert.False(Global.config.enableMusic);
            // Changes reach Global.config at once, but config.dat is written only when the
            // inventory closes.
            Assert.False(File.Exists(ConfigPath));

            Click(Inv + "Close");
            // The invariant culture set in the base constructor keeps the volume written as 0.3
            // rather than 0,3.
            string dat = File.ReadAllText(ConfigPath);
            Assert.Contains("blendWeights=2", dat);
            Assert.Contains("musicVolume=0.3", dat);
            // Menu reopens on the system tab, so only Option and Graphic need clicking.
            Menu(Sys + "Menus/Option", Opt + "Tabs/Graphic");
            Assert.False(IsOn(Opt + "Graphic/AnimationBlend"));    // the mended slip: "off" came back on
            Assert.Equal(2, Global.config.blendWeights);
        }

        [Fact]
        public void GamepadRebindingWaitsForAStrongAxisOrAButton()
        {
            const string Pad = Opt + "Gamepad/";
            Menu(Inv + "Tabs/System", Sys + "Menus/Option", Opt + "Tabs/Gamepad", Pad + "Run/Button");
            Assert.Equal(0, Global.config.joypadRun);    // neutral while binding
            Host.PressKey(KeyCode.JoystickButton5);
            // A button press binds at once, storing the KeyCode as an int and labelling the row
            // with its enum name.
            Assert.Equal((int)KeyCode.JoystickButton5, Global.config.joypadRun);
            Assert.Equal("JoystickButton5", Texts(Pad + "Run/Button/Text")[0]);

            // Half deflection held for 0.2 s is too weak, and the binding stays at -1 while it
            // waits.
            Click(Pad + "Horizontal2/Button");
            Host.SetAxis("JoystickAxis5", 0.5f);
            Host.Run(0.2f);
            Assert.Equal(-1, Global.config.joypadHor2);
            // Full deflection binds axis 5 in one frame; the axis is then set back to 0 so later
            // frames see no input.
            Host.SetAxis("JoystickAxis5", 1f);
            Host.Frame();
            Host.SetAxis("JoystickAxis5", 0f);
            Assert.Equal(5, Global.config.joypadHor2);
            Assert.Equal("Axis 5", Texts(Pad + "Horizontal2/Button/Text")[0]);
        }

        [Fact]
        public void TutorialShowsTitlePictureAndTextPausesAndResumesOnClose()
        {
            const string T = UI + "Tutorial/Panel/";
            UITutorial tutorial = Find(UI + "Tutorial").GetComponent<UITutorial>();
            // After 0.5 s the panel has its title, description and picture and the game is paused;
            // HideTutorial restores time scale 1.
            tutorial.ShowTutorial((int)TutorialId.UI_MENU);
            Host.Run(0.5f);
            Assert.Equal(new[] { "Menu", "Open the menu to see items, documents and the map.\nThe shortcut opens the documents." }, Texts(T + "Title", T + "Description"));
            Assert.NotNull(Find(T + "Image").GetComponent<Image>().sprite);
            Assert.False(Shown(T + "Close"));    // the menu tutorial offers the shortcut instead
            Assert.Equal(0f, Time.timeScale);
            tutorial.HideTutorial();
            Assert.Equal(1f, Time.timeScale);
            // With disableTutorial set, ShowTutorial leaves the panel hidden.
            Global.config.disableTutorial = true;
            tutorial.ShowTutorial(1);
            Assert.False(Shown(T));
        }

        [Fact]
        public void TimeAttackAlarmCountsDownInGameTimeAndCallsBackOnce()
        {
            TimeAttackAlarmBehaviour alarm = Find(UI + "TimeAttackAlarm").GetComponent<TimeAttackAlarmBehaviour>();
            int calls = 0;
            // The countdown runs 5 s of game time: after 2.5 s the text reads 0:02 and the mask
            // fill is 2.5 / 5 = 0.5.
            alarm.Show(5f, () => calls++);
            Host.Run(2.5f);
            Assert.Equal("0:02", Texts(UI + "TimeAttackAlarm/Text")[0]);
            Assert.Equal(0.5f, Find(UI + "TimeAttackAlarm/Mask").GetComponent<Image>().fillAmount, 2);
            // At time scale 0 the countdown stalls, so 5 more seconds bring no callback; 2.6 s at
            // normal speed brings the total to 5.1 s, past 5, and the callback runs once.
            Time.timeScale = 0f;
            Host.Run(5f);
            Assert.Equal(0, calls);
            Time.timeScale = 1f;
            Host.Run(2.6f);
            Assert.Equal(1, calls);
            Assert.False(Shown(UI + "TimeAttackAlarm/Text"));
        }

        [Fact]
        public void CaptionMonologueAndDialogBoxShowTheirTextAndHide()
        {
            // The caption fades in, stays opaque, then hides: alpha is partway at 0.2 s, 1 at 1.2
            // s, and by 2.2 s, past its 2 s duration, the text is inactive.
            GM.UI.inGameCaption.Show("A caption", 2f);
            Host.Run(0.2f);
            Text caption = Find(UI + "InGameCaption/Text").GetComponent<Text>();
            Assert.Equal("A caption", caption.text);
            Assert.InRange(caption.color.a, 0.2f, 0.6f);
            Host.Run(1f);
            Assert.Equal(1f, caption.color.a);
            Host.Run(1f);
            Assert.False(caption.gameObject.activeSelf);

            Animator bar = Find(UI + "MonologueMessageBar").GetComponent<Animator>();
            // SetText puts the bar in its Show state; 5.1 s later it has moved to Hide.
            GM.UI.monologueMessageBar.SetText("I hear steps.");
            Assert.Equal("I hear steps.", Texts(UI + "MonologueMessageBar/Text")[0]);
            Assert.True(bar.GetCurrentAnimatorStateInfo(0).IsName("Show"));
            Host.Run(5.1f);
            Assert.True(bar.GetCurrentAnimatorStateInfo(0).IsName("Hide"));
            GM.UI.monologueMessageBar.text = null;     // a bar without its text still shows
            GM.UI.monologueMessageBar.SetText("Quiet.");
            Assert.True(bar.GetCurrentAnimatorStateInfo(0).IsName("Show"));

            // Transform.Find also reaches an inactive child, whereas this file's Find requires an
            // active object.
            GM.UI.transform.Find("DialogBox").GetComponent<DialogBoxBehaviour>().ShowDialog("Who is there?");
            Assert.Equal("Who is there?", Texts(UI + "DialogBox/Text")[0]);
        }
    }
}
