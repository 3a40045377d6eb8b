using Xunit;

namespace ZDay.Tests
{
    [Collection("Game")]
    public class TitleTests
    {
        [Fact]
        public void ReturnOnNewGameGivesZero()
        {
            Keys.Press(Keys.Return);
            Assert.Equal(0, Game.State.TitleScreen.Run());
        }
    }
}
