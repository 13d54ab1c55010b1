/*
 * Runs the game base scene with its guards, the NPC, the ghost head and extra built objects, and
 * checks behaviour over simulated time. Guards patrol waypoints, spot the player at a distance
 * that depends on the difficulty, hear a running player, chase, hit through the attack clip and
 * give up. The NPC moves through its nav agent, companions load by data name as waiting, walking
 * or chasing behaviours, and a save keeps AI, walk and companion state. The ghost head's
 * appearance, fading and attack, lip sync and head tracing are covered as well. Every test starts
 * with Play, which reaches Reload; Reload loads the scene, builds any extra content, and completes
 * loading before the asserts run.
 */
using UnityEngine;
using Xunit;
using Safety = SecurityGuardBehaviour.SAFETY;

namespace Tests
{
    /// <summary>J27 security guards, J28 NPCs and companions, J29 the ghost head, J30 faces and heads.</summary>
    public class CharacterTests : GameTest
    {
        /// <summary>
        /// Both fields are set again by each Reload, so after a reload they point at the objects of
        /// the new scene.
        /// </summary>
        GameManager g;
        NonPlayerBehaviour npc;

        /// The game base as LevelLoader leaves it, loading completed.
        void Play(LevelofDifficulty level = LevelofDifficulty.Normal, System.Action content = null)
        {
            Global.Create();
            SaveAndLoadManager.DeleteAutoSave();   // the level table is static
            GameManager.isLoadingComplete = false;   // a static the last test's world leaves set
            // The difficulty is set before the scene loads, but the guard test below raises it
            // mid-run and the guard's sight range follows the new value.
            Global.playerInfo.difficulty = level;
            Reload(content);
        }

        void Reload(System.Action content)
        {
            // Reload also serves to load the scene again after a save, with the content rebuilt.
            Host.LoadScene("SceneGameBase");
            g = GameManager.instance;
            npc = g.heeMin;   // at (10, 0, 0), facing +z
            if (content != null)
            {
                // Content is built after the scene loads but before OnLoadingCompleted, so the
                // extra waypoints, zones and characters already exist when loading completes.
                Host.Build(content);
            }
            // The 0.2 s run after completing the load lets the characters start up before any test
            // acts.
            g.OnLoadingCompleted();
            Host.Run(0.2f);
        }

        /// <summary>
        /// Tests pass a 100 s delay to keep a guard at a point for longer than any test runs; the
        /// longest runs about 20 s.
        /// </summary>
        static WayPointBehaviour Point(Vector3 at, float delay)
        {
            WayPointBehaviour w = new GameObject("WayPoint").AddComponent<WayPointBehaviour>();
            w.transform.position = at;
            w.delayTimeAfterArrived = delay;
            return w;
        }

        /// A waypoint on each guard where it stands still.
        void Posts()
        {
            Point(g.bonGu.transform.position, 100f);
            Point(g.dalSu.transform.position, 100f);
        }

        /// <summary>
        /// The companion type comes from the data name: "SampleWait" gives CompanionWait, and an
        /// unknown name returns null.
        /// </summary>
        Companion Accompany(string data)
        {
            return Companion.AddCompanion(npc.gameObject, data, false);
        }

        void Touch() => npc.SendMessage("OnTouched", npc.transform.position);   // the pad's tap on the NPC

        /// <summary>
        /// Compares by distance, 0.05 m by default, and the failure message shows both vectors.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f) =>
            Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + ", was " + actual);

        /// <summary>
        /// Looks only at animator layer 0.
        /// </summary>
        static bool InState(CharacterBehaviour c, string state) => c.animator.GetCurrentAnimatorStateInfo(0).IsName(state);

