/*
 * Covers screen and object effects: the scene fader, masking and alpha fades, tweens, dissolves,
 * camera filters, blood edges, render groups and small helpers. Objects come either from Add,
 * which builds a bare object, or from WorldSoundTests.Game, which loads a map with its game
 * manager. Tests then advance game time with Host.Run and check colours, fill amounts, shader
 * names and shader floats partway through and after each effect.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using uTools;
using Xunit;

namespace Tests
{
    /// <summary>J32: screen effects, fades, dissolves, render groups and small effect helpers.</summary>
    public class EffectTests : GameTest
    {
        /// A new object with the component; outside Host.Build it wakes at once.
        static T Add<T>(string name, Component parent = null) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent != null ? parent.transform : null, false);
            // GetComponent comes first because a new GameObject already has a Transform, so
            // Add<Transform> returns that one. Passing false to SetParent keeps the local
            // transform as it was.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// Sets a private inspector field ([SerializeField]).
        static void Inspector(object target, string field, object value)
        {
            // If the name is not a private instance field, GetField returns null and SetValue then
            // throws NullReferenceException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// Resources.Load returns null if no shader exists under that path.
        /// </summary>
        static Shader Shader(string name) => Resources.Load<Shader>("Shaders/" + name);

        [Fact]
        public void TheScreenFaderFadesInAtTheStartAndOutIntoTheNextMap()
        {
            GameManager game = WorldSoundTests.Game(MapType.Hall);
            Image image = Find("/ScreenFader").GetComponent<Image>();
            Assert.Equal(1f, image.color.a);                    // black until the pre-delay ends
            // At 0.6 s the fade-in is partway; by 1.2 s the image is disabled.
            Host.Run(0.6f);
            Assert.InRange(image.color.a, 0.2f, 0.8f);
            Host.Run(0.6f);
            Assert.False(image.enabled);
            // Moving to the maze fades the image out again, and the game scene is active by about
            // 1.2 s.
            game.MoveToScene(MapType.Maze);
            Host.Run(0.5f);
            Assert.InRange(image.color.a, 0.2f, 0.8f);
            Host.Run(0.7f);
            Assert.Contains("SceneGame", Host.ActiveScenes());
        }

        [Fact]
        public void TheMaskingFaderCoversAndUncoversTheScreenFromItsButtons()
        {
            MaskingFaderManager m = Add<MaskingFaderManager>("Masks");
            Image[] masks = { Add<Image>("MF_1", m), Add<Image>("MF_2", m) };
            // Each fader behaviour goes on the object that already holds its Image.
            m.MF_1 = masks[0].gameObject.AddComponent<MaskingFaderBehaviour>();
            m.MF_2 = masks[1].gameObject.AddComponent<MaskingFaderBehaviour>();
            Host.ClickGUI("fade out");
            Host.Run(0.5f);
            // The second mask is half filled at 0.5 s, and both are full by 1.1 s; "fade in"
            // empties them again.
            Assert.InRange(masks[1].fillAmount, 0.3f, 0.7f);
            Host.Run(0.6f);
            Assert.Equal(new[] { 1f, 1f }, Array.ConvertAll(masks, i => i.fillAmount));
            Host.ClickGUI("fade in");
            Host.Run(1.1f);
            Assert.Equal(new[] { 0f, 0f }, Array.ConvertAll(masks, i => i.fillAmount));
        }

        [Fact]
        public void AlphaFadeSwapsTheShaderAndFadesTheRenderersOutAndIn()
        {
            AlphaFadeBehaviour fade = Add<AlphaFadeBehaviour>("Ghost");
            fade._change_shader = Shader("Transparent");
            fade._fade_time = 0.5f;
            Renderer body = Add<MeshRenderer>("Body", fade), hair = Add<MeshRenderer>("Hair", fade);
            // Both renderers share one material with alpha 0.8; reading .material later gives each
            // renderer its own copy.
            body.sharedMaterial = hair.sharedMaterial = new Material(Shader("Standard")) { color = new Color(1f, 1f, 1f, 0.8f) };
            Host.PressKey(KeyCode.E);                           // fade out
            Host.Run(0.15f);
            Assert.Equal("Transparent", hair.material.shader.name);
            Assert.InRange(hair.material.color.a, 0.2f, 0.7f);
            Host.Run(0.5f);
            // At 0.65 s, past the 0.5 s fade time, both renderers are disabled.
            Assert.False(body.enabled || hair.enabled);
            Host.PressKey(KeyCode.Q);                           // fade in, up to the material's own alpha
            Host.Run(0.6f);
            Assert.True(body.enabled && hair.enabled);
            // Fading in stops at 0.8, not 1.
            Assert.Equal(0.8f, body.material.color.a, 3);
        }

        [Fact]
        public void AnInvertedAlphaFadeSwapsTheShaderAgainOnEachFade()
        {
            AlphaFadeBehaviour fade = Add<AlphaFadeBehaviour>("Ghost");
            fade._change_shader = Shader("Transparent");
            fade._fade_time = 0.5f;
            // With invert set, Q fades out and E fades in, the reverse of the plain fade's keys.
            // Each fade swaps in the transparent shader, and Standard returns once the fade-out
            // completes.
            fade.invert = true;
            Renderer body = Add<MeshRenderer>("Body", fade);
            body.sharedMaterial = new Material(Shader("Standard"));
            Host.PressKey(KeyCode.Q);                           // fade out, then the original shader back
            Host.Run(0.7f);
            Assert.Equal("Standard", body.material.shader.name);
            Host.PressKey(KeyCode.E);                           // fade in
            Host.Run(0.2f);
            Assert.Equal("Transparent", body.material.shader.name);
        }

        [Fact]
        public void TweenAlphaFadesItsImageOutAndHidesItThenFadesBackIn()
        {
            TweenAlphaBehaviour tween = Add<TweenAlphaBehaviour>("Hint");
            Image image = tween._image = tween.gameObject.AddComponent<Image>();
            // A straight 0-to-1 curve, so the alpha at a given moment shows how far the tween has
            // run.
            tween._curve = new AnimationCurve();
            tween._curve.AddKey(0f, 0f);
            tween._curve.AddKey(1f, 1f);
            tween.TweenPlay(true);                              // the fade-in curve, flipped
            Host.Run(0.25f);
            Assert.InRange(image.color.a, 0.3f, 0.7f);
            Host.Run(0.35f);
            // By 0.6 s the fade-out has finished and the object has deactivated itself.
            Assert.False(tween.gameObject.activeSelf);
            Assert.True(image.color.a < 0.05f);
            // The object is reactivated first, since its components do not update while it is
            // inactive.
            tween.gameObject.SetActive(true);
            tween.TweenPlay(false);
            Host.Run(0.6f);
            Assert.Equal(1f, image.color.a);
        }

        [Fact]
        public void TheDissolvesDriveTheirShaderValuesToTheEndAndHideTheObject()
        {
            DissolveEffectBehaviour wall = Add<DissolveEffectBehaviour>("Wall");
            DissolveShaderBehaviour door = Add<DissolveShaderBehaviour>("Door");
            CinemaDissolve statue = Add<MeshRenderer>("Statue").gameObject.AddComponent<CinemaDissolve>();
            Renderer[] r = { Add<MeshRenderer>("Mesh", wall), Add<MeshRenderer>("Mesh", door), statue.GetComponent<Renderer>() };
            wall.dissolveMatetial = new Material(Shader("Slice"));
            door.dissolveShader = statue.dissolve_shader = Shader("Dissolve");
            statue.complete_shader = Shader("Standard");
            // The wall and door each receive floatParam 1; the values at 0.5 s and at 1.1 s fit a
            // one-second run.
            wall.TRG_StartEffect(new EventTriggerMessage { floatParam = 1f });
            door.TRG_StartDissolving(new EventTriggerMessage { floatParam = 1f });
            statue.start_dissolve();
            Host.Run(0.5f);
            Assert.Equal(new[] { "Slice", "Dissolve", "Dissolve" }, Array.ConvertAll(r, x => x.material.shader.name));
            Assert.InRange(r[0].material.GetFloat("_SliceAmount"), 0.3f, 0.7f);         // 0 → 1
            Assert.InRange(r[1].material.GetFloat("_DissolvePower"), 0.3f, 0.7f);       // 1 → 0
            Assert.InRange(r[2].material.GetFloat("_DissolvePower"), 0.4f, 0.8f);       // 1 → below 0
            Host.Run(0.6f);
            Assert.Equal(1f, r[0].material.GetFloat("_SliceAmount"));
            // The wall and door hide themselves when done. The statue takes longer because its
            // power runs past 0 before it hides and puts the complete shader back.
            Assert.False(wall.gameObject.activeSelf || door.gameObject.activeSelf);
            Host.Run(0.3f);
            Assert.False(statue.gameObject.activeSelf);
            Assert.Equal("Standard", r[2].material.shader.name);
        }

        [Fact]
        public void ACinemaDissolveStartedAfterAnEarlierOneStartsFromTheBeginning()
        {
            CinemaDissolve statue = Add<MeshRenderer>("Statue").gameObject.AddComponent<CinemaDissolve>();
            statue.dissolve_shader = Shader("Dissolve");
            statue.complete_shader = Shader("Standard");
            statue.start_invert_dissolve();                     // 0 → above 1
            Host.Run(1.5f);
            statue.start_dissolve();                            // 1 → below 0
            Host.Run(0.5f);
            // The second dissolve starts from 1, not from where the first one stopped above 1, so
            // at 0.5 s the value is mid-range.
            Assert.InRange(statue.GetComponent<Renderer>().material.GetFloat("_DissolvePower"), 0.4f, 0.8f);
        }

        [Fact]
        public void WhiteOutRampsTheLookupFilterForItsTimeAndCctvModeSwapsTheCinemaCameraEffects()
        {
            GameManager game = WorldSoundTests.Game(MapType.Maze);
            Camera[] cams = { game.cinemaCamera1, game.cinemaCamera2 };
            CC_LookupFilter lookup = cams[0].GetComponent<CC_LookupFilter>();
            // white_out(0.5) enables the lookup filter on the first cinema camera and ramps its
            // amount to 1 over 0.5 s.
            game.white_out(0.5f);
            Host.Run(0.25f);
            Assert.True(lookup.enabled);
            Assert.InRange(lookup.amount, 0.3f, 0.7f);
            Host.Run(0.5f);
            Assert.Equal(1f, lookup.amount, 1);
            Host.Run(1f);                                       // it holds for 1 s, then goes
            Assert.False(lookup.enabled);
            Func<string[]> looks = () => Array.ConvertAll(cams, c =>
                (c.GetComponent<CameraFilterPack_Oculus_NightVision3>().enabled ? "night" : "") + (c.GetComponent<FlareLayer>().enabled ? "flare" : ""));
            // CCTV mode turns on night vision and turns off the flare layer on both cinema
            // cameras; ending it reverses both.
            game.strat_cctv_mode();
            Assert.Equal(new[] { "night", "night" }, looks());
            game.end_cctv_mode();
            Assert.Equal(new[] { "flare", "flare" }, looks());
        }

        [Fact]
        public void TheBrightnessSliderReachesTheEffect()
        {
            Add<EventSystem>("EventSystem");
            Brightness brightness = Add<Slider>("Brightness").gameObject.AddComponent<Brightness>();
            brightness._brightness_shader = Add<CC_BrightnessContrastGamma>("Camera");
            Host.Frame();
            // Setting the slider to 0.7 passes that value straight to the effect's brightness.
            Host.Set(brightness.gameObject, "0.7");
            Assert.Equal(0.7f, brightness._brightness_shader.brightness);
        }

        [Fact]
        public void TheWetScreenBuildsItsMaterialAndStaysOffWithoutAShader()
        {
            // Dry gets no shader, so it disables itself and leaves its overlay without a material.
            CustomScreenWater wet = Add<CustomScreenWater>("Wet"), dry = Add<CustomScreenWater>("Dry");
            wet.shaderRGB = Shader("ScreenWater");
            wet.Intens = 0.8f;
            wet.rawImage = Add<RawImage>("Overlay", wet);
            dry.rawImage = Add<RawImage>("Overlay", dry);
            Host.Frame();
            Material m = wet.rawImage.material;
            Assert.Equal("ScreenWater", m.shader.name);
            // Speed 0.5 is not set by the test, so it is the component's default; Intens 0.8 comes
            // from the test.
            Assert.Equal(new[] { 0.5f, 0.8f }, new[] { m.GetFloat("_Speed"), m.GetFloat("_Intens") });
            Assert.False(dry.enabled);
            Assert.Null(dry.rawImage.material);
        }

        [Fact]
        public void TheBloodEdgeShowsMoreImagesAsHpFallsWhileAGameCameraIsOn()
        {
            GameManager game = WorldSoundTests.Game(MapType.Maze);
            // Sets HP, runs a frame, then counts a blood image as shown only if it is both active
            // and enabled.
            Func<float, bool[]> shownAt = hp =>
            {
                Global.playerInfo.curHP = hp;
                Host.Frame();
                return Array.ConvertAll(game.UI.bloodyRect.images, i => i.gameObject.activeSelf && i.enabled);
            };
            Assert.Equal(new[] { false, false, false }, shownAt(100f));
            Assert.Equal(new[] { true, false, false }, shownAt(60f));
            Assert.Equal(new[] { true, true, true }, shownAt(20f));
            game.mainCamera.camera.enabled = false;             // a cinema camera takes over
            Assert.Equal(new[] { false, false, false }, shownAt(20f));
        }

        [Fact]
        public void RenderGroupsShowOnlyTheRoomsTheCameraIsInOrSeesThroughAnOpenPortal()
        {
            OcclusionPortal door = null;
            Renderer[] r = null;                                // desk and window (excluded) in A, bed in B
            WorldSoundTests.Game(MapType.Maze, () =>
            {
                door = Add<OcclusionPortal>("Door");
                door.open = false;
                RenderGroupBehaviour a = Add<RenderGroupBehaviour>("RoomA"), b = Add<RenderGroupBehaviour>("RoomB");
                b.transform.position = new Vector3(30f, 0f, 0f);
                r = new Renderer[] { Add<MeshRenderer>("Desk", a), Add<MeshRenderer>("Window", a), Add<MeshRenderer>("Bed", b) };
                foreach (RenderGroupBehaviour g in new[] { a, b })
                {
                    // Each group has one 20×6×20 box at its own position, so A covers the origin
                    // and B is centred 30 units along x. Both groups are linked to the closed
                    // door.
                    g.bounds = new[] { new RenderGroupBounds { size = new Vector3(20f, 6f, 20f) } };
                    g.linkedOcclusionPortals = new[] { door };
                }
                a.excludedObjects = new[] { r[1].gameObject };
            });
            Func<bool[]> on = () => Array.ConvertAll(r, x => x.enabled);
            // The excluded window stays enabled throughout, so only the desk and bed follow the
            // camera's room.
            Assert.Equal(new[] { true, true, false }, on());
            // At x=100 neither box holds the camera, so the desk goes dark too.
            WorldSoundTests.MoveTo(100f, 0f, 0f);
            Assert.Equal(new[] { false, true, false }, on());
            // At x=30 only B holds the camera, so only the bed and window are on.
            WorldSoundTests.MoveTo(30f, 0f, 0f);
            Assert.Equal(new[] { false, true, true }, on());
            // Opening the door lets room A be seen from B after a short run.
            door.open = true;
            Host.Run(0.2f);
            Assert.Equal(new[] { true, true, true }, on());             // seen through the door
        }

        [Fact]
        public void TheParticleCameraRendersIntoAHalfScreenTextureThatItsLayerShows()
        {
            ParticleLayer layer = Add<ParticleLayer>("ParticleLayer");
            Camera cam = Add<ParticleCamera>("ParticleCamera").GetComponent<Camera>();
            // The layer's camera field is private, so Inspector sets it before the first frame.
            Inspector(layer, "_particleCamera", cam);
            Host.Frame();
            Assert.Same(cam.targetTexture, layer.GetComponent<RawImage>().texture);
            // Each side is half the screen's, rounded down by integer division.
            Assert.Equal(new[] { Screen.width / 2, Screen.height / 2 }, new[] { cam.targetTexture.width, cam.targetTexture.height });
        }

        [Fact]
        public void TheDelayActivatorSwitchesItsTargetAfterTheDelayAndBackWhenDisabled()
        {
            DelayActivator delay = null;
            Host.Build(() =>
            {
                delay = Add<DelayActivator>("Delay");
                delay._target = new GameObject("Sign");
                delay._active = true;
                delay._delay_time = 0.5f;
            });
            // At 0.3 s the 0.5 s delay has not passed; by 0.6 s the target is active. Disabling
            // the activator reverts the target at once, with no frame run in between.
            Host.Run(0.3f);
            Assert.False(delay._target.activeSelf);
            Host.Run(0.3f);
            Assert.True(delay._target.activeSelf);
            delay.enabled = false;
            Assert.False(delay._target.activeSelf);
        }

        [Fact]
        public void MenuTweensMoveAndFadeTheMenusInOnEnableAndHideThemOnDisable()
        {
            MenuVisible menu = null;
            Host.Build(() =>
            {
                menu = Add<MenuVisible>("Menus");
                menu.menus = new[] { Add<CanvasGroup>("Menu1", menu).gameObject, Add<CanvasGroup>("Menu2", menu).gameObject };
                foreach (GameObject g in menu.menus)
                {
                    // Each menu moves up from y=-100 to the origin while its alpha rises; it is
                    // partway at 0.5 s and complete by 1.1 s.
                    g.AddComponent<uTweenPosition>().from = new Vector3(0f, -100f, 0f);
                    g.AddComponent<uTweenValue>();
                }
            });
            Transform menu2 = menu.menus[1].transform;
            Host.Run(0.5f);
            Assert.InRange(menu2.GetComponent<CanvasGroup>().alpha, 0.3f, 0.7f);
            Host.Run(0.6f);
            Assert.Equal(1f, menu2.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(Vector3.zero, menu2.localPosition);
            // Disabling the menus drops their alpha to 0 at once.
            menu.enabled = false;
            Assert.Equal(0f, menu2.GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void TheEffectLinkerPutsEachPrefabOnItsNamedBoneOnceTheBoneExistsAndRemovesThemWhenDisabled()
        {
            GameObject spark = new GameObject("Spark");
            EffectLinker linker = null;
            Host.Build(() =>
            {
                linker = Add<EffectLinker>("Ghost");
                // The nested Add calls build Ghost/Bip001/Bip001 Head; the R Hand bone does not
                // exist until after the first frame.
                Add<Transform>("Bip001 Head", Add<Transform>("Bip001", linker));
                Inspector(linker, "m_LinkInfoList", new List<LinkInfo>
                {
                    new LinkInfo { parentName = "Bip001 Head", prefab = spark },
                    new LinkInfo { parentName = "Bip001 R Hand", prefab = spark },   // not made yet
                });
            });
            Host.Frame();
            Transform head = linker.transform.Find("Bip001/Bip001 Head");
            Assert.Equal("Spark(Clone)", head.GetChild(0).name);
            // The hand bone is added under the head, and the next frame places the second clone on
            // it.
            Transform hand = Add<Transform>("Bip001 R Hand", head);
            Host.Frame();
            Assert.Equal("Spark(Clone)", hand.GetChild(0).name);
            // Disabling the linker removes both clones by the next frame.
            linker.enabled = false;
            Host.Frame();
            Assert.Equal(new[] { 1, 0 }, new[] { head.childCount, hand.childCount });   // only the hand bone is left
        }

        [Fact]
        public void TheRotatorTurnsByItsSpeedsPerSecond()
        {
            RotatorBehaviour rotator = Add<RotatorBehaviour>("Fan");
            rotator.speedX = rotator.speedZ = 0f;
            rotator.speedY = 90f;
            Host.Run(1f);
            // 90 degrees per second over one second gives y = 90, compared to zero decimal places.
            Assert.Equal(90f, rotator.transform.eulerAngles.y, 0);
        }
    }
}
