using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Shops, the smith, the carpenter, 文's tips and helpers, reached in 商店街 (world map): signs
    /// x1..7 are 文 鈴奈庵 雑貨屋 香霖堂 鈴仙 霧雨魔法店 地霊殿大工; the player arrives at x4.
    /// </summary>
    public class ShopTests
    {
        const string ToTown = "DownArrow 600\nwait 20\nDownArrow\nDownArrow\nDownArrow\nZ\nwait 40\n";
        static string ToFarm(int dx) => (dx < 0 ? "RightArrow " : "LeftArrow ") + (13 * Math.Abs(dx) + 1) + "\nDownArrow 60\nwait 20\nZ\nwait 40\n";
        const string Sleep = "UpArrow 26\nZ\nwait 5\nDownArrow\nZ\nwait 5\nZ\nwait 5\nZ\nwait 300\n";
        // Tills (20,20), (20,19), (20,18), free in the fixed seed's layout; the walks there and back are on grass.
        const string Till3 = "LeftArrow 52\nDownArrow 77\nZ\nwait 40\nDownArrow 13\nZ\nwait 40\nDownArrow 13\nZ\nwait 40\nUpArrow 26\nRightArrow 52\n";
        const string Helpers = "Space\nwait 10\nDownArrow\nDownArrow\nZ\nwait 10\nshow\n";
        // Asks 大妖精 (left of the arrival) to help; leaves 商店街 for the farm, from the arrival or back from 大妖精.
        const string Ask = "LeftArrow 39\nDownArrow\nZ\nwait 30\nZ\nwait 20\nZ\nwait 40\n";
        const string Leave = "DownArrow 60\nwait 20\nZ\nwait 40\n", Back = "Z\nwait 20\nRightArrow 40\n" + Leave;

        static string Sign(int dx) =>
            string.Concat(Enumerable.Repeat(dx < 0 ? "LeftArrow 13\n" : "RightArrow 13\n", Math.Abs(dx))) + "UpArrow 40\nZ\nwait 30\n";

        static string Z(int n) => string.Concat(Enumerable.Repeat("Z\nwait 20\n", n));

        [Fact]
        public void KorindoSellsABasketBuysHerbsAndTalks()
        {
            string s = Game.Run(Game.NewGame + ToTown + Sign(0) + "Z\nwait 30\nZ\nwait 30\nZ\nwait 10\nZ\nwait 10\nZ\nwait 10\nshow\n"
                + "wait 30\nZ\nwait 10\nX\nwait 5\nDownArrow\nZ\nwait 30\nZ\nwait 10\nZ\nwait 10\nZ\nwait 10\nshow\n"
                + "Z\nwait 10\nX\nwait 5\nDownArrow\nZ\nwait 40\nshow\n");
            var shows = s.Split("----");
            Assert.Contains("500円\n毎度あり。", shows[0]);
            Assert.Contains("508円\n毎度あり。", shows[1]);
            Assert.Contains("外の世界の道具も置いているよ。", shows[2]);
        }

        [Fact]
        public void PurchaseThatExactlyFillsTheBasketGoesIntoIt()
        {
            // 12 items held (five tools, five seeds, two herbs) + 28 seeds = the basket's 40.
            string s = Game.Run(Game.NewGame + ToTown + Sign(-1) + Z(3) + string.Concat(Enumerable.Repeat("RightArrow\n", 27)) + Z(2) + "show\n");
            Assert.Contains("440円\n毎度あり。", s);
        }

        [Fact]
        public void SmithUpgradesTheHoeAfterADay()
        {
            string s = Game.Run(Game.NewGame + Till3 + ToTown + Sign(2) + "Z\nwait 20\nDownArrow\nZ\nwait 20\n" + Z(3) + "show\n" + Z(1)
                + ToFarm(2) + Sleep + ToTown + Sign(2) + "show\n" + Z(1) + "DownArrow\nZ\nwait 20\n" + Z(1) + "show\n");
            var shows = s.Split("----");
            Assert.Contains("500円\n預かったぜ。", shows[0]);
            Assert.Contains("クワの改造終わってるぜ", shows[1]);
            Assert.Contains("クワ\n Lv２", shows[2]);
        }

        [Fact]
        public void AyaSellsTheDaysTipOnce()
        {
            // Tip 1 is for day counts from 1, with event flag 0 (set by the first event).
            string s = Game.Run(Game.NewGame + Sleep + ToTown + Sign(-3) + Z(1) + "DownArrow\nZ\nwait 20\nZ\nwait 40\nshow\n" + Z(1) + "DownArrow\nZ\nwait 20\nshow\n");
            var shows = s.Split("----");
            Assert.Contains("カブは植えてから毎日水をやると育つそうですよ。", shows[0]);
            Assert.Contains("900円", shows[0]);
            Assert.Contains("900円", shows[1]);
        }

        [Fact]
        public void HelpWithoutAPlaceMinesTheFarm()
        {
            // Talked to twice, ルナチャイルド takes the work once: ten tiles at 12:00, not twenty.
            const string Talk = "Z\nwait 30\nZ\nwait 20\n";
            string s = Game.Run(Game.NewGame + ToTown + "RightArrow 39\nDownArrow\n" + Talk + Talk.Replace("wait 30\n", "wait 30\nshow\n") + "wait 2200\n" + Helpers);
            Assert.Contains("岩の片付けなら、もう引き受けてるわよ。", s);
            Assert.Contains("今日の成果 １０マス 太陽の畑へ採掘に", s.Replace("\n", " "));
            Assert.Contains("採掘 １０マス", s.Replace("\n", " "));
            Assert.Contains("アイテム取得", s);
            Assert.Contains("１日平均", s);
        }

        [Fact]
        public void FairyRefusesTwiceThenAgreesToWaterAndWatersTheTilledTiles()
        {
            // With the fixed seed (each day's first town visit draws the people's facings, the talk
            // and the roll draw too) a day-1 visit without a talk makes the roll fail on days 2 and 3
            // and succeed on day 4.
            string s = Game.Run(Game.NewGame + Till3 + ToTown + Leave + Sleep + ToTown + Ask + "show\n" + Back + Sleep + ToTown + Ask + Back + Sleep
                + ToTown + Ask + Z(2) + "wait 20\nshow\n" + Z(1) + "wait 1500\n" + Helpers);
            var shows = s.Split("----");
            Assert.Contains("うーん、今日はやめておきます。", shows[0]);
            Assert.Contains("はい、がんばりますね！", shows[1]);
            Assert.Contains("残り１日", shows[2]);
            Assert.Contains("今日の成果 ３マス 水やり作業", shows[2].Replace("\n", " "));
        }

        [Fact]
        public void ExtensionFinishedWhileAwayIsBuiltWhenTheCarpenterIsVisitedFirst()
        {
            // A day-1 save given the 10000 yen and the affection 20 that days of play would bring.
            string folder = Game.NewFolder();
            Game.Run(Game.NewGame + SaveTests.Menu(4) + SaveTests.SaveSlot1, folder);
            string path = Path.Combine(folder, "savedata/data_1.dat");
#pragma warning disable SYSLIB0011
            var bf = new BinaryFormatter();
            object data;
            using (var fs = File.OpenRead(path)) data = bf.Deserialize(fs); // SaveData, internal to the game
            data.GetType().GetProperty("Money").SetValue(data, 10000);
            data.GetType().GetMethod("AddKoukando").Invoke(data, new object[] { "ヤマメ", 20 });
            using (var fs = File.Create(path)) bf.Serialize(fs, data);
#pragma warning restore SYSLIB0011
            // Load; order the 小屋 (3 days); on the farm wait out the 9:30 event, two nights in the tent, the third
            // asleep in 商店街; ヤマメ first (X leaves her), then the farm and the tent.
            string[] s = Game.Screens(Game.NewGame + SaveTests.Menu(5) + "Z\nwait 3\nZ\nwait 60\n"
                + ToTown + Sign(3) + Z(1) + "DownArrow\nZ\nwait 30\nshow\nZ\nwait 30\n" + Z(1) + ToFarm(3) + "wait 150\n" + Sleep + Sleep
                + ToTown + "wait 22000\n" + Sign(3) + "show\n" + Z(1) + "X\nwait 20\n" + Z(1) + ToFarm(3) + "show\n" + Z(2) + "UpArrow 30\nZ\nwait 10\nshow\n", folder);
            Assert.Contains("改築するよ。", s[0]);
            Assert.Contains("改築は終わってるよ。", s[1]);
            Assert.Contains("小屋ができたよ。", s[2]);
            Assert.Contains("お料理作る", s[3]);
        }

        [Fact]
        public void HiredWaterHelperWatersTheFarmWhileThePlayerIsInTown()
        {
            // The recruit days of FairyRefusesTwice…, with カブ sown on the three tiles on day 3 and no
            // watering by hand; hired on day 4, the player stays in 商店街 past 16:00, then sleeps in the
            // tent (after the farm's day-2 event), and on day 5 all three are ripe.
            string sow3 = "S\n" + Till3 + "UpArrow 77\n";
            string s = Game.Run(Game.NewGame + Till3 + ToTown + Leave + Sleep + ToTown + Ask + Back + Sleep + ToTown + Ask + Back + sow3 + Sleep
                + ToTown + Ask + Z(3) + "wait 9000\nRightArrow 40\n" + Leave + "wait 150\n" + Sleep + "DownArrow 26\n" + Till3
                + Helpers);
            Assert.Contains("今までの収穫量\n３", s); // the status screen, with no helper left
        }

        [Fact]
        public void CarpenterWantsMoreFriendshipFirst()
        {
            // Extending needs affection 20 or more than 10 talks with ヤマメ, and 10000 yen.
            string s = Game.Run(Game.NewGame + ToTown + Sign(3) + "show\n" + Z(1) + "DownArrow\nZ\nwait 30\nshow\n");
            var shows = s.Split("----");
            Assert.Contains("家の改築なら任せておくれ。", shows[0]);
            Assert.Contains("もう少し仲良くなってからだね。", shows[1]);
        }
    }
}
