/*
 * Checks the developer aids and the analytics session hook: an FPS overlay, a replay loader,
 * masking-fader and dissolve debug buttons, and AdBrix session calls. Each test builds objects in
 * Host.Build or loads a scene, steps frames and game time through Host, and reads component state,
 * GUI labels or the plugin's recorded call list.
 */
using System.Linq;
using System.Reflection;
using IgaworksUnityAOS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>J35 developer aids, J36 analytics.</summary>
    public class DevAidTests : GameTest
    {
        [Fact]
        public void FpsCounterShowsRateScreenAndTargetInItsColour()
        {
            // Resolution and target rate are set before the counter exists, because its label
            // reports both.
            Screen.SetResolution(1280, 720, true);
            Application.targetFrameRate = 30;
            FPSCounter fps = null;
            Host.Build(() => fps = new GameObject("FPS").AddComponent<FPSCounter>());
            // color is a private instance field, so it is read through reflection.
            FieldInfo color = typeof(FPSCounter).GetField("color", BindingFlags.NonPublic | BindingFlags.Instance);
            Host.Frame();
            Assert.Equal(Color.white, color.GetValue(fps)); // nothing measured yet, no NaN readout
            Host.Run(0.5f);
            // The label joins rate, screen size and target with blank lines; at 60 against a
            // target of 30 the colour is green.
            Assert.Equal("60.0 FPS\n\n1280 X 720\n\n30", Assert.Single(Host.GUILabels()));
            Assert.Equal(Color.green, color.GetValue(fps));
        }

        [Fact]
        public void ReplayTriggersTheNamedTriggerOnlyWhenPending()
        {
            EventTrigger trigger = null;
            GameObject loader = null;
            Host.Build(() =>
            {
                (loader = new GameObject("Loader")).AddComponent<DebugSceneLoaderBehaviour>();
                trigger = new GameObject("ReplayTrigger").AddComponent<EventTrigger>();
                // A lone entry node: Trigger() sets isTriggered.
                trigger.nodes = new[] { new EventNode { nodeType = EventNodeType.None, intParam1 = (int)EventHandleType.OnTrigger } };
            });
            Host.Frame();
            loader.SendMessage("Replay");
            Host.Run(0.2f);
            // With no replay trigger name set, Replay leaves the trigger untouched.
            Assert.False(trigger.isTriggered);

            // Naming the trigger's object in the ReplayChecker singleton makes the next Replay
            // fire it.
            Singleton<ReplayChecker>.Instance.replayTriggerName = "ReplayTrigger";
            loader.SendMessage("Replay");
            Host.Run(0.2f);
            Assert.True(trigger.isTriggered);
        }

        [Fact]
        public void MaskingFaderButtonsCoverAndUncoverAndPlayCinemaPlaysTake()
        {
            MaskingFaderManager manager = null;
            GOTake take = null;
            Host.Build(() =>
            {
                manager = new GameObject("Faders").AddComponent<MaskingFaderManager>();
                manager.MF_1 = Mask(manager, "MF1");
                manager.MF_2 = Mask(manager, "MF2");
                take = new GameObject("Take").AddComponent<GOTake>();
                (take._name, take._num_frames) = ("Take1", 48);
            });
            // The query is lazy, so each Assert.All re-reads the current fill amounts.
            var masks = new[] { manager.MF_1, manager.MF_2 }.Select(f => f.GetComponent<Image>());
            Host.Frame();
            Host.ClickGUI("fade out");
            Host.Run(0.5f);
            // Half a second into the fade both masks are about half filled; by 1.1 s they are
            // full.
            Assert.All(masks, m => Assert.InRange(m.fillAmount, 0.4f, 0.6f));
            Host.Run(0.6f);
            Assert.All(masks, m => Assert.Equal(1f, m.fillAmount));

            Host.ClickGUI("fade in");
            Host.Frame();
            Host.Run(1.1f);
            Assert.All(masks, m => Assert.Equal(0f, m.fillAmount));

            manager.PlayCinema();
            // PlayCinema starts the take built in the scene.
            Assert.True(take.is_playing);
        }

        static MaskingFaderBehaviour Mask(MaskingFaderManager manager, string name)
        {
            var go = new GameObject(name);
            // Each mask is parented under the manager and carries the Image whose fillAmount the
            // test reads.
            go.transform.SetParent(manager.transform);
            go.AddComponent<Image>();
            return go.AddComponent<MaskingFaderBehaviour>();
        }

        [Fact]
        public void DissolveTestDissolvesAndResets()
        {
            DissolveTest test = null;
            Host.Build(() =>
            {
                test = new GameObject("Cube").AddComponent<DissolveTest>();
                test.gameObject.AddComponent<MeshRenderer>();
                (test.complete_shader, test.dissolve_shader, test.dissolveSpeed) = (new Shader(), new Shader(), 1f);
            });
            // Renderer.material makes a per-renderer instance and returns that same instance
            // afterwards, so the test keeps reading the one the dissolve changes.
            Material material = test.GetComponent<Renderer>().material;
            Host.Frame();
            Host.ClickGUI("DISSOLVE");
            Host.Run(0.5f);
            Assert.Same(test.dissolve_shader, material.shader);
            Assert.InRange(material.GetFloat("_DissolvePower"), 0.55f, 0.7f);
            Host.Run(1f);
            // Once the power drops below 0, the complete shader is back on the material.
            Assert.True(material.GetFloat("_DissolvePower") < 0f);
            Assert.Same(test.complete_shader, material.shader);

            Host.ClickGUI("RESET");
            Host.Frame();
            // RESET puts the power back to 1, and a fresh DISSOLVE starts from there.
            Assert.Equal(1f, material.GetFloat("_DissolvePower"));
            Host.ClickGUI("DISSOLVE");
            Host.Run(0.1f);
            Assert.InRange(material.GetFloat("_DissolvePower"), 0.9f, 1f);
        }

        [Fact]
        public void TheTitlesAdBrixSessionFollowsPauseResumeAndQuit()
        {
            var calls = IgaworksUnityPluginAOS.calls;
            Host.LoadScene(Player.SceneTable.Title);   // holds the session, started there
            // The calls made while loading are cleared, so only pause, resume and quit count:
            // pausing ends the session, resuming starts it, and quitting ends it again.
            calls.Clear();
            Find("/AdBrixSession").SendMessage("OnApplicationPause", true);
            Find("/AdBrixSession").SendMessage("OnApplicationPause", false);
            Application.Quit();
            Assert.Equal(new[] { "endSession", "startSession", "endSession" }, calls);
        }
    }
}
