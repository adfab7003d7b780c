using System.Linq;
using Xunit;

namespace Tests
{
    public class HouseTests
    {
        // Two steps up from the start: on O_太陽の畑 (24,29), facing the テント at (24,30).
        const string ToTent = "UpArrow 26\n";
        // Face the tent, open the house menu, 休息する (first once nothing is shippable),
        // 次の日の朝まで, 休む, then close the rest message once the day has passed.
        const string RestToMorning = "UpArrow\nZ\nwait 3\nZ\nwait 3\nZ\nwait 3\nZ\nwait 40\nZ\nwait 30\n";

        [Fact]
        public void ShippedItemsArePaidAtTheNextDayChange()
        {
            var s = Game.Screens(Game.NewGame + ToTent +
                "Z\nwait 3\nshow\nX\nwait 3\nshow\n" +                  // house menu, X leaves it
                "Z\nwait 3\nZ\nwait 20\nshow\nZ\nwait 30\nshow\nZ\nwait 35\n" + // 出荷箱, する
                RestToMorning + "show\n" +
                "Space\nDownArrow\nDownArrow\nDownArrow\nDownArrow\nZ\nwait 3\nZ\nwait 30\nZ\nwait 30\nZ\nwait 30\n" + // save to slot 1
                "Space\nDownArrow\nDownArrow\nDownArrow\nDownArrow\nZ\nwait 3\nshow\n");          // its panel
            Assert.Equal(new[] { "出荷箱", "休息する", "持ち物整理" }, s[0].Split('\n').Where(l => l != "").ToArray());
            Assert.DoesNotContain("休息する", s[1]);
            Assert.Contains("出荷できる手持ちアイテムを全部出荷します", s[2]);
            Assert.Contains("薬草を出荷箱に入れました", s[3]);
            Assert.Contains("２日目", s[4]);
            Assert.Contains("06時 00分", s[4]);
            Assert.Contains("１０１６円", s[5]); // 1000 + 薬草 8 x 2
        }

        [Fact]
        public void RestUntilNoonMovesTheClock()
        {
            var s = Game.Screens(Game.NewGame + ToTent +
                "Z\nwait 3\nDownArrow\nZ\nwait 3\nshow\nDownArrow\nZ\nwait 20\nshow\nZ\nwait 40\nshow\nZ\nwait 30\nshow\n");
            Assert.Contains("次の日の朝まで\n昼まで休む\n夕方まで休む\n夜まで休む", s[0]);
            Assert.Contains("昼まで休もうかしら", s[1]);
            Assert.Contains("少しお休み中", s[2]);
            Assert.Contains("１日目", s[2]);
            Assert.Contains("12時 00分", s[2]);
            Assert.Contains("今日もいい天気ね。", s[3]); // Event_63 plays at any farm time from 9:30 on, 12:00 too
        }

        [Fact]
        public void ARestBegunAt6RestoresLikeAFullNight()
        {
            // Up past 5:50, the day turns at once to 6:00; resting then until the next 6:00 is 24 hours.
            var s = Game.Screens(Game.NewGame + "wait 18800\n" + ToTent + "UpArrow\nZ\nwait 3\nDownArrow\nwait 3\nshow\nZ\nwait 3\nZ\nwait 3\nZ\nwait 40\nZ\nwait 30\n" +
                "Space\nwait 10\nDownArrow\nwait 3\nDownArrow\nwait 3\nZ\nwait 10\nshow\n");
            Assert.Contains("休息する", s[0]);
            Assert.Contains("体調\n良好", s[1]);
        }

        [Fact]
        public void SeasonsPassAndTheFourthYearEndsWithTheStaffRoll()
        {
            string ship = "Z\nwait 5\nZ\nwait 20\nZ\nwait 30\nZ\nwait 5\n";
            string days = string.Concat(Enumerable.Repeat(RestToMorning, 30));
            // 360 days in all; each season caption holds one round of keys, so a few spare rounds.
            string rest = string.Concat(Enumerable.Repeat(RestToMorning, 345));
            var s = Game.Screens(Game.NewGame + ToTent + ship + days + "show\n" + rest + "wait 600\nshow\n");
            Assert.Contains("１年目 春", s[0]);
            Assert.Contains("ありがとう", s[1]);
        }
    }
}