        [Fact]
        public void GuardPatrolsItsWaypointsAndClearsALitZoneOnTheWay()
        {
            LightControllerBehaviour lamp = null;
            WayPointBehaviour back = null;
            Play(LevelofDifficulty.Normal, () =>
            {
                lamp = new GameObject("Lamp").AddComponent<LightControllerBehaviour>();
                // The lamp sits inside the room's 1.2 m trigger sphere centred at (-20, 1, 3), 0.7
                // m from its centre.
                lamp.transform.position = new Vector3(-20f, 1f, 2.3f);   // switched off from (-20, 0, 3)
                ZoneTriggerBehaviour room = new GameObject("Room").AddComponent<ZoneTriggerBehaviour>();
                room.transform.position = new Vector3(-20f, 1f, 3f);
                SphereCollider bounds = room.gameObject.AddComponent<SphereCollider>();
                bounds.isTrigger = true;
                bounds.radius = 1.2f;
                room.lightController = lamp;
                // The zone on the start waypoint is what ties the lamp to the patrol; the asserts
                // show it off and the suspect sound played within 2 s.
                WayPointBehaviour start = Point(new Vector3(-20f, 0f, 0f), 0.5f);   // where BonGu stands
                start.zoneTrigger = room;
                back = Point(new Vector3(-20f, 0f, -2f), 2f);
                start.nextWayPoint = back;
                back.nextWayPoint = start;
            });
            SecurityGuardBehaviour guard = g.bonGu;
            guard.walkSpeed = 2f;   // the level's pace; the default 0.5 makes a long walk
            guard.SendMessage("EnableAI", true);
            Host.Run(2f);
            Assert.False(lamp.isTurnOn);
            Assert.Contains("[sound] securityguard_suspect", Lines);
            // Five seconds in, at 2 m/s the 2 m leg to back is long walked, and the guard is still
            // within back's 2 s wait.
            Host.Run(3f);
            Near(back.transform.position, guard.transform.position);
            Assert.True(guard.animator.GetBool("isPatrol"));   // looks around at the waypoint
        }

        [Fact]
        public void GuardSeesThePlayerByTheDifficultysDistanceChasesHitsThroughTheAttackClipAndGivesUp()
        {
            // Posts keep both guards where they stand, so only the player's distance changes what
            // they see.
            Play(LevelofDifficulty.VeryEasy, Posts);
            SecurityGuardBehaviour guard = g.bonGu;
            guard.EnableAI(true);
            g.player.transform.position = new Vector3(-20f, 0f, 12f);   // ahead, past VeryEasy's 10 but within Normal's 15
            Host.Run(0.5f);
            Assert.Equal(Safety.CAUTION, guard.GetSafety());   // patrols, has not seen the player
            // The player does not move, so the switch to DANGER comes from the longer sight
            // distance that Normal reads.
            Global.playerInfo.difficulty = LevelofDifficulty.Normal;
            Host.Run(0.2f);
            Assert.Equal(Safety.DANGER, guard.GetSafety());
            Assert.Contains("[sound] whistle", Lines);

            // 2.5 m ahead of the guard: it has to close in before the attack state starts, hence z
            // above 1.
            g.player.transform.position = new Vector3(-20f, 0f, 2.5f);
            Host.Run(1f);
            Assert.True(InState(guard, "Attack") && guard.transform.position.z > 1f);   // ran up and swings
            Host.Run(0.5f);   // the swing's clip event
            // HP falls from 100 to 80 only when the swing's clip event fires, not when the attack
            // state starts.
            Assert.Equal(80f, Global.playerInfo.curHP);
            Assert.Equal(1, Global.playerInfo.damagedCount);
            Assert.Contains("[sound] SFX_Char_Hit", Lines);
            Host.Run(0.8f);
            Assert.True(InState(guard, "Attack"));   // the next swing
            g.player.transform.position = new Vector3(-20f, 0f, 17.5f);   // out of reach and of sight before it lands
            Host.Run(0.5f);
            g.player.transform.position = new Vector3(-20f, 0f, 60f);   // and gone from where it was last seen
            Host.Run(1f);
            // HP still at 80 shows that the second swing did not land once the player moved out of
            // reach.
            Assert.True(guard.isChasing && guard.isRun && Global.playerInfo.curHP == 80f);
            Host.Run(16f);   // runs there, waits, gives up
            Assert.Contains("[sound] securityguard_missing", Lines);
            // After giving up, both flags clear and the guard walks back rather than running.
            Assert.True(!guard.isChasing && !guard.isRun && InState(guard, "Walk"));   // walks back to its post
        }

