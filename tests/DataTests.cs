/*
 * Sets the working directory to Game.Root, then checks that DataContent finds a table, reads cells
 * by row key and header or by index, and flags a missing file.
 */
using System;
using Assets._PlayerScript;
using Xunit;

namespace Tests
{
    public class DataTests
    {
        [Fact]
        public void CrlfTableIsReadByRowKeyAndHeader()
        {
            Environment.CurrentDirectory = Game.Root;
            var table = new DataContent("Item/アイテムデータ");
            Assert.True(table.IsFileExists);
            Assert.Equal("牧場道具", table.GetData("クワ", "種類"));
            Assert.Equal("カブ", table.GetData("カブの種", "作物名"));
            Assert.Equal("アイテム名", table.GetData(0, 0));
            Assert.False(new DataContent("Item/ないファイル").IsFileExists);
        }
    }
}
