/*
 * Holds a Skill as a menu entry labeled with its SkillName. SkillCommandBox and ShopKajiya cast
 * selected items back to this type to reach the skill through GetSkill.
 */
namespace Assets._PlayerScript
{
	/// <summary>
	/// スキルコマンド。
	/// </summary>
	public class SkillCommandItem : CommandItem
	{
		//-------------------------------------------------
		// メンバ
		//-------------------------------------------------

		Skill m_tSkill;

		//-------------------------------------------------
		// 初期化
		//-------------------------------------------------

		/// <summary>
		/// 初期化。
		/// </summary>
		public SkillCommandItem( Skill skill )
			: base( skill.SkillName )
		{
			m_tSkill = skill;
		}

		/// <summary>
		/// スキルを取得。
		/// </summary>
		public Skill GetSkill()
		{
			return m_tSkill;
		}
	}
}
