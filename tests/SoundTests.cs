/*
 * Checks the sound manager built by Global: playing by name with an alias, stopping by an alias
 * pattern ending in *, music replacement, the dontPlayAnySound flag and the playCallback veto. The
 * steps share one manager, so sounds started early are still checked later.
 */
using Sound;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>J4: the sound manager that Global builds.</summary>
    public class SoundTests : GameTest
    {
        [Fact]
        public void PlaysStopsByAliasPrefixReplacesMusicAndHonoursTheMuteFlag()
        {
            Global.Create();
            SoundManager sound = Global.sound;
            sound.Play("item_get", "ui");
            sound.Play("securityguard_suspect", "Guard01_suspect", Vector3.zero);
            sound.Play("whistle", "Guard02_whistle", Vector3.zero);
            // IsPlaying matches by alias or by sound name: whistle is the name of the sound
            // aliased Guard02_whistle.
            Assert.True(sound.IsPlaying("ui"));
            Assert.True(sound.IsPlaying("whistle"));

            sound.Stop("Guard01*", false);
            // One frame passes before the check, and by then the stop has taken effect.
            Host.Frame();
            Assert.False(sound.IsPlaying("Guard01_suspect"));
            Assert.True(sound.IsPlaying("Guard02_whistle"));

            sound.PlayMusic("main_logo", "logo");
            sound.PlayMusic("rain");
            Assert.Equal("rain", sound.playingMusicName);
            Assert.True(sound.isPlayingMusic);
            // After three seconds, the logo music has been replaced and the short item_get has
            // ended.
            Host.Run(3f);
            Assert.False(sound.IsPlaying("logo"));
            Assert.True(sound.IsPlaying("rain"));
            Assert.False(sound.IsPlaying("item_get"));

            sound.dontPlayAnySound = true;
            sound.Play("item_get");
            SoundSource source;
            // With the flag set, Play returns false with a null source, while music already
            // playing goes on.
            Assert.False(sound.Play("breath", "", true, out source));
            Assert.Null(source);
            Assert.False(sound.IsPlaying("item_get"));
            Assert.True(sound.IsPlaying("rain"));

            sound.dontPlayAnySound = false;
            bool vetoed = false;
            // When playCallback returns false, the sound does not start.
            sound.playCallback = (name, alias, s) => { vetoed = name == "breath"; return !vetoed; };
            sound.Play("breath");
            Assert.True(vetoed);
            Assert.False(sound.IsPlaying("breath"));
        }
    }
}
