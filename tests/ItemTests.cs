/*
 * Drives the item menu, house menu, status screen and kitchen with key scripts and checks what
 * each `show` printed. The string constants are building blocks that Run puts after Game.NewGame,
 * so every test starts on the farm of a fresh game with GAME_SEED=1. Game.Screens splits the
 * output at each "----" line, so s[i] is the text of the i-th `show` in the script. Order matters
 * for the kitchen: Kitchen must come before PickTwo, and PickTwo before Cook.
 */
using Xunit;

namespace Tests
{
    public class ItemTests
    {
        // Keys from the field: Space → アイテム; the house menu facing the tent; the kitchen (台所 via
        // 場所移動), reading the pantry note (カブ and 薬草 ×2) and facing the キッチン.
        const string Items = "Space\nwait 10\nDownArrow\nwait 3\nZ\nwait 10\n";
        const string House = "UpArrow 32\nZ\nwait 10\n";
        const string Kitchen = "Space\nwait 10\nZ\nwait 10\nDownArrow\nwait 3\nDownArrow\nwait 3\nZ\nwait 60\nUpArrow 32\n"
            + "RightArrow 16\nUpArrow 4\nwait 3\nZ\nwait 60\nZ\nwait 60\nZ\nwait 30\nLeftArrow 16\nUpArrow 4\nwait 3\nZ\nwait 10\n";
        const string PickTwo = "Z\nwait 10\nZ\nwait 10\nZ\nwait 10\nRightArrow\nwait 3\n";
        const string Cook = "Z\nwait 10\nDownArrow\nwait 3\nZ\nwait 10\nZ\nwait 10\nZ\nwait 35\n";

        /// <summary>
        /// Gives the screens in script order; a `show` the game never reached shifts every later
        /// index.
        /// </summary>
        static string[] Run(string keys) => Game.Screens(Game.NewGame + keys);

        [Fact]
        public void ItemMenuListsKindsWithCountsAndEatsAConsumable()
        {
            var s = Run(Items + "show\nZ\nwait 5\nZ\nwait 5\nZ\nwait 10\nshow\n");
            Assert.Contains(" 消耗品 ", s[0]);
            Assert.Contains(" その他 ", s[0]);
            // The new game starts with two 薬草, which the consumable page lists with their count.
            Assert.Contains("薬草\n2\n", s[0]);
            Assert.Contains("かじると体力と疲れが少し戻る。", s[0]);
            Assert.Contains("体力が大きく疲労が回復", s[1]);
        }

        [Fact]
        public void EquippingASeedFromTheItemMenuShowsItOnTheHud()
        {
            var s = Run(Items + "RightArrow\nwait 3\nRightArrow\nwait 3\nZ\nwait 5\nZ\nwait 10\nshow\n");
            Assert.Contains("カブの種\n５", s[0]);
        }

        [Fact]
        public void ShippingFromTheItemMenuPaysNextMorning()
        {
            // The 薬草 is shipped from the item menu, and the night in the tent turns the day before
            // the status screen is read.
            var s = Run(Items + "Z\nwait 5\nDownArrow\nwait 3\nZ\nwait 5\nRightArrow\nwait 3\nZ\nwait 5\nZ\nwait 5\nX\nwait 5\nX\nwait 5\n"
                + House + "Z\nwait 10\nZ\nwait 10\nZ\nwait 400\nZ\nwait 100\nSpace\nwait 10\nDownArrow\nwait 3\nDownArrow\nwait 3\nZ\nwait 10\nshow\n");
            // 1016 is the starting 1000 yen plus 16 from the herbs, and the same 16 shows as this
            // month's income.
            Assert.Contains("１０１６円", s[0]);
            Assert.Contains("今月の収入\n１６円", s[0]);
        }

        [Fact]
        public void DiscardingTakesACountButNotAFarmTool()
        {
            // The first `show` comes after one 薬草 is thrown away, leaving 1 of the 2; the second
            // comes after trying the same on クワ from the house menu's 持ち物整理.
            var s = Run(Items + "Z\nwait 5\nDownArrow\nwait 3\nDownArrow\nwait 3\nZ\nwait 5\nZ\nwait 5\nZ\nwait 5\nshow\nX\nwait 5\nX\nwait 5\n"
                + House + "DownArrow\nwait 3\nDownArrow\nwait 3\nZ\nwait 10\nDownArrow\nwait 3\nDownArrow\nwait 3\nZ\nwait 5\nZ\nwait 5\nshow\n");
            Assert.Contains("薬草\n1\n", s[0]);
            Assert.Contains("クワは捨てられません", s[1]);
        }

