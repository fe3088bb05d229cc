using System.Linq;
using Xunit;

namespace Tests
{
    public class BootTests
    {
        [Fact]
        public void GameStartAwakeSetsSessionDefaults()
        {
            GameStart.GroundModelNames.Clear();
            GameStart.INSTANCE = null;
            World.Start();

            int id = int.Parse(GameStart.CurrentUserId);
            Assert.InRange(id, 1, 1000);
            Assert.Equal("", GameStart.AvatarSkin);
            Assert.Equal(new[] { "00018-Countryside Slope", "00019-City Slope" }, GameStart.GroundModelNames.ToArray());
            Assert.NotNull(GameStart.INSTANCE);
        }
    }
}
