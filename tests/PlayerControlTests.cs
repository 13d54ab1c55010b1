/*
 * Exercises player movement, posture, carrying, footsteps, the main and point cameras, screen
 * effects, world taps and lights in the loaded game base scene, driving them through the Host's
 * simulated input and frame clock and checking positions, states and logged sound lines. Each test
 * first calls Play, which fills the g and p fields that every later helper and assertion reads.
 * Expected values are worked from per-second rates, so several are products of a rate and the
 * simulated time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>J16 player control, J17 cameras, J18 taps on the world, J26 lights, in the game base scene.</summary>
    public class PlayerControlTests : GameTest
    {
        /// <summary>
        /// Prefix of every on-screen control path; Tap and the Click calls append a control name to
        /// it.
        /// </summary>
        const string Controls = "/GameInterface/Controls/";
        static readonly Vector2 MoveArea = new Vector2(200f, 300f);   // the pad's left third: the move pointer
        /// <summary>
        /// Set by Play; every test reads the game manager and player through g and p, so Play must
        /// run before anything else in a test.
        /// </summary>
        GameManager g;
        PlayerBehaviour p;

        /// The game base as LevelLoader leaves it: UI shown, loading completed.
        void Play(int controlType = 2)
        {
            // The global state and control type are set before the scene loads, so the scene
            // starts under the chosen control scheme.
            Global.Create();
            Global.config.controlType = controlType;
            Host.LoadScene("SceneGameBase");
            g = GameManager.instance;
            p = g.player;
            g.UI.GetComponent<Canvas>().enabled = true;
            // The canvas is enabled before loading is marked complete, matching the order stated
            // in the summary above.
            g.OnLoadingCompleted();
            // Half a second of frames lets the scene settle before a test measures anything.
            Host.Run(0.5f);
        }

        static Vector3 V(float x, float y, float z)
        {
            return new Vector3(x, y, z);
        }

        /// Level content: an object at a point with a component (inside Host.Build).
        static T Put<T>(string name, Vector3 at, float sphere = 0f, bool trigger = false) where T : Component
        {
            GameObject go = new GameObject(name);
            go.transform.position = at;
            if (sphere > 0f)
            {
                SphereCollider s = go.AddComponent<SphereCollider>();
                s.radius = sphere;
                s.isTrigger = trigger;
            }
            // When T is already present, such as the SphereCollider just added or the Transform
            // every object has, that component is returned instead of adding a second one.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        static void Near(float expected, float actual, float tolerance = 0.01f)
        {
            Assert.InRange(actual, expected - tolerance, expected + tolerance);
        }

        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
        {
            // Compares by distance, so the tolerance bounds the whole offset rather than each axis
            // separately.
            Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + ", was " + actual);
        }

        void Tap(string control)
        {
            Click(Controls + control);
            // The 0.2 s run gives the tap time to be handled before the caller asserts.
            Host.Run(0.2f);
        }

        /// Holds a stick's axis for a while.
        static void Hold(string axis, float seconds, float value = 1f)
        {
            Host.SetAxis(axis, value);
            Host.Run(seconds);
            // The axis is reset to 0 so the next Hold starts from a released stick and the two
            // holds don't overlap.
            Host.SetAxis(axis, 0f);
        }

        [Fact]
        public void PadDragWalksOnTheLeftLooksOnTheRightAndTypeDReadsTheSticks()
        {
            Play();
            GameObject pad = Find(Controls + "VirtualPad");
            Host.Drag(pad, 0f, 200f, MoveArea);
            // Worked: 1.5 units a second × 3 frames / 60 = 0.075 units along +z.
            Near(V(0f, 0f, 1.5f * 3 / 60), p.transform.position, 0.001f);   // walk speed for the 3 frames the pointer was read
            Host.Drag(pad, 100f, 50f);   // from the screen centre: the sight pointer
            // A 100 px sideways drag at 0.2° a pixel gives the 20° yaw.
            Near(20f, p.transform.eulerAngles.y);   // 0.2° a pixel
            Near(7f - 10f, g.mainCamera.localRotation.x);   // pitch from 7°, at most 10° a frame
            Transform pivot = pad.GetComponent<VirtualPadBehaviour>().padPivots[1];
            // The test writes the pivot's position itself and then checks that a frame of pad
            // updates leaves it unchanged.
            pivot.position = V(855f, 105f, 0f);   // where a 0.75-scale canvas lays out its anchored (1140, 140)
            Host.Frame();
            Assert.Equal(V(855f, 105f, 0f), pivot.position);   // the pad keeps it

            // Switching to type 3 here makes the rest of the test read the sticks instead of the
            // pad.
            Global.config.controlType = 3;
            p.transform.rotation = Quaternion.identity;
            Vector3 start = p.transform.position;
            Hold("Vertical", 1f);
            Hold("Horizontal", 0.5f);
            // One second forward at 1.5 gives z + 1.5, and half a second sideways gives x + 0.75.
            Near(start + V(0.75f, 0f, 1.5f), p.transform.position);
            Global.config.joypadHor2 = 5;   // the look stick is the config's axis
            Hold("JoystickAxis3", 0.2f);
            Hold("JoystickAxis5", 0.2f);
            // 12 frames × 1.5° = 18°, which is one 0.2 s hold at 60 frames a second, so only one
            // of the two held axes turns the player.
            Near(12 * 1.5f, p.transform.eulerAngles.y);   // 1.5° a frame
        }

        [Fact]
        public void RunningDrainsBreathRaisesAggroAndIsRefusedBreathlessOrBackwards()
        {
            Play(3);
            Global.playerInfo.AddItem(40010, 1);
            p.lighter.TurnOn(false);
            Assert.True(p.lighter.isOn);
            // The waypoint gives the companion somewhere to patrol to once its AI is enabled, so
            // it walks away from the player.
            Host.Build(() => Put<WayPointBehaviour>("WayPoint", V(-20f, 0f, -50f)));
            g.bonGu.EnableAI(true);   // patrols away
            Click(Controls + "Run");
            Assert.True(g.UI.isRun);
            Host.SetAxis("Vertical", 1f);
            Host.Run(1f);
            Assert.True(p.isRun);
            // After one second, z sits near 3, the run speed of 3 units a second.
            Near(3f, p.transform.position.z, 0.06f);   // run speed
            // One second of running takes 2.5 off a full 100, leaving 97.5.
            Near(100f - 2.5f, Global.playerInfo.breath, 0.1f);   // Normal: 2.5 a second
            Near(2.5f, Global.playerInfo.aggroSpawnPoint, 0.1f);
            Assert.False(p.lighter.isOn);   // running puts the lighter out
            Click(Controls + "Lighter");
            Assert.False(p.lighter.isOn);   // and refuses it
            // Setting aggro just below 100 lets one more frame of running push it over; it then
            // resets to 0 and the guard's sound is logged.
            Global.playerInfo.aggroSpawnPoint = 99.99f;
            Host.Frame();
            Assert.Equal(0f, Global.playerInfo.aggroSpawnPoint);
            Assert.Contains("[sound] securityguard_suspect", Lines);   // the guard comes to search

            // Almost empty breath runs out within one frame, which turns breathless on.
            Global.playerInfo.breath = 0.01f;
            Host.Frame();
            Assert.True(Global.playerInfo.breathless);
            float z = p.transform.position.z;
            Host.Run(1f);
            Assert.False(p.isRun);
            // Walking speed is back to 1.5 a second while breathless.
            Near(z + 1.5f, p.transform.position.z, 0.06f);   // walks
            // Worked: 0.01 + 2.7 × 0.5 = 1.36 after one second, half the normal recovery rate.
            Near(0.01f + 2.7f * 0.5f, Global.playerInfo.breath, 0.05f);   // and recovers at half the rate
            Global.playerInfo.breathless = false;
            // Breathless is cleared first so that only the backward stick can be what stops the
            // run.
            Host.SetAxis("Vertical", -1f);
            Host.Frame();
            Assert.False(p.isRun);   // no running backwards
        }

        [Fact]
        public void PostureChangesTheControllerAndTheCamera()
        {
            Play(4);   // TypeE: third person while standing
            CharacterController c = p.charController;
            // Rounding to 3 decimals lets Assert.Equal compare the float height and centre
            // exactly.
            System.Func<float[]> shape = () => new[] { c.height, c.center.y }.Select(v => (float)System.Math.Round(v, 3)).ToArray();
            Assert.Equal(MainCameraBehaviour.ViewType.ThirdPerson, g.mainCamera.viewType);
            p.SetStandingState(PlayerBehaviour.StandingState.Crawling);
            Assert.Equal(new[] { 1.2f, 0.6f }, shape());
            // Going to Crawling takes 3 breath from 100.
            Assert.Equal(97f, Global.playerInfo.breath);
            Assert.Equal(MainCameraBehaviour.ViewType.FirstPerson, g.mainCamera.viewType);
            Host.Frame();
            // The animator flag is checked after a frame so the animator has taken the new
            // posture.
            Assert.True(p.animator.GetBool("isHide"));
            p.SetStandingState(PlayerBehaviour.StandingState.Hiding);   // a crawl only ends standing
            Assert.Equal(PlayerBehaviour.StandingState.Crawling, p.standingState);
            p.SetStandingState(PlayerBehaviour.StandingState.Standing);
            Assert.Equal(new[] { 2f, 1f }, shape());
            Assert.Equal(MainCameraBehaviour.ViewType.ThirdPerson, g.mainCamera.viewType);

            p.SetStandingState(PlayerBehaviour.StandingState.Hiding);
            Assert.Equal(MainCameraBehaviour.ViewType.FirstPerson, g.mainCamera.viewType);
            Click(Controls + "Run");
            // Asking to run and dragging the move pointer together are what make the player stand
            // up from Hiding.
            Host.Drag(Find(Controls + "VirtualPad"), 0f, 100f, MoveArea);
            Assert.Equal(PlayerBehaviour.StandingState.Standing, p.standingState);   // asking to run stands up
        }

        [Fact]
        public void CarryingHoldsTheObjectBetweenTheHandsAndDropsItInFront()
        {
            Play();
            Global.playerInfo.AddItem(40010, 1);
            GameObject box = null;
            Host.Build(() =>
            {
                // The trigger sphere is parented under the solid one, so GetComponentsInChildren
                // lists the solid collider first and the trigger second.
                box = Put<SphereCollider>("Box", Vector3.zero, 0.5f).gameObject;
                Put<SphereCollider>("Sensor", Vector3.zero, 0.5f, true).transform.SetParent(box.transform, false);
            });
            Collider[] colliders = box.GetComponentsInChildren<Collider>(true);
            // Facing 90° makes the player's forward +x, which is why the carried and dropped
            // positions lie along x.
            p.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            p.SetStandingState(PlayerBehaviour.StandingState.Crawling);
            p.lighter.TurnOn(false);
            Assert.True(p.lighter.isOn);
            // The player crawls and has the lighter lit before binding, so the later asserts show
            // that carrying stands the player up and leaves the lighter out.
            p.BindingObject(box, V(0f, 0f, 0.2f));
            Host.Frame();
            Near(V(0.5f, 1f, 0f), box.transform.position);   // the hands' midpoint, then 0.2 along the mesh's forward
            Assert.Equal(new[] { false, true }, colliders.Select(col => col.enabled));   // solid off, trigger on
            Assert.Equal(2f, p.charController.height);   // stood up
            // With an object already held, binding a second one leaves p.bindedObject unchanged,
            // as the next assert shows.
            p.BindingObject(new GameObject("Other"), Vector3.zero);
            p.SetStandingState(PlayerBehaviour.StandingState.Hiding);
            p.lighter.TurnOn(false);
            // The Hiding request and the lighter request are both refused while carrying.
            Assert.Equal(new object[] { box, PlayerBehaviour.StandingState.Standing, false }, new object[] { p.bindedObject, p.standingState, p.lighter.isOn });
            Host.Run(0.5f);
            // After half a second the handGrip parameter has risen to between 1.9 and 2.
            Assert.InRange(p.animator.GetFloat("handGrip"), 1.9f, 2f);
            p.UnbindingObject();
            // The box drops at ground level half a unit ahead along +x, and its solid collider is
            // back on.
            Near(V(0.5f, 0f, 0f), box.transform.position);   // dropped in front
            Assert.True(colliders[0].enabled);
        }

        [Fact]
        public void FootstepsPickTheZoneSurfaceThenTheMapFloor()
        {
            Play();
            Global.playerInfo.mapID = MapType.MainBuilding1;
            ZoneTriggerBehaviour zone = null;
            // A 2-unit trigger sphere at z 10 marks the zone that the player is later moved into.
            Host.Build(() => zone = Put<ZoneTriggerBehaviour>("Zone", V(0f, 0f, 10f), 2f, true));
            zone.zone = ZoneType.Court;
            zone.zoneMaterial = ZoneTriggerBehaviour.ZoneMaterial.Carpet;
            System.Func<string> step = () =>
            {
                Lines.Clear();
                p.mesh.SendMessage("PlaySound", "footstep");   // the walk animation's event
                // SingleOrDefault returns null when no footstep line was logged and throws if more
                // than one was.
                return Lines.SingleOrDefault(l => l.StartsWith("[sound] SFX_Footstep"));
            };
            // Outside any zone, the MainBuilding1 floor picks the wood footstep.
            Assert.Equal("[sound] SFX_Footstep_Wood_M_Shoes_W", step());
            Assert.Null(step());   // at most one in 0.2 s
            p.transform.position = V(0f, 0f, 10f);
            // Running 0.25 s moves past the 0.2 s footstep gap and lets the trigger register the
            // player.
            Host.Run(0.25f);
            Assert.Same(zone, p.zoneTrigger);
            Assert.True(Global.playerInfo.visitZones[ZoneType.Court]);
            // Inside the zone, its Carpet material takes precedence over the map floor.
            Assert.Equal("[sound] SFX_Footstep_Carpet_M_Shoes_W", step());
            p.transform.position = Vector3.zero;
            Global.playerInfo.mapID = MapType.Maze;
            Host.Run(0.25f);
            Assert.Null(p.zoneTrigger);
            // Outside the zone again, the floor sound now follows the changed map ID.
            Assert.Equal("[sound] SFX_Footstep_Maze_M_Shoes_W", step());
        }

        [Fact]
        public void MainCameraFollowsTheHeadAndPullsInBeforeAWall()
        {
            Play();
            Transform cam = g.mainCamera.transform;
            // With the first-person type the camera starts at the head node, pitched 7°.
            Near(p.nodeHeadCamera.position, cam.position);
            Near(7f, cam.eulerAngles.x, 0.1f);
            Global.config.controlType = 4;   // TypeE: third person
            float ratio = g.mainCamera.cameraChangeRatio;
            Host.Run(0.25f);
            // Worked: easing at 2 a second for 0.25 s lowers the ratio by 0.5.
            Near(ratio - 0.5f, g.mainCamera.cameraChangeRatio, 0.02f);   // eases at 2 a second
            Host.Run(1f);
            Near(V(0.3f, 1.5f, -2f), cam.position, 0.02f);   // thirdPersonCameraPos
            Host.Build(() => Put<SphereCollider>("Wall", V(0f, 1.5f, -1.5f), 0.5f));
            Host.Run(1f);
            // The wall sphere's near face is at z −1.0, so the camera ends between −0.9 and −0.5,
            // closer in than its −2 resting distance.
            Assert.InRange(cam.position.z, -0.9f, -0.5f);   // before the wall
        }

        [Fact]
        public void PointCameraViewsStartAndEnd()
        {
            Play();
            PointCameraBehaviour point = g.pointCamera;
            point.StartPointCameraToFlying();
            Host.Frame();
            // Starting the flight switches rendering from the main camera to the point camera.
            Assert.Equal(new[] { true, false, true }, new[] { point.camera.enabled, g.mainCamera.camera.enabled, point.isStarted });
            // The flight starts from the main camera's pose.
            Near(g.mainCamera.transform.position, point.transform.position);
            point.reservedPosition = V(0f, 3f, 2f);
            point.SetReservedTransform(false);   // the flight jumps to the reserved pose
            Host.Frame();
            Near(V(0f, 3f, 2f), point.transform.position, 0.02f);
            point.EndPointCamera(true);
            Host.Run(1f);
            Assert.True(point.camera.enabled);   // still sliding back
            // The slide back ends between 1 and 1.3 s, after which the main camera renders again.
            Host.Run(0.3f);
            Assert.Equal(new[] { false, true }, new[] { point.camera.enabled, g.mainCamera.camera.enabled });

            EventTrigger box = null, lid = null;
            Host.Build(() =>
            {
                box = Put<EventTrigger>("Box", V(0f, 1f, 3f), 0.5f, true);
                lid = Put<EventTrigger>("Lid", V(0f, 1f, 3f));
            });
            // Observing the box at distance 1 places the camera 1 unit from it on +z, at (0, 1,
            // 4).
            point.StartPointCameraToObserver(box, false, 1f, new Vector2(-30f, 30f), new Vector2(-20f, 20f), Vector2.zero);
            Host.Run(0.5f);
            Near(V(0f, 1f, 4f), point.transform.position, 0.02f);
            Assert.True(point.isStarted);   // started without a slide
            Assert.False(box.GetComponent<Collider>().enabled);
            Assert.Equal(3f, point.light.range);
            // A 400 px drag reaches the 30° limit given in the first Vector2 range.
            Host.Drag(Find(Controls + "TouchPanel"), 400f, 0f);   // orbits, held at 30°
            Host.Run(1.5f);
            // Worked: at 30° and distance 1 the camera sits at x = sin 30° = 0.5 and z = 3 + cos
            // 30° ≈ 3.866.
            Near(V(0.5f, 1f, 3.866f), point.transform.position, 0.02f);
            point.ZoomIn(lid, 0.5f, Vector2.zero, Vector2.zero, Vector2.zero);
            // Each ZoomIn adds a level to the observer depth and each ZoomOut removes one, so the
            // depth goes 1, 2, 1.
            Assert.Equal(2, point.GetObserverDepth());
            point.ZoomOut();
            Assert.Equal(1, point.GetObserverDepth());
            point.EndPointCamera(false);
            // Ending observation turns the box's collider back on and leaves it marked triggered.
            Assert.True(box.GetComponent<Collider>().enabled && box.isTriggered);   // fired again as triggered

            point.StartPointCameraToFree();
            Host.Frame();
            Assert.Equal(PointCameraBehaviour.ViewType.Free, point.viewType);
            point.StartPointCameraToCinema(box.transform, false);
            Host.Frame();
            // In cinema view the camera's forward equals the unit vector from the camera to the
            // box.
            Near((box.transform.position - point.transform.position).normalized, point.transform.forward);
        }

        [Fact]
        public void GammaAndBlursReachTheImageEffectsAndTheVRCameraCopiesTheActiveOne()
        {
            Play();
            CC_RadialBlur blur = g.mainCamera.GetComponent<CC_RadialBlur>();
            CC_Levels levels = g.mainCamera.GetComponent<CC_Levels>();
            Global.config.gamma = 0.5f;
            Host.Frame();
            // One gamma value reaches the levels effect on both cameras, with the same 25 in the
            // red and blue minimums.
            Assert.Equal(new[] { 25f, 25f }, new[] { levels.outputMinR, g.pointCamera.GetComponent<CC_Levels>().outputMinB });
            Assert.True(levels.enabled);   // screen effects on

            p.TakeDamage(10f, V(1f, 0f, 0f));
            Host.Frame();
            Assert.True(blur.enabled);
            // A 10-point hit from +x gives a blur of about 0.13 centred near x 2.
            Near(0.13f, blur.amount, 0.005f);
            Near(2f, blur.center.x, 0.05f);   // pushed toward the hit
            Host.Run(1f);
            Assert.False(blur.enabled);
            g.mainCamera.SendMessage("TRG_EarthQuake", new EventTriggerMessage { floatParam = 1f });
            Host.Frame();
            // A quake of strength 1 gives a blur amount of 0.1.
            Near(0.1f, blur.amount, 0.005f);
            Host.Run(1f);
            Assert.False(blur.enabled);
            Global.playerInfo.breath = 25f;
            Host.Run(2f);
            // The blur scales with missing breath below 50, e.g. breath 25 gives (1 − 0.5) × 0.13
            // = 0.065; breath is read back because it recovers over the 2 s.
            Near((1f - Global.playerInfo.breath / 50f) * 0.13f, blur.amount, 0.002f);   // faint while out of breath

            Transform vr = null;
            // The VR object gets a Camera through Put and the VR behaviour on the same object.
            Host.Build(() => vr = Put<Camera>("VRCamera", Vector3.zero).gameObject.AddComponent<VRCameraBehaviour>().gameObject.transform);
            Host.Frame();
            Assert.Equal(Vector3.zero, vr.position);   // VR mode off
            g.SetVRMode(true);
            Host.Frame();
            // In VR mode the VR camera copies the main camera's position.
            Assert.Equal(g.mainCamera.transform.position, vr.position);
            g.pointCamera.StartPointCameraToFree();
            g.pointCamera.transform.position = V(5f, 5f, 5f);
            Host.Frame();
            // Once the point camera is active, the VR camera copies the point camera's position
            // instead.
            Assert.Equal(V(5f, 5f, 5f), vr.position);
        }

        [Fact]
        public void TapsTriggerEventsTouchCompanionsAndDragObjects()
        {
            Play();
            EventTrigger button = null;
            Rigidbody crate = null;
            Host.Build(() =>
            {
                button = Put<EventTrigger>("Button", V(0f, 1.5f, 1.5f), 0.5f);
                button.tag = "EventTrigger";
                // A single start node whose handle type is OnTrigger, so touching the button fires
                // it.
                button.nodes = new[] { new EventNode { id = "Start", nodeType = EventNodeType.None, intParam1 = (int)EventHandleType.OnTrigger } };
                crate = Put<Rigidbody>("Crate", V(0f, 1.5f, 1.2f), 0.3f);
                crate.tag = "DragObject";
                crate.gameObject.AddComponent<DragObjectBehaviour>();
                // The crate stays inactive so the early taps can only hit the button.
                crate.gameObject.SetActive(false);
            });
            Tap("VirtualPad");   // the pad casts from the main camera
            Assert.True(button.isTriggered);
            // At 3 units the button is out of touch reach, so the tap leaves its state as it was.
            button.transform.position = V(0f, 1.5f, 3f);   // beyond the touch distance
            Tap("VirtualPad");
            Assert.True(button.isTriggered);
            button.transform.position = V(0f, 1.5f, 1.5f);
            Tap("TouchPanel");
            // A tap on the touch panel leaves the button untriggered.
            Assert.False(button.isTriggered);
            PointerBaseBehaviour pointer = null;
            Host.Build(() => pointer = new GameObject("Pointer").AddComponent<PointerBaseBehaviour>());
            // The pointer needs the UI's pad before its press can become a tap.
            pointer.virtualPad = g.UI.virtualPad;
            Host.Click(pointer.gameObject);   // a pointer on the base press handler taps too
            Host.Run(0.2f);
            Assert.True(button.isTriggered);

            button.gameObject.SetActive(false);
            crate.gameObject.SetActive(true);
            // Dragging the touch panel with the crate active drags the crate instead of turning
            // the view.
            Host.Drag(Find(Controls + "TouchPanel"), 200f, 0f);
            Host.Run(0.5f);
            Assert.InRange(crate.transform.position.x, 0.05f, 0.3f);   // pushed along the camera's right
            // The crate's z stays at 1.2, so the drag moved it only sideways.
            Near(1.2f, crate.transform.position.z);

            crate.gameObject.SetActive(false);
            NonPlayerBehaviour girl = g.heeMin;
            Assert.NotNull(Companion.AddCompanion(girl.gameObject, "SampleMove", false));
            Host.Frame();
            // Pausing the companion keeps it from walking off the spot it is moved to next.
            Companion.PauseCompanion(girl.gameObject, true);
            girl.transform.position = V(0f, 0f, 1.2f);   // at eye level ahead
            Host.Run(0.5f);
            Click(Controls + "VirtualPad");
            Assert.True(girl.animator.GetCurrentAnimatorStateInfo(0).IsName("Reaction_Touch"));   // OnTouched: her touch reaction
        }

        [Fact]
        public void LighterTogglesFromItsButtonFollowsTheRightHandAndGrows()
        {
            Play();
            Click(Controls + "Lighter");
            // Without the added item the lighter button does nothing.
            Assert.False(p.lighter.isOn);   // no lighter item
            Global.playerInfo.AddItem(40010, 1);
            p.transform.position = V(1f, 0f, 2f);
            p.transform.rotation = Quaternion.Euler(0f, 60f, 0f);
            Click(Controls + "Lighter");
            Light light = p.lighter.light;
            // The lighter counts as on at once, but its light is enabled only later.
            Assert.True(p.lighter.isOn && !light.enabled);
            Host.Run(0.5f);
            Assert.True(light.enabled);
            float range = light.range;
            Host.Run(0.25f);
            // Worked: 8 a second for 0.25 s adds 2 to the range.
            Near(range + 2f, light.range);   // grows 8 a second
            Host.Run(1.5f);
            // Growth stops at 10 rather than going on.
            Assert.Equal(10f, light.range);   // to the light's own range
            Near(p.nodeRightHand.position, p.lighter.lighter.transform.position);
            // None of the Player, HeeMin, BonGu or Ghost layers is in the light's culling mask.
            Assert.Equal(0, light.cullingMask & LayerMask.GetMask("Player", "HeeMin", "BonGu", "Ghost"));
            Click(Controls + "Lighter");
            Assert.False(p.lighter.isOn || p.lighter.lighter.activeSelf);
        }

        [Fact]
        public void ZoneLightSwitchesAndTheRoomEffectsFollowIt()
        {
            Play();
            Global.playerInfo.AddItem(40010, 1);
            LightControllerBehaviour room = null;
            Light lamp = null, cursed = null, spot = null, own = null;
            ParticleSystem twinkle = null;
            Host.Build(() =>
            {
                room = Put<LightControllerBehaviour>("RoomLight", Vector3.zero);
                lamp = Put<Light>("Lamp", Vector3.zero);
                lamp.intensity = 2f;
                lamp.transform.SetParent(room.transform, false);
                // The zone trigger around the origin links the player's position to the room's
                // light controller.
                Put<ZoneTriggerBehaviour>("Zone", Vector3.zero, 3f, true).lightController = room;
                cursed = Put<Light>("CursedRoom", Vector3.zero);
                cursed.gameObject.AddComponent<MeshRenderer>().lightmapIndex = 3;
                CursedRoomBehaviour curse = cursed.gameObject.AddComponent<CursedRoomBehaviour>();
                curse.lightControl = room;
                curse.light = cursed;
                twinkle = Put<ParticleSystem>("Twinkle", V(5f, 0f, 0f));
                twinkle.gameObject.AddComponent<TwinkleBehaviour>().lightObject = room.gameObject;
                spot = Put<Light>("Spot", V(0f, 1f, -10f));
                spot.gameObject.AddComponent<SpotLightBehaviour>();
                // Post is on the default layer, so the spot's range ignores it even though it is
                // nearer.
                Put<SphereCollider>("Post", V(0f, 1f, -8f), 0.5f);   // not a character
                Put<SphereCollider>("Guard", V(0f, 1f, -5.5f), 0.5f).gameObject.layer = LayerMask.NameToLayer("Character");
                Transform body = Put<Transform>("Body", V(0f, 0f, 2f));
                body.rotation = Quaternion.Euler(0f, 90f, 0f);
                // Put<Transform> returns the new object's own transform, so "Body" gets no extra
                // component.
                own = Put<Light>("Root", Vector3.zero);   // a character's root node with its own light
                own.transform.SetParent(body, false);
                own.transform.localRotation = Quaternion.Euler(0f, 30f, 0f);
                CharacterRootNodeBehaviour node = own.gameObject.AddComponent<CharacterRootNodeBehaviour>();
                node.charLight = own;
                node.charLightTowardCamera = true;
            });
            p.lighter.TurnOn(true);
            Host.Run(0.2f);
            // The twinkle is 5 units from the player and the room light is on, so it emits.
            Assert.True(twinkle.enableEmission);   // 5 units away, light on
            // Worked: the guard sphere's near face is at z −6, 4 units ahead of the spot at z −10,
            // plus 1 gives 5.
            Assert.Equal(5f, spot.range);   // the character 4 units ahead, plus 1
            int characters = LayerMask.GetMask("HeeMin");
            // While the zone is lit, the lighter leaves the HeeMin layer out of its culling mask.
            Assert.Equal(0, p.lighter.light.cullingMask & characters);

            // The room light starts on, so this first toggle turns it off; the controller stays
            // busy while it fades.
            room.Toggle(false);
            Assert.True(room.isBusy);
            Host.Run(0.6f);
            Assert.Equal(new[] { false, false, false }, new[] { room.isBusy, room.isTurnOn, lamp.enabled });
            Assert.Equal(Color.black, room.GetCurrentColor());
            Assert.Equal(65535, cursed.GetComponent<Renderer>().lightmapIndex);
            // While the room is dark the cursed light's red channel follows 0.5 − 0.5 sin(time).
            Near(0.5f - 0.5f * Mathf.Sin(Time.time), cursed.color.r, 0.001f);   // pulses between white and black
            Assert.False(twinkle.enableEmission);
            Assert.Equal(characters, p.lighter.light.cullingMask & characters);   // a dark zone: it lights characters

            // Toggling again restores the lamp's intensity 2 and the renderer's lightmap index 3.
            room.Toggle(false);
            Host.Run(0.6f);
            Assert.Equal(new[] { 2f, 3f }, new[] { lamp.intensity, cursed.GetComponent<Renderer>().lightmapIndex });
            Assert.Equal(Color.white, cursed.color);   // its own colour back
            Assert.True(twinkle.enableEmission);
            p.transform.position = V(4.5f, 0f, 0f);
            Host.Frame();
            // At 0.5 units from the player the twinkle stops emitting, although the light is on.
            Assert.False(twinkle.enableEmission);   // too close
            // The last argument is a precision of 1 decimal place, so the angle differs from 30 by
            // more than rounding.
            Assert.NotEqual(30f, own.transform.localEulerAngles.y, 1);   // turned toward the camera
            own.gameObject.SetActive(false);
            // Deactivating the node puts its local 30° turn back.
            Near(30f, own.transform.localEulerAngles.y);   // its own local turn back
        }
    }
}
