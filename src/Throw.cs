/*
 * Moves a given list of objects by a fixed step of 2 units on each Update, along the facing chosen
 * in the constructor: z for up and down, x for left and right.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets._PlayerScript
{
	/// <summary>
	/// 投げアニメーション：持っていたオブジェクトを向いている方へ飛ばす。
	/// </summary>
	public class Throw
	{
		const float SPEED = 2f;
		List<GameObject> m_vtObjects;
		Vector3 m_vec;

		public Throw(List<GameObject> havingObjects, E_Muki muki)
		{
			m_vtObjects = havingObjects;
			// Any other facing leaves the step at zero, so Update moves nothing.
			switch (muki)
			{
				case E_Muki.UE:
					m_vec = new Vector3(0, 0, SPEED);
					break;
				case E_Muki.SHITA:
					m_vec = new Vector3(0, 0, -SPEED);
					break;
				case E_Muki.MIGI:
					m_vec = new Vector3(SPEED, 0, 0);
					break;
				case E_Muki.HIDARI:
					m_vec = new Vector3(-SPEED, 0, 0);
					break;
			}
		}

		public void Update()
		{
			m_vtObjects.ForEach(o => o.transform.position += m_vec);
		}
	}
}
