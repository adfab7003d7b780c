using Xunit;

namespace Tests
{
    /// <summary>
    /// People and places on 魔法の森 (reached by the world map from the farm) and the shop 香霖堂内装
    /// behind its door. A tile is 13 frames of walking.
    /// </summary>
    public class PeopleTests
    {
        // Menu → 場所移動 → 魔法の森: the player stands on O_太陽の畑 (4,2).
        const string ToForest = "Space\nwait 5\nZ\nwait 5\nDownArrow\nZ\nwait 40\n";
        // From the farm's start, up to the tent and rest (second choice of 休息する: 1 = next morning).
        static string Rest(int choice) => "UpArrow 26\nwait 5\nZ\nwait 10\nDownArrow\nwait 3\nZ\nwait 10\n"
            + string.Concat(System.Linq.Enumerable.Repeat("DownArrow\nwait 3\n", choice)) + "Z\nwait 10\nZ\nwait 200\n";
        const string Talk = "Z\nwait 40\nshow\nZ\nwait 200\n";

        [Fact]
        public void TalkPlaysTheScriptThenTheAffectionEventAndAGenericLine()
        {
            string[] p = Game.Screens(Game.NewGame + ToForest + "UpArrow 13\nRightArrow\n" + Talk + "LeftArrow\n" + Talk + Talk);
            Assert.Contains("魔理沙", p[0]);
            Assert.Contains("……。", p[0]);
            Assert.Contains("森で会うなんて", p[1]);
            Assert.Contains("何度も話しかけてくる", p[2]);
        }

        [Fact]
        public void SignPlaysItsScript()
        {
            Assert.Contains("この先、香霖堂。", Game.Run(Game.NewGame + ToForest + "LeftArrow\nZ\nwait 60\nshow\n"));
        }

        [Fact]
        public void DoorLeadsIntoTheShopAndBackOntoItsMarker()
        {
            string[] p = Game.Screens(Game.NewGame + ToForest + "UpArrow 26\nwait 60\nshow\nSpace\nwait 30\nDownArrow\nZ\nwait 200\n"
                + "DownArrow 13\nwait 60\nLeftArrow\n" + Talk);
            Assert.Contains("いらっしゃい", p[0]);
            Assert.Contains("森で会うなんて", p[1]);
        }

        [Fact]
        public void DoorRefusesAfterItsHoursWithItsMessage()
        {
            // Z closes the farm's 9:30 event, which plays after the rest.
            string s = Game.Run(Game.NewGame + Rest(3) + "Z\nwait 30\n" + ToForest + "show\nUpArrow 26\nwait 30\nshow\n");
            Assert.Contains("19時", s);
            Assert.Contains("お店は閉まっているわ。", s);
        }

        [Fact]
        public void WorldMapListsThePlacesAndMovesThere()
        {
            string[] p = Game.Screens(Game.NewGame + "Space\nwait 5\nZ\nwait 5\nshow\nDownArrow\nZ\nwait 40\n"
                + "DownArrow 13\nwait 10\nshow\nZ\nwait 40\nSpace\nwait 5\nshow\n");
            Assert.Contains("太陽の畑\n魔法の森", p[0]);
            Assert.Contains("太陽の畑\n魔法の森", p[1]);
            Assert.Contains("セーブ", p[2]);
        }

        [Fact]
        public void EventScriptChoosesSkipsGivesAnItemAndSetsAFlag()
        {
            string[] p = Game.Screens(Game.NewGame + ToForest + "UpArrow 26\nwait 60\nSpace\nwait 30\nshow\nZ\nwait 10\nSpace\nwait 100\n"
                + "UpArrow 26\n" + Talk + "Space\nwait 5\nZ\nwait 10\nshow\n");
            Assert.Contains("話を聞く\n帰る", p[0]);
            Assert.Contains("この前の薬草は", p[1]);
            Assert.Contains("薬草\n薬草\n3", p[2]);
        }

        [Fact]
        public void PeopleComeAndGoByDayHoursAndSchedule()
        {
            // Day 2. 霊夢 at (5,2) has 日付 2 and 12:00-15:50, so the 16:00 reading takes her away; 魔理沙
            // walks from (5,3) to (5,2) at 9:30-10:00, waits an hour and is back at 11:30.
            string[] p = Game.Screens(Game.NewGame + Rest(0) + ToForest + "RightArrow\n" + Talk + "UpArrow 13\nRightArrow\n" + Talk
                + "wait 3400\nDownArrow 13\nRightArrow\n" + Talk + "wait 1800\n" + Talk + "UpArrow 13\nRightArrow\n" + Talk
                + "wait 2950\nDownArrow 13\nRightArrow\n" + Talk);
            Assert.DoesNotContain("霊夢", p[0]);
            Assert.Contains("魔理沙", p[1]);
            Assert.Contains("散歩の途中", p[2]);
            Assert.Contains("霊夢", p[3]);
            Assert.Contains("魔理沙", p[4]);
            Assert.Contains("……。", p[4]);
            Assert.DoesNotContain("霊夢", p[5]); // 16:20
        }
    }
}
