/*
 * Drives FallDown through a GameRun by sending text commands (clicks, touches, tilts, held keys,
 * waits, typed names) and checks both the objects each Show returns and the lines the run has
 * printed. The tests cover the menu, the ball falling through the scrolling level, ticking points,
 * item bonuses, reaching the next level, and the score list shown after death. The score list is
 * stored in the run's DataHome, and a second run given that folder reads it back. PlayToTheGoal
 * steers the ball with held arrow keys, so the goal test does not rely on fixed timings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Pelit.Tests
{
    /// <summary>FallDown.</summary>
    public class FallDownTests
    {
        /// <summary>
        /// Single throws unless exactly one object shows the "pallo" image, so each caller also
        /// checks that the ball is there.
        /// </summary>
        static Shown Ball(List<Shown> shown) => shown.Single(o => o.Image == "pallo");

        /// <summary>
        /// Steers the ball, frame by frame, to the items on the platform it rolls on, then to the
        /// nearer end of that platform, until the goal is reached.
        /// </summary>
        static void PlayToTheGoal(GameRun fallDown)
        {
            double lastX = 0;
            string held = null;
            // Stops at the first printed line starting "message: Pääsit", or after 6000 frames
            // without failing; a run that never arrives fails on the later asserts instead.
            for (int step = 0; step < 6000 && !fallDown.Printed.Any(line => line.StartsWith("message: Pääsit")); step++)
            {
                var shown = fallDown.Show();
                Shown ball = Ball(shown);
                // The X change between two Shows is scaled by 60 to get a speed per second, taking
                // one Show as one frame of a sixtieth of a second.
                double speed = (ball.X - lastX) * 60;
                lastX = ball.X;
                // The ball rests on a platform when it lies within half the platform's width plus
                // 5 horizontally and its centre is 10 above the platform's centre, give or take 1;
                // for example, a platform at Y 1085 carries a ball at Y 1095.
                Shown platform = shown.FirstOrDefault(o => o.Tag == "Taso" && Math.Abs(o.X - ball.X) <= o.Width / 2 + 5 && Math.Abs(o.Y + 10 - ball.Y) < 1);
                string wanted = null;
                if (platform != null)
                {
                    double left = platform.X - platform.Width / 2, right = platform.X + platform.Width / 2;
                    // Items are tagged objects other than platforms that rest at the ball's
                    // height, strictly between the platform's ends.
                    var items = shown.Where(o => o.Tag != "Taso" && o.Tag != "" && o.Y == platform.Y + 10 && o.X > left && o.X < right).Select(o => o.X);
                    // Each end target lies 12.5 beyond an edge so the ball rolls off; ends at
                    // 187.5 or more from the centre, half the 375-wide level, are dropped.
                    var ends = new[] { left - 12.5, right + 12.5 }.Where(x => Math.Abs(x) < 187.5);
                    double target = (items.Any() ? items : ends).OrderBy(x => Math.Abs(x - ball.X)).First();
                    // The wanted speed is four times the distance, capped at ±250: a target 30 to
                    // the right asks for 120, and a ball already moving at 100 gets Right held,
                    // since 120 > 105.
                    double speedWanted = Math.Clamp(4 * (target - ball.X), -250, 250);
                    wanted = speedWanted > speed + 5 ? "Right" : speedWanted < speed - 5 ? "Left" : null;
                }
                // Keys change only when the wanted direction changes, and the old key is released
                // first, so at most one key is held.
                if (wanted == held) continue;
                if (held != null) fallDown.Send("release " + held);
                if (wanted != null) fallDown.Send("hold " + wanted);
                held = wanted;
            }
        }

        [Fact]
        public void MenuOffersStartAndQuitByClickOrTouch()
        {
            using GameRun fallDown = new GameRun("FallDown");
            var menu = fallDown.Show();
            Assert.Contains("image avaruus", menu[1].Text);
            Assert.Equal(new[] { "aloita", "lopeta" }, menu.Where(o => o.Class == "PushButton").Select(o => o.Image));
            Assert.StartsWith("Tekijät:", menu.Single(o => o.Class == "Label").Text);

            // A touch on the start button first swaps in its pressed image "aloita_"; the game
            // starts only once the 0.2 s have passed.
            fallDown.Send("touch 0 50");
            Assert.Equal("aloita_", fallDown.Show().First(o => o.Class == "PushButton").Image);
            fallDown.Send("wait 0.2");
            Assert.Contains(fallDown.Show(), o => o.Image == "pallo");
            Assert.Equal(new[] { "music: musa1", "music: musa2" }, fallDown.Printed);
        }

        [Fact]
        public void QuitButtonEndsTheGame()
        {
            using GameRun fallDown = new GameRun("FallDown");
            // Clicks the lower menu button.
            fallDown.Send("click 0 -50");
            Assert.True(fallDown.EndsBeforeShow());
        }

        [Fact]
        public void TheBallFallsThroughGapsWhenPushedAsTheViewScrollsAndPointsTick()
        {
            using GameRun fallDown = new GameRun("FallDown");
            fallDown.Send("click 0 50", "wait 1");
            var first = fallDown.Show();
            // After 1 s the ball still sits at its starting height, and the points label already
            // reads 2.
            Assert.Equal(1095, Ball(first).Y);
            Shown points = first.Single(o => o.Class == "Label");
            Assert.Equal(("2", 312.0, 344.0), (points.Text, points.ScreenX, points.ScreenY));

            fallDown.Send("tilt 1 0", "wait 0.5");
            Assert.True(Ball(fallDown.Show()).X > Ball(first).X + 2);
            fallDown.Send("hold Right", "wait 0.3", "release Right", "wait 1.2");
            var later = fallDown.Show();
            // The ball has dropped through a gap to a lower platform and picked up an item, which
            // gave five points.
            Assert.Equal(1025, Ball(later).Y);
            Assert.Equal("message: Sait 5 lisäpistettä", fallDown.Printed.Last());
            Assert.Equal("11", later.Single(o => o.Class == "Label").Text);
            // The first object's text differs from before, which shows that the view has scrolled.
            Assert.True(later[0].Text != first[0].Text);
        }

        [Fact]
        public void ItemsGiveFivePointsSpeedForFiveSecondsAndTheGoalTheNextLevel()
        {
            using GameRun fallDown = new GameRun("FallDown");
            fallDown.Send("click 0 50", "wait 1");
            PlayToTheGoal(fallDown);
            var next = fallDown.Show();

            Assert.Contains("message: Sait 5 lisäpistettä", fallDown.Printed);
            int boost = fallDown.Printed.IndexOf("message: Nopeus kasvoi");
            Assert.True(boost >= 0 && fallDown.Printed.IndexOf("message: Nopeus palautettu") > boost);
            Assert.Contains("size 375 x 210", next[1].Text);
            // The next level is 375 by 210, and the ball starts near (-177.5, 52.5).
            Assert.InRange(Ball(next).X, -178, -177);
            Assert.InRange(Ball(next).Y, 52, 53);
            int points = int.Parse(next.Single(o => o.Class == "Label").Text);
            fallDown.Send("wait 1");
            // On the new level the points still rise by two in one second.
            Assert.Equal((points + 2).ToString(), fallDown.Show().Single(o => o.Class == "Label").Text);
            fallDown.Send("hold Right", "wait 0.5");
            Assert.True(Ball(fallDown.Show()).X > -170);
        }

        /// <summary>Starts a game, lets the view pass the ball, and enters the name asked.</summary>
        static void DieAndEnter(GameRun fallDown, string name)
        {
            // Six seconds without input let the scrolling view pass the ball, which ends the game.
            fallDown.Send("click 0 50", "wait 6", "type " + name, "ok");
        }

        [Fact]
        public void DeathTellsTheScoreAsksANameStoresTheListAndReturnsToTheMenu()
        {
            using GameRun fallDown = new GameRun("FallDown");
            fallDown.Send("click 0 50", "wait 6");
            Assert.Contains(fallDown.Show(), o => o.Image == "squished9");
            fallDown.Send("type Maija", "ok");
            var menu = fallDown.Show();

            // Substring(26) removes the 26-character prefix "message: Pisteesi olivat: " and keeps
            // only the score.
            string score = fallDown.Printed.Single(line => line.StartsWith("message: Pisteesi olivat: ")).Substring(26);
            Assert.Contains("window: Pistemääräsi oli " + score + ", jolla pääset parhaiden pelaajien joukkoon!", fallDown.Printed);
            Assert.Equal("window: 1. Maija " + score, fallDown.Printed[fallDown.Printed.Count - 11]);
            Assert.Equal("music: musa1", fallDown.Printed.Last());
            Assert.Equal(2, menu.Count(o => o.Class == "PushButton"));
            Assert.True(File.Exists(Path.Combine(fallDown.DataHome, "FallDown", "topten")));
        }

        [Fact]
        public void TheNextRunShowsTheStoredList()
        {
            using GameRun first = new GameRun("FallDown");
            DieAndEnter(first, "Maija");
            first.Finish();

            using GameRun second = new GameRun("FallDown", first.DataHome);
            second.Send("click 0 50", "wait 6");
            second.Show();
            Assert.Contains(second.Printed, line => line.StartsWith("window: ") && line.Contains(". Maija "));
        }
    }
}
