/*
 * Tests for the two-ship space duel. A GameRun is driven with hold and release for keys kept down
 * and key for single presses. Ships are found by tags alus1 and alus2, and the BarGauge texts are
 * read in shown order: the tests read the first as ship 1's special charge and the last as ship
 * 2's health. Results show up as tags, sizes and positions of shown objects and as "message:"
 * lines in Printed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Pelit.Tests
{
    /// <summary>SpaceDuel, the two-player space duel.</summary>
    public class SpaceDuelTests
    {
        /// <summary>
        /// Gives null when the ship is not shown, as after it is destroyed; SingleOrDefault throws
        /// if two objects share the tag.
        /// </summary>
        static Shown Ship(List<Shown> shown, int player) => shown.SingleOrDefault(o => o.Tag == "alus" + player);

        static IEnumerable<string> Bars(List<Shown> shown) => shown.Where(o => o.Class == "BarGauge").Select(o => o.Text);

        [Fact]
        public void StartShowsTheGalaxyTheAsteroidsTheShipsAndTheirBars()
        {
            using GameRun duel = new GameRun("SpaceDuel");
            var shown = duel.Show();

            // The scene is checked by position in the shown list: the star field is second and the
            // galaxy third.
            Assert.Contains("stars 3000", shown[1].Text);
            Assert.Equal("galaksi", shown[2].Tag);
            // All five asteroids start at the origin with count 9 in their tag.
            Assert.Equal(5, shown.Count(o => o.Tag == "asteroidi9" && o.X == 0 && o.Y == 0));
            Assert.Contains(shown, o => o.Tag == "alus1" && o.X == -492 && o.Color == "Red");
            Assert.Contains(shown, o => o.Tag == "alus2" && o.X == 492 && o.Color == "Blue");
            Assert.Equal(4, shown.Count(o => o.Tag.EndsWith("reuna")));
            Assert.Equal(2, shown.Count(o => o.Class == "Label" && o.Text == "0"));
            // Charge starts at 5 of 100 and health at 10 of 10 for both ships.
            Assert.Equal(new[] { "5/100", "5/100", "10/10", "10/10" }, Bars(shown));
            Assert.Equal(new[] { "plasma", "plasma", "special2", "special2" }, shown.Where(o => o.Class == "Widget").Select(o => o.Image));
        }

        [Fact]
        public void ShipsTurnAndThrustLeaveATrailAndWrapAtTheEdges()
        {
            using GameRun duel = new GameRun("SpaceDuel");
            // Both ships turn for 1.57 s until they face outward, then thrust for 0.5 s.
            duel.Send("hold A", "hold Right", "wait 1.57", "release A", "release Right", "hold W", "hold Up", "wait 0.5");
            var shown = duel.Show();
            Assert.InRange(Ship(shown, 1).Angle, 175, 185);
            Assert.InRange(Ship(shown, 2).Angle, -5, 5);
            // Ship 1 has moved past X -500 and ship 2 past X 500.
            Assert.True(Ship(shown, 1).X < -500);
            Assert.True(Ship(shown, 2).X > 500);
            // Thrust leaves trail objects tagged ajopiste.
            Assert.Contains(shown, o => o.Tag == "ajopiste");

            duel.Send("wait 1");
            shown = duel.Show();
            // One more second carries each ship across its edge, so it reappears on the other
            // side.
            Assert.True(Ship(shown, 1).X > 400);
            Assert.True(Ship(shown, 2).X < -400);
        }

        /// <summary>The asteroids and power-ups by their sizes, which are random.</summary>
        static Dictionary<double, string> Rocks(List<Shown> shown)
        {
            // Keying by width lets a rock be followed across Show calls while its tag changes. Two
            // objects of equal width would make ToDictionary throw, so the tests need the random
            // sizes to differ.
            return shown.Where(o => o.Tag.StartsWith("asteroidi") || o.Tag == "lisaase").ToDictionary(o => o.Width, o => o.Tag);
        }

        [Fact]
        public void ShotsCountAnAsteroidDownAndSplitItAtZero()
        {
            using GameRun duel = new GameRun("SpaceDuel");
            bool split = false;
            // Up to 45 shots, stopping at the first split.
            for (int shot = 0; shot < 45 && !split; shot++)
            {
                var before = Rocks(duel.Show());
                // Tab fires ship 1's gun, and 1.2 s lets the shot arrive.
                duel.Send("key Tab", "wait 1.2");
                var after = Rocks(duel.Show());
                var gone = before.Keys.Except(after.Keys).ToList();
                if (gone.Count == 0)
                {
                    // Single throws unless exactly one rock changed, so every shot must hit one
                    // rock.
                    double hit = before.Keys.Single(size => after[size] != before[size]);
                    // Index 9 is the digit after the nine letters of "asteroidi", and a char minus
                    // 1 is the previous digit, so "asteroidi5" becomes "asteroidi4".
                    Assert.Equal(before[hit][9] - 1, after[hit][9]);
                    continue;
                }
                split = true;
                // Only a rock at count 1 vanishes when hit.
                Assert.Equal("asteroidi1", before[gone.Single()]);
                var pieces = after.Keys.Except(before.Keys).ToList();
                Assert.Equal(3, pieces.Count);
                // Three new sizes, each between a quarter and a half of the old one; a rock 40
                // wide gives pieces 10 to 20 wide.
                Assert.All(pieces, size => Assert.InRange(size, gone[0] / 4, gone[0] / 2));
            }
            Assert.True(split);
        }

        [Fact]
        public void AChargedSpecialFliesAndBlowsUpOnAHit()
        {
            using GameRun duel = new GameRun("SpaceDuel");
            duel.Send("hold LeftShift", "wait 0.5");
            // In 0.5 s the charge rises from 5 to 20.5, which is 31 per second.
            Assert.Equal("20.5/100", Bars(duel.Show()).First());
            duel.Send("wait 0.5", "release LeftShift", "hold LeftShift", "wait 0.2");
            var shown = duel.Show();
            // One second of charging gives 5 + 31 = 36, and the special is 36 / 3 = 12 wide;
            // releasing fires it.
            Assert.Equal(12, shown.Single(o => o.Tag == "alus1special").Width);
            // Firing resets the charge to 5, and holding again for 0.2 s adds nothing while the
            // special flies.
            Assert.Equal("5/100", Bars(shown).First());

            duel.Send("release LeftShift", "wait 0.8");
            shown = duel.Show();
            Assert.DoesNotContain(shown, o => o.Tag == "alus1special");
            // The blast is 72 wide, six times the special's width.
            Assert.Contains(shown, o => o.Class == "Explosion" && o.Width == 72);
            Assert.Single(shown, o => o.Tag == "asteroidi5");

            // The next special flies on past the first one's 1.5 s: no second blast, no charging.
            duel.Send("key LeftShift", "wait 0.4", "hold LeftShift", "wait 0.2");
            shown = duel.Show();
            Assert.DoesNotContain(shown, o => o.Class == "Explosion");
            Assert.Contains(shown, o => o.Tag == "alus1special");
            Assert.Equal("5/100", Bars(shown).First());
        }

        [Fact]
        public void ASpecialThatHitsNothingBlowsUpAfterOneAndAHalfSeconds()
        {
            using GameRun duel = new GameRun("SpaceDuel");
            // Ship 2 turns to aim above the asteroids, below the top edge.
            duel.Send("hold Right", "wait 0.2", "release Right", "hold RightControl", "wait 0.5", "release RightControl", "wait 1.3");
            // A charge of 20.5 gives a special of 20.5 / 3, as for ship 1.
            Assert.Equal(6.83, duel.Show().Single(o => o.Tag == "alus2special").Width);
            // 0.5 + 1.3 s from the press, the special is 1.3 s old and has not yet blown up.
            Assert.DoesNotContain(duel.Show(), o => o.Class == "Explosion");
            duel.Send("wait 0.3");
            // 0.3 s more passes 1.5 s, so it is gone and its blast lies above Y 200.
            Assert.DoesNotContain(duel.Show(), o => o.Tag == "alus2special");
            Assert.Contains(duel.Show(), o => o.Class == "Explosion" && o.Y > 200);
        }

        [Fact]
        public void AShipShotToZeroHealthBlowsUpScoresTheOtherAndComesBack()
        {
            using GameRun duel = new GameRun("SpaceDuel");
            // Ship 2 flies through the asteroids; ship 1 fires once it is past them.
            duel.Send("hold Up");
            // Up to 600 looks, ending as soon as anything is printed.
            for (int step = 0; step < 600 && !duel.Printed.Any(); step++)
            {
                var shown = duel.Show();
                Shown ship = Ship(shown, 2);
                // Ship 2 counts as past the rocks when it is 30 left of the leftmost asteroid
                // edge, X - Width / 2. From then on, each look stops thrust and fires ship 1 once.
                if (ship != null && ship.X + 30 < shown.Where(o => o.Tag.StartsWith("asteroidi")).Min(o => o.X - o.Width / 2))
                    duel.Send("release Up", "key Tab");
            }
            var after = duel.Show();
            Assert.Equal(new[] { "message: Pelaaja 1 voitti erän!" }, duel.Printed);
            Assert.Null(Ship(after, 2));
            // The wreck, tagged jamaa, takes the ship's place.
            Assert.Contains(after, o => o.Tag == "jamaa");
            // The score labels read 1 for ship 1 and 0 for ship 2.
            Assert.Equal(new[] { "1", "0" }, after.Where(o => o.Class == "Label").Select(o => o.Text));
            // Ship 2's health bar is empty.
            Assert.Equal("0/10", Bars(after).Last());

            // Ship 1 falls to the shots fired from the wreck while ship 2 waits: one win each, and
            // ship 2 still comes back 3 s after its own end.
            duel.Send("wait 1");
            // RightShift fires ship 2's gun ten times.
            for (int shot = 0; shot < 10; shot++) duel.Send("key RightShift");
            duel.Send("wait 0.5");
            after = duel.Show();
            Assert.Equal(new[] { "message: Pelaaja 1 voitti erän!", "message: Pelaaja 2 voitti erän!" }, duel.Printed);
            Assert.Equal(new[] { "1", "1" }, after.Where(o => o.Class == "Label").Select(o => o.Text));

            duel.Send("wait 1");
            // 1 + 0.5 + 1 s after the waiting began, ship 2 is still gone.
            Assert.Null(Ship(duel.Show(), 2));
            duel.Send("wait 0.4");
            after = duel.Show();
            // 0.4 s more passes its 3 s, and it returns to its start with full health.
            Assert.Equal((492.0, 0.0), (Ship(after, 2).X, Ship(after, 2).Y));
            Assert.Equal("10/10", Bars(after).Last());
        }

        [Fact]
        public void AShipThatTouchesAPowerUpGetsAnUpgradeWithItsMessage()
        {
            using GameRun duel = new GameRun("SpaceDuel");
            HashSet<string> held = new HashSet<string>();
            void Hold(params string[] keys)
            {
                // Keys no longer wanted are released and new ones held, so each key is sent only
                // when its state changes.
                foreach (string key in held.Except(keys).ToList()) duel.Send("release " + key);
                foreach (string key in keys.Except(held)) duel.Send("hold " + key);
                held = new HashSet<string>(keys);
            }

            // Ship 1 shoots the asteroids until a power-up comes out, then steers to the nearest.
            Shown last = null;
            for (int step = 0; step < 3000 && !duel.Printed.Any(line => line.StartsWith("message: Pelaaja 1") && line.EndsWith(" +")); step++)
            {
                var shown = duel.Show();
                Shown ship = Ship(shown, 1);
                var powerUps = shown.Where(o => o.Tag == "lisaase").ToList();
                if (ship == null || powerUps.Count == 0)
                {
                    // Without a ship or a power-up, every key is let go and ship 1 fires twice.
                    // The velocity estimate is reset because the next position cannot be compared
                    // with the old one.
                    Hold();
                    duel.Send("key Tab", "key Tab");
                    last = null;
                    continue;
                }
                // Velocity is the change in position since the last look, times 60; the first look
                // after a reset counts as still.
                double vx = last == null ? 0 : (ship.X - last.X) * 60, vy = last == null ? 0 : (ship.Y - last.Y) * 60;
                last = ship;
                Shown target = powerUps.OrderBy(p => Math.Pow(p.X - ship.X, 2) + Math.Pow(p.Y - ship.Y, 2)).First();
                // The aim point is moved back by 0.7 of the velocity so that drift carries the
                // ship onto the target.
                double heading = Math.Atan2(target.Y - ship.Y - 0.7 * vy, target.X - ship.X - 0.7 * vx) * 180 / Math.PI;
                // Brings the angle difference into -180 to 180. For heading 170 and angle -170:
                // 340 % 360 = 340, (340 + 540) % 360 = 160, and 160 - 180 = -20.
                double error = ((heading - ship.Angle) % 360 + 540) % 360 - 180;
                var keys = new List<string>();
                if (error > 8) keys.Add("A");
                if (error < -8) keys.Add("D");
                // Thrust only when facing within 30 degrees of the aim; within 8 degrees neither
                // turn key is held.
                if (Math.Abs(error) < 30) keys.Add("W");
                Hold(keys.ToArray());
            }
            // Each of the four upgrades has its own message for player 1, ending in " +".
            Assert.Contains(duel.Printed, line => new[] { "special latausnopeus", "health", "nopeus", "kääntönopeus" }.Any(upgrade => line == "message: Pelaaja 1 " + upgrade + " +"));
        }

        [Fact]
        public void F1ShowsTheControlsF2StartsOverAndEscapeQuits()
        {
            using GameRun duel = new GameRun("SpaceDuel");
            // Help is shown, then ship 1 fires, thrusts and charges for 1.2 s; releasing fires a
            // special just before F2 starts over.
            duel.Send("key F1", "key Tab", "hold W", "hold LeftShift", "wait 1.2", "release W", "release LeftShift", "key F2");
            var shown = duel.Show();
            // F1 prints thirteen help lines.
            Assert.Equal(13, duel.Printed.Count(line => line.StartsWith("help: ")));
            Assert.Contains("help: F2: uusi peli", duel.Printed);
            Assert.Equal(5, shown.Count(o => o.Tag == "asteroidi9"));
            Assert.Equal((-492.0, 0.0), (Ship(shown, 1).X, Ship(shown, 1).Y));
            // The new game starts with the start positions and with no trail objects.
            Assert.DoesNotContain(shown, o => o.Tag == "ajopiste");

            // Nothing of the old game acts in the new one: one trail timer, no blast of the old special.
            duel.Send("hold W", "wait 0.1", "release W");
            // A short thrust makes one trail object.
            Assert.Single(duel.Show(), o => o.Tag == "ajopiste");
            duel.Send("wait 1.5");
            // 1.5 s more passes the life of the special fired before F2.
            Assert.DoesNotContain(duel.Show(), o => o.Class == "Explosion");

            duel.Send("key Escape");
            // Escape ends the run.
            Assert.True(duel.EndsBeforeShow());
        }
    }
}
