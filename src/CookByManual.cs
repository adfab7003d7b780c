/*
 * Item picker for free cooking. The player picks owned ingredients one at a time, and each pick
 * opens a choice box to continue, cook, undo the pick, or start over. Choosing to cook switches to
 * the make state, which hands the list to a Cook session. Cancel removes the last pick and leaves
 * the picker only when no picks remain.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Assets._PlayerScript
{
/// <summary>
/// 調合項目
/// </summary>
public class CookByManual : ItemKindCommandBox
{
    /// <summary>
    /// 調理
    /// </summary>
    protected CookDone m_tCook;

    /// <summary>
    /// Ordered list of picks, capped at 5 by the choice options. Cook keeps a reference to this
    /// same list.
    /// </summary>
    protected List<Item> m_tZairyouItems = new List<Item>();

    public CookByManual(List<CommandItem> vtList):base(vtList)
	{
	}

    protected override bool IsItemJoukenOK (string key)
    {
        // Only owned items are offered, and items already picked are excluded.
        return Global.GetInstance ().m_Savedata.m_ItemsDataList [key].m_having_cnt > 0 && 
            !m_tZairyouItems.Any (s=> key == s.KeyName);
    }

    protected override void SetScrollCommandBox ()
    {
        int i = 0;
        foreach ( CommandBox box in m_itemboxes )
        {
            box.SetKey ( "scroll" + i++ );
        }
    }


    /// <summary>
    /// Drawing happens only in the normal and choice states. During the make state the Cook session
    /// draws the screen.
    /// </summary>
    public override void Draw ()
    {
        //調合で出来る状態ならば、通常の調合項目のドロー処理を行う。
        if (m_eItemBoxStatus == E_ItemBoxStatus.E_ItemBox_Normal || m_eItemBoxStatus == E_ItemBoxStatus.E_ItemBox_Choice)
        {
            this.BaseDraw();

            m_itemboxes [ GetSelectedCnt() ].Draw();

            Rect rect = new Rect ( 400f, 130f, 300f, 50f );
            NGUI2D.DrawUITexture ( "exp", rect, "panel", true, false, m_dwWindowTrans, 0, 0 );

            NGUI2D.DrawUILabel ( "exp2", rect, " 材料を選んでください(最大５個) ", 22, Color.white, UIWidget.Pivot.Center, 1, true, 0, 2, UILabel.Overflow.ResizeFreely, 2 );

            DrawSelectedItems( new Rect(400f, 175, 300f, 300f));
        }
    }

    public virtual void DrawSelectedItems(Rect rect)
    {
        int i = 0;
        foreach(var zairyou in m_tZairyouItems)
        {
            float posY = rect.yMin;
            float posX;

            // Layout with columns 100 wide: picks 0 and 1 sit at x 430 and 530; picks 2 to 4 sit
            // 110 lower at x 400, 500 and 600.
            if(i < 2)
            {
                posX = rect.xMin + (rect.width / 3) * i + 30;
            }
            else
            {
                posY += 110;
                posX = rect.xMin + (rect.width / 3) * (i - 2);
            }

            zairyou.DrawItemCard(SKey + i, new Rect(posX, posY, rect.width / 3, 120), true);
            i++;
        }
    }

    /// <summary>
    /// Each cancel removes one pick from the end; the base cancel runs only once the list is empty.
    /// </summary>
    protected override void Cancel()
    {
        if(m_tZairyouItems.Count == 0)
        {
            base.Cancel ();
        }
        else
        {
            m_tZairyouItems.RemoveAt(m_tZairyouItems.Count-1);
        }
    }

    /// <summary>
    /// 最初から作るときの、選択選択
    /// </summary>
    public override string MoveItemChoice()
    {
		// The box is moved every frame, but its key acts only when button 0 is pressed.
		string key = m_tChoiceBox.Move();
        
		if ( InputKey.IsButton0Down == true )
		{
			Global.GetInstance().AudioSound.PlayAsSE("決定",true);
            switch(key)
            {
                case "引き続き材料を選ぶ":
                    UpdateItemPage();
                    m_eItemBoxStatus = E_ItemBoxStatus.E_ItemBox_Normal;
                    break;
                case "これで作ってみる":
                    m_eItemBoxStatus = E_ItemBoxStatus.E_ItemBox_Make;
                    break;
                case "やっぱり使わない":
                    // Removes the item just added by MakeItemChoiceBox, because CurrentItem is
                    // still that selection.
                    m_tZairyouItems.Remove(CurrentItem);
                    m_eItemBoxStatus = E_ItemBoxStatus.E_ItemBox_Normal;
                    break;
                case "最初から選び直す":
                    m_tZairyouItems.Clear();
                    m_eItemBoxStatus = E_ItemBoxStatus.E_ItemBox_Normal;
                    break;
            }
		}
		else if ( InputKey.IsButton1Down == true )
		{
			Global.GetInstance().AudioSound.PlayAsSE("キャンセル2",true);
			// Cancelling closes the box but keeps the pick.
			m_tChoiceBox = null;
			m_eItemBoxStatus = E_ItemBoxStatus.E_ItemBox_Normal;	
		}
		else
		{
			m_tChoiceBox.Draw();	
		}
		
		return key;
    }

    /// <summary>
    /// Same lifecycle as the crafting list: lazy creation, an update each frame, and a reset to
    /// normal when the session ends.
    /// </summary>
    protected override void UpdateMakeItem ()
    {
        if (m_chougou == null)
        {
            m_chougou = new Cook (m_tZairyouItems);
        }
        m_chougou.Update();

        if (m_chougou.IsEnd())
        {
            if(m_chougou.IsCancel() == false)
            {
                m_isEnd = true;
            }

            UpdateItemPage ();
            m_chougou = null;
            m_eItemBoxStatus = E_ItemBoxStatus.E_ItemBox_Normal;
        }
    }

    protected override void MakeItemChoiceBox ()
    {
        if (CurrentItem != null)
        {
            // Duplicates are checked by reference; a repeated pick only shows a hint and returns
            // to the list.
            if(m_tZairyouItems.Any(s => s == CurrentItem))
            {
                MainScript.Instance.SetHintMessage(CurrentItem.KeyName + "は既に選んでいます");
                m_eItemBoxStatus = E_ItemBoxStatus.E_ItemBox_Normal;
            }
            else
            {
                m_tZairyouItems.Add(CurrentItem);

                List<CommandItem> commandItems = new List<CommandItem> ();

                // Example: after the fifth pick "continue" is left out, so the box shows three
                // options and is 20 + 30 * 3 = 110 high.
                if(m_tZairyouItems.Count < 5)
                {
                    commandItems.Add ( new CommandItem ( "引き続き材料を選ぶ") );
                }
                commandItems.Add ( new CommandItem ( "これで作ってみる" ) );
                commandItems.Add ( new CommandItem ( "やっぱり使わない" ) );
                if(m_tZairyouItems.Count >= 2)
                {
                    commandItems.Add ( new CommandItem ( "最初から選び直す" ) );
                }

                if ( commandItems.Count > 0 )
                {
                    m_tChoiceBox = new CommandBox ( commandItems );

                    m_tChoiceBox.SetKey ( "ItemChoice" );
                    m_eItemBoxStatus = E_ItemBoxStatus.E_ItemBox_Choice;
                    m_tChoiceBox.DispRect = new Rect ( 400f, 390, 250f, 20 + 30 * commandItems.Count );
                }
            }

        }
    }
}
}
