/*
 * Tests for the Taito platform runner. A touch at the screen centre starts a level, jumps or
 * restarts, and Destroy touches a label near the top-left corner. The current level is told by the
 * size text in the second shown object: 3550 for the first and 5800 for the second. Some tests
 * pass one run's DataHome to a second run to check the stored high scores and saved progress;
 * Finish ends the first run before its files are read or edited.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Pelit.Tests
{
    /// <summary>Taito.</summary>
    public class TaitoTests
    {
        /// <summary>
        /// Screen point of the Destroy label.
        /// </summary>
        const string Destroy = "touch -467 369";

        /// <summary>Starts the first level and jumps over its gaps and spikes to the right edge.</summary>
        static void CompleteFirstLevel(GameRun taito)
        {
            // The first touch starts the level and the next three are jumps timed to its gaps and
            // spikes; the last 4 s run to the right edge. Any change in speed or layout breaks
            // these timings.
            taito.Send("touch 0 0", "wait 1.85", "touch 0 0", "wait 2.45", "touch 0 0", "wait 3.62", "touch 0 0", "wait 4");
        }

        /// <summary>
        /// Exactly one text starting with "Lives" must be shown.
        /// </summary>
        static string Lives(GameRun taito) => taito.Show().Single(o => o.Text?.StartsWith("Lives") == true).Text;

        /// <summary>
        /// The runner is shown only while a level is being played.
        /// </summary>
        static bool Playing(GameRun taito) => taito.Show().Any(o => o.Class == "PlatformCharacter");

        [Fact]
        public void StartScreenThenATouchStartsTheFirstLevel()
        {
            using GameRun taito = new GameRun("Taito");
            var start = taito.Show();
            Assert.Equal("Click screen to start...", start.Last().Text);

            taito.Send("touch 0 0");
            var level = taito.Show();
            // The second shown object names the first level's size.
            Assert.Contains("size 3550 x 140", level[1].Text);
            Assert.Contains(level, o => o.Class == "PlatformCharacter");
            Assert.Contains(level, o => o.Text == "Lives: 3");
            Assert.DoesNotContain(level, o => o.Text == "Click screen to start...");
        }

        [Fact]
        public void TheRunnerLandsJumpsAndTheRightEdgeCompletesTheLevel()
        {
            using GameRun taito = new GameRun("Taito");
            taito.Send("touch 0 0", "wait 1");
            Shown runner = taito.Show().Single(o => o.Class == "PlatformCharacter");
            // One second in, the runner stands on the ground at Y 17.5, having moved right of X
            // -1500.
            Assert.Equal(17.5, runner.Y);
            Assert.True(runner.X > -1500);
            taito.Send("wait 0.8", "touch 0 0", "wait 0.5");
            // Half a second after a jump, the runner is above Y 200.
            Assert.True(taito.Show().Single(o => o.Class == "PlatformCharacter").Y > 200);

            using GameRun winner = new GameRun("Taito");
            CompleteFirstLevel(winner);
            var between = winner.Show();
            Assert.Contains(between, o => o.Text == "You completed level");
            // Between levels no runner is shown until a touch starts the next level.
            Assert.DoesNotContain(between, o => o.Class == "PlatformCharacter");
            winner.Send("touch 0 0");
            Assert.Contains("size 5800 x 140", winner.Show()[1].Text);
        }

        [Fact]
        public void TheBottomASpikeOrTheDestroyLabelCostsALife()
        {
            using GameRun taito = new GameRun("Taito");
            // With no jumps, the runner falls at the first gap within 5 s.
            taito.Send("touch 0 0", "wait 5");
            Assert.False(Playing(taito));
            // A touch on the Destroy label after the death restarts the level and costs no life.
            taito.Send(Destroy);
            Assert.Equal("Lives: 2", Lives(taito));

            // The second jump comes 0.2 s earlier than in CompleteFirstLevel, and the runner is
            // still in the air 2 s later.
            taito.Send("wait 1.85", "touch 0 0", "wait 2.25", "touch 0 0", "wait 2");
            Assert.True(taito.Show().Single(o => o.Class == "PlatformCharacter").Y > 0);
            taito.Send("wait 0.5");
            // Half a second later it has died on a spike.
            Assert.False(Playing(taito));
            taito.Send("touch 0 0");
            // The touch restarts the level with one life taken.
            Assert.Equal("Lives: 1", Lives(taito));

            taito.Send("wait 0.5", Destroy);
            Assert.False(Playing(taito));
            // Destroy during play takes the last life, which prints the high-score window.
            Assert.Contains(taito.Printed, line => line.StartsWith("window: High score-list"));
        }

        [Fact]
        public void AtZeroLivesTheHighScoreListIsShownStoredAndLoadedByTheNextRun()
        {
            using GameRun first = new GameRun("Taito");
            CompleteFirstLevel(first);
            // On the second level, three restarts with Destroy use up all three lives.
            first.Send("touch 0 0", Destroy, "touch 0 0", Destroy, "touch 0 0", Destroy);
            first.Show();
            // Completing one level earns the name prompt.
            Assert.Contains("window: Congratulations, you reach level 1! Enter your name:", first.Printed);
            first.Send("type Maija", "ok");
            // After the name, the game starts again at the first level.
            Assert.Contains("size 3550 x 140", first.Show()[1].Text);
            Assert.Contains("window: 1. Maija 1", first.Printed);
            // The list is written to pisteet.xml under the run's data folder.
            Assert.True(File.Exists(Path.Combine(first.DataHome, "Taito", "pisteet.xml")));

            using GameRun second = new GameRun("Taito", first.DataHome);
            second.Send("touch 0 0", Destroy, "touch 0 0", Destroy, "touch 0 0", Destroy);
            second.Show();
            // The second run shares the folder, so its list shows the stored name.
            Assert.Contains("window: 1. Maija 1", second.Printed);
            // Losing every life without completing a level brings no name prompt here.
            Assert.DoesNotContain(second.Printed, line => line.StartsWith("window: Congratulations"));
        }

        [Fact]
        public void AfterTheFifthLevelTheWindowStaysTheListIsStoredAndTheNextGameHasThreeLives()
        {
            using GameRun first = new GameRun("Taito");
            first.Send("deactivate");
            // deactivate writes the saved state; Finish ends the run so the file can be edited.
            first.Finish();
            string saved = Path.Combine(first.DataHome, "Taito", "tilanne.xml");
            // The saved level number is changed from 0 to 5; if the text is not found exactly,
            // nothing is replaced and the later checks fail.
            File.WriteAllText(saved, File.ReadAllText(saved).Replace("<Key>tasoNr</Key><Value>0<", "<Key>tasoNr</Key><Value>5<"));

            using GameRun last = new GameRun("Taito", first.DataHome);
            last.Send("resume", "wait 3");
            var end = last.Show();
            // Resuming at level 5 ends the game: the high-score window stays and no runner is
            // shown.
            Assert.Contains(end, o => o.Class == "HighScoreWindow");
            Assert.False(Playing(last));
            Assert.Contains("window: Congratulations, you reach level 5! Enter your name:", last.Printed);
            last.Send("type Maija", "ok");
            // After the name, a new game starts with three lives.
            Assert.Equal("Lives: 3", Lives(last));
            Assert.Contains("Maija", File.ReadAllText(Path.Combine(first.DataHome, "Taito", "pisteet.xml")));
        }

        [Fact]
        public void SuspendedOnTheSecondLevelItResumesThereWithItsLives()
        {
            using GameRun first = new GameRun("Taito");
            CompleteFirstLevel(first);
            // On the second level, one Destroy takes a life and the touch restarts the level
            // before the state is saved.
            first.Send("touch 0 0", Destroy, "touch 0 0", "deactivate");
            first.Finish();

            using GameRun second = new GameRun("Taito", first.DataHome);
            second.Send("resume");
            var level = second.Show();
            // Resuming from the shared folder returns to the second level with two lives.
            Assert.Contains("size 5800 x 140", level[1].Text);
            Assert.Contains(level, o => o.Text == "Lives: 2");

            using GameRun fresh = new GameRun("Taito");
            fresh.Send("resume");
            // A run with its own new folder has nothing to resume and shows the start screen.
            Assert.Equal("Click screen to start...", fresh.Show().Last().Text);
        }

        [Fact]
        public void BackOrEscapeAsksWhetherToQuit()
        {
            using GameRun taito = new GameRun("Taito");
            taito.Send("back");
            Assert.Contains(taito.Show(), o => o.Class == "MessageWindow");
            // "no" keeps playing; after the touch starts a level, Escape asks the same question.
            taito.Send("no", "touch 0 0", "key Escape");
            Assert.Contains(taito.Show(), o => o.Class == "PlatformCharacter");
            Assert.Equal(new[] { "window: Quit the game?", "window: Quit the game?" }, taito.Printed);
            taito.Send("ok");
            // Answering ok ends the run.
            Assert.True(taito.EndsBeforeShow());
        }
    }
}
