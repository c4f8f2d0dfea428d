using System.Linq;
using Xunit;

namespace Pelit.Tests
{
    /// <summary>006_part, Taito.</summary>
    public class TaitoTests
    {
        [Fact]
        public void StartScreenThenATouchStartsTheFirstLevel()
        {
            using GameRun taito = new GameRun("006_part");
            var start = taito.Show();
            Assert.Equal("Click screen to start...", start.Last().Text);

            taito.Send("touch 0 0");
            var level = taito.Show();
            Assert.Contains("size 3550 x 140", level[1].Text);
            Assert.Contains(level, o => o.Class == "PlatformCharacter");
            Assert.Contains(level, o => o.Text == "Lives: 3");
            Assert.DoesNotContain(level, o => o.Text == "Click screen to start...");
        }
    }
}
