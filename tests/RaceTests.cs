/*
 * Drives the host through race scripts and checks its printed lines and the prefs it saved.
 * Scripts mix timing and pointer commands with scene commands that add boxes, force collisions and
 * print members, so many asserts match exact runs of consecutive lines. Ramp(30) yields 16 box
 * commands, from "box Ground 30 16 0.3" to "box Ground 45 1 4.8". SmoothRamp(30) yields 48
 * commands a third of a unit apart, rising from 0.1 to 4.8. Level2 seeds a host's PlayerPrefs.json
 * before its first run. A test that runs twice on one Host carries the saved prefs into the second
 * run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    // The track, riding, bots and places, the tutorial, through the host.
    public class RaceTests
    {
        // A ramp of scene art: steps across the track from z up to 16 rises high (4.8), ending at z + 16.
        static IEnumerable<string> Ramp(int z, float rise = 0.3f) =>
            Enumerable.Range(0, 16).Select(i => $"box Ground {z + i} {16 - i} {(i + 1) * rise}");

        // The same ramp in finer steps, so that the rider leaves it in one jump.
        static IEnumerable<string> SmoothRamp(int z) =>
            Enumerable.Range(0, 48).Select(i => $"box Ground {z + i / 3f} {16 - i / 3f} {(i + 1) * 0.1f}");

        // A host on the second level (the tutorial done), racing the bots; prefs adds saved values.
        static Host Level2(string prefs = "")
        {
            var host = new Host();
            // Host creates no folder of its own, so the folder must exist before the prefs file is
            // written.
            Directory.CreateDirectory(host.data);
            // prefs is pasted inside the braces after the two fixed keys, so a value that is not
            // empty must begin with a comma, as in ", \"missions.count\": 2".
            File.WriteAllText(Path.Combine(host.data, "PlayerPrefs.json"), "{\"counter.level\": 2, \"levels.tutorial\": 0" + prefs + "}");
            return host;
        }

        /// <summary>
        /// The first run plays the tutorial level, and the prefs it saves (levels.tutorial 0,
        /// counter.level 2) carry into the second run on the same Host. That run reaches Game and
        /// then Lose instead of Complete.
        /// </summary>
        [Fact]
        public void TutorialRaceEndsAtCompleteThenTheNextRaceIsLostToTheBotsAhead()
        {
            using var host = new Host();
            string output = host.Run("ground", "wait 3", "state", "tap", "down", "wait 16", "state");
            Assert.Contains("state: MenuTutorial\n", output);
            Assert.Contains("show: TutorialHint", output);
            Assert.EndsWith("state: Finish\n", output);
            Assert.Contains("state: Complete\n", output);
            Assert.Equal(0, host.Pref("levels.tutorial"));
            Assert.Equal(2, host.Pref("counter.level"));

            output = host.Run("ground", "wait 3", "press Missions.OnNextButtonClicked", "wait 1", "tap", "down", "move 700 960", "wait 30", "print Road1 transform.position.z", "state");
            Assert.Contains("state: Game\n", output);
            Assert.Contains("state: Lose\n", output);
            Assert.DoesNotContain("state: Complete", output);
            Assert.DoesNotContain("Exception", output);
            Assert.True(float.Parse(output.Split("Road1.transform.position.z: ")[1].Split('\n')[0]) > 400); // the first road (z 1.2) was cleared behind the camera and reused ahead
        }

        /// <summary>
        /// A fresh Host, so this is the tutorial level; the ramp boxes, from z 30 to 45, are added
        /// one second into the race.
        /// </summary>
        [Fact]
        public void FullFlipOffARampPaysTheFlipRewardAndTheRaceGoesOn()
        {
            using var host = new Host();
            var script = new List<string> { "ground", "wait 3", "tap", "down", "wait 1" };
            script.AddRange(Ramp(30));
            script.AddRange(new[] { "wait 15", "state", "prefs" });
            string output = host.Run(script.ToArray());
            Assert.Contains("AudioSource.Play StartJump", output);
            Assert.Contains("AudioSource.Play PreFlipped", output);
            Assert.Contains("AudioSource.Play Flipped", output);
            Assert.Contains("state: Complete\n", output);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void ACrateHitAndACoinAdvanceTheirMissionsAndABotMeetingTheRiderAheadIsPushed()
        {
            // Seconds since 1970 by local time, saved as missions.time. The two seeded missions
            // have current values that, by the asserts, leave one mission waiting for its reward
            // after one crate hit and none active after one coin.
            int now = (int)(System.DateTime.Now - new System.DateTime(1970, 1, 1)).TotalSeconds;
            using var host = Level2(", \"missions.time\": " + now +
                ", \"missions.count\": 2, \"missions.0.index\": 7, \"missions.0.currentValue\": 19, \"missions.1.index\": 5, \"missions.1.currentValue\": 49");
            string output = host.Run("ground", "wait 3", "press Missions.OnNextButtonClicked", "wait 1", "tap", "down", "wait 1", "box Box 40 1 1", "box Pickups 30 1 1",
                "collide Player Box", "print MissionsManager IsAnyMissionWaitingForReward", "print MissionsManager IsAnyMissionActive",
                "trigger Player Coin", "print MissionsManager IsAnyMissionActive", "print CounterManager values.levelCoins", "collide Bot Player", "print Bot state");
            // Contains on a block of consecutive lines: any extra line printed between the
            // collision and the two prints breaks the match.
            Assert.Contains("AudioSource.Play Box\nAudioSource.Stop Box\nMissionsManager.IsAnyMissionWaitingForReward: True\nMissionsManager.IsAnyMissionActive: True\n", output);
            Assert.Contains("AudioSource.Play Coin\nAudioSource.Stop Coin\nMissionsManager.IsAnyMissionActive: False\nCounterManager.values.levelCoins: 1\n", output);
            Assert.Contains("AudioSource.Play CollidedWithBot", output);
            // The bot's state is the last line printed, and it must be Normal after the bot
            // collided with the rider.
            Assert.EndsWith("Bot.state: Normal\n", output);
        }

        [Fact]
        public void WithoutGroundTheRiderNeverReachesTheFinish()
        {
            using var host = new Host();
            // The same start as the tutorial test but with no ground command; after 16 s the last
            // line printed is still Game.
            string output = host.Run("wait 3", "tap", "down", "wait 16", "state");
            Assert.EndsWith("state: Game\n", output);
        }
    
        [Fact]
        public void AFlipLandedStraightShowsFlipboostAndBoostsTheRiderToFirstPlaceWithTheCrown()
        {
            using var host = Level2();
            // The first two prints come before the tap, so progress starts at 0 and the tutorial
            // content is absent on this level.
            var script = new List<string> { "ground", "wait 3", "print ContentTutorial1 gameObject.activeSelf", "print Progress progressBar.GetProgress", "tap", "down", "wait 1",
                "print Progress texts.placeText.GetLabel.text", "print PlayerManager player.crown.isShowed", "print Progress progressBar.GetProgress" };
            script.AddRange(Ramp(30));
            script.AddRange(new[] { "wait 4", "print Game flipBoostText.GetLabel.text", "print Progress texts.placeText.GetLabel.text",
                "print PlayerManager player.crown.isShowed", "print Progress progressBar.GetProgress", "wait 20", "state" });
            string output = host.Run(script.ToArray());
            Assert.Contains("print: ContentTutorial1 is not there\nProgress.progressBar.GetProgress: 0\n", output);
            Assert.Contains("Progress.texts.placeText.GetLabel.text: 4th\n", output);
            Assert.Contains("PlayerManager.player.crown.isShowed: False\n", output);
            Assert.Contains("Game.flipBoostText.GetLabel.text: FLIPBOOST!\n", output);
            Assert.Contains("Progress.texts.placeText.GetLabel.text: 1st\n", output);
            Assert.Contains("PlayerManager.player.crown.isShowed: True\n", output);
            // Each line reads "Progress.progressBar.GetProgress: x". The key has no spaces, so
            // field 1 is the value, in print order: before the tap, one second in, and after the
            // flip.
            float[] progress = output.Split('\n').Where(l => l.StartsWith("Progress.progressBar")).Select(l => float.Parse(l.Split(' ')[1])).ToArray();
            Assert.True(progress[0] < progress[1] && progress[1] < progress[2]);
            Assert.Contains("state: Complete\n", output);
            // The level's five coins are counted and saved.
            Assert.Equal(5, host.Pref("counter.levelCoins"));
        }

        [Fact]
        public void ASteepLandingCrashesAndTheRiderRevivesClearingTheBoxesThere()
        {
            using var host = Level2();
            // A ground box 0.5 high at z 30 and a crate at z 40 are added one second into the
            // race. Two seconds later the rider is crashed and the crate is still there; after 2.5
            // s more the rider is Normal and the crate is gone.
            string output = host.Run("ground", "wait 3", "tap", "down", "wait 1", "box Ground 30 1 0.5", "box Box 40 1 1", "wait 2",
                "print Box gameObject.activeSelf", "print PlayerManager player.state", "wait 2.5", "print Box gameObject.activeSelf",
                "print PlayerManager player.state", "print PlayerManager player.transform.position.z", "wait 1", "print PlayerManager player.transform.position.z");
            Assert.Contains("AudioSource.Play Crashed", output);
            Assert.Contains("Box.gameObject.activeSelf: True\nPlayerManager.player.state: Crash\n", output);
            Assert.Contains("print: Box is not there\nPlayerManager.player.state: Normal\n", output);
            // Two z positions printed one second apart; z[0] < z[1] shows that the rider moves
            // forward again after reviving.
            float[] z = output.Split('\n').Where(l => l.StartsWith("PlayerManager.player.transform")).Select(l => float.Parse(l.Split(' ')[1])).ToArray();
            Assert.True(z[0] < z[1]);
        }

        [Fact]
        public void TheTutorialJumpsShowTheReleaseAndFlipHintsAndStopTimeUntilThePointerAnswers()
        {
            using var host = new Host();
            // A fresh Host plays the tutorial level, so ContentTutorial1 is present here, unlike
            // on Level2.
            var script = new List<string> { "ground", "wait 3", "print ContentTutorial1 gameObject.activeSelf", "tap", "down" };
            script.AddRange(SmoothRamp(30));
            // While the release hint shows, the time scale reads 0; one second after up it reads
            // 0.5.
            script.AddRange(new[] { "wait 3.5", "print Time timeScale", "print TutorialHint releaseNode.gameObject.activeSelf", "up", "wait 1", "print Time timeScale", "wait 6", "down" });
            script.AddRange(Ramp(110, 0.2f)); // held off a second ramp the rider flips past 200 degrees: step 2
            // Releasing mid-air after the second ramp stops time again with the press node shown.
            // Pressing down then brings the time scale back to 1, the last line printed.
            script.AddRange(new[] { "wait 5", "up", "print Time timeScale", "print TutorialHint pressNode.gameObject.activeSelf", "down", "wait 1", "print Time timeScale" });
            string output = host.Run(script.ToArray());
            Assert.Contains("Time.timeScale: 0\nTutorialHint.releaseNode.gameObject.activeSelf: True\nhide: TutorialHint", output);
            Assert.Contains("Time.timeScale: 0.5\n", output);
            Assert.Contains("Time.timeScale: 0\nTutorialHint.pressNode.gameObject.activeSelf: True\nhide: TutorialHint\n", output);
            Assert.EndsWith("Time.timeScale: 1\n", output);
            Assert.Contains("ContentTutorial1.gameObject.activeSelf: True\n", output);
        }
    }
}
