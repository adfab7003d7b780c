/*
 * Runs the game to check key configuration, options, saving and loading. A test that must see
 * files from an earlier run makes one folder with Game.NewFolder and passes it to both runs.
 * Menu(n) opens the pause menu on row n, and SaveSlot1 confirms the highlighted slot and closes
 * the message.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class SaveTests
    {
        // Opens the menu (場所移動 アイテム ステータス オプション セーブ ロード) on row n.
        internal static string Menu(int n) => "Space\nwait 5\n" + new string('x', n).Replace("x", "DownArrow\n") + "Z\nwait 3\n";
        /// <summary>
        /// It picks whichever slot is highlighted, so a DownArrow before it saves into slot 2
        /// instead.
        /// </summary>
        internal const string SaveSlot1 = "Z\nwait 60\nZ\nwait 5\n";

        [Fact]
        public void KeyConfigAssignsTheKeyTheGameThenAnswersTo()
        {
            // キーコンフィグ → キーボード, row メニュー ← M; then M opens the menu and Space does not.
            string[] shows = Game.Screens(Game.NewGame + Menu(3) + "DownArrow\nDownArrow\nDownArrow\nRightArrow\nZ\nwait 3\n"
                + "UpArrow\nZ\nM\nshow\nX\nX\nX\nwait 5\nSpace\nwait 3\nshow\nM\nwait 3\nshow\n");
            Assert.Contains("メニュー\nM\n", shows[0]);
            Assert.DoesNotContain("セーブ", shows[1]);
            Assert.Contains("セーブ", shows[2]);
        }

        [Fact]
        public void OptionsAreWrittenOnSaveAndReadBackAtTheStart()
        {
            // Both runs share this folder, so the second start reads the config.txt the first
            // run's save wrote.
            string folder = Game.NewFolder();
            // ＢＧМ音量 7 → 9, then save to slot 1 (which writes config.txt).
            Game.Run(Game.NewGame + Menu(3) + "UpArrow\nUpArrow\nRightArrow\nRightArrow\nX\nwait 3\n" + Menu(4) + SaveSlot1, folder);
            // The key is written exactly as the game spells it.
            Assert.Contains("BGMVolumn=9", File.ReadAllText(Path.Combine(folder, "config.txt")));
            string screen = Game.Run(Game.NewGame + Menu(3) + "show\n", folder);
            Assert.Contains("ＢＧМ音量\n9\n", screen);
        }

        [Fact]
        public void SaveWritesTheSlotFileAndAUsedSlotAsksFirst()
        {
            string folder = Game.NewFolder();
            // S and A move the slot list between pages, from 001 to 011 and back. The first save
            // then goes into the empty slot 1, and the second save on slot 1 has to ask before
            // overwriting.
            string[] shows = Game.Screens(Game.NewGame + Menu(4) + "show\nS\nwait 2\nshow\nA\nwait 2\nZ\nwait 60\nshow\nZ\nwait 5\n"
                + Menu(4) + "Z\nwait 90\nshow\n", folder);
            Assert.Contains("001 .----/--/-- --:--:--", shows[0]);
            Assert.Contains("011 .----/--/-- --:--:--", shows[1]);
            Assert.Contains("書き留めておいたわ。", shows[2]);
            Assert.True(File.Exists(Path.Combine(folder, "savedata/data_1.dat")));
            Assert.Contains("１番の記録を書き換えるわよ？", shows[3]);
            Assert.Contains("おっけー", shows[3]);
        }

        [Fact]
        public void LoadRebuildsTheFieldFromTheSave()
        {
            // The first run eats one 薬草 and waits 160 frames, about ten minutes of game time,
            // before saving.
            string folder = Game.NewFolder();
            // Eat one of the two 薬草, let ten minutes pass, save.
            Game.Run(Game.NewGame + Menu(1) + "Z\nwait 3\nZ\nwait 3\nZ\nwait 60\nZ\nwait 10\nX\nwait 3\nX\nwait 3\n"
                + "wait 160\n" + Menu(4) + SaveSlot1, folder);
            // The second run first tries slot 2, which is empty, then loads slot 1. The clock and
            // the herb count on the later screens come from the save, not from the new game.
            string[] shows = Game.Screens(Game.NewGame + Menu(5) + "DownArrow\nZ\nwait 90\nshow\nZ\nwait 5\n"
                + "UpArrow\nZ\nwait 90\nshow\nZ\nwait 60\nshow\n" + Menu(1) + "show\n", folder);
            Assert.Contains("２番には何も書かれていないわ。", shows[0]);
            Assert.Contains("１番の記録から始めるわ。いいかしら？", shows[1]);
            Assert.Contains("09時 10分", shows[2]);
            Assert.Contains("薬草\n1\n", shows[3]);
        }

        [Fact]
        public void LoadKeepsTheSavedDrops()
        {
            // A load, then a save into slot 2: the drop maps are as saved, not scattered again (A7).
            string folder = Game.NewFolder();
            // Saves the new game's drop maps into slot 1.
            Game.Run(Game.NewGame + Menu(4) + SaveSlot1, folder);
            // Loads slot 1, then saves at once into slot 2. Equal file sizes show the loaded drops
            // were kept rather than laid out again.
            Game.Run(Game.NewGame + Menu(5) + "Z\nwait 3\nZ\nwait 60\n" + Menu(4) + "DownArrow\n" + SaveSlot1, folder);
            Assert.Equal(new FileInfo(Path.Combine(folder, "savedata/data_1.dat")).Length,
                new FileInfo(Path.Combine(folder, "savedata/data_2.dat")).Length);
        }
    }
}
