using System;
using System.Linq;
using System.Text;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Farm work on the new game's farm (GAME_SEED=1 lays out its weeds 雑草, rocks 岩 and trees 木). Row y=21 and
    /// column x=23 are grass lanes beside the field (x 3-22, y 3-20); on row y=20, x 12-18 and 20-22 are free.
    /// </summary>
    public class FarmTests
    {
        /// <summary>Keys that walk the player (2.5 units a frame, tiles of 32) from the farm entry (24,27).</summary>
        class Walk
        {
            double x = 784, z = 880;
            readonly StringBuilder k = new StringBuilder(Game.NewGame);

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

            /// <summary>Rests in the tent until the next morning and comes back out at (24,29).</summary>
            public Walk Rest() => To(24, 29, "Up").Keys("Z, wait 5, DownArrow, Z, wait 5, Z, wait 5, Z, wait 300").At(24, 29);

            /// <summary>From the farm, steps on C_場所移動 (24,1) and goes to 魔法の森, arriving at (3,2).</summary>
            public Walk ToForest() => To(24, 2, "Down").Keys("DownArrow 10, wait 3, DownArrow, Z, wait 60").At(3, 2);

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
            string s = new Walk().To(22, 21, "Down").Use().Keys("C").Use().Keys("show")
                .To(25, 21, "Down").To(25, 9, "Right").Keys("X, wait 40").Status().Run().Replace("\n", " ");
            Assert.Contains("じょうろ １９ ----", s);
            Assert.Contains("じょうろの水 ２０マス分", s);
            Assert.Contains("今までの耕作量 １", s);
        }

        [Fact]
        public void SeedIsPlantedAndGrowsOnlyOnAWateredDayThenIsHarvested()
        {
            string s = new Walk().To(22, 21, "Down").Use().Keys("S").Use().Keys("show").Rest()
                .To(22, 21, "Down").Keys("A, C").Use().Rest().To(22, 21, "Down").Use().Status().Run().Replace("\n", " ");
            Assert.Contains("カブの種 ４ ----", s);
            Assert.Contains("じょうろの水 １９マス分", s);
            Assert.Contains("今までの収穫量 １", s);
        }

        [Fact]
        public void ToolsClearTreeWeedAndRockAndHiddenDropsArePickedUp()
        {
            string s = new Walk().To(23, 7, "Left").Keys("C, C, C").Use().Keys("V, V, V").Use()
                .ToForest().Keys("C, C").To(3, 2, "Right").Use().Keys("show, Z, wait 10")
                .Keys("C, C").To(3, 5, "Left").Use().Keys("show, Z, wait 10").Status().Run().Replace("\n", " ");
            Assert.Contains("薬草を拾った", s);
            Assert.Contains("クズ鉱石を拾った", s);
            Assert.Contains("今までの耕作量 １", s);
        }

        [Fact]
        public void WeedIsLiftedAndThrownAway()
        {
            string s = new Walk().To(23, 15, "Left").Use().Use().Use().Status().Run().Replace("\n", " ");
            Assert.Contains("今までの耕作量 １", s);
        }

        [Fact]
        public void TenUsesOfTheHoeMakeItsSkillReadyForUpgrade()
        {
            var w = new Walk();
            foreach (int x in new[] { 22, 21, 20, 18, 17, 16, 15, 14, 13, 12 }) w.To(x, 21, "Down").Use();
            string s = w.Status().Run().Replace("\n", " ");
            Assert.Contains("クワ  Lv１ 改造可能 じょうろ", s);
        }

        /// <summary>Clears row y=20 and tills and waters it: 44 tool uses take HP 30 to 0 and fatigue 0 to 20.</summary>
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
            Do("", new[] { 19, 11, 8, 7, 5 });
            Do("C, C", new[] { 4, 6, 9 });
            Do("A", Enumerable.Range(3, 20).ToArray());
            Do("C", Enumerable.Range(3, 20).Reverse().ToArray());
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
            string s = new Walk().To(22, 21, "Down").Use().Keys("S").Use().Keys("A, C").Use().ToForest()
                .Keys("wait 18500, Z, wait 10, Z, wait 10, DownArrow 10, wait 3, Z, wait 60").At(24, 2)
                .To(24, 21, "Up").To(22, 21, "Down").Use().Status().Run().Replace("\n", " ");
            Assert.Contains("今までの収穫量 １", s);
        }
    }
}
