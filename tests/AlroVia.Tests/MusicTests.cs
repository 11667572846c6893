using System.Collections.Generic;
using AlroVia.Host;
using UnityEngine;
using Xunit;

namespace AlroVia.Tests
{
    /// <summary>The music Main starts: every track in turn, each for its clip's length, then round again.</summary>
    public class MusicTests : EngineTest
    {
        [Fact]
        public void TracksPlayInTurnAndLoop()
        {
            EngineLoop.DeltaTime = 0.5f;
            var scene = MainScene.Create();
            EngineLoop.Step();

            var played = new List<string> { scene.MusicPlayer.GetTrackName() };
            for (var i = 0; i < MainScene.MusicTracks.Length; i++)
            {
                var current = played[played.Count - 1];
                Assert.True(EngineLoop.RunUntil(() => scene.MusicPlayer.GetTrackName() is var name && name != current && name != "", 200));
                played.Add(scene.MusicPlayer.GetTrackName());
            }

            Assert.Equal(MainScene.MusicTracks.Length, new HashSet<string>(played.GetRange(0, 3)).Count);
            Assert.Subset(new HashSet<string>(MainScene.MusicTracks), new HashSet<string>(played));
            Assert.Equal(played[0], played[3]);
        }

        [Fact]
        public void StartingTheTracksAgainKeepsOneTrackPlaying()
        {
            EngineLoop.DeltaTime = 0.5f;
            var scene = MainScene.Create();
            EngineLoop.Step();
            scene.MusicPlayer.PlayTracks();

            // Past the end of the first track the next one plays, and only that one.
            EngineLoop.Run((int)(MainScene.TrackLength / EngineLoop.DeltaTime) + 2);
            Assert.Single(scene.MusicPlayer.GetComponentsInChildren<AudioSource>(), source => source.isPlaying);
        }
    }
}