        [Fact]
        public void GuardsHearARunningPlayerWithinTheDifficultysRangeAndSearchTheAggroPoint()
        {
            Play(LevelofDifficulty.Normal, Posts);
            g.bonGu.EnableAI(true);
            g.dalSu.EnableAI(true);
            PlayerBehaviour p = g.player;
            p.transform.position = new Vector3(-17f, 0f, -8.7f);   // behind both guards, running away
            p.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            // Control type 3 together with the UI's run flag and the Vertical axis makes the
            // player run forward.
            Global.config.controlType = 3;
            g.UI.isRun = true;
            Host.SetAxis("Vertical", 1f);
            Host.Run(0.2f);   // to the run clip's first footstep, 0.6 on
            Assert.Contains("[sound] SFX_Footstep_Stone_M_Shoes_R", Lines);
            // The axis is released and one frame run, so the guards' reaction comes from that one
            // footstep.
            Host.SetAxis("Vertical", 0f);
            Host.Frame();
            Assert.Equal(Safety.WARNING, g.bonGu.GetSafety());   // 9.8 away: within Normal's 10
            Assert.Equal(Safety.CAUTION, g.dalSu.GetSafety());   // 10.6 away
            Assert.Contains("[sound] securityguard_suspect", Lines);

            // A range of 100 reaches dalSu, who did not hear the footstep.
            g.UpdateAggroSpawnPoint(100f);
            Host.Run(0.1f);
            Assert.Equal(Safety.WARNING, g.dalSu.GetSafety());
            Vector3 from = g.dalSu.transform.position;
            Host.Run(1f);
            // In 1 s the guard covers 1.5 to 2.1 m, a run toward the point rather than a walk.
            Assert.InRange((from - g.dalSu.transform.position).magnitude, 1.5f, 2.1f);   // runs to the point
        }

        [Fact]
        public void GuardWhoseMeshHasNoHeadBoneSeesFromItsOwnHeight()
        {
            SecurityGuardBehaviour guard = null;
            Play(LevelofDifficulty.Normal, () =>
            {
                GameObject go = new GameObject("Guard3");
                // The controller's centre is one unit up; with no head bone the guard sees from
                // its own height and still spots the player 5 m ahead.
                go.AddComponent<CharacterController>().center = Vector3.up;
                go.AddComponent<NavMeshAgent>().enabled = false;
                GameObject body = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Characters/Guard"));
                body.transform.Find("Bip001/Bip001 Head").name = "Bip001 Skull";   // no head bone
                // Parented under the guard and also given as meshPrefab, so the guard takes this
                // instance as its mesh.
                body.transform.parent = go.transform;   // adopted as its mesh
                guard = go.AddComponent<SecurityGuardBehaviour>();
                guard.meshPrefab = body;
                go.transform.position = new Vector3(-20f, 0f, -10f);
                Point(go.transform.position, 100f);
            });
            guard.EnableAI(true);
            g.player.transform.position = new Vector3(-20f, 0f, -5f);   // ahead
            Host.Run(0.5f);
            Assert.Equal(Safety.DANGER, guard.GetSafety());
        }

