using System.Linq;
using Xunit;

namespace Pelit.Tests
{
    /// <summary>001_part, the two-player space duel.</summary>
    public class SpaceDuelTests
    {
        [Fact]
        public void StartShowsTheGalaxyTheAsteroidsTheShipsAndTheirBars()
        {
            using GameRun duel = new GameRun("001_part");
            var shown = duel.Show();

            Assert.Contains("stars 3000", shown[1].Text);
            Assert.Equal("galaksi", shown[2].Tag);
            Assert.Equal(5, shown.Count(o => o.Tag == "asteroidi9" && o.X == 0 && o.Y == 0));
            Assert.Contains(shown, o => o.Tag == "alus1" && o.X == -492 && o.Color == "Red");
            Assert.Contains(shown, o => o.Tag == "alus2" && o.X == 492 && o.Color == "Blue");
            Assert.Equal(4, shown.Count(o => o.Tag.EndsWith("reuna")));
            Assert.Equal(2, shown.Count(o => o.Class == "Label" && o.Text == "0"));
            Assert.Equal(2, shown.Count(o => o.Class == "BarGauge" && o.Text == "10/10"));
            Assert.Equal(2, shown.Count(o => o.Class == "BarGauge" && o.Text == "5/100"));
            Assert.Equal(new[] { "plasma", "plasma", "special2", "special2" }, shown.Where(o => o.Class == "Widget").Select(o => o.Image));
        }
    }
}
