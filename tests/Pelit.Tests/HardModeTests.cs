/*
 * Drives HardMode through a GameRun with touches, tilts, keys and window commands (`type`, `ok`,
 * `no`, `back`), then checks the shown objects and the printed lines. The tests cover the start
 * screen, the rising character steered into block-free columns, lives lost on blocks, and level
 * completion. They also check the high score window at zero lives or past the last level, and the
 * list stored as pisteet.xml, which a second run sharing DataHome loads. SteerToTheTop plays one
 * level to completion and is the shared step most tests build on.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace Pelit.Tests
{
    /// <summary>HardMode.</summary>
    public class HardModeTests
    {
        /// <summary>
        /// Tilts the rising character, frame by frame, into the nearest column free in the rows of
        /// blocks it is about to meet, or in as many of the nearest of them as leave one free,
        /// until the level is completed.
        /// </summary>
        static void SteerToTheTop(GameRun hardMode)
        {
            // Gives up after 400 frames, then fails.
            for (int step = 0; step < 400; step++)
            {
                var shown = hardMode.Show();
                if (shown.Any(o => o.Text == "You completed level.")) return;
                Shown hahmo = shown.Single(o => o.Tag == "hahmo");
                // The level width is the third word of the second object's text, for example "size
                // 1000 x 3200" gives 1000; the invariant culture keeps the parse from depending on
                // the machine.
                double width = double.Parse(shown[1].Text.Split(' ')[2], CultureInfo.InvariantCulture);
                // Rows are the blocks from 50 below to 150 above the character, grouped by height
                // and ordered lowest first, so they come in the order the rising character meets
                // them.
                var rows = shown.Where(o => o.Tag == "nelio" && o.Y > hahmo.Y - 50 && o.Y < hahmo.Y + 150).GroupBy(o => o.Y).OrderBy(row => row.Key).ToList();
                // Column centres lie 100 apart from the left edge: width 1000 gives -450, -350, …,
                // 450, sorted nearest first.
                var columns = Enumerable.Range(0, (int)width / 100).Select(c => 50 - width / 2 + 100.0 * c).OrderBy(x => System.Math.Abs(x - hahmo.X)).ToList();
                // Tries the most rows first and falls back to fewer; with zero rows every column
                // qualifies, so First always finds a target.
                double target = Enumerable.Range(0, rows.Count + 1).Reverse()
                    .SelectMany(n => columns.Where(x => rows.Take(n).All(row => row.All(block => block.X != x)))).First();
                // A tilt of target/500 sets the character's X, matching the tilt of 0.1 that
                // places it at 50.
                if (target != hahmo.X) hardMode.Send("tilt " + (target / 500).ToString(CultureInfo.InvariantCulture) + " 0");
            }
            Assert.Fail("the level was not completed");
        }

        [Fact]
        public void StartScreenThenATouchStartsTheLevel()
        {
            using GameRun hardMode = new GameRun("HardMode");
            var start = hardMode.Show();
            Assert.Equal("Click screen to start...", start.Last().Text);
            Assert.DoesNotContain(start, o => o.Tag == "nelio");

            hardMode.Send("touch 0 0");
            var level = hardMode.Show();
            Assert.Contains("size 1000 x 3200", level[1].Text);
            Assert.Contains(level, o => o.Class == "PlatformCharacter");
            // The first level holds 65 blocks.
            Assert.Equal(65, level.Count(o => o.Tag == "nelio"));
        }

        [Fact]
        public void TheCharacterRisesTheTiltSetsItsXABlockCostsALifeAndTheTopCompletesTheLevel()
        {
            using GameRun hardMode = new GameRun("HardMode");
            hardMode.Send("touch 0 0", "tilt 0.1 0", "wait 0.5");
            Shown hahmo = hardMode.Show().Single(o => o.Tag == "hahmo");
            Assert.Equal(50, hahmo.X);
            Assert.True(hahmo.Y > -1450);

            // A tilt of -0.9 moves the character to X -450, where a block takes a life and removes
            // the character; the touch that follows restarts it.
            hardMode.Send("tilt -0.9 0", "wait 1");
            Assert.DoesNotContain(hardMode.Show(), o => o.Tag == "hahmo");
            hardMode.Send("touch 0 0");
            SteerToTheTop(hardMode);
            hardMode.Send("touch 0 0");
            // The level after the first is 100 wider.
            Assert.Contains("size 1100 x 3200", hardMode.Show()[1].Text);
        }

        [Fact]
        public void AtZeroLivesTheHighScoreWindowShowsTheLevelAndTheListIsStored()
        {
            using GameRun hardMode = new GameRun("HardMode");
            hardMode.Send("touch 0 0");
            SteerToTheTop(hardMode);
            // The completed level gave five lives more: ten blocks are hit before the game ends.
            for (int life = 0; life < 9; life++) hardMode.Send("touch 0 0", "wait 1");
            hardMode.Show();
            Assert.DoesNotContain(hardMode.Printed, line => line.StartsWith("window: "));

            hardMode.Send("touch 0 0", "wait 1");
            hardMode.Show();
            Assert.Contains("window: Congratulations, you reach level 1! Enter your name:", hardMode.Printed);
            hardMode.Send("type Maija", "ok");
            // After ok a new game starts right away, with the character shown again.
            Assert.Contains(hardMode.Show(), o => o.Tag == "hahmo");
            Assert.Contains("window: 1. Maija 1", hardMode.Printed);
            Assert.Contains("Maija", File.ReadAllText(Path.Combine(hardMode.DataHome, "HardMode", "pisteet.xml")));

            // The next run loads the stored list and keeps it when it stores the list again.
            using GameRun next = new GameRun("HardMode", hardMode.DataHome);
            // The second run loses five lives, then its ok closes the window without a name, and
            // the list loaded from the file still shows Maija first.
            for (int life = 0; life < 5; life++) next.Send("touch 0 0", "wait 1");
            next.Send("ok");
            next.Show();
            Assert.Contains("window: 1. Maija 1", next.Printed);
            Assert.Contains("Maija", File.ReadAllText(Path.Combine(hardMode.DataHome, "HardMode", "pisteet.xml")));
        }

        [Fact]
        public void PastTheLastLevelTheWindowStaysTheListIsStoredAndTheNextGameHasThreeLives()
        {
            using GameRun hardMode = new GameRun("HardMode");
            for (int level = 0; level < 4; level++)
            {
                hardMode.Send("touch 0 0");
                SteerToTheTop(hardMode);
            }
            // Escape and back each ask whether to quit and are answered no; the touch and the
            // three-second wait past the last level open the score window.
            hardMode.Send("key Escape", "no", "touch 0 0", "wait 3", "back", "no");
            var end = hardMode.Show();
            Assert.Contains(end, o => o.Class == "HighScoreWindow");
            Assert.DoesNotContain(end, o => o.Tag == "hahmo" || o.Tag == "nelio");
            Assert.Contains("window: Congratulations, you reach level 4! Enter your name:", hardMode.Printed);
            Assert.Equal(2, hardMode.Printed.Count(line => line == "window: Quit the game?"));

            hardMode.Send("type Maija", "ok", "wait 1", "touch 0 0", "wait 1");
            hardMode.Show();
            Assert.Contains("Maija", File.ReadAllText(Path.Combine(hardMode.DataHome, "HardMode", "pisteet.xml")));
            // Only one list window has appeared so far, even after the next game was started by a
            // touch.
            Assert.Single(hardMode.Printed, line => line == "window: High score-list");
            hardMode.Send("touch 0 0", "wait 1");
            hardMode.Show();
            // A further touch and wait bring the list window back, so the new game has ended.
            Assert.Equal(2, hardMode.Printed.Count(line => line == "window: High score-list"));
        }

        [Fact]
        public void BackOrEscapeAsksWhetherToQuitAndContinueStartsOverOnTheStoredLevel()
        {
            using GameRun hardMode = new GameRun("HardMode");
            hardMode.Send("touch 0 0");
            SteerToTheTop(hardMode);
            // After level 1 is completed, a touch starts level 2, both quit questions are
            // declined, and deactivating then resuming returns to the start screen.
            hardMode.Send("touch 0 0", "back", "no", "key Escape", "no", "deactivate", "resume");
            Assert.Equal("Click screen to start...", hardMode.Show().Last().Text);
            Assert.Equal(new[] { "window: Quit the game?", "window: Quit the game?" }, hardMode.Printed);
            hardMode.Send("touch 0 0");
            Assert.Contains("size 1100 x 3200", hardMode.Show()[1].Text);
            // Escape followed by ok quits the game.
            hardMode.Send("key Escape", "ok");
            Assert.True(hardMode.EndsBeforeShow());
        }
    }
}