        [Fact]
        public void NpcWalksPausesResumesAndTurnsWhereItArrivesThroughItsNavAgent()
        {
            Play();
            // Yaw 0 faces +z, the direction it already looks, so only walking is checked here.
            npc.Move(new Vector3(10f, 0f, 5f), 0f);
            Host.Run(1f);
            Assert.True(npc.animator.GetBool("isMoving") && !npc.isRun);
            Assert.InRange(npc.transform.position.z, 0.4f, 0.5f);   // walk speed 0.5
            Assert.False(npc.IsArrived());
            npc.Pause();
            Vector3 held = npc.transform.position;
            Host.Run(0.5f);
            // Pause holds the position exactly, not just slowly.
            Assert.Equal(held, npc.transform.position);
            npc.Resume();
            Host.Run(0.5f);
            Assert.True(npc.transform.position.z > held.z + 0.2f);
            npc.Stop();
            held = npc.transform.position;
            Host.Run(0.5f);
            Assert.Equal(held, npc.transform.position);
            // After Stop, a new Move to the same target starts it again.
            npc.Move(new Vector3(10f, 0f, 5f), 0f);   // on again to the same spot
            Host.Run(0.5f);
            Assert.True(npc.transform.position.z > held.z + 0.2f);

            // With Mathf.Infinity as the third argument the NPC runs, while the two-argument call
            // walks; the target is about 2.2 m away.
            npc.Move(new Vector3(12f, 0f, 1f), 90f, Mathf.Infinity);
            Host.Frame();
            Assert.True(npc.isRun);
            Host.Run(1.8f);
            Assert.True(npc.IsArrived());
            Near(new Vector3(12f, 0f, 1f), npc.transform.position, 0.001f);
            Assert.InRange(npc.transform.eulerAngles.y, 89.99f, 90.01f);
            // On arrival it stands within 1 mm of the target, faces yaw 90, and its nav agent is
            // switched off.
            Assert.False(npc.GetComponent<NavMeshAgent>().enabled);
        }

        [Fact]
        public void WaitingCompanionFacesThePlayerForATouchAndTurnsBackAfterwards()
        {
            Play();
            // A second companion with unknown data returns null and leaves the waiting one in
            // place.
            Assert.IsType<CompanionWait>(Accompany("SampleWait"));
            Assert.Null(Accompany("NoSuchData"));
            Touch();
            Assert.True(InState(npc, "Reaction_Touch"));
            Host.Run(0.7f);
            Near(new Vector3(-1f, 0f, 0f), npc.transform.forward, 0.01f);   // turned 90° toward the player
            Host.Run(1.5f);   // the reaction ends, and it turns back
            Near(Vector3.forward, npc.transform.forward, 0.02f);
            Touch();
            Assert.True(InState(npc, "Idle"));   // its one touch reaction is spent
            // A crawling player draws a separate reaction, which the spent standing touch does not
            // block.
            g.player.SetStandingState(PlayerBehaviour.StandingState.Crawling);
            Touch();
            Assert.True(InState(npc, "Reaction_CrawlingTouch"));
        }

        [Fact]
        public void WalkingCompanionWaitsForThePlayerAtEachWaypointThenCallsFromTheLast()
        {
            Play();
            Companion companion = Accompany("SampleMove");
            Host.Run(3f);
            Near(new Vector3(10f, 0f, 2f), npc.transform.position);
            // One waypoint remains after reaching the first at (10, 0, 2).
            Assert.Equal(1, companion.GetRemainWaypoint());
            Near((g.player.transform.position - npc.transform.position).normalized, npc.transform.forward);   // waits, looking at the player
            // The player now stands 1.5 m from the NPC, which releases it toward its last waypoint
            // at (10, 0, 4).
            g.player.transform.position = new Vector3(11.5f, 0f, 2f);   // catches up
            Host.Run(2.5f);
            Near(new Vector3(10f, 0f, 4f), npc.transform.position);
            Assert.True(InState(npc, "Idle"));
            Host.Run(1f);
            Assert.True(InState(npc, "Reaction_Arrival"));   // a second after arriving
            Host.Run(2f);
            // Two seconds after the arrival reaction it calls, with the breath voice played on its
            // mesh.
            Assert.True(InState(npc, "Reaction_Call"));
            Assert.Contains("[sound] breath (GirlMesh(Clone))", Lines);   // its voice
        }

