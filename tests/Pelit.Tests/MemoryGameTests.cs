using System.Linq;
using Xunit;

namespace Pelit.Tests
{
    /// <summary>004_Muistipeli, the memory game for two players.</summary>
    public class MemoryGameTests
    {
        [Fact]
        public void MenuOffersTheCardSetsWithHoverPicturesAndEscapeQuits()
        {
            using GameRun memory = new GameRun("004_Muistipeli");
            Assert.Equal(new[] { "elaimet", "ihmiset" }, memory.Show().Skip(2).Select(o => o.Image));
            memory.Send("move 0 -70");
            Assert.Equal(new[] { "elaimet", "ihmiset_" }, memory.Show().Skip(2).Select(o => o.Image));
            memory.Send("key Escape");
            Assert.True(memory.EndsBeforeShow());
        }
    }
}
