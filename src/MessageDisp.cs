/*
 * Runs a line-based event script for a Unity game: text lines are typed out one character per
 * frame in a message window, lines starting with '*' are commands, and lines starting with ';' are
 * labels or comments. A constructor or SetScript splits the script into m_vtMessage. The owner
 * then calls Move once per frame to advance, Draw to render, and IsEnd to learn when the script
 * has finished. Move hands the frame to an active title, staff roll or shop overlay, to the
 * bulk-skip loop, or to MoveScript, which switches on m_eState to wait on sleeps, pauses, choices,
 * recruitment, camera moves or character walks before reading more lines. ExeCommand changes the
 * message list, save data, field objects, and the portrait and background fields that Draw reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Threading;

namespace Assets._PlayerScript
{
    //メッセージ表示クラス
    public class MessageDisp
    {
        //吹き出しに一行当たりで表示できる文字の最大数
        private const int mojiWidthCnt = 22;

        /// <summary>
        /// Title overlay created by TTL; while it is set, Move runs and draws it instead of the
        /// script until it reports IsEnd.
        /// </summary>
        private DrawTitle m_tDrawTitle;

        /// <summary>
        /// Staff roll created by ENDING; while it is set, Move and Draw handle only it, all
        /// skipping stays off, and MoveScript does not mark the script ended.
        /// </summary>
        private StaffRoll m_staffRoll;

        /// <summary>
        /// Shop opened by a SHOP_ command or by accepting recruitment; Move updates and draws it
        /// each frame and drops it once it ends.
        /// </summary>
        private ScriptEvent m_tShop;

        /// <summary>
        /// Full-screen background name set by BAK, IMG and STL; Draw prefers it over
        /// m_sMinBackImage.
        /// </summary>
        protected string m_sBackImage;

        /// <summary>
        /// Small centered background set by BK2; it is drawn only while m_sBackImage is empty.
        /// </summary>
        protected string m_sMinBackImage;

        /// <summary>
        /// Set by STL; while it is non-empty, DrawPerson skips drawing portrait images.
        /// </summary>
        private string m_stilImage;

        private float m_dwDark;

        private float m_dwDark2 = 255;

        //余韻状態にならずに遷移するまでのメッセージが表示されない時間
        protected int dwTime;

        //余韻状態にならずに遷移するまでの時間（2回目以降）
        protected int dwMaxTime = (150);

        //余韻状態にならずに遷移するまでの時間（2回目以降）
        protected int dwMinTime = 5;

        /// <summary>
        /// Cleared by SPC Disable and by ENDING, and no code in this class sets it back to true; it
        /// gates the key and skip shortcuts for sleeps and for the text-advance test.
        /// </summary>
        private bool m_canSkip = true;

        /// <summary>
        /// Recruit prompt built by NAKAMA; MoveScript reads its answer in the E_SCRIPT_RECRUIT
        /// state.
        /// </summary>
        private RecruiteCommandBox m_tRecruitCommandBox;

        /// <summary>
        /// Portrait data for the left, right and center slots, set by the LPH/RPH/CPH command
        /// family or SetPerson and cleared by the N..H commands.
        /// </summary>
        private PersonData m_pLeft;

        private PersonData m_pRight;

        private PersonData m_pCenter;

        /// <summary>
        /// Raw script text; the lines actually read come from m_vtMessage.
        /// </summary>
        private string m_sScript;
        
        /// <summary>
        /// Current mode; MoveScript dispatches on it, and Draw shows text only in some modes.
        /// </summary>
        protected ScriptState m_eState;

        /// <summary>
        /// Frame counter for SLP and WAT, counting up to sleepNum, the frame count given to the
        /// command.
        /// </summary>
        private int sleepCnt;

        private int sleepNum;

        /// <summary>
        /// The portrait commands and SetPerson set at most one of these three focus flags at a
        /// time; DrawAllPersons draws the flagged slot in focus.
        /// </summary>
        private bool m_isDrawLeftPerson;

        private bool m_isDrawRightPerson;

        private bool m_isDrawCenterPerson;

        /// <summary>
        /// Per-slot slide counters, moved toward 25 while focused and toward 0 otherwise;
        /// DrawPerson shifts the portrait by them.
        /// </summary>
        private float m_dwDrawLeftCnt;

        private float m_dwDrawRightCnt;

        private float m_dwDrawCenterCnt;

        /// <summary>
        /// Mirror flags passed to DrawTatieImage; only the left slot starts mirrored.
        /// </summary>
        private bool m_isLeftReverse = true;

        private bool m_isCenterReverse;

        private bool m_isRightReverse;

        /// <summary>
        /// Extra portrait arguments that follow the person key in the slot commands, passed to
        /// DrawTatieImage.
        /// </summary>
        private List<string> m_slistLeftSabun;

        private List<string> m_slistCenterSabun;

        private List<string> m_slistRightSabun;

        /// <summary>
        /// m_isSkip and m_isAllSkip force text to complete and sleeps to end; m_isAllSkip also
        /// drives the bulk-skip loop in Move. Commands that need the player's attention clear both.
        /// </summary>
        private bool m_isSkip;

        protected bool m_isAllSkip;
        
        //描画レイヤーの順序
        private List<int> m_vtDrawPersonLayer = new List<int> { 0, 1, 2 };

        /// <summary>
        /// Characters walking under MV2, MV3, MV4 or MOV; the E_SCRIPT_PERSONMOVE state removes
        /// each one once its route is done.
        /// </summary>
        private List<PersonScript> m_moveppl = new List<PersonScript>();

        /// <summary>
        /// Objects spawned by MAK; GetObject falls back to them by name and IsEnd destroys them.
        /// </summary>
        private List<GameObject> m_vtPplObj = new List<GameObject>();

        /// <summary>
        /// Remaining route cells per walking character; the head of each list is the cell it is
        /// currently heading to.
        /// </summary>
        private Dictionary<PersonScript, List<MasMove>> m_routeMasToTargetList = new Dictionary<PersonScript, List<MasMove>>();

        /// <summary>
        /// BGM resource name captured by SetScript; RSN and END restart it.
        /// </summary>
        private string m_sound;

        /// <summary>
        /// Label-to-line map filled as label lines are passed over; Skip does its own linear search
        /// of m_vtMessage instead.
        /// </summary>
        private Dictionary<string, int> dicLabel = new Dictionary<string, int>();
        //シーンスクリプトクラス外から見た進捗数
        public static int exDwProgress = 0;

        /// <summary>
        /// Camera center captured on each SetScript call.
        /// </summary>
        private Vector3 m_startCameraPos = new Vector3(-1f, -1f, -1f);

        /// <summary>
        /// Static, so it is shared by every instance: it is set once any message is drawn, which
        /// makes later blank lines still show an empty panel, and it is cleared by NWK.
        /// </summary>
        protected static bool m_isWaku;

        /// <summary>
        /// Working lines of the script; RED, TALK, SHUKKA and the tag handling rewrite it in place,
        /// and Line indexes into it.
        /// </summary>
        protected List<string> m_vtMessage = new List<string>();

        /// <summary>
        /// Two-way choice built by SEN or SENTAKU.
        /// </summary>
        private Sentakushi m_tSentakushi;

        /// <summary>
        /// Set when reading runs past the last line or END executes; IsEnd reports it.
        /// </summary>
        protected bool m_isEnd;

        private Rect m_rect;

        /// <summary>
        /// m_dwLine is the current index into m_vtMessage; m_dwRow is how many characters of that
        /// line are revealed.
        /// </summary>
        protected int m_dwLine;

        private int m_dwRow;

        /// <summary>
        /// When true, Draw keeps showing the last line and portraits after the script has run out.
        /// </summary>
        private bool m_isDispForever;

        /// <summary>
        /// Speaker name set by KOE and drawn above the message box; a focused portrait clears it
        /// and shows its own key instead.
        /// </summary>
        private string m_sNameLabel = string.Empty;

        /// <summary>
        /// Base draw layer of the message window; SetLayer changes it.
        /// </summary>
        private int m_layer = 4;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sPath">ファイルのパス</param>
        /// <param name="isFromFile">ファイルから読み込むか文字列から読み込むか</param>
        /// <param name="isEventPath">イベントフォルダから読み込むか</param>
        public MessageDisp(string sPath, bool isFromFile, bool isEventPath)
        {
            string sScript = string.Empty;
            // With isFromFile the text is read through ReadResource from the Event folder, or the
            // Scripts folder when isEventPath is false; otherwise sPath is the script text itself.
            if (isFromFile)
            {
                string sFilePath = "Event/" + sPath;

                if (!isEventPath)
                {
                    sFilePath = "Scripts/" + sPath;
                }
                sScript = Global.GetInstance().ReadResource(sFilePath);
            }
            else
            {
                sScript = sPath;
            }
            // The wait setting maps to auto-advance limits: with MessageWait 2, dwMaxTime is
            // (5-2)*30 = 90 and dwMinTime is 10. At MessageWait 5, dwMaxTime is 0, which
            // MoveScript treats as no automatic advance. At 0, dwMaxTime is 150 and dwMinTime
            // keeps its default of 5.
            this.dwMaxTime = (5 - Global.setting3.MessageWait) * 30;

            if (Global.setting3.MessageWait > 0)
            {
                // This constructor scales dwMinTime by 5 per wait step; the parameterless one
                // scales it by 10.
                this.dwMinTime = 5 * Global.setting3.MessageWait;
            }
            this.Line = 0;
            this.dwTime = 0;
            this.m_eState = ScriptState.E_SCRIPT_NORMAL;
            this.SetScript(sScript, 0);   
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MessageDisp(bool isDispForever = false)
        {
            // Same timing setup as the file constructor, but no script is loaded; a caller
            // supplies one later through SetScript, SetShortMessage or AppendScript. With
            // isDispForever the last line stays on screen after the end.
            this.dwMaxTime = (5 - Global.setting3.MessageWait) * 30;

            if (Global.setting3.MessageWait > 0)
            {
                this.dwMinTime = 10 * Global.setting3.MessageWait;
            }
            this.Line = 0;
            this.dwTime = 0;
            this.m_eState = ScriptState.E_SCRIPT_NORMAL;
            this.m_isDispForever = isDispForever;
        }

        private static bool m_isMessage = false;
        /// <summary>
        /// Static flag for code outside the class: Move sets it every frame and IsEnd clears it
        /// once the script has ended.
        /// </summary>
        public static bool IsMessage
        {
            get
            {
                return m_isMessage;
            }
            set
            {
                if (value)
                {
                    m_isMessage = value;
                }
                else
                {
                    m_isMessage = value;
                }
            }
        }

        /// <summary>
        /// Counts stored lines, which are not trimmed, that begin with the prefix, so a line with
        /// leading spaces does not match.
        /// </summary>
        public int CountStartWith(string start)
        {
            return m_vtMessage.Count(s => s.StartsWith(start));
        }

        //現在の行数
        protected int Line
        {
            get
            {
                return this.m_dwLine;
            }
            // Changing the line always restarts the reveal at character 0, so every jump or
            // advance starts typing from the beginning of the new line.
            set
            {
                this.m_dwLine = value;
                this.m_dwRow = 0;
            }
        }

        /// <summary>
        /// スクリプトをセットするメソッド
        /// </summary>
        /// <param name="sScript">スクリプト</param>
        /// <param name="sLabel">スタートするラベル</param>
        public void SetScript(string sScript, string sLabel)
        {
            this.SetScript(sScript, 0);
            this.Skip(sLabel);
        }

        /// <summary>
        /// スクリプトをセットするメソッド
        /// </summary>
        /// <param name="sScript">スクリプト</param>
        /// <param name="dwLine">読み始める行数</param>
        public void SetScript(string sScript, int dwLine=0)
        {
            // The camera center and, below, the playing BGM are captured so RSN and END can go
            // back to that BGM.
            m_startCameraPos = CameraScript.Instance.GetCenterPoint();

            m_vtMessage.Clear();
            this.Line = dwLine;
            m_sScript = sScript;
            // Lines longer than 75 characters are cut only once: a 100-character line becomes
            // lines of 75 and 25, but a 200-character line becomes 75 and 125, and the second part
            // is left as it is.
            string[] sTempScript = m_sScript.Split('\n');
            int width = 75;
            foreach (string script in sTempScript)
            {
                if (script.Length > width)
                {
                    m_vtMessage.Add(script.Substring(0, width));
                    var next = script.Substring(width);
                    m_vtMessage.Add(next);
                }
                else
                {
                    m_vtMessage.Add(script);
                }
            }

            this.m_sound = Global.GetInstance().AudioSound.CurrentResourceName;
            // Resetting m_isEnd lets a finished instance be reused with new text.
            this.m_isEnd = false;
        }

        public void SetShortMessage(string sScript)
        {
            m_vtMessage.Clear();
            this.Line = 0;
            m_sScript = sScript;
            m_vtMessage.Add(m_sScript);
            // Shows one line complete at once: m_dwRow is set to its full length after the Line
            // setter zeroed it, so there is no typing effect. Camera and BGM are not captured
            // here.
            m_dwRow = m_vtMessage[0].Length;
            this.m_isEnd = false;
        }

        public void AppendScript(string sScript)
        {
            // Appended text is split on '\n' only, without the 75-character cut that SetScript
            // applies; a '\r' left at a line end is removed by Trim when the line is read.
            m_sScript = m_sScript + "\n" + sScript;
            string[] sTempMessage = sScript.Split('\n');
            m_vtMessage.AddRange(sTempMessage.ToArray());
        }

        /// <summary>
        /// スクリプトをセットするメソッド
        /// </summary>
        /// <param name="sFilePath">ファイルのパス</param>
        public void LoadFile(string sFilePath)
        {
            // The path goes to ReadResource as given, with no folder prefix.
            string sScript = Global.GetInstance().ReadResource(sFilePath);
            this.SetScript(sScript, 0);
        }

        //余韻状態になっているかを取得するメソッド
        public virtual bool IsEnd()
        {
            // While the script is ended, each call destroys the MAK-spawned objects and clears
            // IsMessage, so a caller can poll it once per frame after Move.
            if (m_isEnd)
            {
                m_vtPplObj.ForEach(g => 
                {
                   UnityEngine.Object.Destroy(g);
                });
                IsMessage = false;
            }
            return m_isEnd;
        }

        protected void SetLabel(string sLabel,int lineNum)
        {
            // A label defined again overwrites the earlier line number.
            this.dicLabel[sLabel] = lineNum;
        }

        /// <summary>
        /// スクリプトメッセージを進める
        /// </summary>
        /// <param name="isKeyOK">キー受け付け有無</param>
        public virtual void Move(bool isKeyOK=true)
        {
            // Priority each frame: a running fade suspends everything; then a title, staff roll or
            // shop overlay takes the whole frame; then bulk skip; otherwise one MoveScript step.
            IsMessage = true;
            if (MainScript.Instance.IsFadeInOutProgress)
            {
                return;
            }

            if (m_tDrawTitle != null)
            {
                // The title's IsEnd is checked right after its Move; on the frame it ends, script
                // processing continues in that same frame.
                m_tDrawTitle.Move();
                if (m_tDrawTitle.IsEnd)
                {
                    m_tDrawTitle = null;
                }
                else
                {
                    m_tDrawTitle.Draw();
                    return;
                }
            }

            if (m_staffRoll != null)
            {
                // The staff roll turns all skipping off, and this method never returns control to
                // the script while it exists.
                m_isAllSkip = false;
                m_isSkip = false;
                m_canSkip = false;
                m_staffRoll.Move();
                return;
            }

            if (m_tShop != null)
            {
                m_isAllSkip = false;
                m_isSkip = false;
                m_tShop.Update();
                if (m_tShop.IsEnd())
                {
                    // When the shop ends, NGUI2D.UpdateDrawOff runs before the shop is dropped,
                    // and the script resumes on the next frame.
                    NGUI2D.UpdateDrawOff();
                    m_tShop = null;
                }
                else
                {
                    m_tShop.Draw();
                }
                return;
            }

            if (m_isAllSkip)
            {
                // Bulk skip waits until no fade-out is pending. It then runs MoveScript in a tight
                // loop until the script ends or reaches a recruit or choice prompt, with a cap of
                // one million steps, and finally starts a fade-in.
                if (MainScript.Instance.m_fadeOut == null)
                {
                    int count = 0;
                    do
                    {
                        MoveScript(isKeyOK);
                        // Thread.Sleep(0) gives up the rest of the time slice to other ready
                        // threads on each step.
                        Thread.Sleep(0);
                        count++;
                    } while (!m_isEnd && m_eState != ScriptState.E_SCRIPT_RECRUIT && m_eState != ScriptState.E_SCRIPT_SENTAKUSHI && (count < 1000000));

                    MainScript.Instance.m_fadeIn = new FadeInOutData();
                    MainScript.Instance.m_fadeIn.Init(false);
                    m_isAllSkip = false;
                }
            }
            else if (InputKey.IsButtonSpaceDown && m_eState != ScriptState.E_SCRIPT_SENTAKUSHI && m_eState != ScriptState.E_SCRIPT_MVG && m_eState != ScriptState.E_SCRIPT_RECRUIT)
            {
                // Space starts bulk skip except during choices, recruitment or MVG; the fade-out
                // started here covers the jump, and the loop above runs once that fade-out field
                // is null again.
                m_isAllSkip = true;
                if (MainScript.Instance.m_fadeOut == null)
                {
                    MainScript.Instance.m_fadeOut = new FadeInOutData();
                    MainScript.Instance.m_fadeOut.Init(false);
                }
            }
            else
            {
                MoveScript(isKeyOK);
            }
        }

        protected bool MovePerson(PersonScript ppl)
        {
            // Walks one character along its route by one step per call. Arrival is judged by
            // comparing the x and z of the target cell with those of the character's current cell,
            // each formatted to three decimals. It returns true only on a call where the character
            // is already at its target and the route is empty: for route [A, B], arriving at A
            // pops A and targets B, arriving at B pops B, and the following call returns true.
            if (ppl.TargetMas.NaturalPos.x.ToString(".000") != ppl.MasData.NaturalPos.x.ToString(".000") || ppl.TargetMas.NaturalPos.z.ToString(".000") != ppl.MasData.NaturalPos.z.ToString(".000"))
            {
                ppl.MoveToTargetMas(6);
                ppl.DotUpdate();
            }
            else
            {
                // On arrival the transform is snapped onto the target cell, keeping its height.
                ppl.transform.position = new Vector3(ppl.TargetMas.NaturalPos.x, ppl.transform.position.y, ppl.TargetMas.NaturalPos.z);
                if (m_routeMasToTargetList[ppl].Count > 0)
                {
                    m_routeMasToTargetList[ppl].Remove(m_routeMasToTargetList[ppl].First());
                    if (m_routeMasToTargetList[ppl].Count > 0)
                    {
                        
                        ppl.SetTargetMas(m_routeMasToTargetList[ppl].First().m_mas.m_x, m_routeMasToTargetList[ppl].First().m_mas.m_y, false);
                        // Facing comes from the route step and is set together with each new
                        // target.
                        ppl.GetPersonData().m_eMuki = m_routeMasToTargetList[ppl].First().m_eMuki;
                    }
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// スクリプトを進める処理
        /// </summary>
        /// <param name="isKeyOK"></param>
        protected void MoveScript(bool isKeyOK)
        {
            // ENDPROCESS lasts one call after a camera move or walk, then normal reading resumes
            // on the next call.
            if (m_eState == ScriptState.E_SCRIPT_ENDPROCESS)
            {
                m_eState = ScriptState.E_SCRIPT_NORMAL;
                return;
            }
            else if (m_eState == ScriptState.E_SCRIPT_SLP || m_eState == ScriptState.E_SCRIPT_SLP2)
            {
                // SLP and WAT count calls; when skipping is allowed, a key press or a skip flag
                // jumps straight to the end. The state returns to normal on the call after the
                // count is reached, so SLP 30 blocks reading for 31 calls.
                if (this.sleepCnt < this.sleepNum)
                {
                    this.sleepCnt++;
                    if (m_canSkip && ((InputKey.IsButton0Down && isKeyOK) || m_isSkip || m_isAllSkip))
                    {
                        this.sleepCnt = this.sleepNum;
                    }
                }
                else
                {
                    m_eState = ScriptState.E_SCRIPT_NORMAL;
                }
            }
            else if (m_eState == ScriptState.E_SCRIPT_STOP)
            {
                // A pause from a [p] or [n] tag ends on a key press, a skip flag, or once dwTime
                // reaches dwMaxTime; this check ignores m_canSkip and isKeyOK. dwTime grows by
                // MessageWait squared per call, so from 0 at MessageWait 2 it needs 23 calls to
                // reach 90. At 0 it never grows, so only input or skipping ends the pause.
                if (InputKey.IsButton0Down || m_isSkip || m_isAllSkip || (this.dwMaxTime > 0 && this.dwTime >= this.dwMaxTime))
                {
                    this.dwTime = 0;
                    m_eState = ScriptState.E_SCRIPT_NORMAL;
                }
                else
                {
                    this.dwTime += Global.setting3.MessageWait * Global.setting3.MessageWait;
                }
            }
            else if (m_eState == ScriptState.E_SCRIPT_SENTAKUSHI)
            {
                // The choice is updated each call. IsNo 1 jumps to the right-hand label and any
                // other value to the left-hand one, and the label line is read from the next call.
                m_tSentakushi.Move();
                if (m_tSentakushi.IsEnd)
                {
                    if (m_tSentakushi.IsNo == 1)
                    {
                        this.Skip(m_tSentakushi.LabelRight);
                    }
                    else
                    {
                        this.Skip(m_tSentakushi.LabelLeft);
                    }
                    m_eState = ScriptState.E_SCRIPT_NORMAL;
                    m_tSentakushi = null;
                }
            }
            else if (m_eState == ScriptState.E_SCRIPT_RECRUIT)
            {
                // IsNo 0, the first option, opens the recruitment shop for the target person with
                // the result of TryNakama; any other answer simply resumes the script.
                if (m_tRecruitCommandBox != null && !m_tRecruitCommandBox.IsEnd)
                {
                    m_tRecruitCommandBox.Move();
                }

                if (m_tRecruitCommandBox.IsEnd)
                {
                    if (m_tRecruitCommandBox.IsNo == 0)
                    {
                        m_tShop = new ShopNakama(m_tRecruitCommandBox.TargetPerson.KeyName,m_tRecruitCommandBox.TargetPerson.TryNakama());
                    }
                    m_tRecruitCommandBox = null;
                    m_eState = ScriptState.E_SCRIPT_NORMAL;
                }
            }
            else if (m_eState == ScriptState.E_SCRIPT_CAMERA)
            {
                // Blocks until the camera finishes moving; player movement is turned back on when
                // it does.
                if (CameraScript.Instance.IsMoveEnd())
                {
                    m_eState = ScriptState.E_SCRIPT_ENDPROCESS;
                    MainPersonScript.Instance.IsPersonMove = true;
                }
                else
                {
                    return;
                }
            }
            else if (m_eState == ScriptState.E_SCRIPT_PERSONMOVE)
            {
                // Results are gathered first and finished characters are removed after the loop,
                // so m_moveppl is not changed while it is being enumerated.
                Dictionary<PersonScript,bool> moveDic = new Dictionary<PersonScript, bool>();
                foreach (PersonScript ppl in m_moveppl)
                {
                    if (moveDic.ContainsKey(ppl))
                    {
                        moveDic[ppl] = MovePerson(ppl);
                    }
                    else
                    {
                        moveDic.Add(ppl, MovePerson(ppl));
                    }
                }

                foreach (PersonScript ppl in moveDic.Keys)
                {
                    if (moveDic[ppl])
                    {
                        m_moveppl.Remove(ppl);
                    }
                }
                
                // Once every walker is done, player movement resumes, and reading continues after
                // the one-call ENDPROCESS state.
                if (m_moveppl.Count == 0)
                {
                    m_eState = ScriptState.E_SCRIPT_ENDPROCESS;
                    MainPersonScript.Instance.IsPersonMove = true;
                    m_moveppl.Clear();
                }
            }
            else
            {
                // Reads lines in a loop within one call: labels, comments, blank lines and
                // commands returning true are consumed at once, while text reveal, tags and
                // blocking commands end the call.
                bool bDoAgain = false;
                do
                {
                    bDoAgain = false;
                    if (this.m_vtMessage.Count <= this.Line)
                    {
                        break;
                    }
                    string sLine = this.m_vtMessage[this.Line].Trim();

                    //コマンドの式場合
                    if (!string.IsNullOrEmpty(sLine) && sLine[0] == '*')
                    {
                        m_eState = ScriptState.E_SCRIPT_CMD;
                        bDoAgain = this.ExeCommand(sLine.Substring(1));
                        // The increment runs even after a jump, so a command that calls Skip
                        // continues at the line after its target label.
                        this.Line++;
                    }
                    else if (!string.IsNullOrEmpty(sLine) && sLine[0] == ';')
                    {
                        // ';;' lines are comments; any other ';' line with text is a label
                        // recorded in dicLabel. Both are passed over without using up the call.
                        if (sLine.Length > 1 && sLine.Substring(0, 2) != ";;")
                        {
                            this.SetLabel(sLine.Substring(1),this.Line);
                        }
                        this.Line++;
                        bDoAgain = true;
                        continue;
                    }
                    else if (string.IsNullOrEmpty(sLine))
                    {
                        this.Line++;
                        bDoAgain = true;
                        continue;
                    }
                    else
                    {
                        string checkhtag = string.Empty;
                        // Looks for a three-character tag starting at the next unrevealed
                        // character; the whole tag must lie inside the line.
                        if (m_dwRow + 2 < m_vtMessage[Line].Length)
                        {
                            checkhtag = m_vtMessage[this.Line].Substring(m_dwRow, 3);
                        }
                        if (m_dwRow + 2 < m_vtMessage[Line].Length && (checkhtag=="[p]" || checkhtag=="[n]" || checkhtag=="[r]"))
                        {
                            // [p] is removed and pauses; [n] becomes a newline and pauses; [r]
                            // becomes a newline with no pause. In all three cases continue exits
                            // the do-while, because bDoAgain is false, so the next character
                            // appears on the next call.
                            bool isEnter = false;
                            if (checkhtag == "[n]" || checkhtag == "[r]")
                            {
                                isEnter = true;
                            }
                            m_vtMessage[this.Line] = m_vtMessage[Line].Remove(m_dwRow, 3);
                            if (isEnter)
                            {
                                m_vtMessage[this.Line] = m_vtMessage[Line].Insert(m_dwRow, "\n");
                            }

                            if (checkhtag != "[r]")
                            {
                                m_eState = ScriptState.E_SCRIPT_STOP;
                            }

                            continue;
                        }
                    
                        // Advance test: a key press after more than dwMinTime calls (if skipping
                        // is allowed and keys are accepted or the wait setting is 0), dwTime
                        // passing dwMaxTime under a nonzero wait setting, a skip flag, or holding
                        // button 2.
                        m_eState = ScriptState.E_SCRIPT_NORMAL;
                        if ((m_canSkip && ((isKeyOK || Global.setting3.MessageWait == 0) && (InputKey.IsButton0Down && this.dwTime > this.dwMinTime)))
                            || ((this.dwMaxTime > 0 && this.dwTime > this.dwMaxTime && Global.setting3.MessageWait != 0) 
                            || (m_isSkip || m_isAllSkip || InputKey.IsButton2)))
                        {
                            // The first press completes the line: remaining tags are stripped or
                            // turned into newlines and the whole line is revealed. A press on an
                            // already complete line moves to the next line and loops to read it in
                            // the same call.
                            if (m_dwRow < this.m_vtMessage[this.Line].Length)
                            {
                                this.m_vtMessage[this.Line] = this.m_vtMessage[this.Line].Replace("[p]", string.Empty);
                                this.m_vtMessage[this.Line] = this.m_vtMessage[this.Line].Replace("[n]", "\n");
                                this.m_vtMessage[this.Line] = this.m_vtMessage[this.Line].Replace("[r]", "\n");
                                this.m_dwRow = this.m_vtMessage[this.Line].Length;
                            }
                            else
                            {
                                this.dwTime = 0;
                                this.Line++;
                                bDoAgain = true;
                            }
                        }
                        // Reveals one more character per call, with dwTime rising by 1 up to
                        // dwMinTime+1 while typing; once the line is complete, dwTime grows by 1,
                        // or by MessageWait squared. At MessageWait 2 (dwMinTime 10, dwMaxTime
                        // 90), dwTime sits at 11 after typing a long enough line and passes 90
                        // twenty calls later, which advances automatically.
                        if (Line < this.m_vtMessage.Count)
                        {
                            if (m_dwRow < this.m_vtMessage[this.Line].Length)
                            {
                                m_dwRow++;
                                if (this.dwTime <= this.dwMinTime)
                                {
                                    this.dwTime++;
                                }
                            }
                            else
                            {
                                if (Global.setting3.MessageWait == 0)
                                {
                                    this.dwTime++;
                                }
                                else
                                {
                                    this.dwTime += Global.setting3.MessageWait * Global.setting3.MessageWait;
                                }
                            }   
                        }
                    }
                }
                while (bDoAgain);
            }

            // Running past the last line ends the script, except in MVG or while a staff roll is
            // active.
            if (this.Line >= this.m_vtMessage.Count && m_eState != ScriptState.E_SCRIPT_MVG && this.m_staffRoll == null)
            {
                /*テキスト表示終了時の処理*/
                this.m_isEnd = true;
            }
        }

        // 戻り値：処理を継続するかどうか
        protected bool ExeCommand(string sLine)
        {
            // Command text shorter than three characters is only logged, and returning true lets
            // reading continue.
            if (sLine.Length < 3)
            {
                Debug.Log("script error." + Line + "行目:" + sLine);
                return true;
            }

            bool bDoAgain = false;

            // The command is the text up to the first space, sArgs is the rest trimmed, and
            // argumentList holds its non-empty space-separated parts. A true result lets
            // MoveScript read the next line in the same call; false ends the call, and any state
            // set here takes over from the next one.
            List<string> sVtSplit = new List<string>(sLine.Split(new char[] { ' ' }));

            string sCmd = sVtSplit.First();
            string sArgs = sLine.Length > sCmd.Length ? sLine.Substring(sCmd.Length+1).Trim() : string.Empty;

            List<string> argumentList = sArgs.Split(new char[] { ' ' }).Where(s => !string.IsNullOrEmpty(s.Trim())).ToList();
            argumentList.ForEach(s => s = s.Trim());

            //BAK or IMG コマンドの場合（背景画像の表示）
            if (sCmd == "BAK" || sCmd == "IMG")
            {
                // BAK and IMG set a full background and clear any still image; the small
                // background keeps its value, but Draw ignores it while a full one is set.
                m_stilImage = string.Empty;
                m_sBackImage = sArgs;
                bDoAgain = true;
            }
            //BK2コマンドの場合（小背景画像の表示）
            else if (sCmd == "BK2")
            {
                m_stilImage = string.Empty;
                m_sBackImage = string.Empty;
                m_sMinBackImage = sArgs;
                bDoAgain = true;
            }
            else if (sCmd == "STL")
            {
                // STL uses the same name for the still image and the background; a still image
                // stops DrawPerson from drawing portraits.
                m_stilImage = sArgs;
                m_sBackImage = sArgs;
                bDoAgain = true;
            }
            else if (sCmd == "NIG")
            {
                // NIG clears every kind of background.
                m_stilImage = string.Empty;
                m_sBackImage = string.Empty;
                m_sMinBackImage = string.Empty;
                bDoAgain = true;
            }
            //LPH or LHT コマンドの場合（左の立ち絵表示）
            else if (sCmd == "LPH" || sCmd == "LHT")
            {
                // The first argument is the person key and any further arguments are kept as
                // portrait variants; focus moves to this slot, and the center and right commands
                // work the same way.
                m_pLeft = PersonManager.GetPersonData(argumentList[0],true);
                m_slistLeftSabun = new List<string>();
                if (argumentList.Count > 1)
                {
                    m_slistLeftSabun.AddRange(argumentList.GetRange(1,argumentList.Count - 1));
                }

                this.m_isDrawLeftPerson = true;
                this.m_isDrawRightPerson = false;
                this.m_isDrawCenterPerson = false;
                bDoAgain = true;
            }
            //CPH or CHT コマンドの場合（中央の立ち絵表示）
            else if (sCmd == "CPH" || sCmd == "CHT")
            {
                m_slistCenterSabun = new List<string>();
                if (argumentList.Count > 1)
                {
                    m_slistCenterSabun.AddRange(argumentList.GetRange(1, argumentList.Count - 1));
                }

                m_pCenter = PersonManager.GetPersonData(argumentList[0],true);
                this.m_isDrawCenterPerson = true;
                this.m_isDrawRightPerson = false;
                this.m_isDrawLeftPerson = false;
                bDoAgain = true;
            }
            //RPH or RHT コマンドの場合（右の立ち絵表示）
            else if (sCmd == "RPH" || sCmd == "RHT")
            {
                m_slistRightSabun = new List<string>();
                if (argumentList.Count > 1)
                {
                    m_slistRightSabun.AddRange(argumentList.GetRange(1, argumentList.Count - 1));
                }

                m_pRight = PersonManager.GetPersonData(argumentList[0],true);
                this.m_isDrawRightPerson = true;
                this.m_isDrawLeftPerson = false;
                this.m_isDrawCenterPerson = false;
                bDoAgain = true;
            }
            //NPH or NHT コマンドの場合（立ち絵を消す）
            else if (sCmd == "NPH" || sCmd == "NHT")
            {
                // Clears all three slots and focus flags; the slide counters keep their values.
                this.m_pLeft = null;
                this.m_pCenter = null;
                this.m_pRight = null;
                this.m_isDrawRightPerson = false;
                this.m_isDrawLeftPerson = false;
                this.m_isDrawCenterPerson = false;
                bDoAgain = true;
            }
            //NLH or NLP コマンドの場合（左の立ち絵を消す）
            else if (sCmd == "NLH" || sCmd == "NLP")
            {
                this.m_pLeft = null;
                this.m_isDrawLeftPerson = false;
                bDoAgain = true;
            }
            //NRH or NRP コマンドの場合（右の立ち絵を消す）
            else if (sCmd == "NRH" || sCmd == "NRP")
            {
                this.m_pRight = null;
                this.m_isDrawRightPerson = false;
                bDoAgain = true;
            }
            //NCH or NCP コマンドの場合（中央の立ち絵を消す）
            else if (sCmd == "NCH" || sCmd == "NCP")
            {
                this.m_pCenter = null;
                this.m_isDrawCenterPerson = false;
                bDoAgain = true;
            }
            //RED コマンドの場合（画面遷移）
            else if (sCmd == "RED")
            {
                MessageDisp tempDisp = new MessageDisp(false);
                // The argument is one resource path, read as is; the included text goes through
                // SetScript, so it gets the same 75-character cut as any script.
                string tempScript = sArgs.Trim();
                string sTemp2 = Global.GetInstance().ReadResource(tempScript);
                tempDisp.SetScript(sTemp2, 0);
                var tempMessage = new List<string>();
                // The included file's lines replace the RED command line in place. As with TALK, a
                // dummy comment line takes the command's slot, so the caller's Line++ lands on the
                // first included line.
                tempMessage.AddRange(m_vtMessage.GetRange(0,Line));
                tempMessage.Add(";;dummy");
                tempMessage.AddRange(tempDisp.m_vtMessage);
                tempMessage.AddRange(m_vtMessage.GetRange(Line+1, m_vtMessage.Count - (Line+1)));
                m_vtMessage.Clear();
                m_vtMessage.AddRange(tempMessage);
                bDoAgain = true;
            }
            else if (sCmd == "TALK")
            {
                MessageDisp tempDisp = new MessageDisp(false);
                // TALK takes its lines from SerihuManager for the given key and splices them in
                // exactly like RED.
                string tempScript = SerihuManager.GetJustHanyouCharaSerihu(sArgs.Trim());
                tempDisp.SetScript(tempScript, 0);
                var tempMessage = new List<string>();
                tempMessage.AddRange(m_vtMessage.GetRange(0, Line));
                tempMessage.Add(";;dummy");
                tempMessage.AddRange(tempDisp.m_vtMessage);
                tempMessage.AddRange(m_vtMessage.GetRange(Line + 1, m_vtMessage.Count - (Line + 1)));
                m_vtMessage.Clear();
                m_vtMessage.AddRange(tempMessage);
                bDoAgain = true;
            }
            else if (sCmd == "NAKAMA")
            {
                // NAKAMA offers two options for the person key in the first argument and returns
                // false, so reading halts in E_SCRIPT_RECRUIT until MoveScript reads the answer.
                var recruitCommandName = new List<string>
                {
                    "お手伝いを頼む", "頼まない"
                };

                m_tRecruitCommandBox = new RecruiteCommandBox(argumentList[0], recruitCommandName);
                // The box is placed 100 pixels from the left and 25 pixels above the vertical
                // middle of the screen.
                m_tRecruitCommandBox.SetRect(100f, Screen.height / 2 - 25);
                m_eState = ScriptState.E_SCRIPT_RECRUIT;
            }
            //SND コマンドの場合
            else if (sCmd == "SND")
            {
                this.StartSound(sArgs);
                bDoAgain = true;
            }
            else if (sCmd == "RSN")
            {
                // RSN restarts the BGM that was playing when the script was set.
                this.StartSound(m_sound);
                bDoAgain = true;
            }
            //END コマンドの場合（BGM,背景,立ち絵を消す）
            else if (sCmd == "END")
            {
                // END restores the captured BGM, clears the background and still image, and ends
                // the script unless a staff roll is running; it returns false, so nothing more is
                // read this call.
                this.StartSound(m_sound);
                m_stilImage = null;
                m_sBackImage = string.Empty;

                if (m_staffRoll == null)
                {
                    m_isEnd = true;
                }
            }
            //NSN コマンドの場合（BGMを消す）
            else if (sCmd == "NSN")
            {
                this.StopSound();
                bDoAgain = true;
            }
            //KON コマンドの場合（効果音を出す）
            else if (sCmd == "KON")
            {
                this.StartKoukaOn(sArgs);
                bDoAgain = true;
            }
            //SLP コマンドの場合（指定した時間分だけ文字が流れなくなる演出）
            else if (sCmd == "SLP")
            {
                this.sleepCnt = 0;
                // int.Parse throws on a non-numeric argument. SLP hides text and portraits in Draw
                // while it waits; WAT keeps them visible, since Draw lists E_SCRIPT_SLP2 among its
                // shown states.
                this.sleepNum = int.Parse(sArgs);
                m_eState = ScriptState.E_SCRIPT_SLP;
            }
            else if (sCmd == "WAT")
            {
                this.sleepCnt = 0;
                this.sleepNum = int.Parse(sArgs);
                m_eState = ScriptState.E_SCRIPT_SLP2;
            }

            //SKP コマンドの場合（指定したラベルに処理を移す）
            else if (sCmd == "SKP")
            {
                // SKP jumps to ';label'; if no such line exists, Line is unchanged and reading
                // continues after the SKP line.
                this.Skip(sArgs);
                bDoAgain = true;
            }
            //SPC コマンドの場合（スキップを無効にする）
            else if (sCmd == "SPC")
            {
                // Only the exact argument Disable turns skipping off.
                if (sArgs.Trim() == "Disable")
                {
                    m_canSkip = false;
                }
                bDoAgain = true;
            }
            //IFEVENT コマンドの場合（イベントフラグが立っていなければENDIFまで飛ばす）
            else if (sCmd.Length > 7 && sCmd.Substring(0, 7) == "IFEVENT")
            {
                // IFEVENT is tested before IF, which would otherwise also match it. The character
                // after IFEVENT names the matching ENDIF label, and the numbers after the first
                // '_' are flag ids split by ':'. For example, IFEVENTA_3:5 jumps to ;ENDIFA unless
                // flags 3 and 5 are both set.
                string argument = sCmd.Substring(7, 1);

                List<int> flagNumList = sCmd.Substring(sCmd.IndexOf('_') + 1).Split(':').Select(s => CommonFunctions.IntParse(s)).ToList();
                if (flagNumList.Any(i => Global.GetInstance().m_Savedata.GetEventFlg(i) == 0))
                {
                    this.Skip("ENDIF" + argument);
                }
                bDoAgain = true;
            }
            //IF コマンドの場合（確率でENDIFまで飛ばす）
            else if (sCmd.Length > 2 && sCmd.Substring(0, 2) == "IF")
            {
                // IF<c> rate runs its block with a rate-percent chance: Random.Range(0,100) yields
                // 0 to 99, so rate 30 continues on rolls 0 to 29 and otherwise jumps to ;ENDIF<c>.
                // A missing or non-numeric rate becomes 100, which never skips.
                string argument = sCmd.Substring(2, 1);
                int rate;
                if (!int.TryParse(sArgs, out rate))
                {
                    rate = 100;
                }
                if (UnityEngine.Random.Range(0,100) >= rate)
                {
                    this.Skip("ENDIF" + argument);
                }
                bDoAgain = true;
            }
            else if (sCmd == "NWK")
            {
                m_isWaku = false;
                bDoAgain = true;
            }
            else if (sCmd == "FLG")
            {
                // FLG n sets event flag n to 1, or to 0 when the second argument is OFF.
                int num = CommonFunctions.IntParse(argumentList[0]);

                if (argumentList.Count > 1 && argumentList[1] == "OFF")
                {
                    Global.GetInstance().m_Savedata.SetEventFlg(num, 0);
                }
                else
                {
                    Global.GetInstance().m_Savedata.SetEventFlg(num, 1);
                }
                bDoAgain = true;
            }
            else if (sCmd == "RCP")
            {
                // Sets the know-how level of every listed item key to 2.
                foreach (var item in argumentList)
                {
                    Global.GetInstance().m_Savedata.GetItemValue(item).KnowhowLV = 2;
                }
            }
            else if (sCmd == "SODATU")
            {
                // Brings every planted cell of the named field to its maximum growth.
                Global.GetInstance().m_Savedata.GetFieldData("太陽の畑").ForEach(r =>
                {
                    r.Where(m => m.IsSakumotuExist).ToList().ForEach(m =>
                    {
                        m.UpdateSakumotuToMax();
                    });
                });
            }
            else if (sCmd == "ITM")
            {
                // With two arguments, the second is the count when it parses above 0; otherwise,
                // if the first parses above 0, the roles are swapped. If neither does, nothing is
                // added. With one argument, a single item is added.
                if (argumentList.Count > 1)
                {
                    if (CommonFunctions.IntParse(argumentList[1]) > 0)
                    {
                        Global.GetInstance().m_Savedata.AddItem(argumentList[0], CommonFunctions.IntParse(argumentList[1]), 100);
                    }
                    else if (CommonFunctions.IntParse(argumentList[0]) > 0)
                    {
                        Global.GetInstance().m_Savedata.AddItem(argumentList[1], CommonFunctions.IntParse(argumentList[0]), 100);
                    }
                }
                else
                {
                    Global.GetInstance().m_Savedata.AddItem(argumentList[0], 1, 100);
                }
                bDoAgain = true;
            }
            else if (sCmd == "RMITM")
            {
                // Removes the given count, or one item when no count is given.
                if (argumentList.Count > 1)
                {
                    Global.GetInstance().m_Savedata.RemoveItem(argumentList[0], CommonFunctions.IntParse(argumentList[1]));
                }
                else
                {
                    Global.GetInstance().m_Savedata.RemoveItem(argumentList[0], 1);
                }
                bDoAgain = true;
            }
            else if (sCmd == "BUGU")
            {
                Global.GetInstance().m_Savedata.AddEquipItem(argumentList[0]);
                bDoAgain = true;
            }
            else if (sCmd == "RMBUGU")
            {
                Global.GetInstance().m_Savedata.RemoveEquipItem(argumentList[0]);
            }
            else if (sCmd == "EQPBUGU")
            {
                // EQPBUGU person item: an owned copy of the item is used and taken out of the
                // owned list, otherwise a fresh copy comes from EquipManager; an unknown person
                // leaves everything unchanged.
                PersonData p = PersonManager.GetPersonData(argumentList[0],true);
                if (p != null)
                {
                    EquipItem myEq;
                    if (Global.GetInstance().m_Savedata.m_vtHavingEquipItems.Any(it => it.KeyName == argumentList[1]))
                    {
                        myEq = Global.GetInstance().m_Savedata.m_vtHavingEquipItems.First(it => it.KeyName == argumentList[1]);
                        Global.GetInstance().m_Savedata.m_vtHavingEquipItems.Remove(myEq);
                    }
                    else
                    {
                        myEq = EquipManager.GetCopyItem(argumentList[1]);
                    }
                    
                    p.SetEquip(myEq);
                }
                bDoAgain = true;
            }
            else if (sCmd == "MONEY")
            {
                // Adds the parsed amount to the save data's money.
                Global.GetInstance().m_Savedata.Money +=  CommonFunctions.IntParse(argumentList[0]);
                bDoAgain = true;
            }
            else if (sCmd == "SHOP_KORINDO")
            {
                // Each shop command opens its shop only if no shop is open; Move then runs it
                // every frame, and returning false ends this call.
                if (m_tShop == null)
                {
                    m_tShop = new ShopKorindo();
                }
            }
            else if (sCmd == "SHOP_SUZUNA")
            {
                if (m_tShop == null)
                {
                    m_tShop = new ShopSuzuna();
                }
            }
            else if (sCmd == "SHOP_UDONGE")
            {
                if (m_tShop == null)
                {
                    m_tShop = new ShopUdonge();
                }
            }
            else if (sCmd == "SHOP_ZAKKAYA")
            {
                if (m_tShop == null)
                {
                    m_tShop = new ShopZakkaya();
                }
            }
            else if (sCmd == "SHOP_KAJIYA")
            {
                if (m_tShop == null)
                {
                    m_tShop = new ShopKajiya();
                }
            }
            else if (sCmd == "SHOP_DAIKU")
            {
                if (m_tShop == null)
                {
                    m_tShop = new ShopDaiku();
                }
            }
            else if (sCmd == "SHOP_AYA")
            {
                if (m_tShop == null)
                {
                    m_tShop = new ShopAya();
                }
            }
            //FOT コマンドの場合（フェードアウト、一括スキップ中は使えない）
            else if (sCmd == "FOT")
            {
                if (m_isAllSkip == false)
                {
                    MainScript.Instance.m_fadeOut = new FadeInOutData();
                    MainScript.Instance.m_fadeOut.Init(false);
                }
            }
            //FIN コマンドの場合（フェードイン、一括スキップ中は使えない）
            else if (sCmd == "FIN")
            {
                if (m_isAllSkip == false)
                {
                    MainScript.Instance.m_fadeIn = new FadeInOutData();
                    MainScript.Instance.m_fadeIn.Init(false);
                }
            }
            //KIND コマンドの場合（好感度入手）
            else if (sCmd == "KIND")
            {
                // KIND takes a key and an amount and passes them to AddKoukando.
                Global.GetInstance().m_Savedata.AddKoukando(argumentList[0],CommonFunctions.IntParse(argumentList[1]));

                bDoAgain = true;
            }
            else if (sCmd == "KOE")
            {
                // KOE name shows that name above the message box until a focused portrait replaces
                // it.
                m_sNameLabel = argumentList[0];
            }
            else if (sCmd == "SEN" || sCmd == "SENTAKU")
            {
                // Choice syntax is text1:label1 text2:label2 followed by a third token, which is
                // passed as the first constructor argument.
                SetSentakushi(sArgs);
            }
            //POP コマンドの場合(fame)
            else if (sCmd == "POP")
            {
                int ninkiCount = CommonFunctions.IntParse(argumentList[0]);
                PersonManager.MainPerson.Ninki += ninkiCount;

                bDoAgain = true;
            }
            else if (sCmd == "YOME")
            {
                // Adds a YomeHelp entry for the given key to the save data's helper list.
                Global.GetInstance().m_Savedata.YouseiHelpList.Add(new YomeHelp(argumentList[0]));
            }
            else if (sCmd == "KARASU")
            {
                // With a cell argument, only that cell's crop is withered, if it has one; without
                // one, a random planted cell of the field is chosen, and nothing happens if none
                // is planted.
                if (argumentList.Count > 0)
                {
                    Mas m = CommonFunctions.MasParse(argumentList[0]);
                    if (m.IsSakumotuExist)
                    {
                        m.Kareru(false);
                    }
                }
                else
                {
                    List<Mas> masList = new List<Mas>();
                    Global.GetInstance().m_Savedata.GetFieldData("太陽の畑").ForEach(list => { list.ForEach(m => { if (m.IsSakumotuExist) { masList.Add(m); } }); });

                    if (masList.Count > 0)
                    {
                        Mas mas = masList[UnityEngine.Random.Range(0, masList.Count)];
                        mas.Kareru(false);
                    }
                }
            }
            else if (sCmd == "HELP")
            {
                // HELP takes a key, a number, a work name resolved by GetEWork and an optional
                // fourth value that defaults to the same field name SODATU and KARASU use.
                string description = argumentList.Count > 3 ? argumentList[3] : "太陽の畑";
                Global.GetInstance().m_Savedata.YouseiHelpList.Add(new YouseiHelp(argumentList[0], YouseiHelp.GetEWork(argumentList[2]), CommonFunctions.IntParse(argumentList[1]), description));
            }
            else if (sCmd == "ENDING")
            {
                // ENDING starts the staff roll only once and turns skipping off; from then on Move
                // and Draw handle only the roll.
                if (m_staffRoll == null)
                {
                    m_canSkip = false;
                    m_isAllSkip = false;
                    m_staffRoll = new StaffRoll();
                }
            }
            else if (sCmd == "TTL")
            {
                // TTL passes the second argument, parsed with int.Parse, and the first argument to
                // DrawTitle.
                m_tDrawTitle = new DrawTitle(int.Parse(argumentList[1]), argumentList[0], 25);
            }
            else if (sCmd == "STP")
            {
                // STP person stat amount: MAXHP and HP raise that stat; any other stat name does
                // nothing.
                PersonData p = PersonManager.GetPersonData(argumentList[0],true);
                if (p != null)
                {
                    int up = CommonFunctions.IntParse(argumentList[2]);
                    switch (argumentList[1])
                    {
                        case "MAXHP":
                            p.UpMaxHP(up);
                            break;
                        case "HP":
                            p.UpHP(up);
                            break;
                        default:
                            break;
                    }
                }
                bDoAgain = true;
            }
            else if (sCmd == "SHUKKA")
            {
                // The payout is read before Global.Shukka runs, and the appended message is shown
                // after the rest of the script; its CR LF pair splits it into two lines.
                int money = Global.GetInstance().m_Savedata.GetShukkaMoney();
                if (money > 0)
                {
                    AppendScript("今日の分を頂いていきますね。\r\nお代は" + CommonFunctions.ReplaceZenkakuNum2(money.ToString()) + "円になります");
                }
                else
                {
                    AppendScript("今日は何もないのですね、また明日お願いします");
                }
                Global.GetInstance().Shukka();
                bDoAgain = true;
            }
            else if (sCmd == "HOUSEUP")
            {
                // Enlarges the house and rebuilds the current map so the new size appears.
                Global.GetInstance().m_Savedata.m_houseScale++;
                FieldBehaviourScript.Instance.InitializeMap(FieldBehaviourScript.Instance.MapName);
                FieldBehaviourScript.Instance.SetHouseMap();
            }
            else if (sCmd == "MAK")
            {
                // MAK name cell reuses a field character or helper object with that name.
                // Otherwise it spawns a BasePerson at the cell, turned 180 degrees, at height 0.5,
                // facing down with fixed movement, and records it for GetObject and IsEnd.
                string dispName = argumentList[0];
                var obj = FieldBehaviourScript.Instance.GetCharaObject(dispName);

                if (obj == null)
                {
                    if (Global.GetInstance().m_Savedata.YouseiHelpList.Any(y => y.GetObject() != null && y.GetObject().name == dispName))
                    {
                        obj = Global.GetInstance().m_Savedata.YouseiHelpList.First(y => y.GetObject() != null && y.GetObject().name == dispName).GetObject();
                    }
                    else
                    {
                        Mas m = CommonFunctions.MasParse(argumentList[1]);
                        GameObject prefab = ObjectManager.GetObject("BasePerson");
                        GameObject temp = CommonFunctions.Instantiate2(prefab, m.NaturalPos, Quaternion.EulerRotation(new Vector3(0f, 0f, 0f)));
                        temp.transform.Rotate(new Vector3(0f, 180f, 0f));
                        PersonData p = PersonManager.GetPersonData(dispName,true);
                        temp.GetComponent<PersonScript>().Initialize(p);
                        temp.name = dispName;
                        temp.transform.position = new Vector3(temp.transform.position.x, 0.5f, temp.transform.position.z);
                        p.m_eMuki = E_Muki.SHITA;
                        p.PScript.MoveType = ECharaMoveType.E_Kotei;
                        m_vtPplObj.Add(temp);
                    }
                    
                }
            }
            else if (sCmd == "CAMERA")
            {
                // CAMERA centers on a character's cell and blocks in E_SCRIPT_CAMERA with player
                // movement and skipping turned off.
                PersonScript p = GetObject(argumentList[0]);
                CameraScript.Instance.SetCameraTarget(p.MasData, false);
                m_eState = ScriptState.E_SCRIPT_CAMERA;
                MainPersonScript.Instance.IsPersonMove = false;
                m_isAllSkip = false;
                m_isSkip = false;
            }
            else if (sCmd == "MV_START")
            {
                // MV_START runs the walks queued by MV4 and MV3 and blocks until every walker has
                // arrived.
                m_eState = ScriptState.E_SCRIPT_PERSONMOVE;
                MainPersonScript.Instance.IsPersonMove = false;
                m_isAllSkip = false;
                m_isSkip = false;
            }
            else if (sCmd == "MV4")
            {
                // MV4 a b queues a walk for a to an empty cell next to b. The route's first cell
                // becomes the immediate target and any earlier route for a is replaced. It does
                // not start movement; MV_START does.
                PersonScript p = GetObject(argumentList[0]);
                PersonScript t = GetObject(argumentList[1]);
                var endMas = CommonFunctions.GetArroundEmptyMas(t.MasData, p);
                var routeToTargetList = new List<MasMove>();
                CharaMove.SetRouteToTarget(p.MasData, endMas, ref routeToTargetList, false);
                p.SetTargetMas(routeToTargetList.First().m_mas.m_x, routeToTargetList.First().m_mas.m_y, false);
                p.GetPersonData().m_eMuki = routeToTargetList.First().m_eMuki;
                if (m_routeMasToTargetList.ContainsKey(p))
                {
                    m_routeMasToTargetList[p] = routeToTargetList;
                }
                else
                {
                    m_routeMasToTargetList.Add(p, routeToTargetList);
                }
                m_moveppl.Add(p);
            }
            else if (sCmd == "MV3")
            {
                // MV3 a cell is like MV4, but it heads for an empty cell around a parsed cell.
                PersonScript p = GetObject(argumentList[0]);
                Mas mas = CommonFunctions.MasParse(argumentList[1]);
                var endMas = CommonFunctions.GetArroundEmptyMas(mas,p);
                var routeToTargetList = new List<MasMove>();
                CharaMove.SetRouteToTarget(p.MasData, endMas, ref routeToTargetList, false);
                p.SetTargetMas(routeToTargetList.First().m_mas.m_x, routeToTargetList.First().m_mas.m_y, false);
                p.GetPersonData().m_eMuki = routeToTargetList.First().m_eMuki;
                if (m_routeMasToTargetList.ContainsKey(p))
                {
                    m_routeMasToTargetList[p] = routeToTargetList;
                }
                else
                {
                    m_routeMasToTargetList.Add(p,routeToTargetList);
                }
                m_moveppl.Add(p);
            }
            else if (sCmd == "MV2")
            {
                // MV2 a b walks a next to b and starts the walk at once, blocking like MV_START.
                PersonScript toPerson = GetObject(argumentList[0]);
                PersonScript fromPerson = GetObject(argumentList[1]);
                var fromMas = CommonFunctions.GetArroundEmptyMas(fromPerson.MasData, toPerson);
                var routeToTargetList = new List<MasMove>();
                CharaMove.SetRouteToTarget(toPerson.MasData, fromMas, ref routeToTargetList,false);
                toPerson.SetTargetMas(routeToTargetList.First().m_mas.m_x, routeToTargetList.First().m_mas.m_y, false);
                toPerson.GetPersonData().m_eMuki = routeToTargetList.First().m_eMuki;
                if (m_routeMasToTargetList.ContainsKey(toPerson))
                {
                    m_routeMasToTargetList[toPerson] = routeToTargetList;
                }
                else
                {
                    m_routeMasToTargetList.Add(toPerson, routeToTargetList);
                }
                m_moveppl.Add(toPerson);   
                
                m_eState = ScriptState.E_SCRIPT_PERSONMOVE;
                MainPersonScript.Instance.IsPersonMove = false;
                m_isAllSkip = false;
                m_isSkip = false;
            }
            else if (sCmd == "MOV")
            {
                // MOV a cell works like MV3 but starts the walk at once.
                PersonScript toPerson = GetObject(argumentList[0]);
                Mas fromMas = CommonFunctions.MasParse(argumentList[1]);
                var endMas = CommonFunctions.GetArroundEmptyMas(fromMas, toPerson);
                var routeToTargetList = new List<MasMove>();
                CharaMove.SetRouteToTarget(toPerson.MasData, endMas, ref routeToTargetList, false);
                toPerson.SetTargetMas(routeToTargetList.First().m_mas.m_x, routeToTargetList.First().m_mas.m_y, false);
                toPerson.GetPersonData().m_eMuki = routeToTargetList.First().m_eMuki;
                if (m_routeMasToTargetList.ContainsKey(toPerson))
                {
                    m_routeMasToTargetList[toPerson] = routeToTargetList;
                }
                else
                {
                    m_routeMasToTargetList.Add(toPerson, routeToTargetList);
                }
                m_moveppl.Add(toPerson);
                
                m_eState = ScriptState.E_SCRIPT_PERSONMOVE;
                MainPersonScript.Instance.IsPersonMove = false;
                m_isAllSkip = false;
                m_isSkip = false;
            }
            else if (sCmd == "MKI")
            {
                // MKI a b turns a to face b.
                PersonScript p = GetObject(argumentList[0]);
                PersonScript t = GetObject(argumentList[1]);
                p.SetMuki(t, true);
            }

            return bDoAgain;
        }

        private PersonScript GetObject(string dispName)
        {
            // Looks up the name among field characters, then helper objects, then MAK-spawned
            // objects; Enumerable.First throws if none of these matches.
            GameObject p = FieldBehaviourScript.Instance.GetCharaObject(dispName);
            if (p == null)
            {
                if (Global.GetInstance().m_Savedata.YouseiHelpList.Any(y => y.GetObject() != null && y.GetObject().name == dispName))
                {
                    p = Global.GetInstance().m_Savedata.YouseiHelpList.First(y => y.GetObject() != null && y.GetObject().name == dispName).GetObject();
                }
                else
                {
                    p = m_vtPplObj.First(o => o.name == dispName);
                }
            }
            return p.transform.GetComponent<PersonScript>();
        }

        /// <summary>
        /// 選択肢セット
        /// </summary>
        /// <param name="args"></param>
        protected void SetSentakushi(string args)
        {
            // Needs at least three space-separated tokens and a colon in each of the first two, or
            // the indexing throws. Only m_isSkip is cleared here, and Move's bulk loop stops on
            // this state.
            List<string> sVtSplit = args.Split(' ').ToList();
            List<string> textLabel1 = sVtSplit[0].Split(':').ToList();
            List<string> textLabel2 = sVtSplit[1].Split(':').ToList();
            m_tSentakushi = new Sentakushi(sVtSplit[2], textLabel1[0], textLabel2[0], textLabel1[1], textLabel2[1]);
            m_tSentakushi.SetPanel(5);
            m_eState = ScriptState.E_SCRIPT_SENTAKUSHI;
            m_isSkip = false;
        }

        protected void Skip(string args)
        {
            //指定したラベルの行に処理を移す
            string sLabel = ";" + args;
            // Finds the first line whose trimmed text equals ';' plus the label; Line is left
            // unchanged when no line matches.
            for (int i = 0; i < m_vtMessage.Count; i++)
            {
                if (m_vtMessage[i].Trim() == sLabel.Trim())
                {
                    this.Line = i;
                    break;
                }
            }
        }

        protected void StopSound()
        {
            Global.GetInstance().AudioSound.StopBGM();
        }

        protected void StartSound(string args)
        {
            // Plays the named resource as BGM; SND, RSN and END use it.
            Global.GetInstance().AudioSound.PlayAsBGM(args,0f);
        }

        protected void StartKoukaOn(string args)
        {
            Global.GetInstance().AudioSound.PlayAsSE(args, true);
        }

        //描画処理
        public virtual void Draw()
        {
            // The staff roll replaces all other drawing.
            if (m_staffRoll != null)
            {
                m_staffRoll.Draw();
                return;
            }

            if (!string.IsNullOrEmpty(this.m_sBackImage))
            {
                NGUI2D.DrawUITextureAsBackground("script_bg" + this.m_sBackImage, this.m_sBackImage, true, 1f, -5, 0);
            }
            else if (!string.IsNullOrEmpty(this.m_sMinBackImage))
            {
                // The small background is a 600x480 rect centered horizontally, 60 pixels from the
                // top.
                NGUI2D.DrawUITexture("script_bg2" + this.m_sMinBackImage, new Rect(Screen.width / 2 - 300, 60f, 600, 480f), this.m_sMinBackImage, true, false, 1f, -5, 0);
            }

            if (Line < m_vtMessage.Count)
            {
                // Text and portraits show only in reading, pause, WAT, choice and recruit states;
                // SLP, camera moves and walks hide them.
                if (m_eState == ScriptState.E_SCRIPT_NORMAL || m_eState == ScriptState.E_SCRIPT_CMD ||
                    m_eState == ScriptState.E_SCRIPT_STOP || m_eState == ScriptState.E_SCRIPT_SLP2 || m_eState == ScriptState.E_SCRIPT_SENTAKUSHI || m_eState == ScriptState.E_SCRIPT_RECRUIT)
                {
                    DrawAllPersons();
                    // Only the first m_dwRow characters are shown, which gives the typing effect.
                    this.DrawMessage(this.m_vtMessage[this.Line].Substring(0, m_dwRow).Trim());
                    if (m_eState == ScriptState.E_SCRIPT_SENTAKUSHI)
                    {
                        this.m_tSentakushi.Draw();
                    }
                    if (m_eState == ScriptState.E_SCRIPT_RECRUIT && m_tRecruitCommandBox != null && !m_tRecruitCommandBox.IsEnd)
                    {
                        this.m_tRecruitCommandBox.Draw();
                    }
                }
            }
            else if (m_isDispForever)
            {
                // After the script ends, a forever display keeps the portraits and the last line
                // on screen.
                DrawAllPersons();
                if (m_vtMessage.Count > 0)
                {
                    this.DrawMessage(this.m_vtMessage[this.m_vtMessage.Count - 1].Trim());
                }
            }
        }

        protected void DrawAllPersons()
        {
            // The focused slot is drawn last so its DrawPerson call can bring it to the front and
            // set the name plate; the other two are drawn gray. With no focus flag set, no
            // portrait is drawn.
            if (this.m_isDrawLeftPerson)
            {
                DrawRightPerson(false);
                DrawCenterPerson(false);
                DrawLeftPerson(true);
            }
            else if (this.m_isDrawRightPerson)
            {
                DrawCenterPerson(false);
                DrawLeftPerson(false);
                DrawRightPerson(true);
            }
            else if (this.m_isDrawCenterPerson)
            {
                DrawLeftPerson(false);
                DrawRightPerson(false);
                DrawCenterPerson(true);
            }
        }

        private void DrawRightPerson(bool isForcus)
        {
            if (isForcus)
            {
                // Focus moves the slide counter by +1 per frame, and lack of focus by -1, with
                // bounds 0 and 25 given to NumUpF.
                CommonFunctions.NumUpF(ref this.m_dwDrawRightCnt, 1.0f, 0f, 25f);
            }
            else
            {
                CommonFunctions.NumUpF(ref this.m_dwDrawRightCnt, -1.0f, 0f, 25f);
            }
            this.DrawPerson(true, m_pRight, TatiePlace.RIGHT, isForcus, this.m_dwDrawRightCnt, m_slistRightSabun, m_isRightReverse,m_vtDrawPersonLayer[2]);
        }

        private void DrawCenterPerson(bool isForcus)
        {
            if (isForcus)
            {
                CommonFunctions.NumUpF(ref this.m_dwDrawCenterCnt, 1.0f, 0f, 25f);
            }
            else
            {
                CommonFunctions.NumUpF(ref this.m_dwDrawCenterCnt, -1.0f, 0f, 25f);
            }
            this.DrawPerson(true, m_pCenter, TatiePlace.CENTER, isForcus, this.m_dwDrawCenterCnt, m_slistCenterSabun,
                m_isCenterReverse, m_vtDrawPersonLayer[1]);
        }

        private void DrawLeftPerson(bool isForcus)
        {
            if (isForcus)
            {
                CommonFunctions.NumUpF(ref this.m_dwDrawLeftCnt, 1.0f, 0f, 25f);
            }
            else
            {
                CommonFunctions.NumUpF(ref this.m_dwDrawLeftCnt, -1.0f, 0f, 25f);
            }
            this.DrawPerson(true, m_pLeft, TatiePlace.LEFT, isForcus, this.m_dwDrawLeftCnt, m_slistLeftSabun,m_isLeftReverse,m_vtDrawPersonLayer[0]);
        }

        protected void SetPerson(PersonData p, TatiePlace ePlace)
        {
            // Same slot-and-focus change as the portrait commands; the variant lists keep their
            // values.
            if (ePlace == TatiePlace.LEFT)
            {
                m_pLeft = p;
                this.m_isDrawLeftPerson = true;
                this.m_isDrawRightPerson = false;
                this.m_isDrawCenterPerson = false;
            }
            else if (ePlace == TatiePlace.CENTER)
            {
                m_pCenter = p;
                this.m_isDrawLeftPerson = false;
                this.m_isDrawRightPerson = false;
                this.m_isDrawCenterPerson = true;
            }
            else if (ePlace == TatiePlace.RIGHT)
            {
                m_pRight = p;
                this.m_isDrawLeftPerson = false;
                this.m_isDrawRightPerson = true;
                this.m_isDrawCenterPerson = false;
            }
        }

        /// <summary>
        /// メッセージのリセット
        /// </summary>
        public void Reset()
        {
            // Clears text and portrait data for reuse; focus flags, backgrounds and skip flags
            // keep their values.
            this.dwTime = 0;
            this.Line = 0;
            this.m_sScript = string.Empty;
            m_vtMessage.Clear();
            this.m_pLeft = null;
            this.m_pRight = null;
            this.m_pCenter = null;
            m_isEnd = false;
        }

        /// <summary>
        /// 立ち絵の大きさ(1)
        /// </summary>
        protected static int TatieSizeYoko
        {
            get
            {
                return 600;
            }
        }

        /// <summary>
        /// 立ち絵の大きさ(2)
        /// </summary>
        protected static int TatieSizeTate
        {
            get
            {
                return 1000;
            }
        }

        /// <summary>
        /// 吹きだしのRectを返すメソッド
        /// </summary>
        /// <returns>吹きだしのRect</returns>
        static public Rect RectMessageWaku2()//wakuRectを外部から取りたい
        {
            // A 624-pixel-wide box centered horizontally, 150 high and 200 above the bottom: on a
            // 1280x720 screen it is (328, 520, 624, 150).
            float x = (Screen.width / 2 - 312);
            return new Rect(x, Screen.height - 200, Screen.width-x*2f, 150);
        }

        /// <summary>
        /// 吹きだしのRectを返すメソッド
        /// </summary>
        /// <returns>吹きだしのRect</returns>
        virtual public Rect RectMessageWaku()//wakuRectを外部から取りたい
        {
            // Virtual so a subclass can move the box; DrawMessage and DrawNameLabel both take
            // their position from it.
            return RectMessageWaku2();
        }

        /// <summary>
        /// 立ち絵の表示サイズ
        /// </summary>
        protected static int TatieSize
        {
            get
            {
                return 600;
            }
        }

        /// <summary>
        /// 描画レイヤーの順序を前に持ってくる
        /// </summary>
        /// <param name="saki">saki番目のレイヤーを前に持ってくる</param>
        protected void SwapOrders(int saki)
        {
            // m_vtDrawPersonLayer holds one rank per slot (0 left, 1 center, 2 right), with 0 in
            // front. The chosen slot becomes 0, the former front slot 1 and the remaining slot 2:
            // from [0, 1, 2], SwapOrders(2) gives [1, 2, 0].
            int imae = m_vtDrawPersonLayer.IndexOf(0);
            m_vtDrawPersonLayer[saki] = 0;
            m_vtDrawPersonLayer[imae] = 1;
            //雑な記述方法。よくない
            for (int i = 0; i < 3; i++)
            {
                if (i != saki && i != imae)
                {
                    m_vtDrawPersonLayer[i] = 2;
                    break;
                }
            }
        }

        /// <summary>
        /// キャラクターの立ち絵を表示するメソッド
        /// </summary>
        /// <param name="p">キャラクターの情報を持ったクラス</param>
        /// <param name="ePlace">キャラクターを表示する位置</param>
        protected void DrawPerson(bool isFull, PersonData p, TatiePlace ePlace, bool isForcus, float dwOffset, List<string> sSabun,bool isReverse,int layer)
        {
            // Position depends on slot and slide offset. With TatieSize 600, left x is offset/2 -
            // 100 and right x is width - 500 - offset/2, so full focus (25) moves each about 12
            // pixels inward. y is height - 175 - offset, so focus raises the portrait 25 pixels.
            if (p != null)
            {
                //左(float)
                int x = 0;
                
                //上(float)
                int y = (int)(Screen.height - TatieSize - dwOffset + 25) + 400;//画面外。

                string sObj = string.Empty;
                int index = -1;
                if (ePlace == TatiePlace.LEFT)
                {
                    sObj = "立ち絵左";
                    x = ((int)dwOffset / 2) - (TatieSize / 6);
                    if (isForcus && m_vtDrawPersonLayer[0] != 0)
                    {
                        SwapOrders(0);
                    }
                    // The rank becomes both the object-name suffix and, negated, the depth passed
                    // to DrawTatieImage.
                    index = m_vtDrawPersonLayer[0];
                }
                else if (ePlace == TatiePlace.CENTER)
                {
                    sObj = "立ち絵中央";
                    x = Screen.width / 2 - (TatieSize / 2);

                    if (isForcus && m_vtDrawPersonLayer[1] != 0)
                    {
                        SwapOrders(1);
                    }
                    index = m_vtDrawPersonLayer[1];
                }
                else if (ePlace == TatiePlace.RIGHT)
                {
                    sObj = "立ち絵右";
                    x = (int)(Screen.width - ((5 * (TatieSize) / 6) + (dwOffset / 2)));
                    if (isForcus && m_vtDrawPersonLayer[2] != 0)
                    {
                        SwapOrders(2);
                    }
                    index = m_vtDrawPersonLayer[2];
                }

                // While an STL still image is set, portrait images are not drawn, though layer,
                // color and name still update.
                if (string.IsNullOrEmpty(m_stilImage))
                {
                    p.DrawTatieImage(sObj + index, new Rect(x, y, TatieSize, 0), 0 - index, isReverse, false,1f,0,true,sSabun);
                }
                NGUI2D.SetObjLayer(sObj, layer);

                //画像の色をフォーカスがあるかないかで変える
                if (!isForcus)
                {
                    // Unfocused portraits are tinted gray and the focused one white.
                    NGUI2D.SetObjColor(sObj + index, Color.gray);
                }
                else
                {
                    NGUI2D.SetObjColor(sObj + index, Color.white);
                }
                if (isForcus)
                {
                    // A focused portrait clears the KOE name and shows its own person key instead.
                    m_sNameLabel = string.Empty;
                    string sDisp = p.KeyName;
                    DrawNameLabel(sDisp);
                }
            }
        }

        //吹きだしの描画テクスチャを表示するメソッド
        protected void DrawMessage(string sMessage)
        {
            //入力ボックス枠左上と下線
            Rect wakuRect = RectMessageWaku();
            // Blank, command and label text draws no message; the empty panel appears only if a
            // message has been shown since the last NWK.
            if (string.IsNullOrEmpty(sMessage) || sMessage[0] == '*' || sMessage[0] == ';')
            {
                if (m_isWaku)
                {
                    NGUI2D.DrawUITexture("messageWaku", wakuRect, "panel", true, false,0.5f, m_layer, 0);
                }
                return;
            }
            m_isWaku = true;

            // Two window textures sandwich the label, one a layer below m_layer and one a layer
            // above it.
            NGUI2D.DrawUITexture("messageWaku", wakuRect, "messegewindow", true, false, 0.4f, m_layer - 1, 0);
            NGUI2D.DrawUITexture("messageWaku2", wakuRect, "messegewindow", true, false, 0.4f, m_layer + 1, 0);

            NGUI2D.DrawUILabel("messageWaku3", wakuRect, sMessage, mojiWidthCnt, Color.white, UIWidget.Pivot.TopLeft, true, 1, UILabel.Overflow.ShrinkContent);
            NGUI2D.SetObjLayer("messageWaku3", m_layer);
            if (!string.IsNullOrEmpty(m_sNameLabel))
            {
                DrawNameLabel(m_sNameLabel);
            }
        }

        public void SetLayer(int v)
        {
            this.m_layer = v;
        }

        protected void DrawNameLabel(string sDisp)
        {
            Rect wakuRectName = RectMessageWaku();
            // The name plate is 150 by 40 and sits directly above the message box's left edge.
            wakuRectName.width = 150;
            wakuRectName.height = 40;
            wakuRectName.y -= 40;

            // One particular person key is shown under a shorter display name.
            if (sDisp == "幽香作業着")
            {
                sDisp = "幽香";
            }

            NGUI2D.DrawUITexture("messageWaku4", wakuRectName, "messegename", true, false, 0.4f, 1, 0);

            NGUI2D.DrawUITexture("messageWaku5", wakuRectName, "messegename", true, false, 0.4f, 2, 0);
            NGUI2D.DrawUILabel("messageWaku6", wakuRectName, "  " + sDisp + "  ", mojiWidthCnt, Color.white, UIWidget.Pivot.Center,1f,true, 0, 2, UILabel.Overflow.ResizeFreely, 3);
        }
    }
}