        [Fact]
        public void WalkingCompanionTakenOnWhileTheNpcTurnsStillGoesToItsFirstWaypoint()
        {
            Play();
            g.player.transform.position = new Vector3(11.5f, 0f, 0.5f);   // close by
            // Yaw 90 is a quarter turn from +z, so after 1.1 s it has arrived and is still turning
            // when the companion is added.
            npc.Move(new Vector3(10f, 0f, 0.5f), 90f, 0f);
            Host.Run(1.1f);   // arrived, turning to the yaw
            Companion companion = Accompany("SampleMove");
            Host.Run(3f);
            Near(new Vector3(10f, 0f, 2f), npc.transform.position);
            // The turn in progress does not keep the companion from leaving for its first
            // waypoint.
            Assert.Equal(1, companion.GetRemainWaypoint());
        }

        [Fact]
        public void ChasingCompanionFollowsThePlayerOnlyInsideItsArea()
        {
            Play();
            Accompany("SampleChase");
            Host.Run(0.5f);
            // Exact equality: the NPC does not move at all while the player is outside the area.
            Assert.Equal(new Vector3(10f, 0f, 0f), npc.transform.position);   // the player at the origin is outside
            foreach (Vector3 spot in new[] { new Vector3(10f, 0f, 7f), new Vector3(7f, 0f, 2f) })
            {
                g.player.transform.position = spot;
                Host.Run(1f);
                Assert.True(npc.isRun);   // more than 3 away
                Host.Run(3f);
                // It stops 0.9 to 1.5 m short of the player, not on the same spot.
                Assert.InRange((spot - npc.transform.position).magnitude, 0.9f, 1.5f);
            }
            Vector3 last = npc.transform.position;
            g.player.transform.position = new Vector3(10f, 0f, 20f);
            Host.Run(2f);
            // Moved at most 1.5 m toward a player 20 m out, so it stays in the area.
            Assert.True((last - npc.transform.position).magnitude < 1.5f);   // stays in the area
        }

        [Fact]
        public void SaveKeepsAGuardsAIAndAnNpcsWalkStateAndCompanion()
        {
            Play(LevelofDifficulty.Normal, Posts);
            g.bonGu.EnableAI(true);
            Accompany("SampleMove");
            Touch();   // spends one of two touch reactions
            Host.Run(2f);
            SaveAndLoadManager.Save(int.MaxValue);

            // Reloading brings back the posts; everything asserted after it must come from the
            // saved state.
            Reload(Posts);
            Assert.True(g.bonGu.IsEnabledAI());
            Assert.False(g.dalSu.IsEnabledAI());
            // The NPC resumes its walk in the Move state rather than starting idle.
            Assert.Equal(AICharacterBehaviour.MoveState.Move, npc.moveState);
            Assert.True(InState(npc, "Walk"));   // the state it was saved in
            Assert.Null(npc.GetComponent<CompanyReserved>());
            // The remaining waypoint count survives, and the NPC goes on to (10, 0, 2).
            Assert.Equal(1, npc.GetComponent<CompanionMove>().GetRemainWaypoint());
            Host.Run(3f);
            Near(new Vector3(10f, 0f, 2f), npc.transform.position);
            Touch();
            // The reaction spent before the save stays spent: one is left for this touch, and the
            // next touch gets Idle.
            Assert.True(InState(npc, "Reaction_Touch"));
            Host.Run(1.6f);   // the reaction ends
            Touch();
            Assert.True(InState(npc, "Idle"));
        }

