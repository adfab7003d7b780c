using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void NewGamePlaysThePrologueThenShowsTheFieldHud()
        {
            string[] s = Game.Screens("wait 5\nshow\n" + Game.NewGame + "show\n");
            Assert.Contains("冬の畑", s[0]);
            string hud = s[1];
            Assert.Contains("１日目", hud);
            Assert.Contains("冬", hud);
            Assert.Contains("09時", hud);
            Assert.Contains("クワ", hud);
        }

        [Fact]
        public void ArrowsWalkTileByTileAndTheTentBlocksTheWay()
        {
            // The tent is three tiles up: walking on stops in front of it, and Z there opens the house menu.
            string[] s = Game.Screens(Game.NewGame + "Z\nwait 5\nshow\nUpArrow 100\nZ\nwait 5\nshow\n");
            Assert.DoesNotContain("休息する", s[0]);
            Assert.Contains("休息する", s[1]);
        }

        [Fact]
        public void HoldingXRuns()
        {
            // 14 frames reach the tile in front of the tent only when running.
            Assert.DoesNotContain("休息する", Game.Run(Game.NewGame + "UpArrow 14\nwait 20\nZ\nwait 5\nshow\n"));
            Assert.Contains("休息する", Game.Run(Game.NewGame + "UpArrow+X 14\nwait 20\nZ\nwait 5\nshow\n"));
        }

        [Fact]
        public void TheClockMovesTenMinutesEvery150Frames()
        {
            string[] s = Game.Screens(Game.NewGame + "show\nwait 300\nshow\n");
            Assert.Contains("09時 00分", s[0]);
            Assert.Contains("09時 20分", s[1]);
        }

        [Fact]
        public void StayingUpPast540EndsTheDayEvenWithManualMessages()
        {
            // Options: message speed 手動; Z closes the 9:30 event's line; then the night passes in the field.
            string screen = Game.Run(Game.NewGame + "Space\nwait 5\nDownArrow\nDownArrow\nDownArrow\nZ\nwait 5\nLeftArrow\nwait 5\nX\nwait 5\nX\nwait 5\nwait 600\nZ\nwait 10\nwait 18700\nshow\n");
            Assert.Contains("２日目", screen);
            Assert.Contains("06時", screen);
        }
    }
}
