/*
 * Builds the game base scene for a map, adds zone triggers or rain effects in code, then moves the
 * player and runs the host clock. The tests check the world sound's results: which ambience track
 * plays, whether a 3D sound on another floor is refused, how many heartbeat lines are logged, and
 * when rain switches on. Game and MoveTo are shared helpers; MoveTo runs half a second by default
 * so the checks after it see the updated state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>J31: the game's world sound (ambience, 3D floor filter, heartbeat) and rain.</summary>
    public class WorldSoundTests : GameTest
    {
        /// The game base on a map, started as LevelLoader starts it.
        internal static GameManager Game(MapType map, System.Action level = null)
        {
            Global.Create();
            Global.playerInfo.mapID = map;
            Host.LoadScene("SceneGameBase");
            if (level != null)
            {
                Host.Build(level);
            }
            // OnLoadingCompleted is called by hand once the scene and any extra level objects
            // exist; half a second then runs before the game is returned.
            GameManager.instance.OnLoadingCompleted();
            Host.Run(0.5f);
            return GameManager.instance;
        }

        /// A zone trigger around the point, which the player's root node enters.
        static void Zone(Vector3 at, ZoneType type, bool open)
        {
            Host.Build(() =>
            {
                GameObject go = new GameObject("Zone" + type);
                go.transform.position = at;
                SphereCollider area = go.AddComponent<SphereCollider>();
                area.isTrigger = true;
                // A sphere of radius 3 around the point, so a player moved to that point is inside
                // it.
                area.radius = 3f;
                ZoneTriggerBehaviour zone = go.AddComponent<ZoneTriggerBehaviour>();
                zone.zone = type;
                zone.isOpenSpace = open;
            });
        }

        internal static void MoveTo(float x, float y, float z, float seconds = 0.5f)
        {
            GameManager.instance.player.transform.position = new Vector3(x, y, z);
            Host.Run(seconds);
        }

        /// <summary>
        /// Empty string when no music plays, so tests can assert silence as "".
        /// </summary>
        static string Music
        {
            get { return Global.sound.isPlayingMusic ? Global.sound.playingMusicName : ""; }
        }

        [Fact]
        public void AmbiencePicksTheTrackByMapFloorAndZoneAndKeepsItPlaying()
        {
            Game(MapType.MainBuilding1);
            Assert.Equal("Ambience_Main1_Floor1", Music);
            Assert.Equal("ambience", Global.sound.playingMusicAlias);
            // In MainBuilding1, y = 4 counts as the second floor, and the track changes from
            // Floor1 to Floor2.
            MoveTo(0f, 4f, 0f);
            Assert.Equal("Ambience_Main1_Floor2", Music);
            // Stopping the music by hand does not last: after half a second the ambience plays
            // again.
            Global.sound.StopMusic(false);
            Host.Run(0.5f);
            Assert.Equal("Ambience_Main1_Floor2", Music);

            Zone(new Vector3(30f, 0f, 0f), ZoneType.Court, true);
            MoveTo(30f, 0f, 0f);
            Assert.Equal("", Music);                    // open space in the main building: no ambience
            // Changing mapID alone, without reloading, changes the court's track within half a
            // second.
            Global.playerInfo.mapID = MapType.Hall;
            Host.Run(0.5f);
            Assert.Equal("Ambience_Main2_Floor12", Music);  // the hall's court
            MoveTo(0f, 0f, 0f);                         // out of the court
            Assert.Equal("Ambience_Main1_Floor1", Music);

            Global.sound.PlayMusic("rain", "cinema");   // other music is never replaced
            Host.Run(0.5f);
            Assert.Equal("rain", Music);
        }

        [Fact]
        public void ThreeDSoundsOfAnotherFloorAreRefusedUnlessThePlayerStandsInOpenSpace()
        {
            Game(MapType.Hall);
            // The player stands at y 0 in the hall: the sound at y 4 is on another floor and
            // refused, while the one at y 0.5 is on this floor and plays.
            Global.sound.Play("whistle", "upstairs", new Vector3(0f, 4f, 5f));
            Global.sound.Play("securityguard_suspect", "here", new Vector3(0f, 0.5f, 5f));
            Assert.False(Global.sound.IsPlaying("upstairs"));
            Assert.True(Global.sound.IsPlaying("here"));

            Zone(new Vector3(30f, 0f, 0f), ZoneType.Court, true);
            MoveTo(30f, 0f, 0f);
            // Standing in an open-space zone lifts the floor check for 3D sounds.
            Global.sound.Play("whistle", "upstairs", new Vector3(0f, 4f, 5f));
            Assert.True(Global.sound.IsPlaying("upstairs"));
        }

        /// <summary>
        /// Clears the log first, so only heartbeat lines written during this run are counted.
        /// </summary>
        int Beats(string name, float seconds)
        {
            Lines.Clear();
            Host.Run(seconds);
            return Lines.Count(l => l == "[sound] " + name);
        }

        [Fact]
        public void TheHeartbeatFollowsBreath()
        {
            Game(MapType.Maze);
            Assert.Equal(0, Beats("SFX_System_Heartbeat_01", 1f));
            Global.playerInfo.breath = 0f;
            Global.playerInfo.breathless = true;
            // 0.65 s at one beat per 0.3 s gives 2 beats, or 3 if one lands right at the start.
            Assert.InRange(Beats("SFX_System_Heartbeat_02", 0.65f), 2, 3);   // every 0.3 s
            Global.playerInfo.breathless = false;
            Global.playerInfo.breath = 20f;
            // With breath at 20 and not breathless, the slower heartbeat gives 1 or 2 beats in a
            // second.
            Assert.InRange(Beats("SFX_System_Heartbeat_01", 1f), 1, 2);
        }

        [Fact]
        public void RainSwitchesOnByTheCameraDistanceIn3DInOpenSpaceElseOnTheSameFloor()
        {
            RainEffectBehaviour.effects.Clear();    // the world reset runs no OnDestroy, which clears it
            RainEffectBehaviour rain = null;
            Game(MapType.Maze, () =>
            {
                GameObject go = new GameObject("Rain");
                go.transform.position = new Vector3(20f, 0f, 20f);
                rain = go.AddComponent<RainEffectBehaviour>();
                // With maxDistance 8, a player standing at the rain's own spot is well within
                // range.
                rain.maxDistance = 8f;
                rain.particle = new GameObject("Particle").AddComponent<ParticleSystem>();
                rain.audio = new GameObject("Audio").AddComponent<AudioSource>();
            });
            // The particle and audio objects are switched on and off together.
            bool[] On() => new[] { rain.particle.gameObject.activeSelf, rain.audio.gameObject.activeSelf };
            Assert.Equal(new[] { false, false }, On());
            MoveTo(20f, 0f, 20f);
            Assert.Equal(new[] { true, true }, On());
            MoveTo(20f, 4f, 20f);                       // upstairs, indoors
            Assert.Equal(new[] { false, false }, On());
            // An open-space zone at the upstairs point turns rain back on across floors.
            Zone(new Vector3(20f, 4f, 20f), ZoneType.Court, true);
            Host.Run(0.5f);
            Assert.Equal(new[] { true, true }, On());
        }

        [Fact]
        public void ARainEffectThatIsDestroyedLeavesTheListAndTheOthersKeepWorking()
        {
            RainEffectBehaviour near = null, far = null;
            Game(MapType.Maze, () =>
            {
                // near has no particle or audio and is destroyed before the player moves, so only
                // far is switched afterwards.
                near = new GameObject("Rain").AddComponent<RainEffectBehaviour>();
                far = new GameObject("Rain").AddComponent<RainEffectBehaviour>();
                far.transform.position = new Vector3(20f, 0f, 20f);
                far.particle = new GameObject("Particle").AddComponent<ParticleSystem>();
            });
            Object.Destroy(near.gameObject);
            MoveTo(20f, 0f, 20f);
            // The destroyed effect has left the static list, and far alone remains.
            Assert.Equal(new[] { far }, RainEffectBehaviour.effects);
            Assert.True(far.particle.gameObject.activeSelf);
            Object.Destroy(far.gameObject);
            Host.Run(0.2f);                         // no effects left: the round-robin waits
            Assert.Empty(RainEffectBehaviour.effects);
        }
    }
}
