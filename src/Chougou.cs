/*
 * Runs one crafting session for a single target item, driven by calling Update once per frame
 * until IsEnd turns true. The constructor draws the item info and builds the first message.
 * Pressing button 0 while materials suffice opens a Confirm dialog, and the first option creates a
 * ChougouDone action. While that action runs it alone is advanced. When it finishes, the counters
 * and inventory are updated and the session ends. Subclasses change behaviour by overriding Init,
 * UpdateMessage, UpdateItemInfo, SetRyouriAction and AddItemToItemBox.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Assets._PlayerScript
{
/// <summary>
/// 調合処理
/// </summary>
public class Chougou
{
		/// <summary>
	/// 調合処理
	/// </summary>
	protected ChougouDone m_tChougouAction;

    /// <summary>
    /// Target item of the session; subclasses such as Cook may assign it after the base constructor
    /// has already run.
    /// </summary>
    protected Item m_chougouItem;

    /// <summary>
    /// 調合処理が終了したかどうか
    /// </summary>
    private bool m_isEnd;

    /// <summary>
    /// キャンセルして終わったかどうか
    /// </summary>
    private bool m_isCancel;

    /// <summary>
    /// メッセージ
    /// </summary>
    protected MessageDisp m_tMessage;

    /// <summary>
    /// 調合の是非を決めるためのフラグ
    /// </summary>
    private Confirm m_tConfirm;

    /// <summary>
    /// 獲得錬金経験値
    /// </summary>
    private int m_renkin_exp;

    /// <summary>
    /// 獲得技術経験値
    /// </summary>
    private int m_gijutsu_exp;

    /// <summary>
    /// 獲得知識経験値
    /// </summary>
    private int m_chishiki_exp;

    /// <summary>
    /// 作った個数。とりあえず1個single
    /// </summary>
    private int m_chougou_cnt = 1;

    /// <summary>
    /// 必要な材料が集まったか。
    /// </summary>
    protected bool m_isEnoughZairyo = true;

    /// <summary>
    /// Init is virtual, so an override runs here before the derived constructor body; an override
    /// must not depend on fields that a subclass sets in its own constructor.
    /// </summary>
    public Chougou(Item chougouItem)
	{
        m_chougouItem = chougouItem;
        Init();
	}

    /// <summary>
    /// 合成キャンセル？
    /// </summary>
    /// <returns></returns>
    public bool IsCancel()
    {
        return m_isCancel;
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    protected virtual void Init()
    {
        // Item info is drawn first because it recomputes m_isEnoughZairyo, which UpdateMessage
        // reads right after.
        UpdateItemInfo(m_chougouItem);
        UpdateMessage();
    }

    /// <summary>
    /// Returns the value from the last UpdateItemInfo call; it starts as true.
    /// </summary>
    public bool IsEnoughtZairyo()
    {
        return m_isEnoughZairyo;
    }

    /// <summary>
    /// 調合できるかできないか、・・・てきたいに。
    /// </summary>
    protected virtual void UpdateMessage()
    {
        ////調合承諾されてるときは、成功率の表示をするぜぃ。
        if (m_tConfirm != null)
        {
            // This branch is reached only while a Confirm dialog exists, so the success-rate
            // wording appears only after button 0 has opened the dialog.
            string message = string.Empty;

            // Missing tools take priority over the rate; their names are joined with "と" before
            // the closing sentence.
            if (m_chougouItem.GetShortageKizaiNum() > 0)
            {
                List<string> shortageKizaiList = m_chougouItem.GetShortageKizaiList();
    
                foreach (var s in shortageKizaiList)
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        message += "と";
                    }
    
                    message += s;
                }
    
                message += "があれば作れる気がするんだけど[r]";
                message += "このままだと作ろうかしら";
            }
            else if (GetSuccessRate() > 90)
            {
                // Rates are tested from high to low, so 95 gives this text, 75 gives the next one,
                // and exactly 20 falls through to the last one.
                message = "たぶん上手くいくわ";
            }
            else if(GetSuccessRate() > 70)
            {
                message = "多分大丈夫なはずよ･･･";
            }
            else if(GetSuccessRate() > 50)
            {
                message = "難しそうだけど出来ないことは無いはず･･･";
            }
            else if(GetSuccessRate() > 20)
            {
                message = "正直自信ないわ";
            }
            else
            {
                message = "確実に失敗しそうね";
            }
            
            // Each call replaces the previous MessageDisp with a new one instead of updating the
            // existing one.
            m_tMessage = new MessageDisp ( true );
            m_tMessage.SetScript ( message, 0 );
        }
        else if (IsEnoughtZairyo())
        {
            m_tMessage = new MessageDisp ( true );
            m_tMessage.SetScript (m_chougouItem.KeyName + "を作るわよ", 0 );
        }
        else if (!IsEnoughtZairyo())
        {
            m_tMessage = new MessageDisp ( true );
            m_tMessage.SetScript ("材料が足りないようね", 0 );
        }
    }

    public int GetRenkinExp()
    {
        return m_renkin_exp;
    }

    public int GetGijutsuExp()
    {
        return m_gijutsu_exp;
    }

    public int GetChishikiExp()
    {
        return m_chishiki_exp;
    }

    /// <summary>
    /// Clears all three gained-experience values to 0 and updates the target item's statistics.
    /// </summary>
    protected void SetItemCntAndExp(bool isSuccess)
    {
        Item item;

        if (isSuccess == true)
        {
            item = m_chougouItem;
        } else
        {
            item = ItemManager.GetSanhai(m_chougouItem);
        }

        m_gijutsu_exp = 0;
        m_renkin_exp = 0;
        m_chishiki_exp = 0;

        // The try count grows on failure as well, while the success count below grows only when
        // the action reports success.
        m_chougouItem.GetItemValue ().m_chougou_try_num ++;

        if(isSuccess == true)
        {
            m_chougouItem.GetItemValue ().m_chougou_success_num ++;
        }
    }

    /// <summary>
    /// アイテム欄に、調合したアイテムを入れていく。
    /// </summary>
    protected virtual void AddItemToItemBox(bool isSuccess)
    {
        Item item;

        if (isSuccess == true)
        {
            item = m_chougouItem;
        } else
        {
            item = ItemManager.GetSanhai(m_chougouItem);
        }

		// On failure the item returned by ItemManager.GetSanhai is stored instead of the target;
		// m_chougou_cnt is 1, so one item is added.
		Global.GetInstance ().m_Savedata.AddItem (item.KeyName, m_chougou_cnt, 100);

		// One of each needed item is removed whether or not the attempt succeeded.
		foreach(Item zairyo in m_chougouItem.NeededItemList)
		{
			Global.GetInstance ().m_Savedata.RemoveItem (zairyo.KeyName, 1);
		}
    }

    /// <summary>
    /// レシピで作った時と、最初から作る時とで調理が違うように。
    /// </summary>
    protected virtual void SetRyouriAction()
    {
        // The success rate is fixed at the moment the action is created.
        m_tChougouAction = new ChougouDone(m_chougouItem,GetSuccessRate());
    }

    /// <summary>
    /// 調合による処理。
    /// </summary>
    public void Update()
	{
        //調合処理
		if ( m_tChougouAction != null && m_isEnd == false )
		{
            // While an action is running, the message, dialog and input handling in the else
            // branch are all skipped.
            m_tChougouAction.Move();

            if (m_tChougouAction.IsEnd())
            {
                bool isSuccess = m_tChougouAction.IsSuccess();
                // Order on completion: record statistics, store the result and consume materials,
                // then drop the action and set m_isEnd so this block cannot run twice.
                SetItemCntAndExp(isSuccess);
                Item item;
                if(isSuccess == true)
                {
                    item = m_chougouItem;
                }
                else
                {
                    item = ItemManager.GetSanhai(m_chougouItem);
                }

                AddItemToItemBox(isSuccess);
                m_tChougouAction = null;
                NGUI2D.UpdateDrawOff();
                m_isEnd = true;
            } 

        }
        else
		{
            // Set when the dialog opens or closes, so the message is rebuilt once at the end of
            // the frame.
            bool isUpdate = false;
            ////メッセージがあればそっち優先で送るよ
            if ( m_tMessage != null )
            {
                m_tMessage.Move (true);
                m_tMessage.Draw();
            }

            if (m_isEnd == false)
            {
                if ( m_tConfirm != null )
                {
                    m_tConfirm.Move();

                    if ( m_tConfirm.IsEnd == true )
                    {
                        // An IsNo of 0 starts the action. Clearing both the message and the dialog
                        // lets the next frame enter the action branch.
                        if ( m_tConfirm.IsNo == 0 )
                        {
                            Global.GetInstance().AudioSound.PlayAsSE("調合中",true);
                            SetRyouriAction();
                            m_tMessage = null;
                            m_tConfirm = null;
                        }
                        else
                        {
                            // Declining the dialog returns to the idle state and refreshes the
                            // message.
                            m_tConfirm = null;
                            isUpdate = true;
                        }
                    }
                    else
                    {
                        m_tConfirm.Draw();

                        this.UpdateItemInfo(m_chougouItem);
                    }

                }
                else if (InputKey.IsButton0Down == true && IsEnoughtZairyo())
                {
                    // The dialog opens only when the last UpdateItemInfo reported enough
                    // materials.
                    Global.GetInstance().AudioSound.PlayAsSE("決定", true);
                    if (m_tConfirm == null)
                    {
                        m_tConfirm = new Confirm(string.Empty, new List<String> { "料理する", "やめる" }, string.Empty);
                        m_tConfirm.SetRect(600f, 330f);
                        m_tConfirm.SetXCount(1);
                        isUpdate = true;
                    }
                }
                else if (InputKey.IsButton1Down == true)
                {
                    Global.GetInstance().AudioSound.PlayAsSE("キャンセル2", true);
                    if (m_tConfirm != null)
                    {
                        m_tConfirm = null;
                        isUpdate = true;
                    }
                    else
                    {
                        // Cancelling ends the session with m_isCancel set. The message is cleared
                        // so that IsEnd becomes true at once.
                        m_isEnd = true;
                        m_isCancel = true;

                        m_tMessage = null;
                        MessageDisp.IsMessage = false;
                    }
                }
            }
			////メッセージ表示とかの時は
			////それぞれのアイテム情報だけ表示しておく。
			this.UpdateItemInfo(m_chougouItem);

            if (isUpdate)
            {
    			////メッセージ情報を更新する。
    			UpdateMessage();
            }
		}
        // The background is drawn every frame, both during the action and outside it.
        NGUI2D.DrawUITextureAsBackground("chougou_bg2", "スチル調合", true, 1, -5, 0);
	}

    /// <summary>
    /// 調理成功率を返す。
    /// </summary>
    protected float GetSuccessRate()
    {
        // Example: BasicSuccessRate 80 with one missing tool gives 50. Hirou 16 gives a personRate
        // of -6, which the division by 3 turns into -2. personRate then goes through NumUpF with
        // the arguments 0, -30 and 10, and the sum goes through NumUpF with 0, 0 and 100.
        float successRate;
        //基本の確率を取得する。
        successRate = m_chougouItem.BasicSuccessRate - 30 * m_chougouItem.GetShortageKizaiNum();
        float personRate = 10 -  PersonManager.MainPerson.Hirou;
		if(personRate < 0)
		{
			personRate /= 3;
		}
        CommonFunctions.NumUpF(ref personRate, 0, -30, 10);
        //人物の出来上がり率。
        successRate += personRate;
        CommonFunctions.NumUpF(ref successRate, 0, 0, 100);
        return successRate;
    }

    /// <summary>
    /// Redrawn every frame; the materials state is recomputed from the value DrawChougouCards
    /// returns.
    /// </summary>
    protected virtual void UpdateItemInfo ( Item item )
    {
        m_isEnoughZairyo = true;            ////必要な材料が集まったか。
        Rect rect = new Rect ( Screen.width / 2- 200, 50f, 400, 30f );

        NGUI2D.DrawUITexture ( "chougou1", rect, "panel", true, 0.8f, 0 );
        NGUI2D.DrawUILabel ( "chougou1_label", rect, m_chougouItem.DispName + "の調理",
                             22, Color.white, UIWidget.Pivot.Center, true, 1, UILabel.Overflow.ResizeFreely );

        // Only yMin, which is 320, is used, as the vertical position of the tool cards.
        var zairyouPosRect = new Rect( Screen.width / 2- 400f, 320f, 800f, 30f);

        // The cards use the item parameter, while the title and the tool cards always use
        // m_chougouItem.
        m_isEnoughZairyo = item.DrawChougouCards(Screen.width / 2, 170, m_chougou_cnt, true);

        m_chougouItem.DrawKizaiCards(Screen.width / 2, zairyouPosRect.yMin);
    }


	/// <summary>
	/// 今調合終えてたりするか
	/// </summary>
	/// <returns><c>true</c> if this instance is end; otherwise, <c>false</c>.</returns>
	public bool IsEnd()
	{
        // The message was cleared when the action started, so after a completed action this
        // becomes true on the same frame.
        return m_isEnd && (m_tMessage == null || m_tMessage.IsEnd());
	}
}
}