        [Fact]
        public void SortingMovesWholeStacksWithZAndSingleItemsWithTheArrows()
        {
            var s = Run(House + "DownArrow\nwait 3\nDownArrow\nwait 3\nZ\nwait 10\nZ\nwait 5\nZ\nwait 5\nshow\n"
                + "Z\nwait 5\nDownArrow\nwait 3\nDownArrow\nwait 3\nDownArrow\nwait 3\nDownArrow\nwait 3\nRightArrow\nwait 3\nshow\n");
            // Z moves a whole stack between the bag and the shelf. A single RightArrow then moves
            // one seed: the bag goes from 11 to 10, the shelf from 1 to 2, and カブの種 drops from
            // five to 4.
            Assert.Contains("持ち物\n１１/４０\n整理棚\n１/１００", s[0]);
            Assert.Contains("持ち物\n１０/４０\n整理棚\n２/１００", s[1]);
            Assert.Contains("カブの種\n4\n", s[1]);
        }

        [Fact]
        public void StatusScreenShowsTheFarmerSkillsAndTotals()
        {
            var s = Run("Space\nwait 10\nDownArrow\nwait 3\nDownArrow\nwait 3\nZ\nwait 10\nshow\n");
            // These are the fresh game's values, and the other tests' numbers build on them: 1000
            // yen, watering can full at 20 tiles, nothing harvested.
            Assert.Contains("太陽の畑の幽香\n１年目 冬の月\n１０００円\n体調\n良好\nじょうろの水\n２０マス分", s[0]);
            Assert.Contains("ハンマー\n Lv１", s[0]);
            Assert.Contains("今までの収穫量\n０", s[0]);
        }

        [Fact]
        public void CookingByHandFromTwoIngredientsMakesAndTeachesTheDish()
        {
            // A1: after the first pick the other ingredient is still offered; A17: after the first
            // line the text pauses before the next one.
            var s = Run(Kitchen + PickTwo + "show\n" + Cook + "show\n" + string.Concat(System.Linq.Enumerable.Repeat("Z\nwait 60\nshow\n", 5)));
            // s[0] comes after the first pick, s[1] after Cook, and s[2] to s[6] after each of the
            // five later Z presses.
            Assert.Contains("カブ\n2\n", s[0]);
            Assert.Contains("やった、新しい料理が出来たわ！", s[2]);
            Assert.DoesNotContain("鍋", s[3]);
            Assert.Contains("カブのスープを作れるようになりました", s[6]);
        }

        [Fact]
        public void CookingByRecipeUsesTheIngredientsOrSaysTheyAreShort()
        {
            string recipe = "Z\nwait 10\nDownArrow\nwait 3\nZ\nwait 10\nZ\nwait 10\nshow\n";
            var s = Run(Kitchen + PickTwo + Cook + string.Concat(System.Linq.Enumerable.Repeat("Z\nwait 60\n", 7)) + "X\nwait 10\n"
                + recipe + "Z\nwait 10\nZ\nwait 60\nshow\nZ\nwait 60\nZ\nwait 60\nX\nwait 10\n" + recipe
                + "X\nwait 5\nX\nwait 5\nX\nwait 5\nSpace\nwait 5\nshow\n");
            // Between s[0] and s[2] the counts go from 1/1 and 1/3 to 1/0 and 1/2. The recipe cook
            // in between spent one of each ingredient, so the second try is short of カブ.
            Assert.Contains("カブ\n薬草\n1/1\n1/3\n鍋\n持ってない\nカブのスープを作るわよ", s[0]);
            Assert.Matches("上手く出来たわ|失敗してしまった", s[1]);
            Assert.Contains("1/0\n1/2\n鍋\n持ってない\n材料が足りないようね", s[2]);
            // Leaving with that message open frees the player at once: Space opens the menu.
            Assert.Contains("ステータス", s[3]);
        }
    }
}
