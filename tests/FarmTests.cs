using System;
using System.Linq;
using System.Text;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Farm work on the new game's farm (GAME_SEED=1 lays out its weeds 雑草, rocks 岩 and trees 木). Rows y=2 and 21
    /// and column x=23 are grass lanes beside the field (x 3-22, y 3-20), where no debris is laid.
    /// </summary>
    public class FarmTests
    {
        /// <summary>Keys that walk the player (2.5 units a frame, tiles of 32) from the farm entry (24,27).</summary>
        class Walk
        {
            double x = 784, z = 880;
            // Waits at the entry while the 9:30 event (Event_63) plays and ends by itself.
            readonly StringBuilder k = new StringBuilder(Game.NewGame + "wait 480\n");

            public Walk Keys(string keys) { k.Append(keys.Replace(", ", "\n")).Append('\n'); return this; }

            public Walk At(int tx, int ty) { x = 32 * tx + 16; z = 32 * ty + 16; return this; }

            void Move(ref double p, double target, string plus, string minus)
            {
                int f = (int)Math.Round((target - p) / 2.5);
                if (f != 0) Keys((f > 0 ? plus : minus) + " " + Math.Abs(f));
                p += f * 2.5;
            }

            /// <summary>Stands on (tx,ty) facing Left/Right/Up/Down, moving across first, then along the facing.</summary>
            public Walk To(int tx, int ty, string face)
            {
                bool across = face == "Left" || face == "Right";
                int s = face == "Right" || face == "Up" ? 1 : -1;
                string fwd = face + "Arrow", back = (face == "Left" ? "Right" : face == "Right" ? "Left" : face == "Up" ? "Down" : "Up") + "Arrow";
                if (across) Move(ref z, 32 * ty + 16, "UpArrow", "DownArrow"); else Move(ref x, 32 * tx + 16, "RightArrow", "LeftArrow");
                // Two frames past the centre towards the facing; a frame lost to an event still faces the right tile.
                double target = (across ? 32 * tx : 32 * ty) + 16 + 5 * s;
                int f = (int)Math.Round(s * (target - (across ? x : z)) / 2.5);
                if (f < 3) Keys(back + " " + (3 - f) + ", " + fwd + " 3"); else Keys(fwd + " " + f);
                if (across) x += s * f * 2.5; else z += s * f * 2.5;
                return this;
            }

            /// <summary>Uses the thing in hand (Z) and waits out the animation.</summary>
            public Walk Use() => Keys("Z, wait 40");

            /// <summary>Tills with the hoe in hand, first lifting and throwing away a weed, rock or tree the layout put
            /// there (on bare ground the first press tills and the others do nothing).</summary>
            public Walk Till() => Use().Use().Use();

            /// <summary>Rests in the tent until the next morning and comes back out at (24,29).</summary>
            public Walk Rest() => To(24, 29, "Up").Keys("Z, wait 5, DownArrow, Z, wait 5, Z, wait 5, Z, wait 300").At(24, 29);

            /// <summary>Goes to 魔法の森 by the menu's 場所移動, arriving at (4,2).</summary>
            public Walk ToForest() => Keys("Space, wait 5, Z, wait 5, DownArrow, Z, wait 40").At(4, 2);

            /// <summary>From 魔法の森's (4,2), steps on C_場所移動 (4,1) and goes to the farm, arriving at (24,2).</summary>
            public Walk ToFarm() => To(4, 2, "Down").Keys("DownArrow 10, wait 3, Z, wait 60").At(24, 2);

            public Walk Status() => Keys("Space, wait 2, DownArrow, DownArrow, Z, wait 3, show, X, wait 3, X, wait 3");

            public string Run() => Game.Run(k.Append("show\n").ToString());
        }

        [Fact]
        public void ToolOrSeedInHandIsChosenWithCVAS()
        {
            string s = new Walk().Keys("C, wait 2, show, S, wait 2, show, V, wait 2, show, A, wait 2").Run().Replace("\n", " ");
            Assert.Contains("じょうろ ２０ ----", s);
            Assert.Contains("カブの種 ５ ----", s);
            Assert.Contains("ハンマー ----", s);
            Assert.Contains("クワ ----", s);
        }

        [Fact]
        public void HoeTillsWateringCanWatersAndIsFilledAtThePond()
        {
            string s = new Walk().To(21, 21, "Down").Till().Keys("C").Use().Keys("show")
                .To(25, 21, "Down").To(25, 9, "Right").Keys("X, wait 40").Status().Run().Replace("\n", " ");
            Assert.Contains("じょうろ １９ ----", s);
            Assert.Contains("じょうろの水 ２０マス分", s);
            Assert.Contains("今までの耕作量 １", s);
        }

        [Fact]
        public void SeedIsPlantedAndGrowsOnlyOnAWateredDayThenIsHarvested()
        {
            string s = new Walk().To(21, 21, "Down").Till().Keys("S").Use().Keys("show").Rest()
                .To(21, 21, "Down").Keys("A, C").Use().Rest().To(21, 21, "Down").Use().Status().Run().Replace("\n", " ");
            Assert.Contains("カブの種 ４ ----", s);
            Assert.Contains("じょうろの水 １９マス分", s);
            Assert.Contains("今までの収穫量 １", s);
        }

        [Fact]
        public void ToolsClearTreeWeedAndRockAndHiddenDropsArePickedUp()
        {
            // 魔法の森's weed at (5,1) hides 薬草; the farm's tree (20,3) and rock (18,3) are tilled once cleared.
            string s = new Walk().ToForest().Keys("C, C").To(5, 2, "Down").Use().Keys("show, Z, wait 10").ToFarm()
                .Keys("C").To(20, 2, "Up").Use().Keys("C").To(18, 2, "Up").Use().Keys("A").Use().To(20, 2, "Up").Use()
                .Status().Run().Replace("\n", " ");
            Assert.Contains("薬草を拾った", s);
            Assert.Contains("今までの耕作量 ２", s);
        }

        [Fact]
        public void WeedIsLiftedAndThrownAway()
        {
            string s = new Walk().To(23, 14, "Left").Use().Use().Use().Status().Run().Replace("\n", " ");
            Assert.Contains("今までの耕作量 １", s);
        }

        [Fact]
        public void TenUsesOfTheHoeMakeItsSkillReadyForUpgrade()
        {
            var w = new Walk();
            foreach (int x in new[] { 21, 20, 16, 15, 14, 12, 11, 10, 9, 8 }) w.To(x, 21, "Down").Till();
            string s = w.Status().Run().Replace("\n", " ");
            Assert.Contains("クワ  Lv１ 改造可能 じょうろ", s);
        }

        /// <summary>Clears row y=20 (but its 岩2 at x=4) and tills and waters it: 44 tool uses take HP 30 to 0 and fatigue 0 to 20.</summary>
        static Walk Overwork(int uses, string last = null)
        {
            var w = new Walk().Keys("C, C");
            int n = 0;
            void Do(string tool, int[] xs)
            {
                w.Keys(tool);
                foreach (int x in xs)
                    if (n++ < uses) w.To(x, 21, "Down").Keys(n == uses && last != null ? "Z, " + last : "Z, wait " + (new[] { 26, 30, 35, 40, 42 }.Contains(n) ? 200 : 40));
            }
            int[] row = Enumerable.Range(3, 20).Where(x => x != 4).ToArray();
            Do("", new[] { 5, 13, 22 });
            Do("C", new[] { 7, 17, 18 });
            Do("C", new[] { 3, 19 });
            Do("A", row);
            Do("C", row.Reverse().ToArray());
            return w;
        }

        [Fact]
        public void OverworkCollapsesAndThePlayerWakesInEienteiTheNextDay()
        {
            string s = Overwork(44).Keys("wait 150, show" + string.Concat(Enumerable.Repeat(", Z, wait 10", 8))).Run().Replace("\n", " ");
            Assert.Contains("永遠亭", s);
            Assert.Contains("２日目", s);
        }

        [Fact]
        public void HpFallingUnderFivePlaysTheTiredAnimation()
        {
            // faults.md A14: the 26th use takes HP from 5 to 4; the menu key is not taken while the tired animation plays.
            string[] screens = Overwork(26, "wait 43, Space, wait 2, show, wait 60, Space, wait 2").Run().Split("----");
            Assert.DoesNotContain("ステータス", screens[^3]);
            Assert.Contains("ステータス", screens[^2]);
        }

        [Fact]
        public void CropsGrowWhenTheDayEndsAwayFromTheFarm()
        {
            // faults.md A9: the watered カブ ripens although the day ends in 魔法の森 (asleep at 5:50).
            string s = new Walk().To(21, 21, "Down").Till().Keys("S").Use().Keys("A, C").Use().ToForest()
                .Keys("wait 18500, Z, wait 10, Z, wait 10").ToFarm().To(24, 21, "Up").To(21, 21, "Down").Use().Status().Run().Replace("\n", " ");
            Assert.Contains("今までの収穫量 １", s);
        }
    }
}
