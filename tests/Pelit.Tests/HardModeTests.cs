using System.Linq;
using Xunit;

namespace Pelit.Tests
{
    /// <summary>005_part, HardMode.</summary>
    public class HardModeTests
    {
        [Fact]
        public void StartScreenThenATouchStartsTheLevel()
        {
            using GameRun hardMode = new GameRun("005_part");
            var start = hardMode.Show();
            Assert.Equal("Click screen to start...", start.Last().Text);
            Assert.DoesNotContain(start, o => o.Tag == "nelio");

            hardMode.Send("touch 0 0");
            var level = hardMode.Show();
            Assert.Contains("size 1000 x 3200", level[1].Text);
            Assert.Contains(level, o => o.Class == "PlatformCharacter");
            Assert.Equal(65, level.Count(o => o.Tag == "nelio"));
        }
    }
}
