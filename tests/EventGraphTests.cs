/*
 * Builds small event graphs in code inside the loaded game base scene and checks how EventTrigger
 * runs them: what starts and ends a chain, each family of nodes, queries, and the state a save
 * keeps. EventTest.Game loads the scene and then runs a build action inside Host.Build. There, N,
 * E, Hit and Act make nodes, and On wires them into a trigger on a GameObject. Every SendMessage
 * node aimed at the Hits object appends its string to the shared got list, so a test reads from
 * that list the order in which chains ran. Until and Host.Run advance frames between firing a
 * trigger and the checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using K = EventNodeType;
using H = EventHandleType;
using T = EventTargetObjectType;
using CC = EventCharControlType;

namespace Tests
{
    /// <summary>Takes what SendMessage nodes send to "Hit"; answers "Ask" queries with the message's int.</summary>
    public class Hits : MonoBehaviour
    {
        /// <summary>
        /// Filled in arrival order; EventTest.got points at this same list, so tests read it
        /// directly.
        /// </summary>
        public readonly List<string> got = new List<string>();
        void Hit(EventTriggerMessage m) { got.Add(m.strParam); }
        /// <summary>
        /// Logs the float that the node sends, then sets the message's result from its int; the
        /// query test expects "ask 1.5" and then a no from this.
        /// </summary>
        void Ask(EventTriggerMessage m) { got.Add("ask " + m.floatParam); m.result = m.intParam; }
    }

    /// <summary>The game scene as LevelLoader leaves it, and small event graphs built in it.</summary>
    public abstract class EventTest : GameTest
    {
        protected GameManager g;
        protected GameObject hits;
        /// <summary>
        /// Set during Game's build step to the Hits component's list, so it stays null until Game
        /// has run.
        /// </summary>
        protected List<string> got;

        /// <summary>
        /// Order matters: the scene is loaded, its loading completion raised and half a second run
        /// before the build action, so the objects that build makes join a scene that is already
        /// running.
        /// </summary>
        protected void Game(Action build)
        {
            Global.Create();
            Host.LoadScene("SceneGameBase");
            (g = GameManager.instance).OnLoadingCompleted();
            Host.Run(0.5f);
            Host.Build(() =>
            {
                // The Hits object is made first so that build can aim Hit nodes at it.
                got = (hits = Obj("Hits")).AddComponent<Hits>().got;
                build();
            });
        }

        /// A node (p1/p2 take ints or enums); `next` is link 0 (default: the next node given to On), `alt`/`alt2` links 1, 2.
        protected static EventNode N(K type, object p1 = null, GameObject on = null, T who = T.Self, object p2 = null, float f = 0,
            bool b = false, string s1 = "", string s2 = "", Vector3 v = default, string id = null, string next = null, string alt = null, string alt2 = null)
        {
            // `on` decides the target: a live GameObject makes the node aim at it and overrides
            // `who`. nextNode always holds three links; On fills a null link 0 later, while null
            // links 1 and 2 stay null. Convert.ToInt32 turns enum members into their numbers, and
            // a missing p1 or p2 becomes 0.
            return new EventNode { nodeType = type, intParam1 = Convert.ToInt32(p1 ?? 0), objectParam = on, targetObjectType = on ? T.GameObject : who,
                intParam2 = Convert.ToInt32(p2 ?? 0), floatParam = f, boolParam = b, stringParam1 = s1, stringParam2 = s2, vector3Param = v, id = id, nextNode = new[] { next, alt, alt2 } };
        }

        /// <summary>
        /// An entry or control node: type None, the handle kind in intParam1, its tag (such as
        /// "Player" for collisions) in s1 and a second branch in link 1.
        /// </summary>
        protected static EventNode E(H h, string tag = "", string alt = null) { return N(K.None, h, s1: tag, alt: alt); }

        /// <summary>
        /// Sends Hit(what) to the Hits object, which adds `what` to got.
        /// </summary>
        protected EventNode Hit(string what, string id = null, string next = null) { return N(K.SendMessage, on: hits, s1: "Hit", s2: what, id: id, next: next); }

        /// <summary>
        /// A disabling node ends its chain with an empty link, so a chain that turns something off
        /// does not run into the enabling node that follows it for the alt branch; an enabling node
        /// without next falls through as usual.
        /// </summary>
        protected static EventNode Act(GameObject go, bool on, string id = null) { return N(K.Activate, on ? EventActiveType.Active : EventActiveType.Disabled, go, id: id, next: on ? null : ""); }

        /// An EventTrigger on go; nodes without id get one and fall through to the next.
        protected static EventTrigger On(GameObject go, params EventNode[] nodes)
        {
            // Walks backwards so the next node's id is already set when a node links to it; going
            // forward, an unnamed next node would still have a null id. For example, three unnamed
            // nodes become "#0" -> "#1" -> "#2" -> "", and the empty link ends the chain.
            for (int i = nodes.Length - 1; i >= 0; i--)
            {
                nodes[i].id = nodes[i].id ?? "#" + i;
                // Only unset links are filled; an explicit "" or id is kept.
                nodes[i].nextNode[0] = nodes[i].nextNode[0] ?? (i + 1 < nodes.Length ? nodes[i + 1].id : "");
            }
            EventTrigger trigger = go.AddComponent<EventTrigger>();
            trigger.nodes = nodes;
            return trigger;
        }

        protected static GameObject Obj(string name, float x = 0f, float z = 0f)
        {
            GameObject go = new GameObject(name);
            go.transform.position = new Vector3(x, 0f, z);
            return go;
        }

        /// Runs frames until the condition holds; the seconds it took.
        protected static float Until(Func<bool> done, float max = 10f)
        {
            // Measured in game time, so the returned seconds can be compared with the delays set
            // in nodes.
            float start = Time.time;
            // done is checked before each frame, so a condition that already holds returns 0
            // without running a frame; once max seconds pass, the test fails.
            for (; !done(); Host.Frame())
            {
                Assert.True(Time.time - start < max, "timed out");
            }
            return Time.time - start;
        }
    }

    /// <summary>J23 the event graph: what starts and ends a chain, each family of nodes, the saved state.</summary>
    public class EventGraphTests : EventTest
    {
        [Fact]
        public void TriggerAreaAndAwakeRunTheirChainsAndTheStateFlipsUnlessTheChainBreaks()
        {
            GameObject lamp = null, door = null;
            EventTrigger tap = null, broken = null;
            // In this graph, OnTrigger runs link 0 when fired while off and link 1 ("on") while
            // on. OnCollision with tag "Player" runs link 0 on entering the sphere and link 1 on
            // leaving it. Async starts the "side" branch at once while the main line waits 0.2 s,
            // so side is logged before main, and End stops the chain before "never".
            Game(() =>
            {
                (lamp, door) = (Obj("Lamp"), Obj("Door"));
                tap = On(Obj("Tap"), E(H.OnTrigger, alt: "on"), Act(lamp, false), Act(lamp, true, "on"));
                broken = On(Obj("Broken"), E(H.OnTrigger), Hit("broken"), E(H.Break), Hit("never"));
                GameObject area = Obj("Area", 5f);
                SphereCollider sphere = area.AddComponent<SphereCollider>();
                (sphere.isTrigger, sphere.radius) = (true, 1f);
                On(area, E(H.OnCollision, "Player", alt: "out"), Act(door, false), Act(door, true, "out"));
                On(Obj("Awake"), E(H.OnAwake), E(H.Async, alt: "side"), N(K.Delay, f: 0.2f), Hit("main"), E(H.End), Hit("never"), Hit("side", "side", ""));
            });
            Host.Run(0.5f);
            Assert.Equal(new[] { "side", "main" }, got);

            // The first firing takes link 0 and turns the lamp off, leaving the trigger on; the
            // second takes the "on" link, which turns the lamp back on and the trigger off.
            tap.Trigger();
            Host.Run(0.1f);
            Assert.True(tap.isTriggered && !lamp.activeSelf);
            tap.Trigger();
            Host.Run(0.1f);
            Assert.True(!tap.isTriggered && lamp.activeSelf);
            // Break ends the chain early: the node before it ran, the one after did not, and the
            // trigger is left neither on nor busy.
            broken.Trigger();
            Host.Run(0.2f);
            Assert.Equal("broken", got.Last());
            Assert.False(broken.isTriggered || broken.isBusy);

            // The sphere is centred at x = 5 with radius 1, so moving 4.5 along x puts the player
            // inside it and moving back takes the player out.
            CharacterController player = g.player.GetComponent<CharacterController>();
            player.Move(new Vector3(4.5f, 0f, 0f));
            Host.Run(0.3f);
            Assert.False(door.activeSelf);
            player.Move(new Vector3(-4.5f, 0f, 0f));
            Host.Run(0.3f);
            Assert.True(door.activeSelf);
        }

        [Fact]
        public void SceneNodesActivateDestroyTriggerMoveMessageAndSwitchParts()
        {
            GameObject box = null, gone = null, parts = null;
            EventTrigger t = null, other = null;
            Game(() =>
            {
                (box, gone, parts) = (Obj("Box", 1f), Obj("Gone"), Obj("Parts"));
                parts.AddComponent<SphereCollider>();
                parts.AddComponent<ParticleSystem>();
                parts.AddComponent<OcclusionPortal>();
                // Other waits half a second before logging, so a caller that waits on it is held
                // up that long.
                other = On(Obj("Other"), E(H.OnTrigger), N(K.Delay, f: 0.5f), Hit("other done"));
                t = On(Obj("Trigger"), E(H.OnTrigger), N(K.Activate, EventActiveType.Toggle, box), N(K.Activate, EventActiveType.Toggle, box),
                    N(K.Destroy, on: gone, f: 0.5f), N(K.Trigger, EventTriggerType.TurnOn, other.gameObject, p2: 1),
                    N(K.Transform, EventTransformType.Position, box, p2: EventCoordinateType.WorldDeltaCoordinate, v: new Vector3(0f, 0f, 2f), f: 1f),
                    N(K.Transform, EventTransformType.Rotation, box, p2: EventCoordinateType.WorldCoordinate, v: new Vector3(0f, 90f, 0f)),
                    N(K.Transform, EventTransformType.Scale, box, v: Vector3.one * 2f), N(K.SendMessage, on: hits, s1: "Hit", s2: "moved"),
                    N(K.Collider, on: parts), N(K.Effect, EventEffectType.Play, parts), N(K.Occlusion, on: parts), N(K.Memo),
                    N(K.Random, v: new Vector3(0f, 1f, 0f), next: "", alt: "late"), N(K.Delay, id: "late", f: 1f), Hit("late"));
            });
            // Nodes run in order: the two toggles cancel out, gone is destroyed after f = 0.5 s,
            // and the Trigger node turns Other on and, with p2 = 1, waits for its chain. Only then
            // does the box move by (0, 0, 2) in world space over f = 1 s, turn to 90° about y and
            // scale to 2.
            t.Trigger();
            Until(() => gone == null);
            Assert.True(box.activeSelf && other.isBusy);    // toggled twice; waits for the other trigger
            // The move starts only once Other has finished, so its message is logged by then.
            Until(() => box.transform.position.z > 0f);
            Assert.True(other.isTriggered);
            Assert.Equal(new[] { "other done" }, got);
            // Just after starting, only a small part of the 2 units is covered, so the move
            // spreads over time rather than jumping.
            Assert.InRange(box.transform.position.z, 0.01f, 0.2f);      // moving over a second
            // The portal closes after the move, rotation, scale, message and collider nodes, so
            // all of them can be checked here; the box ends at (1, 0, 0) + (0, 0, 2).
            Until(() => !parts.GetComponent<OcclusionPortal>().open);
            Assert.Equal(new Vector3(1f, 0f, 2f), box.transform.position);
            Assert.Equal(90f, box.transform.eulerAngles.y, 2);
            Assert.Equal(Vector3.one * 2f, box.transform.localScale);
            Assert.Equal("moved", got[1]);
            Assert.False(parts.GetComponent<SphereCollider>().enabled);
            Assert.True(parts.GetComponent<ParticleSystem>().isPlaying);
            // With v = (0, 1, 0), the Random node is expected to take link 1 ("late") on every
            // run; the Delay there adds f = 1 s before the third message.
            Assert.InRange(Until(() => got.Count == 3), 1f, 1.2f);
            Assert.Equal("late", got[2]);
        }

        [Fact]
        public void QueriesFollowLinkZeroForYesAndOneForNo()
        {
            EventTrigger asker = null;
            Game(() =>
            {
                // The state that the queries read: difficulty, a friendship value of 70, saving
                // off and one of item 40010.
                PlayerInfo p = Global.playerInfo;
                (p.difficulty, p.friendlyPoint[1], g.isSaveEnable) = (LevelofDifficulty.VeryHard, 70f, false);
                p.AddItem(40010, 1);
                Transform cam = g.mainCamera.transform;
                GameObject seen = Obj("Seen"), near = Obj("Near", 1f);
                // Five units in front of the main camera, so it is on screen; near sits 1 unit
                // from the origin along x.
                seen.transform.position = cam.position + cam.forward * 5f;
                Obj("Lit").AddComponent<LightControllerBehaviour>();
                // nodeType 0 is only a placeholder; the loop below overwrites it along with the
                // query kind.
                EventNode[] q =
                {
                    N(0, on: hits, s1: "Ask", s2: "1.5"), N(0, on: near), N(0, on: near), N(0, on: GameObject.Find("Lit")), N(0, p2: 40010),
                    N(0, on: seen), N(0, on: near), N(0), N(0, on: near, f: 1.5f), N(0, on: near, v: new Vector3(1f, 0f, 0.05f), f: 0.1f),
                    N(0, on: near, v: new Vector3(0f, 90f, 0f), f: 5f), N(0), N(0), N(0), N(0, who: T.SungA, f: 60f), N(0, p2: 1),
                    N(0, p2: 40010, f: 2f), N(0, p2: 5), N(0), N(0),
                };
                // One query of each type, in EventQueryType order; each notes its answer and goes on to the next.
                var nodes = new List<EventNode> { E(H.OnTrigger), N(K.Item, EventItemType.AddItem, p2: 40040) };
                // Query i answers through link 0 to "y"+i or link 1 to "n"+i; both log and go on
                // to query i + 1, so got holds one answer per query after the SendMessage query's
                // own log.
                for (int i = 0; i < q.Length; i++)
                {
                    (q[i].nodeType, q[i].intParam1, q[i].id, q[i].nextNode) = (K.Query, i, "q" + i, new[] { "y" + i, "n" + i, null });
                    nodes.AddRange(new[] { q[i], Hit("y", "y" + i, "q" + (i + 1)), Hit("n", "n" + i, "q" + (i + 1)) });
                }
                asker = On(Obj("Asker"), nodes.ToArray());
            });
            asker.Trigger();
            // Worked answers: Distance with f = 1.5 to near, 1 unit away, is yes; Position (1, 0,
            // 0.05) within 0.1 of near is yes; Rotation (0, 90, 0) within 5° of near's unturned
            // rotation is no; HasItemQuantity asks for 2 of item 40010 while one is held, so no.
            Until(() => asker.isTriggered);
            // SendMessage, IsObjectActived, IsObjectDisabled, IsLightTurnOn, HasItem, IsObjectInsideScreen, IsBindedObject,
            // IsLighterTurnOn, Distance, Position, Rotation, IsMainCameraView, IsSaveEnable, TriggerState, IsFriendlyBiggerThen,
            // HasDocument, HasItemQuantity, IsDifficultyOverThen, IsReplay, HasThisMagicPen (the pen this trigger gave)
            Assert.Equal("ask 1.5 n y n y y y n n y y n y n y y n n y n y", string.Join(" ", got));
        }

        [Fact]
        public void CharacterBinderAndPointCameraNodesDriveTheActorsAndViews()
        {
            GameObject bag = null;
            EventTrigger act = null, look = null, back = null;
            Animator soYoung = null;
            RuntimeAnimatorController own = null;
            Game(() =>
            {
                soYoung = g.soYoung.GetComponentInChildren<Animator>();
                (own, soYoung.runtimeAnimatorController) = (soYoung.runtimeAnimatorController, new RuntimeAnimatorController());    // a cinema's
                bag = Obj("Bag");
                Obj("WayPoint", -5f).AddComponent<WayPointBehaviour>();     // for the guard's patrol
                // Character nodes take their place on the ground plane from x and z.
                EventNode Do(CC c, T who, object p2 = null, float f = 0f, bool b = false, string s1 = "", float x = 0f, float z = 0f)
                {
                    return N(K.CharacterControl, c, who: who, p2: p2, f: f, b: b, s1: s1, v: new Vector3(x, 0f, z));
                }
                // SungA's Move has b set, and the next node logs "arrived" as the only message,
                // which is checked once SungA is within 0.5 of (12, 0, 3). JiHyeon's Move is
                // followed at once by Stop, so her z ends at no more than 2 of the 20 she was sent
                // toward.
                act = On(Obj("Act"), E(H.OnTrigger), Do(CC.Spawn, T.SoYoung, f: 90f, x: 3f, z: 4f),
                    Do(CC.Spawn, T.BonGu, b: true, x: -5f), Do(CC.Move, T.SungA, 180, b: true, x: 12f, z: 3f), Hit("arrived"),
                    Do(CC.Move, T.JiHyeon, x: 14f, z: 20f), Do(CC.Stop, T.JiHyeon), Do(CC.AI, T.DalSu, b: true),
                    Do(CC.Animation, T.SoYoung, EventAnimationType.Play, s1: "Wave", b: true), Do(CC.Voice, T.SungA, s1: "item_get"),
                    Do(CC.AddCompanion, T.HeeMin, s1: "SampleMove"), N(K.Binder, on: bag, b: true, v: Vector3.up));
                // Link 1 ("off") runs when the view this trigger started is ended, which the back
                // trigger does below.
                look = On(Obj("Look", 0f, 10f), E(H.OnTrigger, alt: "off"),
                    N(K.PointCamera, EventPointCameraType.Start, p2: PointCameraBehaviour.ViewType.Observer, s1: "-30,30,-20,20,10,5", f: 2f, next: ""), Hit("looked back", "off"));
                back = On(Obj("Back"), E(H.OnTrigger), N(K.PointCamera, EventPointCameraType.End), N(K.Binder));
            });
            act.Trigger();
            Until(() => act.isTriggered);
            Assert.Equal(new Vector3(3f, 0f, 4f), g.soYoung.transform.position);
            Assert.Equal(90f, g.soYoung.transform.eulerAngles.y, 2);
            Assert.True(g.bonGu.IsEnabledAI() && g.dalSu.IsEnabledAI());
            Assert.Equal(new[] { "arrived" }, got);
            Assert.InRange((g.sungA.transform.position - new Vector3(12f, 0f, 3f)).magnitude, 0f, 0.5f);
            Assert.InRange(g.jiHyeon.transform.position.z, 0f, 2f);     // stopped on the way
            Assert.True(soYoung.GetCurrentAnimatorStateInfo(0).IsName("Wave"));
            Assert.Same(own, soYoung.runtimeAnimatorController);
            Assert.Contains(Lines, l => l.StartsWith("[sound] item_get"));
            Assert.NotNull(g.heeMin.GetComponent<Companion>());
            Assert.Same(bag, g.player.bindedObject);

            look.Trigger();
            Until(() => look.isTriggered);
            // The eye is worked out from the view string and f: the trailing 10 and 5 give a 10°
            // turn about y and a -5° turn about x, applied to a point f = 2 ahead of the trigger
            // at (0, 0, 10).
            Vector3 eye = new Vector3(0f, 0f, 10f) + Quaternion.Euler(0f, 10f, 0f) * Quaternion.Euler(-5f, 0f, 0f) * new Vector3(0f, 0f, 2f);
            Assert.InRange((g.pointCamera.transform.position - eye).magnitude, 0f, 0.01f);
            back.Trigger();
            Until(() => back.isTriggered);
            Assert.Equal("looked back", got.Last());    // ending the view turns the observing trigger off
            // Binder with default parameters clears the binding that Binder with b set made on the
            // bag.
            Assert.Null(g.player.bindedObject);
        }

        [Fact]
        public void GameNodesGiveItemsPlaySoundsShowTextsFadeSwitchLightsAndAddFriendship()
        {
            LightControllerBehaviour lamp = null;
            EventTrigger t = null;
            PlayerInfo p = null;
            Game(() =>
            {
                p = Global.playerInfo;
                p.AddItem(40010, 2);
                p.friendlyPoint[2] = 5f;
                lamp = Obj("Lamp").AddComponent<LightControllerBehaviour>();
                lamp.gameObject.AddComponent<Light>();
                GameObject sounds = Obj("Sounds", 2f);
                // SetParent keeps the world position, so Sounds stays at x = 2 while the room is
                // at x = 10.
                sounds.transform.SetParent(Obj("Room", 10f).transform, true);
                sounds.transform.rotation = Quaternion.Euler(0f, 90f, 0f);     // a turned trigger
                t = On(sounds, E(H.OnTrigger), N(K.Item, EventItemType.AddItem, p2: 10020), N(K.Item, EventItemType.RemoveItem, p2: 40010),
                    N(K.Item, EventItemType.AddMail, p2: 10000), N(K.Item, EventItemType.AddDocument, p2: 1),
                    N(K.Sound, EventSoundType.TwoD, s1: "rain", s2: "drops"), N(K.Sound, EventSoundType.Music, s1: "main_logo"),
                    N(K.Sound, EventSoundType.ThreeD_Position, p2: EventCoordinateType.LocalCoordinate, s1: "whistle", v: new Vector3(2f, 0f, 3f)),
                    N(K.Sound, EventSoundType.Stop, s2: "drops"), N(K.MonologueMessageBar, s1: "MONOLOGUE_SAVED"), N(K.InGameCaption, s1: "NOTICE_ENDING_NAME_01", f: 3f),
                    N(K.FriendlyPoint, who: T.HeeMin, f: 150f), N(K.FriendlyPoint, who: T.HeeMin, f: 150f), N(K.FriendlyPoint, who: T.JiHyeon, f: -10f),
                    N(K.ScreenFader, 1, b: true), N(K.LightController, EventLightControllerType.TurnOff, lamp.gameObject), N(K.Sound, EventSoundType.StopMusic));
            });
            t.Trigger();
            // Waits for the 3D sound, which starts after the item, 2D and music nodes, so those
            // can be checked right after.
            Until(() => Global.sound.IsPlaying("whistle"));
            Assert.True(p.HasItem(10020) && p.GetItemQuantity(40010) == 1 && p.HasDocument(1));
            Assert.Contains(p.mails, m => m.First == 10000);
            Assert.True(Global.sound.IsPlaying("drops") && Global.sound.isPlayingMusic);
            // LocalCoordinate is taken in the room, not in the turned trigger: the room at (10, 0,
            // 0) plus (2, 0, 3) gives (12, 0, 3), whereas the trigger's own place and 90° turn
            // would give (5, 0, -2).
            Assert.Equal(new Vector3(12f, 0f, 3f), UnityEngine.Object.FindObjectsOfType<Sound.SoundSource>().Single(v => v.soundName == "whistle").transform.position);   // (2, 0, 3) in the room
            Until(() => g.UI.inGameCaption.text.gameObject.activeSelf);
            Assert.Equal("The game was saved.", g.UI.monologueMessageBar.GetComponentInChildren<UnityEngine.UI.Text>().text);
            Assert.Equal("Happy Ending", g.UI.inGameCaption.text.text);
            Assert.InRange(Until(() => lamp.isBusy), 1f, 1.3f);    // after the fade out
            // HeeMin's two +150 are held at 200, and JiHyeon's 5 − 10 is held at 0.
            Assert.Equal(new[] { 200f, 0f, 0f }, p.friendlyPoint);
            Assert.Equal(1f, GameObject.Find("/ScreenFader").GetComponent<UnityEngine.UI.Image>().color.a);
            // The light and StopMusic nodes come last, so the chain ends only after both are done.
            Until(() => t.isTriggered);
            Assert.False(lamp.GetComponent<Light>().enabled || Global.sound.isPlayingMusic);
            Until(() => !Global.sound.IsPlaying("drops"));
        }

        [Fact]
        public void TheStateASaveKeepsIsReplayedOnLoad()
        {
            GameObject lamp = null;
            EventTrigger door = null;
            // Kept in a variable so the reloaded scene is built with the same trigger, which
            // rebinds lamp and door to the new objects.
            Action level = () =>
            {
                lamp = Obj("Lamp");
                door = On(Obj("Door"), E(H.OnTrigger, alt: "on"), N(K.Delay, f: 1f), Act(lamp, false), Act(lamp, true, "on"));
            };
            Game(level);
            door.Trigger();
            // 0.2 s into the 1 s delay, the trigger is still busy when it is saved.
            Host.Run(0.2f);
            SaveAndLoadManager.Save(1);     // busy: the state it is heading to
            Host.LoadScene("SceneGameBase");
            Host.Build(level);
            // One frame lets the fresh trigger start; it is off before the load.
            Host.Frame();
            Assert.False(door.isTriggered);
            SaveAndLoadManager.Load(1);
            // After loading, the trigger reaches its saved state, and the lamp is left off as the
            // link-0 chain leaves it.
            Until(() => door.isTriggered);
            Assert.False(lamp.activeSelf);
        }
    }
}
