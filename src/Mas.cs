/*
 * Models one grid cell of a field map, identified by its integer coordinates. Each cell carries a
 * base terrain name, an event overlay name, a crop name and growth stage, a durability count, and
 * the Unity GameObjects drawn for it. Cells can be grouped: a root cell owns child cells that
 * cover a multi-cell crop or structure, and most getters and mutators on a child forward to the
 * root, so the group acts as one. Crops grow through SetNextSakumotsu and UpdateSakumotu, terrain
 * and images change through SetNewData and SetNewDataForMasList, and RevertToOriginal restores the
 * construction-time names and dissolves the group. Rule questions are delegated to the MapMaster
 * and SakumotsuMaster singletons, and neighbouring cells are fetched from Map.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._PlayerScript
{
    /// <summary>
    /// マス
    /// </summary>
    [Serializable]
    public class Mas
    {
        /// <summary>
        /// Both GameObject lists are excluded from serialization, so they can be null after
        /// deserialization. The ImangeList and SakumotsuList properties recreate them on demand, so
        /// read them through those properties rather than these fields.
        /// </summary>
        [NonSerialized]
        private List<GameObject> imageList = new List<GameObject>();
        [NonSerialized]
        private List<GameObject> sakumotsuList = new List<GameObject>();
        /// <summary>
        /// The coordinates are the cell's identity: ToString, Equals and the == operator compare
        /// only m_x and m_y.
        /// </summary>
        public int m_x;
        public int m_y;
        /// <summary>
        /// These are the names captured at construction. RevertToOriginal restores them, and
        /// SetNewData draws an event image only when the new event differs from
        /// m_sMasOriginalBaseEvent.
        /// </summary>
        protected string m_sMasOriginalBase;
        protected string m_sMasOriginalBaseEvent;
        protected string m_sMasNameBase;
        /// <summary>
        /// This starts as an empty string rather than null because CanAction calls StartsWith on
        /// it. The float constructors never assign it, so it stays empty for those cells.
        /// </summary>
        protected string m_sMasNameEvent = "";
        /// <summary>
        /// 作物ベース
        /// </summary>
        protected string m_sSakumotuBase;
        /// <summary>
        /// 作物状態名
        /// </summary>
        protected string m_sSakumotuJoutaiName;
        /// <summary>
        /// 作物の依存関係
        /// </summary>
        protected List<Mas> m_childMas = new List<Mas>();

        /// <summary>
        /// A non-null value marks this cell as a child of a group. AddChildMas and SetNewData set
        /// it, and RevertToOriginal clears it.
        /// </summary>
        protected Mas m_parentMas = null;
        /// <summary>
        /// 更地にしたときにアイテムゲット
        /// </summary>
        protected string m_sKousekiItem = string.Empty;
        // 残り日数。-1の場合は未設定。
        protected int m_dwRestDays = -1;
        /// <summary>
        /// Counts the remaining unwatered updates before the crop withers. UpdateSakumotu
        /// decrements it, and it is refilled from SakumotsuMaster on planting and on each watered
        /// update.
        /// </summary>
        protected int m_dwNGDays =-1;
        /// <summary>
        /// 描画対象か
        /// </summary>
        private bool m_isDraw = false;

        /// <summary>
        /// 耐久値
        /// </summary>
        private int m_taikyuu = 0;

        /// <summary>
        /// Leaves every name null, so the name getters return null until SetNewData or
        /// SetJustNewData is called.
        /// </summary>
        public Mas(int x, int y)
        {
            this.m_x = x;
            this.m_y = y;
        }

        /// <summary>
        /// Original and current names start out identical. As a result, a later SetNewData that
        /// passes the same event name draws no overlay image.
        /// </summary>
        public Mas(int x, int y, string sMas, string sMas2 = "")
        {
            this.m_x = x;
            this.m_y = y;
            this.m_sMasOriginalBase = sMas;
            this.m_sMasOriginalBaseEvent = sMas2;
            this.m_sMasNameBase = sMas;
            this.m_sMasNameEvent = sMas2;
        }

        /// <summary>
        /// Math.Round uses banker's rounding, so 2.5 becomes 2 while 3.5 becomes 4.
        /// </summary>
        public Mas(float x, float y)
        {
            this.m_x = (int)Math.Round(x);
            this.m_y = (int)Math.Round(y);
        }

        public Mas(float x, float y, string sMas)
        {
            this.m_x = (int)Math.Round(x);
            this.m_y = (int)Math.Round(y);
            this.m_sMasOriginalBase = sMas;
            this.m_sMasNameBase = sMas;
        }

        public Mas ParentMas
        {
            get
            {
                return m_parentMas;
            }
        }

        // ＝＝＝ ゲッター ＝＝＝

        /// <summary>
        /// 作物ベース名の取得
        /// </summary>
        /// <returns></returns>
        public string GetSakumotsuBaseName()
        {
            // Like the other name getters, this walks up the parent chain and answers from the
            // root. A child's own fields are ignored for as long as it has a parent.
            if (m_parentMas != null)
            {
                return m_parentMas.GetSakumotsuBaseName();
            }
            return m_sSakumotuBase;
        }

        /// <summary>
        /// 作物状態の取得
        /// </summary>
        /// <returns></returns>
        public string GetSakumotsuJoutaiName()
        {
            if (m_parentMas != null)
            {
                return m_parentMas.GetSakumotsuJoutaiName();
            }
            return m_sSakumotuJoutaiName;
        }

        /// <summary>
        /// マス画像取得（ベース名）
        /// </summary>
        /// <returns></returns>
        public string GetMasBaseName()
        {
            if (m_parentMas != null)
            {
                return m_parentMas.GetMasBaseName();
            }

            return m_sMasNameBase;
        }

        /// <summary>
        /// マス画像取得
        /// </summary>
        /// <returns></returns>
        public string GetMasName()
        {
            // The event name overrides the base name when it is non-empty. For example, base "耕地"
            // with event "水あげ" yields "水あげ", while base "耕地" with event "" yields "耕地".
            if (m_parentMas != null)
            {
                return m_parentMas.GetMasName();
            }

            if (string.IsNullOrEmpty(m_sMasNameEvent))
            {
                return m_sMasNameBase;
            }

            return m_sMasNameEvent;
        }

        /// <summary>
        /// イベント名取得
        /// </summary>
        /// <returns></returns>
        public string GetEventName()
        {
            if (m_parentMas != null)
            {
                return m_parentMas.GetEventName();
            }

            return m_sMasNameEvent;
        }

        /// <summary>
        /// 耕地に出来るかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsTagayasu()
        {
            // Passes the displayed name, which includes the event override and root forwarding, to
            // MapMaster.
            return MapMaster.Instance.IsTagayasu(GetMasName());
        }

        /// <summary>
        /// このマスを中心に指定数分の範囲内にIsTagayasu()を調べる
        /// </summary>
        /// <param name="startoffx"></param>
        /// <param name="startoffy"></param>
        /// <param name="rangeX"></param>
        /// <param name="rangeY"></param>
        /// <returns></returns>
        public bool IsTagayasu(int startoffx, int startoffy, int rangeX, int rangeY)
        {
            // The area starts at the offsets subtracted from this cell. Because LINQ All is used,
            // the result is true only if every returned cell is tillable, and an empty list yields
            // true.
            return Map.GetInstance().GetMasDataList(m_x - startoffx, m_y - startoffy, rangeX, rangeY
                                                    ,FieldBehaviourScript.Instance.MapName).All(s => s.IsTagayasu());
        }

        /// <summary>
        /// 移動できるかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsMovable()
        {
            // Terrain is judged by the base name only, ignoring events. The crop check reads this
            // cell's own crop fields instead of forwarding to the root, and any cell without a
            // crop passes it.
            return MapMaster.Instance.IsMovable(GetMasBaseName())
                && (string.IsNullOrEmpty(m_sSakumotuBase)
                || SakumotsuMaster.Instance.IsMovable(m_sSakumotuBase, m_sSakumotuJoutaiName));
        }

        /// <summary>
        /// 有効なマスかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsFeasible()
        {
            // Valid coordinates run from 0 up to MaxMasX-1 and MaxMasY-1.
            return 0 <= m_x && m_x < Map.GetInstance().MaxMasX && 0 <= m_y && m_y < Map.GetInstance().MaxMasY;
        }

        /// <summary>
        /// 作物が植えられるかどうか
        /// </summary>
        /// <param name="sSakumotsu"></param>
        public bool CanTanetuke(string sSakumotsu)
        {
            // The crop's footprint is centred on this cell. A 3x3 crop at (5,5) queries start
            // (4,4) with ranges 2 and 2, the same arithmetic SetChildren uses, so every cell that
            // would become a child must be plantable.
            Vector2 vec2 = SakumotsuMaster.Instance.GetSize(sSakumotsu);
            List<Mas> masList = Map.GetInstance().GetMasDataList(
                m_x - (int)vec2.x / 2, m_y - (int)vec2.y / 2, (int)vec2.x - 1, (int)vec2.y - 1,
                FieldBehaviourScript.Instance.MapName);
            return masList.All(m => m.CanTanetuke());
        }

        public bool CanTanetuke()
        {
            // A single cell accepts a crop only if all of these hold: it shows tilled or watered
            // ground, has no crop, has no parent and has no children.
            return ((GetMasName()=="耕地" || GetMasName()=="水あげ") && !IsSakumotuExist && ParentMas==null
               && (m_childMas == null  || m_childMas.Count==0));
        }


        /// <summary>
        /// アクションの可否
        /// </summary>
        public int CanAction
        {
            get
            {
                // Reads this cell's own event prefix without forwarding to the root. "E_" gives 0,
                // "C_" gives 1, "S_" gives 2, and anything else gives -1.
                if (m_sMasNameEvent.StartsWith("E_")) { return 0; }
                else if (m_sMasNameEvent.StartsWith("C_")) { return 1; }
                else if (m_sMasNameEvent.StartsWith("S_")) { return 2; }
                return -1;
            }
        }


        /// <summary>
        /// 工事アイテムが設置されているか
        /// </summary>
        public bool IsKousekiItemExist
        {
            get
            {
                // An empty or null construction item counts as absent.
                return !string.IsNullOrEmpty(m_sKousekiItem);
            }
        }

        /// <summary>
        /// 工事アイテムを取得
        /// </summary>
        /// <returns></returns>
        public string GetKousekiItem()
        {
            return m_sKousekiItem;
        }

        /// <summary>
        /// List.Contains uses the overridden Equals, so a second cell with the same coordinates is
        /// treated as a duplicate and is not added.
        /// </summary>
        public void AddChildMas(Mas mas)
        {
            if (!m_childMas.Contains(mas))
            {
                mas.m_parentMas = this;
                m_childMas.Add(mas);
            }
        }

        public List<Mas> ChildMas
        {
            get
            {
                return m_childMas;
            }
        }

        /// <summary>
        /// 木かどうか
        /// </summary>
        public bool CanCut
        {
            get
            {
                // Only the three tree names count, and they are judged by the root's displayed
                // name.
                return GetMasName() == "木" || GetMasName() == "木2" || GetMasName() == "木3";
            }
        }

        /// <summary>
        /// 岩かどうか
        /// </summary>
        public bool CanHammer
        {
            get
            {
                return GetMasName() == "岩" || GetMasName() == "岩2" || GetMasName() == "岩3";
            }
        }

        /// <summary>
        /// 拾えるマスかどうか
        /// </summary>
        public bool CanPickUp
        {
            get
            {
                // Checks the root's displayed name against a fixed set of five pickable names.
                return GetMasName() == "ゴミ" || GetMasName() == "岩" || GetMasName() == "雑草" || GetMasName() == "石" || GetMasName() == "木";
            }
        }

        /// <summary>
        /// 草かどうか
        /// </summary>
        public bool CanPullUp
        {
            get
            {
                return GetMasName() == "雑草";
            }
        }

        public bool CanStay
        {
            get
            {
                return GetMasName() == "テント";
            }
        }

        public bool CanSleep
        {
            get
            {
                return GetMasName() == "ベッド";
            }
        }

        public bool CanCook
        {
            get
            {
                return GetMasName() == "キッチン";
            }
        }
    
        public bool CanJump
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 水が存在するか
        /// </summary>
        /// <returns></returns>
        private bool IsWaterExist()
        {
            // True only when the event itself is the watered name. UpdateSakumotu calls this on
            // the root.
            return m_sMasNameEvent == "水あげ";
        }

        /// <summary>
        /// 収穫できる作物かどうか
        /// </summary>
        public bool CanShuukaku
        {
            get
            {
                // Reads this cell's own crop fields. Children also hold crop fields, because
                // SetNextSakumotsu updates them together with the root.
                return !string.IsNullOrEmpty(m_sSakumotuBase) && SakumotsuMaster.Instance.CanShuukaku(m_sSakumotuBase, m_sSakumotuJoutaiName);
            }
        }

        /// <summary>
        /// 枯れているかどうか
        /// </summary>
        public bool IsKareteru
        {
            get
            {
                return GetMasName() == "枯れ葉";
            }
        }



        /// <summary>
        /// 枯れさせる
        /// </summary>
        public void Kareru(bool isLoop = false)
        {
            // A child hands the call to its root with isLoop true. The root then rewrites its own
            // names and crop to the withered state, redraws itself, and passes the call to each
            // child with isLoop set so that the children do not forward back.
            if (m_parentMas != null && !isLoop)
            {
                // 親から呼んで回る
                m_parentMas.Kareru(true);
                return;
            }

            m_sMasNameBase = "枯れ葉";
            m_sMasNameEvent = "枯れ葉";

            m_sSakumotuBase = "枯れ葉";

            m_sSakumotuJoutaiName = "形態6";
            // The final argument of SetNewData is left at its default, so an overlay image is
            // drawn only if "枯れ葉" differs from the original event name.
            SetNewData(m_sMasNameBase, m_sMasNameEvent, 0.1f, "太陽の畑", true, true);
            m_childMas.ForEach(m => m.Kareru(true));
        }

        /// <summary>
        /// 作物を収穫しても問題のないようにする
        /// </summary>
        public void UpdateSakumotuToMax()
        {
            // Applies only to a root cell. It keeps advancing the stage until the crop is
            // harvestable, replacing the crop images on each step.
            if (m_parentMas == null && !CanShuukaku )
            {
                do
                {
                    SetNextSakumotsu(m_sSakumotuBase, 0.2f, true);
                } while ( !CanShuukaku );
            }
        }
        /// <summary>
        /// 作物の成長
        /// </summary>
        public void UpdateSakumotu()
        {
            // Acts only on a root cell that has a crop and positive remaining days. Unwatered
            // calls count m_dwNGDays down, and withering happens when the count reaches exactly 0.
            // Watered calls count m_dwRestDays down instead; for example, a rest count of 2
            // watered twice reaches 0 and advances the stage, and every watered call refills the
            // NG counter.
            if (m_parentMas == null && IsSakumotuExist && m_dwRestDays > 0)
            {
                if(!IsWaterExist())
                {
                    m_dwNGDays--;
                    if( m_dwNGDays == 0  )
                    {
                        Kareru();
                    }
                }
                else
                {
                    m_dwRestDays--;
                    if (m_dwRestDays == 0 && !CanShuukaku)
                    {
                        SetNextSakumotsu(m_sSakumotuBase, 0.2f, true);
                    }
                    m_dwNGDays = SakumotsuMaster.Instance.GetNGDays(m_sSakumotuBase);
                }
            }
        }

        /// <summary>
        /// For a 3x3 size at (5,5), the area starts at (4,4) with ranges 2 and 2. The != check
        /// compares coordinates, so this cell never becomes its own child.
        /// </summary>
        public void SetChildren(Vector2 vec2)
        {
            // 子供を入れる
            List<Mas> masList = Map.GetInstance().GetMasDataList(
                                m_x - (int)vec2.x / 2, m_y - (int)vec2.y / 2, (int)vec2.x - 1, (int)vec2.y - 1,
                                FieldBehaviourScript.Instance.MapName);
            masList.ForEach(m => { if (this != m) { AddChildMas(m); } });
        }


        /// <summary>
        /// 次の作物状態に設定
        /// </summary>
        public void SetNextSakumotsu(string sSakumotuName, float yplus, bool isReplaceSakumotu, bool isLoop = false)
        {
            // A child forwards the call to its root. The root updates every child first with
            // isLoop true; since each child has a parent, a child neither forwards nor recurses on
            // that call.
            if (m_parentMas != null && !isLoop)
            {
                // 親からリストしていく
                m_parentMas.SetNextSakumotsu(sSakumotuName, yplus, isReplaceSakumotu, true);
                return;
            }

            if (m_parentMas == null && m_childMas.Count > 0)
            {
                // 子供とかも呼ぶ
                m_childMas.ForEach(m=>m.SetNextSakumotsu(sSakumotuName, yplus, isReplaceSakumotu, true));
            }

            // An empty cell is planted at "形態1" with a fresh NG counter. A crop that is not yet
            // harvestable moves to its next stage, while a harvestable crop keeps its current
            // stage.
            if( !IsSakumotuExist  )
            {
                // 作物とかが入ってない
                m_sSakumotuBase = sSakumotuName;
                m_sSakumotuJoutaiName = "形態1";
                m_dwNGDays = SakumotsuMaster.Instance.GetNGDays(m_sSakumotuBase);
            }
            else if( !SakumotsuMaster.Instance.CanShuukaku(m_sSakumotuBase, m_sSakumotuJoutaiName) )
            {
                // 収穫できない場合は
                m_sSakumotuJoutaiName = SakumotsuMaster.NextKeitai(m_sSakumotuJoutaiName);
            }

            if (isReplaceSakumotu)
            {
                SakumotsuList.ForEach(o => UnityEngine.Object.DestroyObject(o));
                SakumotsuList.Clear();
            }

            // 成長期間
            m_dwRestDays = SakumotsuMaster.Instance.GetDays(m_sSakumotuBase, m_sSakumotuJoutaiName);
            // A stage lasting zero days is passed straight through by calling again, so a run of
            // zero-day stages is skipped in one call. Only the root calls again, and its call
            // takes the children with it.
            if (m_dwRestDays == 0 && m_parentMas == null)
            {
                // 成長期間0日なら1度だけ回す
                SetNextSakumotsu(m_sSakumotuBase, yplus, isReplaceSakumotu, false);
            }
            // Only the root draws the crop, using the object name "<crop>_<kind>", where the kind
            // comes from SakumotsuMaster for the current stage.
            if( m_parentMas == null )
            {
                // 画像の設定
                SetSakumotsuImage(m_sSakumotuBase + "_" + SakumotsuMaster.Instance.GetSakumotsuKindName(m_sSakumotuBase, m_sSakumotuJoutaiName), yplus,"太陽の畑_作物");
            }
        }

        /// <summary>
        /// 作物が存在しているかどうか
        /// </summary>
        public bool IsSakumotuExist
        {
            get
            {
                return !string.IsNullOrEmpty(m_sSakumotuBase);
            }
        }

        /// <summary>
        /// 描画対象か
        /// </summary>
        public bool IsDraw
        {
            get
            {
                return m_isDraw;
            }
        }

        /// <summary>
        /// 工事アイテムを設定
        /// </summary>
        /// <param name="s"></param>
        public void SetItem(string s)
        {
            m_sKousekiItem = s;
        }

        public bool IsGamenNai()
        {
            return true;
        }



        /// <summary>
        /// Any two cells whose "x,y" strings match are equal, whatever their names, crops or group
        /// links.
        /// </summary>
        public override bool Equals(object mas)
        {
            if (mas != null && mas is Mas)
            {
                return ToString() == mas.ToString();
            }

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Produces "x,y", for example "3,7". Equals relies on this format.
        /// </summary>
        public override string ToString()
        {
            return m_x + "," + m_y;
        }

        /// <summary>
        /// もとに戻す
        /// </summary>
        public void RevertToOriginal(bool isLoop = false)
        {
            // A child asks the root to revert the whole group, and only then drops its own parent
            // link.
            if (m_parentMas != null && !isLoop)
            {
                // 親からリストしていく
                m_parentMas.RevertToOriginal(true);
                m_parentMas = null;
                return;
            }



            m_sKousekiItem = string.Empty;

            // IsSetImage is false, so the existing images are destroyed but nothing is redrawn.
            // The durability is recomputed from the original event name.
            SetNewData(m_sMasOriginalBase, m_sMasOriginalBaseEvent, 0f, FieldBehaviourScript.Instance.MapName, true, true, false);
            m_childMas.ForEach(m => m.RevertToOriginal(true));
            m_childMas.Clear();

            m_sSakumotuBase = string.Empty;
            m_sSakumotuJoutaiName = string.Empty;
            m_dwNGDays = 0;
            // After a revert, both counters are 0 rather than the -1 the fields start with.
            m_dwRestDays = 0;

            m_parentMas = null;

        }

        /// <summary>
        /// 現在の作物を収穫し、原材料に戻す
        /// </summary>
        /// <returns></returns>
        public Item GetItem()
        {
            // Harvesting yields one Item named after the crop base and then reverts the whole
            // group. When the crop is not harvestable, the method returns null and changes
            // nothing.
            if (this.CanShuukaku)
            {
                Item i = new Item(m_sSakumotuBase, 1);

                this.RevertToOriginal();

                return i;
            }
            return null;
        }

        /// <summary>
        /// 値のみ更新(見えてないところを開拓する)
        /// </summary>
        public void SetJustNewData(string s, string s2)
        {
            // Changes only the two current names. It creates no images, leaves durability alone
            // and sets no parent.
            m_sMasNameBase = s;
            m_sMasNameEvent = s2;
        }

        /// <summary>
        /// 画像のみ更新
        /// </summary>
        /// <param name="yplus"></param>
        /// <param name="mapName"></param>
        /// <param name="isSakumotsu"></param>
        /// <param name="objName"></param>
        /// <param name="mas"></param>
        public void ResetJustImage(float yplus, string mapName, bool isSakumotsu, string objName, Mas mas)
        {
            // Terrain images are destroyed only for a terrain redraw, while crop images are always
            // destroyed. Exactly one object named objName is then drawn into the matching list.
            if (!isSakumotsu)
            {
                ImangeList.ForEach(o => UnityEngine.Object.DestroyObject(o));
                ImangeList.Clear();
                imageList = new List<GameObject>();
            }

            SakumotsuList.ForEach(o => UnityEngine.Object.DestroyObject(o));
            SakumotsuList.Clear();
            sakumotsuList = new List<GameObject>();

            // 表示するマスかどうかはこの判定してない
            if( !isSakumotsu  )
            {
                SetMasImage(objName, yplus, mapName);
            }
            else
            {
                SetSakumotsuImage(objName, yplus, mapName);
            }

            return;
        }

        /// <param name="s"></param>
        /// <param name="s2"></param>
        public void SetNewData(string s, string s2, float yplus, string mapName,
                                    bool isReplaceMas, bool isReplaceSakumotu, bool IsSetImage = true,Mas parentMas = null )
        {
            // 親から設定
            if (this!=parentMas && parentMas != null )
            {
                // When a different cell is given as parent, this cell joins its group. Passing the
                // cell itself or null leaves the existing parent link alone.
                m_parentMas = parentMas;
                m_parentMas.AddChildMas(this);
            }

            // 変更
            m_sMasNameBase = s;
            m_sMasNameEvent = s2;
            // Any SetNewData call marks the cell as one to draw, and nothing in this class resets
            // that flag.
            m_isDraw = true;

            // 画像の破棄
            if (isReplaceMas)
            {
                ImangeList.ForEach(o => UnityEngine.Object.DestroyObject(o));
                ImangeList.Clear();
            }

            // 作物の破棄
            if (isReplaceSakumotu)
            {
                SakumotsuList.ForEach(o => UnityEngine.Object.DestroyObject(o));
                SakumotsuList.Clear();
            }

            // 画像の設定
            if (!string.IsNullOrEmpty(m_sMasNameEvent) && m_sMasOriginalBaseEvent != m_sMasNameEvent && IsSetImage)
            {
                // An image is drawn only when the event is non-empty, differs from the original
                // event, and drawing is enabled. For example, an original event "" and a new event
                // "岩" is drawn, whereas restoring the original event draws nothing.
                SetMasImage(m_sMasNameEvent, yplus, mapName);
            }

            //　耐久値を代入.
            m_taikyuu = GetTaikyuu(s2);
        }


        /// <summary>
        /// 工具の耐久値を減らす。0になれば、マスを初期化し、工事アイテムを返す
        /// </summary>
        /// <param name="skill">工具の名前</param>
        /// <returns>工事アイテムを返す</returns>
        public string TaikyuuDown(string skill)
        {
            // A child passes the hit to its root, so the group shares a single durability and a
            // single construction item.
            string sKoujiItem = string.Empty;
            if (m_parentMas != null)
            {
                sKoujiItem = m_parentMas.TaikyuuDown(skill);
            }
            else
            {
                // スキルが高くなるほど、一回に減らす耐久の数が増える
                int skillLevel = SkillManager.GetInstance().GetSkillLevel(skill);
                // Reduces the root's durability by the skill level, with bounds of 0 and the
                // current value passed to NumUp. For example, "岩2" at 3 hit at skill level 2 goes
                // to 1, and the next hit goes to 0.
                CommonFunctions.NumUp(ref m_taikyuu, -skillLevel, 0, m_taikyuu);

                // When durability reaches 0, the construction item is returned and the group
                // reverts to its original state.
                if (m_taikyuu == 0)
                {
                    sKoujiItem = GetKousekiItem();
                    RevertToOriginal();
                }
            }
            return sKoujiItem;
        }

        /// <summary>
        /// 耐久値を得る
        /// </summary>
        /// <param name="sMasName"></param>
        protected int GetTaikyuu(string sMasName)
        {
            // Durability is looked up from the event name, with separate values for each rock and
            // tree grade. Any other name gives 0.
            switch (sMasName)
            {
                case "岩":
                case "木":
                    return 1;
                case "岩2":
                    return 3;
                case "木2":
                    return 4;
                case "岩3":
                    return 5;
                case "木3":
                    return 6;
            }
            return 0;
        }




        /// <summary>
		/// 画像を指定位置に移動
		/// </summary>
		protected void SetImagePosition(float x, float z)
        {
            // Moves every terrain image horizontally but keeps its current height (y).
            ImangeList.ForEach(o =>
            {
                Vector3 v3 = o.transform.position;
                v3.x = x;
                v3.z = z;
                o.transform.position = v3;
            });

            return;
        }


        

        /// <summary>
        /// まとめて設定
        /// </summary>
        /// <param name="s"></param>
        /// <param name="s2"></param>
        /// <param name="y"></param>
        /// <param name="mapName"></param>
        /// <param name="replacemas"></param>
        /// <param name="replaceSakumotsu"></param>
        public void SetNewDataForMasList(string s, string s2, float y, string mapName, bool replacemas, bool replaceSakumotsu
            , int startx, int starty, int rangeX, int rangeY)
        {
            // 見る領域の広さ
            int startOffsetX = startx;
            // Unlike IsTagayasu, the start offsets are added to this cell's coordinates rather
            // than subtracted.
            int startOffsetY = starty;
            int offsetX = rangeX;
            int offsetY = rangeY;

            Map.GetInstance().GetMasDataList(m_x + startOffsetX, m_y + startOffsetY, offsetX, offsetY, mapName)
                .ForEach(m =>
                {
                    // Every cell in the area takes the new names and joins this cell's group. Only
                    // this cell draws an image, so a multi-cell object is drawn once.
                    m.SetNewData(s, s2, y, mapName, replacemas, replaceSakumotsu,m == this, this);

                    if (m == this)
                    {
                        // 開発だった場合は画像描画位置を調整
                        m.SetImagePosition(NaturalPos.x + ((startOffsetX + offsetX) / 2f) * Map.GetInstance().MasSize
                            , NaturalPos.z + ((startOffsetY + offsetY) / 2f) * Map.GetInstance().MasSize);
                    }
                    return;
                });
            return;
        }

        /// <summary>
        /// 水だった時
        /// </summary>
        public bool IsWater
        {
            get
            {
                // 水揚げだったら成長する
                return GetMasName() != "水あげ" && (GetMasName().Contains("水") || GetMasName().Contains("川"));
            }
        }

        public UnityEngine.Vector3 NaturalPos
        {
            get
            {
                // The world position is computed by Map from this cell's coordinates.
                return Map.GetInstance().GetPos(this);
            }
        }


        /// <summary>
        /// 親を考慮した耐久値
        /// </summary>
        public int Taikyuu
        {
            get {
                // Reads durability from the root, matching how TaikyuuDown spends it.
                if (m_parentMas != null) { return m_parentMas.Taikyuu; }
                return m_taikyuu; }
        }

        /// <summary>
        /// 画像配列
        /// </summary>
        public List<GameObject> ImangeList
        {

            get { 
                  // This lazy creation covers deserialized instances whose non-serialized list is
                  // null.
                  if( imageList == null ) { imageList = new List<GameObject>(); }
                  return imageList; }
        }
        
        /// <summary>
        /// 作物配列
        /// </summary>
        public List<GameObject> SakumotsuList
        {
            get {
                  if( sakumotsuList == null ) { sakumotsuList = new List<GameObject>(); }
                  return sakumotsuList; }
        }
        
        /// <summary>
        /// マス画像設定
        /// </summary>
        protected void SetMasImage(string sname, float yplus = 0.1f,string parent = null)
        {
            // Nothing is recorded when the name is empty or when ObjectManager returns null.
            if( !String.IsNullOrEmpty(sname) )
            {
                GameObject obj = ObjectManager.CreateObject( sname ,this, yplus,parent);
                if( obj != null )
                {
                    ImangeList.Add(obj);
                }
            }
        }
        protected void SetSakumotsuImage(string sname, float yplus = 0.1f,string parent = null)
        {
            if( !String.IsNullOrEmpty(sname) )
            {
                GameObject obj = ObjectManager.CreateObject( sname , this, yplus,parent);
                if( obj != null )
                {
                    SakumotsuList.Add( obj );
                }
            }

        }

        
        public static bool operator ==(Mas mas1, Mas mas2)
        {
            // The object casts compare references, so this operator does not call itself. Two
            // nulls are equal, a single null is unequal, and otherwise only the coordinates are
            // compared.
            if ((object)mas1 == null || (object)mas2 == null) { return (object)mas1 == null && (object)mas2 == null; }
            return mas1.m_x == mas2.m_x && mas1.m_y == mas2.m_y;
        }

        public static bool operator !=(Mas mas1, Mas mas2)
        {
            return !(mas1 == mas2);
        }
    }
}
