using System.Linq;
using Xunit;

namespace Pelit.Tests
{
    /// <summary>003_part, FallDown.</summary>
    public class FallDownTests
    {
        [Fact]
        public void MenuOffersStartAndQuitByClickOrTouch()
        {
            using GameRun fallDown = new GameRun("003_part");
            var menu = fallDown.Show();
            Assert.Contains("image avaruus", menu[1].Text);
            Assert.Equal(new[] { "aloita", "lopeta" }, menu.Where(o => o.Class == "PushButton").Select(o => o.Image));
            Assert.StartsWith("Tekijät:", menu.Single(o => o.Class == "Label").Text);

            fallDown.Send("touch 0 50");
            Assert.Equal("aloita_", fallDown.Show().First(o => o.Class == "PushButton").Image);
            fallDown.Send("wait 0.2");
            Assert.Contains(fallDown.Show(), o => o.Image == "pallo");
            Assert.Equal(new[] { "music: musa1", "music: musa2" }, fallDown.Printed);

            fallDown.Send("key Escape");
            Assert.Contains(fallDown.Show(), o => o.Image == "pallo");
        }

        [Fact]
        public void QuitButtonEndsTheGame()
        {
            using GameRun fallDown = new GameRun("003_part");
            fallDown.Send("click 0 -50");
            Assert.True(fallDown.EndsBeforeShow());
        }
    }
}