        [Fact]
        public void GhostHeadAppearsAfterItsCooldownFadesInUnseenAttacksAndSleepsWhenThePlayerEscapes()
        {
            Play(LevelofDifficulty.Hard);
            GhostWomanHeadBehaviour head = g.womanHead;
            head.moveSpeed = 2f;   // the level's pace; the default 0.5 makes a long approach
            Transform p = g.player.transform;
            // Range is measured to a point playerHeight above the player's feet.
            System.Func<float> range = () => (head.transform.position - p.position - Vector3.up * head.playerHeight).magnitude;
            System.Func<float> alpha = () => head.renderer.material.GetColor("_TintColor").a;
            // Fixing the seed fixes the spot where the head appears.
            Random.seed = 8;   // where it appears
            head.SendMessage("WakeUp");   // from an event: the cooldown becomes 1 s
            Host.Run(0.9f);
            // It stays at the origin until the 1 s cooldown ends.
            Assert.Equal(Vector3.zero, head.transform.position);
            // Frames are stepped one at a time until the head appears; before that it sits at the
            // origin, well within 4 of the measured point, so the loop cannot end early.
            while (range() < 4f)
            {
                Host.Frame();
            }
            Assert.InRange(range(), 4.9f, 5.001f);
            Vector3 at = head.transform.position - p.position;
            p.rotation = Quaternion.LookRotation(new Vector3(at.x, 0f, at.z));   // looks at it
            Host.Run(0.5f);
            // Being looked at fades it out.
            Assert.True(alpha() < 0.1f);
            p.rotation = Quaternion.LookRotation(new Vector3(-at.x, 0f, -at.z));   // turns away
            Host.Run(0.5f);
            // Once the player turns away it shows again at full tint and closes to about 3.
            Assert.True(head.renderer.enabled && alpha() > 0.8f);
            Assert.InRange(range(), 2.9f, 3.1f);

            Host.Run(1.3f);
            Assert.Equal(100f - 10f * 1.5f, Global.playerInfo.curHP);   // Hard: 1.5 times
            Transform view = GameManager.currentCamera.transform;
            // The attack holds it at a fixed offset in front of the camera: 0.27 down and 0.23
            // forward.
            Near(view.position + view.TransformDirection(0f, -0.27f, 0.23f), head.transform.position, 0.001f);   // in the player's face
            head.WakeUp();
            Host.Run(1.1f);
            p.position += new Vector3(6f, 0f, 0f);   // escapes
            Host.Run(3f);
            // HP stays at 85 after the escape, so no second hit landed.
            Assert.Equal(85f, Global.playerInfo.curHP);
            Assert.True(alpha() < 0.1f);
        }

        [Fact]
        public void GhostHeadBelowHardComesOnlyAfterWakeUpAndFadesOutSilentlyWhenThePlayerDies()
        {
            Play(LevelofDifficulty.Normal);
            GhostWomanHeadBehaviour head = g.womanHead;
            head.ghostSoundName = "rain";   // a looping sound
            Transform p = g.player.transform;
            Host.Run(2f);
            Assert.Equal(Vector3.zero, head.transform.position);   // no cooldown runs on Normal
            head.WakeUp();
            Host.Run(1.2f);
            // The sound is keyed by the head's object name.
            Assert.True(Global.sound.IsPlaying(head.name));
            Vector3 at = head.transform.position - p.position;
            p.rotation = Quaternion.LookRotation(new Vector3(-at.x, 0f, -at.z));   // turns away
            Host.Run(0.5f);
            Assert.True(head.renderer.enabled);
            // 1000 damage exceeds the 100 HP start, so the player dies.
            g.player.TakeDamage(1000f, Vector3.zero);
            Host.Run(3f);   // the loop fades out
            Assert.False(Global.sound.IsPlaying(head.name));
            Assert.True(head.renderer.material.GetColor("_TintColor").a < 0.1f);
        }

