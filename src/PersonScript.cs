/*
 * Drives one walking character on a square grid. Each frame, once Initialize has supplied a
 * PersonData and while no message is shown, Update turns the character toward its target point,
 * steps it there, advances the sprite-sheet animation and lets the move type trigger random
 * wandering. Movement works on a single target vector: MoveRandom, SetTargetMas and SetMas set it,
 * and MoveToTargetMas consumes it. The facing stored in the shared PersonData selects both the
 * sprite row and the squares the Progress properties look at. Objects held by the character are
 * cloned as children and kept in a list that End and ClearHavingObjects destroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets._PlayerScript
{
    public class PersonScript : MonoBehaviour
    {
        /// <summary>
        /// 歩行カウント
        /// </summary>
        protected int m_dwHokouCnt;

        /// <summary>
        /// 人の情報
        /// </summary>
        protected PersonData m_PersonData;

        /// <summary>
        /// 初期化したか
        /// </summary>
        protected bool m_isInit;


        /// <summary>
        /// When true, Update skips all per-frame work for this character.
        /// </summary>
        protected bool m_isEnd;

        /// <summary>
        /// 人キャラの動き始め終わりを調整
        /// </summary>
        protected Vector3 m_targetVec3;

        /// <summary>
        /// Cached in Start; SetMuki and MoveToTargetMas pass it to SetMukiDot, which looks the
        /// renderer up itself while this is still null.
        /// </summary>
        Renderer m_pRenderer;

        /// <summary>
        /// アニメ中のキャラ名
        /// </summary>
        protected string m_sAnimeDot;

        /// <summary>
        /// 投げアニメーション
        /// </summary>
        protected Throw m_throw;

        protected bool m_isPersonMove = true;

        /// <summary>
        /// 人のスピード
        /// </summary>
        double m_dwSpeed = 2;

        public bool IsPersonMove
        {
            get { return m_isPersonMove; }
            set { m_isPersonMove = value; }
        }


        /// <summary>
        /// Sets the per-frame step length MoveToTargetMas uses when no speed argument is given; the
        /// default is 2 world units per Update.
        /// </summary>
        public void SetSpeed(double speed)
        {
            m_dwSpeed = speed;
        }

        void Start()
        {
            // Starting with the target at the current position means early MoveToTargetMas calls
            // leave the character where it stands.
            m_targetVec3 = transform.position;
            m_pRenderer = GetComponent<Renderer>();
        }

        /// <summary>
        /// Returns 2.5, or 2.5 squared (6.25) while InputKey.IsButton1 is held.
        /// </summary>
        public static float MoveSpeed
        {
            get
            {
                
                if (InputKey.IsButton1)
                {
                    return 2.5f * 2.5f;
                }
                return 2.5f;
            }
        }


        /// <summary>
        /// 所持しているオブジェクトのリスト
        /// </summary>
        List<GameObject> m_pHavingGameObjectList = new List<GameObject>();

        /// <summary>
        /// Defaults to standing still; UpdateNormal only wanders for E_Random and E_Help.
        /// </summary>
        ECharaMoveType m_eMoveType = ECharaMoveType.E_Kotei;

        void Update()
        {
            // All four conditions must hold: not ended, no message on screen, m_isInit set (by
            // Initialize, which also supplies the m_PersonData the calls below dereference), and
            // the object active in the hierarchy.
            if (!m_isEnd && !MessageDisp.IsMessage && m_isInit && gameObject.activeInHierarchy)
            {
                // Facing is recomputed from the target every frame before the step, so it follows
                // the walk direction; once the target is reached, GetMuki keeps the last facing.
                m_PersonData.m_eMuki = GetMuki(m_targetVec3, transform.position);
                MoveToTargetMas();
                DotUpdate();
                UpdateNormal();
            }
        }

        /// <summary>
        /// Turns this character toward ppl2 and redraws its sprite row; with isViceVersa the other
        /// character turns back toward this one, and it is passed false so the mutual call stops
        /// after one round.
        /// </summary>
        public virtual void SetMuki(PersonScript ppl2, bool isViceVersa = true)
        {
            m_PersonData.m_eMuki = GetMuki(ppl2.transform.position, transform.position);
            SetMukiDot(m_pRenderer);
            DotUpdate();
            if (isViceVersa)
            {
                ppl2.SetMuki(this, false);
            }
        }


        /// <summary>
        /// Destroys every held clone while keeping the list object; ClearHavingObjects additionally
        /// swaps in a new list and empties the saved held-object string.
        /// </summary>
        public virtual void End()
        {
            if (m_pHavingGameObjectList != null)
            {
                foreach (GameObject obj in m_pHavingGameObjectList)
                {
                    Destroy(obj);
                }
            }
        }

        protected virtual void UpdateNormal()
        {
            // E_Random and E_Help behave the same: on each frame where
            // CommonFunctions.IsKakuritsu100(1) returns true, a new neighbouring target is picked;
            // other types do nothing.
            switch (MoveType)
            {
                case ECharaMoveType.E_Random:
                    if (CommonFunctions.IsKakuritsu100(1))
                    {
                        MoveRandom();
                    }
                    break;
                case ECharaMoveType.E_Help:
                    if (CommonFunctions.IsKakuritsu100(1))
                    {
                        MoveRandom();
                    }
                    break;
                default:
                    break;
            }
          
        }

        /// <summary>
        /// Reduces the horizontal offset from currentPos to targetVec3 to one of four facings,
        /// ignoring y. The larger axis wins and ties go to z: (3, 0, -5) gives SHITA and (4, 0, 4)
        /// gives UE. A zero offset keeps the current facing, so m_PersonData must be set.
        /// </summary>
        public E_Muki GetMuki(Vector3 targetVec3, Vector3 currentPos)
        {
            //現在の向き参照
            Vector3 direction = targetVec3 - currentPos;

            if (direction.x == 0 && direction.z == 0)
            {
                return m_PersonData.m_eMuki;
            }

            if (Mathf.Abs(direction.x) > Mathf.Abs(direction.z))
            {
                if (direction.x > 0)//東
                {
                    return E_Muki.MIGI;
                }
                return E_Muki.HIDARI;
            }

            if (direction.z > 0)
            {
                return E_Muki.UE;
            }
            return E_Muki.SHITA;

        }

        /// <summary>
        /// Moves one step of dwSpeed world units toward m_targetVec3; a positive speed argument
        /// overrides m_dwSpeed for this call only.
        /// </summary>
        public virtual void MoveToTargetMas(double speed = 0)
        {
            double dwSpeed = m_dwSpeed;
            if (speed > 0)
            {
                dwSpeed = speed;               
            }

            //距離が近づいた時止める
            if (Vector3.Distance(m_targetVec3, transform.position) < dwSpeed)
            {
                // Within one step of the target the character snaps onto it; the difference below
                // is then zero, and Unity normalizes a zero vector to zero, so nothing more is
                // added. With speed 2, a target 1.5 away is reached by this snap, while one 5 away
                // is approached by 2.
                transform.position = m_targetVec3;
            }

            //位置修正
            Vector3 vec = m_targetVec3 - transform.position;
            // Scaling the unit direction keeps every step the same length at any distance; an
            // offset of (6, 0, 8) at speed 2 gives a step of (1.2, 0, 1.6).
            vec = vec.normalized * (float)dwSpeed;


            transform.position += vec;


            // Height is forced back to ground level after each step, whatever y the target has.
            SetYPosition();


            SetMukiDot(m_pRenderer);
        }

        /// <summary>
        /// Puts the character at the fixed height 0.5; virtual so subclasses can choose another
        /// height.
        /// </summary>
        protected virtual void SetYPosition()
        {
            Vector3 pos = transform.position;
            pos.y = 0.5f;
            transform.position = pos;
        }

        /// <summary>
        /// Must run before Update does anything. It links the PersonData back to this script, picks
        /// a random facing from values 0 to 3 (the int form of Random.Range excludes its upper
        /// bound) and loads the sprite sheet.
        /// </summary>
        public virtual void Initialize(PersonData p)
        {
            m_isInit = true;
            m_PersonData = p;
            m_PersonData.PScript = this;
            m_PersonData.m_eMuki = (E_Muki)UnityEngine.Random.Range(0, 4);

            InitTexture();

        }

        /// <summary>
        /// Loads the sheet keyed by dot/ plus the person's KeyName into this renderer's material.
        /// </summary>
        protected void InitTexture()
        {
            string sKey = "dot/" + m_PersonData.KeyName;
            GetComponent<Renderer>().material.mainTexture = TextureManager.GetTexture(sKey);
        }

        /// <summary>
        /// Places the character directly on square (x, y) at height 16 and makes that spot the
        /// target too, so the next MoveToTargetMas has no horizontal distance to cover.
        /// </summary>
        protected void SetMas(int x, int y)
        {
            Vector3 v3 = Map.GetInstance().GetPos(new Mas(x, y));
            v3.y = 16.0f;
            transform.position = v3;
            m_targetVec3 = v3;
        }

        /// <summary>
        /// Converts the target point back to a grid square through the map.
        /// </summary>
        public Mas TargetMas
        {
            get { return Map.GetInstance().GetMas(m_targetVec3); }
        }

        /// <summary>
        /// Targets the square's NaturalPos. With isDirectly the character is placed there at once
        /// at ground height; otherwise Update walks it there.
        /// </summary>
        public virtual void SetTargetMas(float x, float y, bool isDirectly = false)
        {
            m_targetVec3 = new Mas(x, y).NaturalPos;
            if (isDirectly)
            {
                transform.position = m_targetVec3;

                SetYPosition();
            }
        }

        /// <summary>
        /// Returns the shared PersonData; every call also sets m_isInit to true.
        /// </summary>
        public PersonData GetPersonData()
        {
            m_isInit = true;
            return m_PersonData;
        }

        /// <summary>
        /// Unity's Vector3 equality allows a tiny tolerance, so this is true once position and
        /// target practically coincide, including height.
        /// </summary>
        public bool IsMoveEnd
        {
            get { return m_targetVec3 == transform.position; }
        }

        public Mas MasData
        {
            get
            {
                return Map.GetInstance().GetMas(transform.position);
            }
        }

        /// <summary>
        /// 向いている方向の人を取得する
        /// </summary>
        /// <returns></returns>
        public PersonData ProgressPerson
        {
            // Person on the square ahead, looked up through PersonManager.
            get
            {
                return PersonManager.GetPersonData(ProgressMasData);
            }
        }

        /// <summary>
        /// Square one step ahead in the facing direction, built from the current square's
        /// coordinates without consulting the map; an unrecognised facing returns the current
        /// square.
        /// </summary>
        public Mas ProgressMasDataIgnoreRange
        {
            get
            {
                Mas currentMas = MasData;
                switch (GetPersonData().m_eMuki)
                {
                    case E_Muki.UE:
                        return new Mas(currentMas.m_x, currentMas.m_y + 1);
                    case E_Muki.SHITA:
                        return new Mas(currentMas.m_x, currentMas.m_y - 1);
                    case E_Muki.MIGI:
                        return new Mas(currentMas.m_x + 1, currentMas.m_y);
                    case E_Muki.HIDARI:
                        return new Mas(currentMas.m_x - 1, currentMas.m_y);
                    default:
                        return currentMas;
                }
            }
        }


        /// <summary>
        /// Same neighbour as ProgressMasDataIgnoreRange, but resolved through Map.GetMas, so the
        /// result is whatever the map returns for those coordinates.
        /// </summary>
        public Mas ProgressMasData
        {
            get
            {
                Mas currentMas = MasData;

                switch (GetPersonData().m_eMuki)
                {
                    case E_Muki.UE:
                        return Map.GetInstance().GetMas(currentMas.m_x, currentMas.m_y + 1);
                    case E_Muki.SHITA:
                        return Map.GetInstance().GetMas(currentMas.m_x, currentMas.m_y - 1);
                    case E_Muki.MIGI:
                        return Map.GetInstance().GetMas(currentMas.m_x + 1, currentMas.m_y);
                    case E_Muki.HIDARI:
                        return Map.GetInstance().GetMas(currentMas.m_x - 1, currentMas.m_y);
                    default:
                        return currentMas;
                }

            }
        }


        /// <summary>
        /// Looks 16 world units ahead of the current position in the facing direction and asks the
        /// map which square that point lies in.
        /// </summary>
        public Mas ProgressHalfMasData
        {
            get
            {
                Mas currentMas = MasData;
                float half = 16f;
                switch (GetPersonData().m_eMuki)
                {
                    case E_Muki.UE:
                        return Map.GetInstance().GetMas(transform.position + new Vector3(0, 0, half));
                    case E_Muki.SHITA:
                        return Map.GetInstance().GetMas(transform.position - new Vector3(0, 0, half));
                    case E_Muki.MIGI:
                        return Map.GetInstance().GetMas(transform.position + new Vector3(half, 0, 0));
                    case E_Muki.HIDARI:
                        return Map.GetInstance().GetMas(transform.position - new Vector3(half, 0, 0));
                    default:
                        return currentMas;
                }
            }
        }

        public ECharaMoveType MoveType
        {
            get { return m_eMoveType; }
            set
            {
                m_eMoveType = value;
            }
        }

        /// <summary>
        /// Advances the walk animation by one tick. Every 10 ticks the frame column becomes (count
        /// / 10) % 3, so ticks 0, 10, 20, 30 and 40 show columns 0, 1, 2, 0 and 1, each held for 10
        /// ticks. When the counter is exactly 30, UpdateDotAction also runs.
        /// </summary>
        public virtual void DotUpdate()
        {
            bool isDotHyouji = MasData.IsGamenNai();
            

            if (m_dwHokouCnt % 10 == 0)
            {
                Vector2 offset = GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
                Vector2 scale = GetComponent<Renderer>().material.GetTextureScale("_MainTex");
                if (m_dwHokouCnt == 30)
                {
                    UpdateDotAction();
                }

                int len_ = (m_dwHokouCnt / 10) % 3;

                SetDotTextureOffsetX(offset, len_);
            }


            // While the throwing sheet is the active one, the throw is advanced on every tick as
            // well.
            if (!string.IsNullOrEmpty(m_sAnimeDot))
            {
                switch (m_sAnimeDot)
                {
                    case "dot/幽香_投げる":
                        UpdateThrow();
                        break;
                }
                
            }

            // Counts every call, including the ones SetMuki makes, so turning also advances the
            // animation by one tick.
            m_dwHokouCnt++;
        }

        /// <summary>
        /// 投げアニメーションのアップデート
        /// </summary>
        protected void UpdateThrow()
        {
            // The Throw is created on first use with the held objects and the facing at that
            // moment, then reused on later ticks.
            if (m_throw == null)
            {
                m_throw = new Throw(m_pHavingGameObjectList, GetPersonData().m_eMuki);
            }
            m_throw.Update();
        }

        /// <summary>
        /// Picks the sprite row from the facing by setting the texture's y offset in quarters: UE
        /// 0, MIGI 0.25, HIDARI 0.5, SHITA 0.75. Any other value keeps the current row, and the x
        /// offset (animation column) is not touched.
        /// </summary>
        protected void SetMukiDot(Renderer pRenderer)
        {
            if (pRenderer == null)
            {
                pRenderer = transform.GetComponent<Renderer>();
            }

            Vector2 offset = pRenderer.material.GetTextureOffset("_MainTex");//方向画像のリソース取り出し
            float scale_y = offset.y;

            switch (m_PersonData.m_eMuki)
            {
                case E_Muki.SHITA:
                    scale_y = 3 * 0.25f;
                    break;
                case E_Muki.UE:
                    scale_y = 0.0f;

                    break;
                case E_Muki.MIGI:
                    scale_y = 0.25f;

                    break;
                case E_Muki.HIDARI:
                    scale_y = 0.5f;

                    break;
            }

            //メインの画像をずらす計算
            offset.y = scale_y;
            pRenderer.material.SetTextureOffset("_MainTex", offset);
        }



        /// <summary>
        /// 所持していたオブジェクトのセット
        /// </summary>
        public void SetHavingGameObject(Mas mas)
        {

            //オブジェクト
            foreach (GameObject obj in mas.ImangeList)
            {
                // Each image on the square is cloned rather than moved, parented to this character
                // at local z -5 with unit scale, and tracked so End and ClearHavingObjects can
                // destroy it.
                GameObject temp = Instantiate(obj) as GameObject;
                temp.transform.parent = transform;
                temp.transform.localPosition = new Vector3(0, 0, -5);
                temp.transform.localScale = new Vector3(1, 1, 1);
                m_pHavingGameObjectList.Add(temp);
            }
        }

        /// <summary>
        /// 所持していたオブジェクトのセット
        /// </summary>
        public void LoadHavingGameObject(string str)
        {
            // Clones the object ObjectManager returns for str and activates the clone explicitly;
            // its placement matches SetHavingGameObject.
            GameObject baseobj = ObjectManager.GetObject(str);
            GameObject obj = Instantiate(baseobj) as GameObject;

            obj.SetActive(true);

            obj.transform.parent = transform;
            obj.transform.localPosition = new Vector3(0, 0, -5);
            obj.transform.localScale = new Vector3(1, 1, 1);
            m_pHavingGameObjectList.Add(obj);

        }

        protected void ClearHavingObjects()
        {

            //オブジェクトを見えなくする
            foreach (GameObject obj in m_pHavingGameObjectList)
            {
                Destroy(obj);
            }
            // A new list replaces the destroyed clones, and the saved held-object string is
            // emptied to match.
            m_pHavingGameObjectList = new List<GameObject>();
            m_PersonData.StrHavingObject = string.Empty;
        }

        /// <summary>
        /// Hook that DotUpdate calls when the animation counter equals 30; empty in this class.
        /// </summary>
        protected virtual void UpdateDotAction()
        {
        }

        /// <summary>
        /// ランダムに移動
        /// </summary>
        public void MoveRandom()
        {


            // Candidates are the four orthogonal neighbours of the current square.
            List<Mas> nextmasList = new List<Mas>();
            nextmasList.Add(new Mas(MasData.m_x, MasData.m_y + 1));
            nextmasList.Add(new Mas(MasData.m_x, MasData.m_y - 1));
            nextmasList.Add(new Mas(MasData.m_x + 1, MasData.m_y));
            nextmasList.Add(new Mas(MasData.m_x - 1, MasData.m_y));


            // Only squares passing Mas.IsFeasible and IsMovable remain; if none do, the target is
            // left unchanged and the character stays put.
            nextmasList = nextmasList.Where(m => m.IsFeasible() && IsMovable(m)).ToList();

            if (nextmasList.Count > 0)
            {
                // The int form of Random.Range excludes the upper bound, so index is always within
                // the list.
                int index = UnityEngine.Random.Range(0, nextmasList.Count);

                Mas nextmas = nextmasList[index];

                SetTargetMas(nextmas.m_x, nextmas.m_y);
            }
        }

        /// <summary>
        /// A square is walkable only when the map returns a Mas equal to the candidate, that square
        /// reports IsMovable, and PersonManager finds nobody there or finds this same character.
        /// </summary>
        protected bool IsMovable(Mas mas)
        {
            //マップの実体を取得
            Mas map = Map.GetInstance().GetMas(mas.m_x, mas.m_y);

            if (mas == map)
            {
                //動けるマスなら
                if (map.IsMovable())
                {
                    PersonData person = PersonManager.GetPersonData(mas, m_PersonData, true);
                    //人がいなければ
                    if (person == null || person == m_PersonData)
                    {
                        return true;
                    }
                }
            }
            return false;
        }



        /// <summary>
        /// シェーダーを変更する
        /// </summary>
        /// <param name="shadername"></param>
        public void ChangeShader(string shadername)
        {
            // Works on the renderer cached in Start; Shader.Find returns null when no shader has
            // that name.
            Shader shader = Shader.Find(shadername); // シェーダーを取得
            m_pRenderer.material.shader = shader; // マテリアルに設定
        }

        /// <summary>
        /// ドット絵の色変更
        /// </summary>
        /// <param name="color"></param>
        public void SetDotColor(Color color)
        {
            // Writes _TintColor only when it differs from the current value.
            if (GetComponent<Renderer>().material.GetColor("_TintColor") != color)
            {
                GetComponent<Renderer>().material.SetColor("_TintColor", color);
            }
        }

        /// <summary>
        /// Converts a world position to its square, then applies the same checks as IsMovable(Mas).
        /// </summary>
        protected bool IsMovable(Vector3 vec3)
        {
            Mas mas = Map.GetInstance().GetMas(vec3);
            return IsMovable(mas);
        }


        /// <summary>
        /// Sets the animation column: offset.x becomes the index divided by 3, so index 2 gives
        /// about 0.667, while the y offset passed in is kept.
        /// </summary>
        public void SetDotTextureOffsetX(Vector2 offset, int dwHokouCnt)
        {
            offset.x = 1 / 3.0f * dwHokouCnt;

            GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
        }
    }
}
