/*
 * Exercises cinema takes and quick-time events end to end. Stage finds the caption and selection
 * managers before the builder runs. Each builder makes takes whose event tracks call methods by
 * frame, and Cutscene wraps each take in a trigger that starts, plays and ends the cinema. Run
 * fires that trigger and waits until the cinema is playing. It then lets the test act as the
 * player, waits for a new entry in got and for the trigger to go idle, and returns that entry as
 * the branch along with the seconds taken. The QTE tests use the same path with a 20-second take
 * that only a QTE result cuts short.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using K = EventNodeType;
using C = EventCutSceneType;

namespace Tests
{
    /// <summary>J24 cutscenes, J25 quick-time events.</summary>
    public class CutsceneTests : EventTest
    {
        /// <summary>
        /// Assigned by Stage before each builder runs; Key targets its game object for caption and
        /// sound keys, so it must be set before any take is built.
        /// </summary>
        DialogCaptionManager captions;
        /// <summary>
        /// Assigned by Stage from the scene; Choice keys target its game object, and the tests read
        /// its panel and selection objects afterwards.
        /// </summary>
        DialogSelectionManager d;

        /// A key of a take's event track: `on` is a target index (1 = GameManager) or an object.
        static GOEventKey Key(int frame, object on, string method, params object[] args)
        {
            // A GameObject in on fills _target with index 0. Any other value is unboxed as an int,
            // so passing something that is neither a GameObject nor a boxed int throws.
            GOEventKey key = ScriptableObject.CreateInstance<GOEventKey>();
            (key._frame, key._method, key._parameters) = (frame, method, args);
            (key._target, key._target_index) = on is GameObject go ? (go, 0) : (null, (int)on);
            return key;
        }

        /// A take of 24 frames a second whose event track has the keys given and GameManager.FinishCinemaTake on its last frame.
        static void Take(string name, int frames, params GOEventKey[] keys)
        {
            // The test that destroys takes looks them up by this same name with GameObject.Find.
            GOTake take = Obj(name).AddComponent<GOTake>();
            (take._name, take._num_frames) = (name, frames);
            GOEventTrack track = ScriptableObject.CreateInstance<GOEventTrack>();
            track._parent_take = take;
            // The closing key goes after the given keys on frame `frames`. For example, a 48-frame
            // take at 24 fps ends at 2 s, which is the lower bound asserted when a take plays
            // through.
            track._keys.AddRange(keys.Append(Key(frames, 1, "FinishCinemaTake")));
            take._tracks.Add(track);
        }

        /// A key on frame 2 that shows choice `id`; the first choice raises SungA's friendship by 30.
        GOEventKey Choice(int id)
        {
            // Frame 2 at 24 fps is under a tenth of a second in, so the selection appears almost
            // as soon as the take starts.
            return Key(2, d.gameObject, "show_selection", id, 1, 30f, -1, 0f);
        }

        /// Starts the cinema, plays the take, notes the branch (0-2) it reports, ends the cinema.
        EventTrigger Cutscene(string take)
        {
            // The Play node's next, alt and alt2 outputs lead to Hit nodes labelled 0, 1 and 2.
            // Each of these joins the End node e, so every way out of the take ends the cinema and
            // leaves the label Run reads. The take name in the object name keeps two cutscenes in
            // one scene apart.
            return On(Obj("Play " + take), E(EventHandleType.OnTrigger, alt: "s"), N(K.CutScene, C.Start, id: "s"),
                N(K.CutScene, C.Play, s1: take, next: "0", alt: "1", alt2: "2"), Hit("0", "0", "e"), Hit("1", "1", "e"), Hit("2", "2", "e"), N(K.CutScene, C.End, id: "e"));
        }

        /// <summary>
        /// captions and d are assigned before build() because Key, Choice and the builders read
        /// them.
        /// </summary>
        void Stage(Action build)
        {
            Game(() =>
            {
                captions = UnityEngine.Object.FindObjectOfType<DialogCaptionManager>();
                d = UnityEngine.Object.FindObjectOfType<DialogSelectionManager>();
                build();
            });
        }

        /// Plays the cutscene, does what the player does meanwhile; the branch and the seconds it took.
        (string, float) Run(EventTrigger cut, Action act = null)
        {
            (int n, float start) = (got.Count, Time.time);
            cut.Trigger();
            // Waiting for the cinema to be playing puts the player's actions inside the cinema,
            // after the Start node has run.
            Until(() => g.isCinemaPlaying);
            act?.Invoke();
            // Both conditions are needed. The new entry in got gives the branch, and isBusy going
            // false means the End node has finished, so the next Run starts from a settled
            // trigger.
            Until(() => got.Count > n && !cut.isBusy);
            // The elapsed time counts from just before Trigger, so it includes any time act spent
            // waiting.
            return (got.Last(), Time.time - start);
        }

        [Fact]
        public void ATakesEventKeysShowItsCaptionAndChoiceAndItsEndOrTheSkipButtonEndsTheCutscene()
        {
            EventTrigger skippable = null, unskippable = null;
            Stage(() =>
            {
                // On frame 2 of a 48-frame take, the caption manager receives 100 and choice 7 is
                // shown.
                Take("CN_0100", 48, Key(2, captions.gameObject, "update_caption_info", 100), Choice(7));
                // A 24-frame take lasts one second.
                Take("CN_0290", 24);
                (skippable, unskippable) = (Cutscene("CN_0100"), Cutscene("CN_0290"));
            });
            GameObject skip = g.cinemaSkip;
            const string Panel = "/GameInterface/CinemaSelection/SelectionPanel/";
            (string branch, float t) = Run(skippable, () =>
            {
                // At the start of play the cinema camera replaces the main one, and both the game
                // controls and the skip button are hidden.
                Assert.True(g.cinemaCamera.enabled && !g.mainCamera.camera.enabled && !g.UI.controlls.activeSelf && !skip.activeSelf);
                Until(() => captions._caption_panel.activeSelf);
                Assert.Equal("Who is there?", captions._caption_text.text);
                Click(Panel + "Selection1");
            });
            Assert.Equal("1", branch);
            Assert.InRange(t, 1f, 1.5f);       // the choice's animation plays for a second
            // Only the second friendship entry rises, by the 30 that Choice passes.
            Assert.Equal(new[] { 0f, 30f, 0f }, Global.playerInfo.friendlyPoint);
            Assert.True(d._1_selection_object.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Select"));
            Assert.True(d._2_selection_object.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Hide"));

            (branch, t) = Run(skippable);       // the take's last key ends it
            Assert.Equal("0", branch);
            // 48 frames at 24 fps give the 2 s lower bound. Afterwards the caption and selection
            // panels are hidden, the main camera is back and the letterbox is gone.
            Assert.InRange(t, 2f, 2.4f);
            Assert.False(captions._caption_panel.activeSelf || d._selection_panel.activeSelf);
            Assert.True(g.mainCamera.camera.enabled && !g.UI.letterbox.gameObject.activeSelf);

            (branch, t) = Run(skippable, () =>
            {
                // At 1.1 s the letterbox is black and the skip button reads Skip. Clicking it ends
                // the cinema with branch 0 well before the 2 s the take needs.
                Host.Run(1.1f);
                Assert.Equal(Color.black, Find("/GameInterface/Letterbox/Top").GetComponent<Image>().color);
                Assert.Equal("Skip", skip.GetComponentInChildren<Text>().text);
                Host.Click(skip);
            });
            Assert.Equal(("0", true), (branch, t < 1.5f));

            (branch, t) = Run(unskippable, () => { Host.Run(0.6f); Assert.False(skip.activeSelf); });   // a take on the skip list
            // The one-second run shows the take played to its end, because no skip button was
            // offered.
            Assert.InRange(t, 1f, 1.4f);

            // Destroy takes effect at the end of the frame, so both takes are gone before the next
            // Run triggers the cutscene.
            UnityEngine.Object.Destroy(GameObject.Find("CN_0100"));
            UnityEngine.Object.Destroy(GameObject.Find("CN_0290"));
            (branch, t) = Run(skippable);
            Assert.Equal(("0", true), (branch, t < 0.3f));      // no take data: finished at once
        }

        [Fact]
        public void ALockedChoiceAsksForThePurchaseWhileTheTakeHolds()
        {
            EventTrigger cut = null;
            Stage(() =>
            {
                cut = Cutscene("CN_0200");
                // Choice 1200 and a GameManager key that sets the animation speed to 0 share frame
                // 2, so the take halts there and only a pick can end it.
                Take("CN_0200", 48, Choice(1200), Key(2, 1, "SetCinemaAnimationSpeed", 0f));
            });
            const string Panel = "/GameInterface/CinemaSelection/SelectionPanel/";
            (string branch, float t) = Run(cut, () =>
            {
                Until(() => d._selection_panel.activeSelf);
                Click(Panel + "Selection1");
                Click("/GameInterface/PurchaseUI/Market");
                Assert.StartsWith("[open] market://details?id=", Lines.Last());
                Host.Run(3f);
                Assert.Empty(got);     // no branch: the choice is locked, and the take holds
                // The second choice ends the take with branch 2 and leaves every friendship entry
                // at zero.
                Click(Panel + "Selection2");
            });
            Assert.Equal("2", branch);
            Assert.Equal(new[] { 0f, 0f, 0f }, Global.playerInfo.friendlyPoint);
        }

        [Fact]
        public void CaptionsAndVoicesFollowTheLanguageAndTheEndingInfoShows()
        {
            EventTrigger cut = null, ending = null;
            Stage(() =>
            {
                cut = Cutscene("CN_0110");
                // A separate trigger sends ShowEndingInfo with "01" to the GameManager; it is
                // fired while the cinema plays.
                ending = On(Obj("Ending"), E(EventHandleType.OnTrigger), N(K.SendMessage, who: EventTargetObjectType.GameManager, s1: "ShowEndingInfo", s2: "01"));
                GameObject o = captions.gameObject;
                // Three keys on frame 2 target the caption manager: caption 100 and two play_sound
                // calls for 100 and 101 with different second arguments.
                Take("CN_0110", 96, Key(2, o, "update_caption_info", 100), Key(2, o, "play_sound", 100, 1, false), Key(2, o, "play_sound", 101, 0, false));
            });
            // The language is set after staging and before play, so caption 100 is shown in that
            // language and a voice plays on soYoung.
            Global.config.language = 2;
            Run(cut, () =>
            {
                Until(() => captions._caption_panel.activeSelf);
                Assert.Equal("Qui est la ?", captions._caption_text.text);
                Assert.True(g.soYoung.facialAnimation.isPlayingVoice);
                Assert.Contains("[sound] VO_CN_0100_02 (cinema)", Lines);
                ending.Trigger();
                Host.Run(0.2f);
                // The ending info writes the ending's name and time into two texts under the
                // letterbox.
                Assert.Equal(new[] { "Happy Ending", "Before dawn" }, new[] { "Name", "Time" }.Select(n => Find("/GameInterface/Letterbox/EndingInfo/" + n).GetComponent<Text>().text));
            });
            // The caption panel is hidden again once the cutscene has ended.
            Assert.False(captions._caption_panel.activeSelf);
        }

        static T UI<T>(string name, GameObject parent) where T : Component
        {
            GameObject go = Obj(name);
            // Passing false keeps the child's local transform, so it sits in its parent's space;
            // the added component is returned.
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Panels are built inactive, so each QTE panel and its components stay dormant until Qte
        /// activates it.
        /// </summary>
        static GameObject Canvas(string name)
        {
            GameObject go = Obj(name);
            go.AddComponent<Canvas>();
            go.SetActive(false);
            return go;
        }

        /// A cutscene whose take runs 20 s unless a result ends it.
        EventTrigger QteStage(Action build)
        {
            EventTrigger cut = null;
            Stage(() =>
            {
                cut = Cutscene("CN_0300");
                // 480 frames at 24 fps is 20 s, longer than any QTE here, so the branch comes from
                // the QTE result and not from the take's end.
                Take("CN_0300", 480);
                build();
            });
            return cut;
        }

        /// Plays the cutscene with the QTE panel shown.
        string Qte(EventTrigger cut, GameObject qte, Action act)
        {
            (string branch, float t) = Run(cut, () => { qte.SetActive(true); Host.Frame(); act(); });
            // The panel is hidden after each run, so the next QTE on it starts from inactive. The
            // frame run after activating it gives its components a frame to start before act.
            qte.SetActive(false);
            return branch;
        }

        /// <summary>
        /// Each button calls an add-point method through a Button listener, so Host.Click on either
        /// counts as a press. The background images are what the test reads for the result colour.
        /// </summary>
        static QteButtonClickBehaviour Mash(string name)
        {
            QteButtonClickBehaviour q = Canvas(name).AddComponent<QteButtonClickBehaviour>();
            (q._left_button, q._right_button) = (UI<Image>("Left", q.gameObject), UI<Image>("Right", q.gameObject));
            q._left_button.gameObject.AddComponent<Button>().onClick.AddListener(q.Left_add_point);
            q._right_button.gameObject.AddComponent<Button>().onClick.AddListener(q.Right_add_point);
            (q._left_bg, q._right_bg) = (UI<Image>("LeftBg", q.gameObject), UI<Image>("RightBg", q.gameObject));
            return q;
        }

        [Fact]
        public void ButtonMashAndItemDropReportThroughQteManagerAndPickTheBranch()
        {
            QteButtonClickBehaviour win = null, lose = null;
            QteDragBehaviour item = null;
            QteDropBehaviour target = null;
            EventTrigger cut = QteStage(() =>
            {
                (win, lose) = (Mash("Mash1"), Mash("Mash2"));
                // The drag item and the target share this panel, and the target's correct ID is
                // 10000.
                GameObject drop = Canvas("Drop");
                (item, target) = (UI<QteDragBehaviour>("Item", drop), UI<QteDropBehaviour>("Target", drop));
                (target.receivingImage, target.correctID) = (target.gameObject.AddComponent<Image>(), 10000);
            });
            Assert.Equal("1", Qte(cut, win.gameObject, () =>
            {
                Time.timeScale = 0f;    // paused: the meter neither drains nor times out
                Host.Run(6f);
                Time.timeScale = 1f;
                // Because the paused meter neither drains nor times out, 50 is where it stands
                // before any press.
                Assert.Equal(50, win._current_point);
                // Four alternating clicks take the meter to a win: the left background turns green
                // and the branch is 1.
                foreach (string b in new[] { "Left", "Right", "Left", "Right" })
                {
                    Host.Click(win.transform.Find(b).gameObject);
                }
                Host.Frame();
                Assert.Equal(Color.green, win._left_bg.color);
            }));
            Assert.Equal("2", Qte(cut, lose.gameObject, () =>
            {
                // With no presses, the left button turns red at about 3 s, and the run then waits
                // for the second result.
                Assert.InRange(Until(() => lose._left_button.color.Equals(Color.red)), 2.9f, 3.1f);
                Until(() => got.Count == 2);
                Assert.InRange(lose._current_point, 0, 10);     // time is up at 5 s
            }));
            // The item's parent is the Drop panel, which is the one Qte shows.
            GameObject drag = item.transform.parent.gameObject;
            // Item 10000 matches the target's correct ID and gives branch 1; the item then shows
            // the phone icon and stays visible.
            Assert.Equal("1", Qte(cut, drag, () => { item.set_item_info(10000); Host.Drop(item.gameObject, target.gameObject); }));
            Assert.Equal("Icon_Phone", item.GetComponent<Image>().sprite.name);
            Assert.True(item.GetComponent<Image>().enabled);
            // Item 10010 does not match 10000, so the same drop gives branch 2.
            Assert.Equal("2", Qte(cut, drag, () => { item.set_item_info(10010); Host.Drop(item.gameObject, target.gameObject); }));
        }

        [Fact]
        public void DeletingAllKeysEmptiesTheTrackAndKeepsIt()
        {
            GOEventTrack track = ScriptableObject.CreateInstance<GOEventTrack>();
            GOEventKey key = Key(2, 1, "FinishCinemaTake");
            track._keys.Add(key);
            // The track survives but the key now compares equal to null, as Unity's == does for
            // destroyed objects, and no action is left on frame 2.
            track.delete_all_keys();
            Assert.True(track != null && key == null);
            Assert.Empty(track._keys);
            Assert.False(track.has_action_on_frame(2));
        }

        [Fact]
        public void DragShakeAndTapReportSuccessThroughQuickTimeEventManager()
        {
            DragUIBehaviour item = null;
            DropUIBehaviour target = null;
            GameObject shake = null, tap = null, hand = null;
            TestQTE marker = null;
            EventTrigger cut = QteStage(() =>
            {
                GameObject drag = Canvas("Drag");
                item = UI<DragUIBehaviour>("Item", drag);
                item.gameObject.AddComponent<Image>().sprite = Resources.Load<Sprite>("UI/Icons/Icon_Phone");
                target = UI<DropUIBehaviour>("Target", drag);
                (target._container_image, target._judge_time) = (target.gameObject.AddComponent<Image>(), 2f);
                (target._receiving_image, target._info_text) = (UI<Image>("Slot", target.gameObject), UI<Text>("Info", target.gameObject));
                (shake = Canvas("Shake")).AddComponent<ShakeQTEBehaviour>();
                (tap = Canvas("Tap")).AddComponent<Button>().onClick.AddListener(tap.AddComponent<TouchQTEBehaviour>().on_click);
                (hand = Obj("Bip001 Hand R1")).transform.position = new Vector3(0f, 1f, 5f);
                (marker = UI<TestQTE>("Marker", Obj("Hud"))).gameObject.AddComponent<Image>();
            });
            // A drop onto the target within its 2 s judge time reports branch 1.
            Assert.Equal("1", Qte(cut, item.transform.parent.gameObject, () => Host.Drop(item.gameObject, target.gameObject)));
            Assert.InRange(target.transform.localScale.x, 0.5f, 1f);    // the shrink stopped
            // With no drop, the result comes when the 2 s judge time runs out, and the target has
            // shrunk to 0.1.
            Assert.Equal("1", Qte(cut, item.transform.parent.gameObject, () => Assert.InRange(Until(() => got.Count == 2), 1.9f, 2.2f)));    // time out
            Assert.Equal(0.1f, target.transform.localScale.x, 3);

            // An upward acceleration of 3 adds no result in half a second; 4 gives one about 0.2 s
            // later.
            Assert.Equal("1", Qte(cut, shake, () =>
            {
                Host.SetAcceleration(new Vector3(0f, 3f, 0f));      // too weak
                Host.Run(0.5f);
                Assert.Equal(2, got.Count);
                Host.SetAcceleration(new Vector3(0f, 4f, 0f));
                Assert.InRange(Until(() => got.Count == 3), 0.15f, 0.25f);     // 11 shakes
            }));
            Assert.Equal("1", Qte(cut, tap, () =>
            {
                // The count is checked before every tap, so no result arrives before the tenth tap
                // ends the QTE.
                for (int i = 0; i < 10; i++)
                {
                    Assert.Equal(3, got.Count);
                    Click("/Tap");
                }
            }));

            // After start_qte the marker's image is shown, and each frame it moves to the screen
            // point of the Bip001 Hand R1 object as seen by the cinema camera.
            marker.start_qte();
            Host.Frame();
            Assert.True(marker.GetComponent<Image>().enabled);
            hand.transform.position = new Vector3(1f, 2f, 6f);
            Host.Frame();
            Assert.Equal(g.cinemaCamera.WorldToScreenPoint(hand.transform.position), marker.transform.position);
        }
    }
}
