/*
 * Loads a comma-separated text table once and keeps it as a list of string rows. The text comes
 * from Unity Resources, or from a .txt file under Global.DebugDataPath when Global.G_dwDebug is
 * nonzero. The first line becomes headerList, and the first cell of every kept row goes into
 * leftList. As a result, a header's index is a column index and a leftList index is a row index
 * into m_tData. Row 0 is the header line itself, so the row scans start at 1. The three
 * single-cell GetData overloads return string.Empty instead of throwing.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets._PlayerScript
{
    /// <summary>
    /// データファイルにアクセスするためのクラス。
    /// </summary>
    public class DataContent
    {
#pragma warning disable 169
        /// <summary>
        /// Resource path without extension; in debug mode it is prefixed with Global.DebugDataPath
        /// and given ".txt".
        /// </summary>
        private string m_sPath;
        /// <summary>
        /// Becomes true only after text has actually been read; IsFileExists reports it.
        /// </summary>
        private bool m_isFileOpen;
        /// <summary>
        /// Cells of the first line, so each header's position is its column index in every row.
        /// </summary>
        private List<string> headerList = new List<string>();
        /// <summary>
        /// First cell of each kept row, header row included, added in step with m_tData so both
        /// share row indices.
        /// </summary>
        private List<string> leftList = new List<string>();

        //2016/8/15 静的フィールドだが副作用の恐れがあるため、バグ修正ではstaticを外す。
        protected List<List<string>> m_tData = new List<List<string>>();

        //データ部分を二次元リストの形で用意する。
        //その際にそれらのデータは自分だけが持つことになるため、
        //テキストから読むのは初回だけにする。
        public DataContent(string sPath)
        {
            // The path must be stored before LoadData, which reads it.
            m_sPath = sPath;
            this.LoadData();
        }

        /// <summary>
        /// Leaves the table empty: MaxRow and MaxCol are 0, and name lookups miss.
        /// </summary>
        public DataContent()
        {
        }

        public string FilePathStr
        {
            get
            {
                return m_sPath;
            }
        }

        public bool IsKeyExist(string nameStr)
        {
            // Exact, case-sensitive match on first cells; the header row's own first cell also
            // counts as a key.
            return !(this.leftList.IndexOf(nameStr) == -1);
        }
        public bool IsHeaderExist(string headerStr)
        {
            return !(this.headerList.IndexOf(headerStr) == -1);
        }

        public List<string> GetRowData(string nameStr)
        {
            // An absent name gives -1, and the indexer then throws; with duplicate first cells
            // only the first matching row is returned.
            var n = this.leftList.IndexOf(nameStr);
            return m_tData[n];
        }
        public List<string> GetRowData(int rownum)
        {
            return m_tData[rownum];
        }

        public List<List<string>> GetAllRows(string nameStr)
        {
            // Unlike GetRowData, this trims both sides and returns every matching row, not just
            // the first.
            return m_tData.Where(row => row[0].Trim() == nameStr.Trim()).ToList();
        }
        public List<List<string>> GetAllRows()
        {
            // ToList copies only the outer list; the row lists are the stored ones, so editing
            // them edits the table.
            return m_tData.ToList();
        }
        public List<List<string>> GetAllRows(string nameStr, string header)
        {
            return m_tData.Where(row => row[0].Trim() == nameStr.Trim()).ToList();
        }

        public string GetData(int dwLeft, string header)
        {
            // Rows can be shorter than the header line, so both indices are checked; for example,
            // asking row "a,b" for column 3 gives string.Empty. The value is trimmed.
            var np = this.headerList.IndexOf(header);
            if (dwLeft >= 0 && np >= 0)
            {
                if (dwLeft < m_tData.Count && np < m_tData[dwLeft].Count)
                {
                    return m_tData[dwLeft][np].Trim();
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        public List<int> GetRowsByKey(string nameStr)
        {
            var nums = new List<int>();
            // Starts at 1 to skip the header row; the first cell is compared untrimmed, so " a"
            // does not match "a".
            for (var ii = 1; ii < this.MaxRow; ii++)
            {
                if (GetRowData(ii)[0] == nameStr)
                {
                    nums.Add(ii);
                }
            }
            return nums;
        }

        public List<int> GetRowsByColomn(string headerName, List<string> valList)
        {
            var nums = new List<int>();
            //左端は除く
            for (var cnt = 1; cnt < this.MaxRow; cnt++)
            {
                // The column index is looked up again for every row and value; a row shorter than
                // that column makes the indexer throw.
                if (valList.Any(v => GetRowData(cnt)[this.headerList.IndexOf(headerName)] == v))
                {
                    nums.Add(cnt);
                }
            }
            return nums;
        }

        public string GetData(string nameStr, string header)
        {
            var np = this.leftList.IndexOf(nameStr);
            var cp = this.headerList.IndexOf(header);
            if (np >= 0 && cp >= 0)
            {
                if (np < m_tData.Count && cp < m_tData[np].Count)
                {
                    // Returned untrimmed, unlike the int-row overload.
                    return m_tData[np][cp];
                }
                else
                {
                    // The log shows path, name, row index, header and column index; a -1 marks
                    // whichever lookup missed.
                    Debug.LogWarning(this.FilePathStr + ":" + nameStr + ":" + np + " " + header + ":" + cp);
                    return string.Empty;
                }
            }
            else
            {
                Debug.LogWarning(this.FilePathStr + ":" + nameStr + ":" + np + " " + header + ":" + cp);
                return string.Empty;
            }
        }

        /// <summary>
        /// With isZenpou every header that starts with the given text is collected; otherwise only
        /// exact matches are. For example, headers "k,x1,x2,y" with "x" and isZenpou true read
        /// columns 1 and 2 of the named row.
        /// </summary>
        public List<string> GetData(string nameStr, string header, bool isZenpou)
        {
            //指定されたデータの行を探す
            var row = this.leftList.IndexOf(nameStr);

            var retList = new List<string>();

            if (row >= 0 && row < this.leftList.Count)
            {
                var vtHeaderNum = new List<int>();

                if (isZenpou)
                {
                    this.headerList.Where(h => h.StartsWith(header)).ToList().ForEach(h =>
                    {
                        // IndexOf finds the first occurrence, so a repeated header name maps to
                        // one column, and that cell is added once per repeat.
                        vtHeaderNum.Add(this.headerList.IndexOf(h));
                    });
                    vtHeaderNum.ForEach(i =>
                    {
                        retList.Add(m_tData[row][i].Trim());
                    });
                }
                else
                {
                    this.headerList.Where(h => h == header).ToList().ForEach(h =>
                    {
                        vtHeaderNum.Add(this.headerList.IndexOf(h));
                    });
                    vtHeaderNum.ForEach(i =>
                    {
                        retList.Add(m_tData[row][i].Trim());
                    });
                }
            }

            // Blank cells are dropped after trimming, so the result can be shorter than the header
            // match count; it is empty when the name is absent.
            return retList.Where(s => !string.IsNullOrEmpty(s.Trim())).ToList();
        }
		public List<string> GetData(int dwLeft, string header, bool isZenpou)
		{
			var retList = new List<string>();

			// The bound is leftList.Count, which equals m_tData.Count because LoadData grows both
			// together.
			if (dwLeft >= 0 && dwLeft < this.leftList.Count)
			{
				var vtHeaderNum = new List<int>();

				if (isZenpou)
				{
					this.headerList.Where(h => h.StartsWith(header)).ToList().ForEach(h =>
						{
							vtHeaderNum.Add(this.headerList.IndexOf(h));
						});
					vtHeaderNum.ForEach(i =>
						{
							retList.Add(m_tData[dwLeft][i].Trim());
						});
				}
				else
				{
					this.headerList.Where(h => h == header).ToList().ForEach(h =>
						{
							vtHeaderNum.Add(this.headerList.IndexOf(h));
						});
					vtHeaderNum.ForEach(i =>
						{
							retList.Add(m_tData[dwLeft][i].Trim());
						});
				}
			}

			return retList.Where(s => !string.IsNullOrEmpty(s.Trim())).ToList();
		}

		public bool IsFileExists
		{
			get
			{
				return m_isFileOpen;
			}
		}

		//2016/8/20 既存のロジックが実際にboolの戻り値を評価しているので抽象メソッドにしなかった。
		public virtual bool LoadData()
		{
			string sData = string.Empty;

			//メモリにデータ形式で読み込んでデータ参照を早くする。
			if (Global.G_dwDebug == 0)
			{
				try
				{
					//外部リソースから読む
					UnityEngine.Object rt = Resources.Load(m_sPath);
					// Resources.Load gives null when nothing is at the path; the method then
					// returns false and leaves the table empty.
					if (rt != null)
					{
						sData = ((TextAsset)rt).text;
						m_isFileOpen = true;
					}
					else
						return false;
				}
				catch (Exception tr)
				{
					Debug.Log(tr.Message + "(" + m_sPath + ")" );
					return false;
				}
			}
			else
			{
				string path = Global.DebugDataPath + m_sPath + ".txt";

				if (File.Exists(path))
				{
                    // FileShare.ReadWrite allows opening the file while another program has it
                    // open for writing.
                    using (FileStream fs = File.Open(path , FileMode.Open,FileAccess.Read, FileShare.ReadWrite))
                    using(StreamReader sr = new StreamReader(fs))
                    {
                        //デバッグ時はファイルから読み込む
                            sData = sr.ReadToEnd();
                        m_isFileOpen = true;
                    }
				}
				else
				{
					Debug.Log("no file exists." + path);
					return false;
				}
			}

			// Lines split only on "\r\n"; text with bare "\n" endings stays one line. A trailing
			// line break yields a final empty string, which the filter below skips.
			var csv = sData.Split(new string[] { "\r\n" }, StringSplitOptions.None);


			//左上には日本語でコメント
			this.headerList = csv[0].Split(',').ToList();

			// The header line is also added to m_tData and leftList, which is why data rows start
			// at index 1. Each call appends rows to m_tData and leftList but replaces headerList.
			csv.ToList().ForEach(row =>
				{
					var col = row.Split(',').ToList();
					// Only a fully empty line (one empty cell) is skipped; ",," splits into three
					// cells and is kept.
					if (col.Count > 1 || !string.IsNullOrEmpty(col[0]))
					{
						this.leftList.Add(col[0]);
						m_tData.Add(col);
					}
				});

			return true;
		}
        public string GetData(int rowNum, int colNum)
        {
            try
            {
                // A bad row or column index is logged with both indices and the path, and
                // string.Empty is returned.
                return m_tData[rowNum][colNum];
            }
            catch (Exception e)
            {
                Debug.Log(e.Message + ":" + rowNum + "," + colNum + ":" + m_sPath);
                return string.Empty;
            }
        }

        public int MaxRow
        {
            get
            {
                // Includes the header row, so data rows are 1 to MaxRow-1.
                return m_tData.Count;
            }
        }
        public int MaxCol
        {
            get
            {
                // Width of the header line; other rows may be shorter or longer.
                if (this.MaxRow > 0)
                    return m_tData[0].Count;
                else
                    return 0;
            }
        }
        public int ColNum(int rownum)
        {
            // A row index at or past the end gives 0.
            if (m_tData.Count > rownum)
                return m_tData[rownum].Count;
            else
                return 0;
        }

    }
}
