using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void NewGamePlaysThePrologueThenShowsTheFieldHud()
        {
            string screen = Game.Run("wait 5\nshow\n" + Game.NewGame + "show\n");
            Assert.Contains("冬の畑", screen);
            string hud = screen.Substring(screen.IndexOf("----") + 5);
            Assert.Contains("１日目", hud);
            Assert.Contains("冬", hud);
            Assert.Contains("09時", hud);
            Assert.Contains("クワ", hud);
        }
    }
}
