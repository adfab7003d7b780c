//
//    CommandBox.cs
//      コマンド選択ウインドウ

namespace Assets._PlayerScript
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    
    /// <summary>
    /// コマンド選択ウインドウ
    /// </summary>
    public class CommandBox
    {
        #region フィールド
        /// <summary>選択中のy位置</summary>
        protected int m_dwItemCntY = 0;
        /// <summary>選択中のx位置</summary>
        protected int m_dwItemCntX = 0;
        /// <summary>x方向要素数</summary>
        protected int m_dwXNum = 1;
        /// <summary>コマンドの列</summary>
        protected List<CommandItem> m_tCommandList = null;
        /// <summary>コマンド枠の座標</summary>
        protected Rect m_rect = new Rect();
        /// <summary>垂直方向パディング</summary>
        protected float yPadding = 15f;
        /// <summary>スキン名</summary>
        protected string m_sSkin = "panel2";
        /// <summary>スキン色</summary>
        protected Color m_skinColor = new Color(1f, 1f, 1f, 0.8f);
        /// <summary>レイヤ</summary>
        protected int m_layer = 0;
        /// <summary>フォントサイズ</summary>
        protected int m_dwFontSize = 20;
        /// <summary>選択していない時のテキストの色</summary>
        protected Color m_fontcolor = Color.white;
        /// <summary>テキストの表示枠</summary>
        private UIWidget.Pivot m_pivot = UIWidget.Pivot.Center;
        /// <summary>垂直方向の長さ</summary>
        protected float yHeight = 25f;
        /// <summary>横幅</summary>
        protected float xWidth = 0f;
        /// <summary>水平方向パディング</summary>
        protected float xPadding = 15f;
        /// <summary>一文字あたりの横幅</summary>
        protected float xMoji = 25f;
        /// <summary>選択中かどうか。0:選択していない 1:普通に選択 2:対象が味方ターゲットで選択</summary>
        protected int m_dwActiveState = 1;
        /// <summary>キー名</summary>
        protected string m_sKey = string.Empty;
        /// <summary>移動処理の呼び出し回数</summary>
        private int m_dwCommandCnt = 0;
        /// <summary>自分のウインドウの透明度</summary>
        protected float m_dwWindowTrans = 0.7f;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="vtList">コマンドリスト</param>
        public CommandBox(List<CommandItem> vtList)
        {
            // The key becomes the prefix of every widget key this box passes to NGUI2D in
            // DrawSkin, DrawStringLabel and DrawArrow.
            m_sKey = "default_box";
            Init(vtList);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="vtList">コマンドリスト</param>
        /// <param name="xNum">x方向要素数</param>
        public CommandBox(List<CommandItem> vtList, int xNum)
        {
            m_sKey = "default_box";
            // The column count must be stored before Init, because Init derives the row count and
            // the frame width from it.
            m_dwXNum = xNum;
            Init(vtList);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="vtList">コマンドリスト</param>
        /// <param name="sKey">キー名</param>
        public CommandBox(List<CommandItem> vtList, string sKey)
        {
            // This works like the list-only constructor, but the caller chooses the widget key
            // prefix.
            m_sKey = sKey;
            Init(vtList);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="vtList">コマンドリスト</param>
        /// <param name="xNum">x方向要素数</param>
        /// <param name="sKey">キー名</param>
        public CommandBox(List<CommandItem> vtList, int xNum, string sKey)
        {
            // The key and the column count are both stored before Init, for the same reason as in
            // the two-argument constructors.
            m_sKey = sKey;
            m_dwXNum = xNum;
            Init(vtList);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sKey">キー名</param>
        protected CommandBox(string sKey)
        {
            // Init is not called here. m_tCommandList stays null and m_rect stays empty until a
            // subclass calls Init or UpdateCommandList, and the row count, ItemCnt and Draw all
            // read the list.
            m_sKey = sKey;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// y要素数プロパティ
        /// </summary>
        protected int m_dwYNum
        {
            // Rows are the item count divided by the column count, rounded up. For example, 5
            // items in 2 columns give ceil(2.5) = 3 rows, and an empty list gives 0.
            get { return (int)System.Math.Ceiling((double)m_tCommandList.Count / (double)m_dwXNum); }
        }
        /// <summary>
        /// レイヤプロパティ
        /// </summary>
        public int Layer
        {
            get { return m_layer; }
            set { m_layer = value; }
        }
        /// <summary>
        /// 原点プロパティ
        /// </summary>
        public UIWidget.Pivot PivotAlign
        {
            get { return m_pivot; }
            set { m_pivot = value; }
        }
        /// <summary>
        /// 選択したコマンドを返す
        /// </summary>
        public CommandItem GetSelectedItem()
        {
            // ItemCnt is clamped to the last index, so this check fails only when the list is
            // empty (ItemCnt is -1) or when the cursor was given negative coordinates. In those
            // cases callers get null.
            if (ItemCnt >= 0 && ItemCnt < m_tCommandList.Count)
            {
                return m_tCommandList[ItemCnt];
            }

            return null;
        }
        /// <summary>
        /// 垂直方向パディングプロパティ
        /// </summary>
        public float YPadding
        {
            get { return yPadding; }
            set { yPadding = value; }
        }
        /// <summary>
        /// 垂直方向の長さプロパティ
        /// </summary>
        public float YHeight
        {
            get { return yHeight; }
            set { yHeight = value; }
        }
        /// <summary>
        /// 自分のウインドウの透明度セッタ
        /// </summary>
        public void SetWindowTrans(float val)
        {
            // The value is stored in two places: as the transparency passed to DrawUITexture in
            // DrawSkin, and as the alpha of the color applied to the skin sprite afterwards.
            m_dwWindowTrans = val;
            m_skinColor.a = val;
        }
        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="vtList">コマンドリスト</param>
        protected virtual void Init(List<CommandItem> vtList)
        {
            // The list reference itself is kept, so later edits to the caller's list show up in
            // drawing and selection but do not resize the frame.
            m_tCommandList = vtList;

            // Height is one yHeight per row plus yPadding above and below. For example, 3 rows at
            // 25 with padding 15 give 3 * 25 + 30 = 105.
            float dwHeight = yHeight * m_dwYNum + yPadding * 2f;
            if (m_tCommandList.Count > 0)
            {
                // Column width is xMoji per character of the longest command text. With an empty
                // list the previous xWidth is kept, which is 0 at first.
                xWidth = xMoji * m_tCommandList.Max(t => t.CommandStr.Length);
            }

            float width = xWidth * m_dwXNum + xPadding * 2f;
            // The frame is centered on the screen. For example, one column whose longest text has
            // 4 characters gives width 25 * 4 + 30 = 130, so on an 800-pixel-wide screen x = 400 -
            // 65 = 335.
            this.m_rect = new Rect((Screen.width / 2) - (width / 2f), (Screen.height / 2) - (dwHeight / 2), width, dwHeight);
        }

        /// <summary>スキンの色</summary>
        public Color SkinColor
        {
            get
            {
                return m_skinColor;
            }
        }

        /// <summary>
        /// 内容を変更
        /// </summary>
        /// <param name="newList">新しいList</param>
        public virtual void UpdateCommandList(List<CommandItem> newList)
        {
            // Only the list is swapped. The frame size, column width and cursor stay as they were,
            // and ItemCnt clamps a cursor that now lies past the end.
            m_tCommandList = newList;
        }

        /// <summary>
        /// 移動処理
        /// </summary>
        /// <returns>入力した文字列、０文字なら無し。--ならキャンセル</returns>
        public virtual string Move()
        {
            // Move(-1) gives 1 on a confirm with a valid item, -2 on a confirm with no item, and
            // -1 otherwise, including when the box is inactive. The branches below map these to
            // the command text, the marker --, and an empty string.
            int state = Move(-1);
            if (state >= 0 && m_tCommandList.Count > ItemCnt && ItemCnt >= 0)
            {
                return m_tCommandList[ItemCnt].CommandStr;
            }
            else if (state == -2)
            {
                return "--";
            }
            else
            {
                return string.Empty;
            }            
        }

        /// <summary>
        /// 選択位置が要素数を超えているかどうか
        /// </summary>
        protected virtual bool IsItemCntOver
        {
            get
            {
                // The flat index is row * columns + column. Unlike ItemCnt it is not clamped, so
                // it reveals when the cursor sits on an empty cell of a partly filled last row.
                int newCnt = (m_dwItemCntY * m_dwXNum) + m_dwItemCntX;
                return newCnt >= m_tCommandList.Count;
            }
        }

        /// <summary>
        /// 選択しているコマンドの箇所
        /// </summary>
        protected virtual int ItemCnt
        {
            get
            {
                // Example with 5 items in 2 columns: row 2, column 1 gives 5, which is clamped to
                // 4. An empty list yields -1.
                int newCnt = (m_dwItemCntY * m_dwXNum) + m_dwItemCntX;
                if (newCnt >= m_tCommandList.Count)
                {
                    newCnt = m_tCommandList.Count - 1;
                }

                return newCnt;
            }
        }

        /// <summary>
        /// 移動
        /// </summary>
        /// <param name="dwState">状態</param>
        /// <returns>1:決定 -2:決定したが対象なし それ以外:dwStateをそのまま返す</returns>
        public virtual int Move(int dwState)
        {
            // Any state other than 1 leaves the cursor untouched and hands dwState straight back.
            if (IsActive != 1)
            {
                return dwState; //入力しない設定になっているので終了。
            }

            // The row index goes to CommonFunctions.NumUpLoop by reference, together with the row
            // count. The check that follows catches a row that now points past the last item,
            // which can happen when the last row is only partly filled.
            CommonFunctions.NumUpLoop(ref m_dwItemCntY, m_dwYNum, true);
            if (IsItemCntOver)
            {
                Global.GetInstance().AudioSound.PlayAsSE("カーソル");
                if (InputKey.IsDown)
                {
                    // Moving down past the end wraps to the first row; otherwise the cursor steps
                    // back one row.
                    m_dwItemCntY = 0;
                }
                else
                {
                    m_dwItemCntY--;
                }
            }

            // The column is handled after the row, so the column check sees the final row
            // position.
            CommonFunctions.NumUpLoop(ref m_dwItemCntX, m_dwXNum, false);
            if (IsItemCntOver)
            {
                m_dwItemCntX = 0;
                Global.GetInstance().AudioSound.PlayAsSE("カーソル");
                // On an empty cell of the last row, moving right wraps to column 0. Otherwise the
                // cursor goes to the last filled column, Count % columns - 1. For example, 5 items
                // in 2 columns give column 0, and 8 items in 3 columns give column 1.
                if (InputKey.IsRight)
                {
                    m_dwItemCntX = 0;
                }
                else
                {
                    m_dwItemCntX = (m_tCommandList.Count % m_dwXNum) - 1;
                    // A full last row makes the remainder 0 and the result -1, which is raised to
                    // 0.
                    if (m_dwItemCntX < 0) { m_dwItemCntX = 0; }
                }
            }

            // A confirm press is ignored on the first call after construction, because
            // m_dwCommandCnt is still 0. The counter is never reset, so every later call accepts
            // it.
            if (InputKey.IsButton0Down && m_dwCommandCnt > 0)
            {
                Global.GetInstance().AudioSound.PlayAsSE("決定");
                // The clamped index is checked again so that an empty list reports -2 instead of
                // 1.
                if (m_tCommandList.Count > ItemCnt && ItemCnt >= 0)
                {
                    return 1;
                }
                else
                {
                    return -2;
                }
            }

            // The counter advances only on calls that did not confirm.
            m_dwCommandCnt++;
            return dwState;
        }

        /// <summary>
        /// 描画
        /// </summary>
        public virtual void Draw(bool isTmpDisp)
        {
            // The skin is drawn first, then one label per command on top of it.
            DrawSkin(isTmpDisp);

            //文字を描画する。
            for (int dwCnt = 0; dwCnt < m_tCommandList.Count; dwCnt++)
            {
                // Items fill rows left to right. With 2 columns, item 3 sits in column 1 of row 1,
                // offset by xPadding + 1 * xWidth and yPadding + 1 * yHeight from the frame
                // corner.
                int newX = dwCnt % m_dwXNum;
                int newY = dwCnt / m_dwXNum;
                Rect rect = new Rect(m_rect);
                rect.height = yHeight;
                rect.width = xWidth;
                rect.y += yPadding + newY * yHeight;
                rect.x += xPadding + newX * xWidth;
                DrawStringLabel(rect, m_tCommandList[dwCnt].CommandStr, m_fontcolor, Color.yellow, dwCnt);
            }
        }

        /// <summary>
        /// スキン描画
        /// </summary>
        protected virtual void DrawSkin(bool isTmpDisp)
        {
            // The skin gets layer m_layer - 2, below the m_layer used for labels and the m_layer +
            // 1 used for the arrow.
            GameObject panel2 = NGUI2D.DrawUITexture(m_sKey + "_skin", this.m_rect, m_sSkin, isTmpDisp, m_dwWindowTrans, m_layer - 2);
            panel2.GetComponent<UISprite>().color = m_skinColor;
        }

        /// <summary>
        /// 文字列をラベルで表示
        /// </summary>
        /// <param name="rect">座標</param>
        /// <param name="str">文字列</param>
        /// <param name="color1">通常時の色</param>
        /// <param name="color2">選択時の色</param>
        /// <param name="cnt">カウント</param>
        protected virtual void DrawStringLabel(Rect rect, string str, Color color1, Color color2, int cnt)
        {
            Color tmpcolor = color2;
            Color drawcolor = color1;
            // Only the cursor's item is highlighted, and only when the state is not 0. States 1
            // and 3 use color2 and state 2 uses cyan; any other nonzero state keeps color1 but
            // still gets the arrow.
            if (cnt == ItemCnt && IsActive != 0)
            {
                if (IsActive == 1 || IsActive == 3)
                {
                    drawcolor = color2;
                }
                else if (IsActive == 2)
                {
                    drawcolor = Color.cyan;
                }
                //矢印表示。
                DrawArrow(rect, ref tmpcolor);
            }

            // The label key joins the box key, the command text and the index, so equal texts in
            // one box still get separate keys.
            NGUI2D.DrawUILabel(m_sKey + m_tCommandList[cnt].CommandStr + "_" + cnt, rect, m_tCommandList[cnt].CommandStr, m_dwFontSize, drawcolor, PivotAlign, 1f, true, m_layer, 2, UILabel.Overflow.ResizeFreely, 2);
        }

        /// <summary>
        /// フォントの色を設定する
        /// </summary>
        public void SetFontColor(Color clr)
        {
            m_fontcolor = clr;
        }

        /// <summary>
        /// フォントの大きさを設定する
        /// </summary>
        /// <param name="dwFontSize">大きさ</param>
        /// <param name="isBoxSizeChange">枠の大きさを連動して変更するかどうか</param>
        public void SetFontSize(int dwFontSize, bool isBoxSizeChange)
        {
            // The ratio is taken before the size is replaced. Going from 20 to 30 gives 1.5, so
            // yHeight 25 becomes 37.5. Repeated calls compound, since each call scales the already
            // scaled sizes.
            float rate = ((float)dwFontSize / (float)m_dwFontSize);
            m_dwFontSize = dwFontSize;
            if (isBoxSizeChange)
            {
                yHeight *= rate;
                yPadding *= rate;
                xMoji *= rate;
                xPadding *= rate;
                // Init rebuilds and re-centers the frame, which replaces any position set earlier
                // through DispRect.
                Init(m_tCommandList);
            }
        }

        /// <summary>
        /// 描画
        /// </summary>
        public virtual void Draw()
        {
            // The parameterless overload always passes true for isTmpDisp.
            Draw(true);
        }

        /// <summary>
        /// 矢印用の色変更
        /// </summary>
        protected virtual void DrawArrow(Rect rect, ref Color color)
        {
            // The arrow color becomes yellow for state 1 and green for state 2; any other nonzero
            // state leaves it as passed in.
            if (IsActive != 0)
            {
                if (IsActive == 1)
                {
                    color = Color.yellow;
                }
                else if (IsActive == 2)
                {
                    color = Color.green;
                }

                Rect rect2 = new Rect(rect);
                rect2.width = 32f;
                // Only in state 1 is the arrow pushed further left by MainScript.GenericUpDownCnt
                // / 5 beyond its fixed 24-pixel offset. In other states it stays still.
                float adjust = MainScript.GenericUpDownCnt / 5f;
                if (IsActive != 1) { adjust = 0; }
                rect2.x -= 24f + adjust;
                // The texture key is 矢印 plus the box key, so each box uses a single arrow key
                // whichever item is selected.
                NGUI2D.DrawUITexture("矢印" + m_sKey, rect2, "矢印", true, 1f, m_layer + 1);
            }
        }

        /// <summary>
        /// 今選ばれているコマンドを数で返す
        /// </summary>
        /// <returns>今選ばれているコマンドの数</returns>
        public virtual int GetSelectedCnt()
        {
            // This returns the clamped flat index: -1 for an empty list, otherwise at most the
            // last index.
            return ItemCnt;
        }

        /// <summary>
        /// 最大数を返す
        /// </summary>
        /// <returns>最大数</returns>
        public virtual int GetMaxCnt()
        {
            // This is the last valid index, so an empty list gives -1.
            return m_tCommandList.Count - 1;
        }

        /// <summary>
        /// 一番下のコマンドにカーソルを持ってくる
        /// </summary>
        public virtual void SetSelectedCntAsLast()
        {
            // The cursor is aimed at the bottom-right cell. When the last row is partly filled,
            // ItemCnt clamps it: for example, 5 items in 2 columns give (1, 2), which is 5,
            // clamped to 4.
            m_dwItemCntX = m_dwXNum - 1;
            m_dwItemCntY = m_dwYNum - 1;
        }

        /// <summary>
        /// 指定地点へ移動
        /// </summary>
        public virtual void SetSelectedCnt(int xCnt, int yCnt = 0)
        {
            // The values are stored without checks; ItemCnt clamps any that fall past the end.
            m_dwItemCntX = xCnt;
            m_dwItemCntY = yCnt;
        }

        /// <summary>
        /// 一番上のコマンドにカーソルを持ってくる
        /// </summary>
        public virtual void SetSelectedCntAsTop()
        {
            m_dwItemCntY = 0;
            m_dwItemCntX = 0;
        }
        /// <summary>枠の座標</summary>
        public Rect DispRect
        {
            // Setting the frame moves the skin and labels. A later Init, for example through
            // SetFontSize with resizing, recomputes it.
            set { this.m_rect = value; }
            get { return this.m_rect; }
        }

        /// <summary>
        /// キー名をセット
        /// </summary>
        public void SetKey(string sKey)
        {
            // Draws after this call use the new key as the prefix of every widget key.
            m_sKey = sKey;
        }

        /// <summary>キー名</summary>
        public string SKey
        {
            get
            {
                return m_sKey;
            }
        }

        /// <summary>
        /// スキン名をセットする
        /// </summary>
        public void SetSkin(string sSkin)
        {
            m_sSkin = sSkin;
        }

        /// <summary>
        /// 状態のセッタ
        /// </summary>
        public int IsActive
        {
            // The state drives both input and drawing: 0 is inactive, 1 takes input, 2 marks
            // selection on an allied target, and 3 is drawn like 1. Only state 1 is accepted in
            // Move.
            get { return m_dwActiveState; }
            set { m_dwActiveState = value; }
        }
    }
}