        [Fact]
        public void VoiceMovesTheLipsFromItsSpectrumAndACompanionsHeadFollowsTheCamera()
        {
            Play();
            FacialAnimationBehaviour face = npc.facialAnimation;
            face.PlayVoiceSound("breath");
            // Set non-zero first, so reading 0 after one frame proves lip sync wrote it.
            npc.animator.SetFloat("lipSync", 5f);
            Host.Frame();
            Assert.True(face.isPlayingVoice);
            Assert.Equal(0f, npc.animator.GetFloat("lipSync"));   // a silent spectrum: the mouth closes
            Host.Run(1f);
            Assert.False(face.isPlayingVoice);   // the voice ended
            Assert.Equal("", face.voiceSoundName);

            Accompany("SampleWait");   // turns the head tracer back on after loading
            Transform bone = npc.mesh.transform.Find("Bip001/Bip001 Neck/Bip001 Head");
            Vector3 toCamera = GameManager.currentCamera.transform.position - bone.position;
            Host.Run(1f);
            // The gap between the two angles is how far the head bone has turned toward where the
            // camera was before the run: 55° to 65°.
            Assert.InRange(Vector3.Angle(Vector3.forward, toCamera) - Vector3.Angle(bone.forward, toCamera), 55f, 65f);
            npc.animator.Play("Reaction_Touch");   // no tracing outside idle and walk
            Host.Run(1.2f);
            // Outside idle and walk the head returns to within 1° of the body's forward.
            Assert.True(Vector3.Angle(npc.transform.forward, bone.forward) < 1f);
        }

        [Fact]
        public void CharacterKeepsItsMeshReloadedAsItselfAndRunsWithoutAnimatorOrMeshPrefab()
        {
            CharacterBehaviour c = null;
            DynamicCharacterBehaviour culled = null;
            Play(LevelofDifficulty.Normal, () =>
            {
                GameObject body = new GameObject("Body");
                body.AddComponent<HeadTraceBehaviour>();   // a head tracer but no Animator
                c = new GameObject("Extra").AddComponent<CharacterBehaviour>();
                c.meshPrefab = body;
                culled = new GameObject("Culled").AddComponent<DynamicCharacterBehaviour>();   // no meshPrefab
            });
            c.ReloadMesh(c.mesh);   // already its child
            Host.Run(0.5f);
            // With no Animator, the character still loads its mesh and finds the head tracer on
            // it.
            Assert.True(c.mesh != null && c.isMeshLoaded && c.headTracer != null);
            Assert.True(culled.isEnter);   // beside the camera
        }

        [Fact]
        public void ToolDummyLooksAtTheSoundSphereWhileShownElseAtTheCamera()
        {
            // No game scene is loaded: Global alone and the built tool objects.
            Global.Create();
            DummyCharacterBehaviour dummy = null;
            GameObject sphere = null;
            Host.Build(() =>
            {
                CharacterToolManager tool = new GameObject("CharacterTool").AddComponent<CharacterToolManager>();
                tool.camera = new GameObject("ToolCamera").AddComponent<Camera>();
                // The camera and the sphere sit on opposite sides along x, so the sign of the head
                // bone's forward x shows which one the dummy looks at.
                tool.camera.transform.position = new Vector3(-3f, 1.5f, 1f);
                sphere = tool.soundSphere = new GameObject("SoundSphere");
                sphere.transform.position = new Vector3(3f, 1.5f, 1f);
                dummy = new GameObject("Dummy").AddComponent<DummyCharacterBehaviour>();
                dummy.meshPrefab = Resources.Load<GameObject>("Prefabs/Characters/Girl");
            });
            Transform bone = dummy.mesh.transform.Find("Bip001/Bip001 Neck/Bip001 Head");
            Host.Run(1f);
            Assert.True(bone.forward.x > 0.5f);   // right, to the sphere
            sphere.SetActive(false);
            Host.Run(1.5f);
            Assert.True(bone.forward.x < -0.5f);   // left, to the camera
        }
    }
}
