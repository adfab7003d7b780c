/*
 * Lists the items that can be crafted and runs a Chougou session for the chosen one. In the normal
 * state it draws the background and portrait, hands left and right input to the base paging, and
 * switches to the make state on button 0. In the make state a Chougou is created once and updated
 * each frame until IsEnd. Then the page is refreshed and the box returns to normal. A session that
 * was not cancelled also ends the whole box.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets._PlayerScript
{
/// <summary>
/// 調合項目
/// </summary>
public class ChougouItemCommandBox : ItemKindCommandBox
{
    /// <summary>
	/// 調合
	/// </summary>
	protected Chougou m_tChougou;

    public ChougouItemCommandBox(List<CommandItem> vtList):base(vtList)
	{

	}

    //アイテムの属性で、調合可能かを決定する処理。
    protected override bool IsItemJoukenOK(string key)
    {
        //調合データがあること。
        if(ItemManager.GetItem(key).IsChougouItem == false)
        {
            return false;
        }

        //ある程度調合アイテムの知識を持っていること
        if(Global.GetInstance ().m_Savedata.m_ItemsDataList [ key ].KnowhowLV < 2)
        {
            return false;
        }

        return true;
    }

    protected override void SetScrollCommandBox ()
    {
        int i = 0;
        foreach ( CommandBox box in m_itemboxes )
        {
            // Each item box gets the key "scroll" followed by its index, such as scroll0 and
            // scroll1.
            box.SetKey ( "scroll" + i++ );
        }
    }


    public override string Move ()
    {
        string key = string.Empty;
        switch ( m_eItemBoxStatus )
        {
            case E_ItemBoxStatus.E_ItemBox_Normal:
                NGUI2D.DrawUITextureAsBackground ( "chougou_bg", "witch_dt", true, 1, -5, 0 );
                PersonManager.MainPerson.DrawTatieImage ( "chougou_pac", new Rect ( 350, 400, 600, 0 ), -4, false, false, 1f, 0, true, new List<string> () );
                if ( InputKey.IsLeftDown == true || InputKey.IsRightDown == true )
                {
                    return base.Move ();
                }
                else
                {
                    // A key is returned only from this branch; the make state always returns an
                    // empty string.
                    key = m_itemboxes [GetSelectedCnt()].Move ();


                    if ( InputKey.IsButton0Down == true && CurrentItem != null )
                    {
                        Global.GetInstance ().AudioSound.PlayAsSE ( "決定", true );
                        m_eItemBoxStatus = E_ItemBoxStatus.E_ItemBox_Make;
                    }
                    else if ( InputKey.IsButton1Down == true )
                    {
                        Global.GetInstance ().AudioSound.PlayAsSE ( "キャンセル2", true );

                        m_isEnd = true;
                    }
                }
                break;
            case E_ItemBoxStatus.E_ItemBox_Make:
                if (m_tChougou == null)
                {
                    // The session is created lazily on the first make frame and then reused. It is
                    // set to null at the end so that the next selection gets a fresh one.
                    m_tChougou = new Chougou (CurrentItem);
                }
                m_tChougou.Update();

                if (m_tChougou.IsEnd())
                {
                    UpdateItemPage ();
                    NGUI2D.UpdateDrawOff();
                    // A cancelled session only returns to the list, while a finished one also
                    // closes the box.
                    if(m_tChougou.IsCancel() == false)
                    {
                        m_isEnd = true;
                    }

                    m_tChougou = null;
                    m_eItemBoxStatus = E_ItemBoxStatus.E_ItemBox_Normal;
                }

                break;
        }
		return key;
    }
}
}
