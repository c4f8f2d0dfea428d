/*
 * Tests for the piano. Keys are shown objects of class Kosketin, found by their world X, and every
 * note played adds a "sound:" line to Printed naming the sample and its pitch. The tests check the
 * layout against the level and the screen, playing by keyboard, and hit testing where black keys
 * overlap white ones. They also check help and quitting.
 */
using System;
using System.Linq;
using Xunit;

namespace Pelit.Tests
{
    /// <summary>Piano, the piano.</summary>
    public class PianoTests
    {
        [Fact]
        public void StartShowsTheKeysAcrossTheLevel()
        {
            using GameRun piano = new GameRun("Piano");
            var keys = piano.Show().Where(o => o.Class == "Kosketin").ToList();

            // 21 white and 15 black keys, 36 in all.
            Assert.Equal(21, keys.Count(k => k.Color == "White"));
            Assert.Equal(15, keys.Count(k => k.Color == "Black"));
            // Every key lies inside the level, 440 wide, and inside the screen, 1024 wide.
            double zoom = keys[0].ScreenX / keys[0].X;
            // Half the level width is 220, so each key's outer edge, |X| + Width / 2, must stay
            // within it.
            Assert.All(keys, k => Assert.InRange(Math.Abs(k.X) + k.Width / 2, 0, 220));
            // Half the screen width is 512; the extra 0.01 allows for rounding in the screen
            // position.
            Assert.All(keys, k => Assert.InRange(Math.Abs(k.ScreenX) + k.Width / 2 * zoom, 0, 512.01));
            Assert.Equal(-210, keys.Min(k => k.X));
        }

        [Fact]
        public void KeysPlayTheirOctaveAndTurnGreyForAMoment()
        {
            using GameRun piano = new GameRun("Piano");
            piano.Send("key Z");
            // Z plays the leftmost key, which turns grey at once.
            Assert.Equal("Gray", piano.Show().First(o => o.X == -210).Color);
            piano.Send("wait 0.5", "key D3", "key F12");
            // Half a second later it is white again.
            Assert.Equal("White", piano.Show().First(o => o.X == -210).Color);

            // The first line comes from Z and the second from D3, one octave up in the next sample
            // with pitch 0.25.
            Assert.Equal("sound: piano2 pitch 0", piano.Printed[0]);
            Assert.Equal("sound: piano3 pitch 0.25", piano.Printed[1]);
            // After these keys, exactly twelve lines use the piano4 sample.
            Assert.Equal(12, piano.Printed.Count(line => line.StartsWith("sound: piano4 pitch ")));
        }

        [Fact]
        public void AClickOnTheBackOfAWhiteKeyPlaysOnlyTheBlackKeyOverIt()
        {
            using GameRun piano = new GameRun("Piano");
            // World (-202, 30): the back of white key 0, under black key 0; then the front of key 1.
            piano.Send("click -472 70", "touch -440 -70");
            var keys = piano.Show();

            // The pitches are about multiples of 1/12: 0.08, 0.17 and 0.33 are one, two and four
            // steps above key 0.
            Assert.Equal(new[] { "sound: piano2 pitch 0.08", "sound: piano2 pitch 0.17" }, piano.Printed);
            Assert.Equal("White", keys.First(o => o.X == -210).Color);
            // X -199.5 is halfway between white key 0 at -210 and white key 1 at -189, which is
            // where black key 0 lies.
            Assert.Equal("Gray", keys.First(o => o.X == -199.5).Color);

            // World (-162, 30): the back of white key 2, where no black key lies, plays key 2.
            piano.Send("click -377 70");
            // White keys are 21 apart: -210, -189, -168.
            Assert.Equal("Gray", piano.Show().First(o => o.X == -168).Color);
            Assert.Equal("sound: piano2 pitch 0.33", piano.Printed[2]);
        }

        [Fact]
        public void F1ShowsTheControlsAndEscapeQuits()
        {
            using GameRun piano = new GameRun("Piano");
            piano.Send("key F1", "key Escape");

            Assert.True(piano.EndsBeforeShow());
            // F1 prints the two control lines before Escape ends the run.
            Assert.Equal(new[] { "help: F1: Näytä ohjeet", "help: Escape: Poistu pelistä" }, piano.Printed);
        }
    }
}
