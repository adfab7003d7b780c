/*
 * Moves the main camera over a tile map by easing its position toward a target point at a fixed
 * height. Each Update moves it part of the way and applies any pending rotation while caching its
 * sine and cosine. While the player character moves and no message shows, Update also pushes the
 * target when the character nears a screen edge. SetCameraTarget instead aims so that a tile lands
 * on the ground point under the screen's centre. That point is found by intersecting the ground
 * projections of the two screen diagonals.
 */
using System;
using UnityEngine;
using Assets._PlayerScript;

public class CameraScript : MonoBehaviour
{
	/// <summary>
	/// Set in Start from the object named "Main Camera", so Instance is null until that Start has
	/// run.
	/// </summary>
	private static CameraScript cameraScriptInstance;

	private float cameraSpeed;
	private Vector3 cameraPosTarget
	{
		get
		{
			return m_posTarget;
		}
		set
		{
			m_posTarget = value;
		}
	}
	private Transform cameraTransform;
	private Vector3 cameraRotate;
	private Vector3 cameraRotateTarget;
	private Vector3 m_posTarget;
	/// <summary>
	/// Negated cosine and sine of the camera's yaw, refreshed only when Update applies a new
	/// rotation; e.g. a yaw of 90° gives about 0 and -1.
	/// </summary>
	public double CosCamera;
	public double SinCamera;
	public static CameraScript Instance
	{
		get
		{
			return cameraScriptInstance;
		}
	}

	/// <summary>
	/// Fixed camera height; also used as the depth passed to ScreenToWorldPoint.
	/// </summary>
	private int CameraKyoriY = 350;
	
	public int GetKyoriY
	{
		get
		{
			return CameraKyoriY;
		}
	}

	public static float BaseCameraY
	{
		get
		{
			return 0;
		}
	}

	// Use this for initialization
	void Start ()
	{
		cameraScriptInstance = GameObject.Find("Main Camera").GetComponent<CameraScript>();
		cameraTransform = transform;
		cameraPosTarget = cameraTransform.position;
		// Looks down and forward along (0,-2,1). Both fields start equal, so Update keeps the
		// transform's scene rotation, and the sine and cosine stay 0 until the target changes.
		cameraRotate = -(Vector3.up*2) + Vector3.forward;
		cameraRotateTarget = cameraRotate;
		Instance.MoveCameraByCursor();
	}

	/// <summary>
	/// cos,sinの三角関数算出（描画速度向上対策）
	/// </summary>
	protected void SetSinCos()
	{
		// 角度ラジアン変換
		CosCamera = -Math.Cos(cameraTransform.eulerAngles.y * (Math.PI / 180));
		SinCamera = -Math.Sin(cameraTransform.eulerAngles.y * (Math.PI / 180));
	}

	void Update()
	{
		// With speed 0.2 MoveCameraPosition divides by 5, so each frame covers a fifth of the
		// remaining offset: from 100 units away it moves 20, then 16, and so on.
		cameraSpeed = 0.2f;
		if (cameraTransform.position != cameraPosTarget)
		{
			var pos = cameraTransform.position;
			MoveCameraPosition(ref pos, cameraPosTarget);
			cameraTransform.position = pos;
		}
		if (cameraRotate != cameraRotateTarget)
		{
			cameraRotate = cameraRotateTarget;
			cameraTransform.rotation = Quaternion.LookRotation(cameraRotate);
			SetSinCos();
		}
		
		if (Assets._PlayerScript.MainPersonScript.Instance.IsPersonMove && !MessageDisp.IsMessage)
		{
			MoveCameraByCursor();
		}

		MoveKyoriY();
	}

	public bool IsMoveEnd()
	{
		return cameraTransform.position==cameraPosTarget&&cameraRotate==cameraRotateTarget;
	}

	public void SetToTargetDirectly()
	{
		var temp = cameraPosTarget;
		// Comparing the text with "NaN" skips a target that the divisions in GetOutChokusen and
		// GetOutKouten turned into not-a-number.
		if(temp.x.ToString()!="NaN")
		cameraTransform.position = cameraPosTarget;
	}

	/// <summary>
	/// カーソル位置に応じて動かす
	/// </summary>
	public void MoveCameraByCursor()
	{
		if (InputKey.IsButton2)
		{
			return;
		}

		bool isMove = false;
		
		float flagX = 0;
		float flagY = 0;
		float RollSpeed = 4;
		
		// Edge zones are 300 pixels left and right and 200 pixels top and bottom, and speed grows
		// with depth into them. A character at x=100 gives flagX = -4*200/200 = -4, which aims
		// four tiles left of the current position.
		var pos = GetComponent<Camera>().WorldToScreenPoint(MainPersonScript.Position);
		if (pos.x < 300)
		{
			flagX = -RollSpeed * Math.Abs(pos.x - 300) / 200;
			isMove = true;
		}
		else if (pos.x > Screen.width - 300)
		{
			flagX = RollSpeed * Math.Abs(pos.x - (Screen.width - 300)) / 200;
			isMove = true;
		}
		if (pos.y < 200)
		{
			flagY = -RollSpeed * Math.Abs(pos.y - 200) / 200;
			isMove = true;
		}
		else if (pos.y > Screen.height - 200)
		{
			flagY = RollSpeed * Math.Abs(pos.y - (Screen.height - 200)) / 200;
			isMove = true;
		}
		
		var x = cameraTransform.position.x + Map.GetInstance().MasSize * flagX;
		var y = cameraTransform.position.z + Map.GetInstance().MasSize * flagY;
		
		if (isMove)
		{
			cameraPosTarget = new Vector3(x, CameraKyoriY, y);
		}
	}

	private bool MoveCameraPosition(ref Vector3 motoVec, Vector3 targetVec)
	{
		Vector3 tougouVec = targetVec - motoVec;
		
		// Clamped to at least 1 so a speed above 1 cannot overshoot.
		float keisuu = 1 / cameraSpeed;
		if (keisuu < 1)
		{
			keisuu = 1;
		}
		Vector3 tmp = tougouVec / keisuu;
		
		motoVec = motoVec + tmp;
		// The offset measured before this step is tested, so a remainder under 0.001 is closed
		// exactly and IsMoveEnd can become true.
		if (tougouVec.magnitude < 0.001f)
		{
			motoVec = targetVec;
			return true;
		}
		return false;
	}

	Mas setTargetMas;

	/// <summary>
	/// Sets the camera target.
	/// </summary>
	/// <param name='mas'>
	/// Mas.
	/// </param>
	/// <param name='isDirectly'>
	/// Is directly.
	/// </param>
	public void SetCameraTarget(Mas mas, bool isDirectly)
	{
		setTargetMas = mas;
		SetCameraTarget(mas.m_x, mas.m_y);
		if (isDirectly)
			SetToTargetDirectly();
	}

	/// <summary>
	/// Shifts the target by the gap between the tile's ground position and the current centre
	/// ground point, so the tile sits under the screen centre once the camera arrives.
	/// </summary>
	protected void SetCameraTarget(int masX, int masY)
	{
		Vector3 temp = Vector3.zero;
		CommonFunctions.SetPosition(ref temp, new Mas(masX, masY));
		temp.y = 0;
		
		Vector3 centerPoint = GetCenterPoint();
		Vector3 tougou = temp - centerPoint;
		cameraPosTarget = cameraTransform.position + tougou;
		
		cameraPosTarget = new Vector3(cameraPosTarget.x, GetKyoriY, cameraPosTarget.z); //カメラとy座標の高さは同じにしよう
	}

	/// <summary>
	/// Re-aims at the last tile given and returns whether the target moved less than one unit; with
	/// no tile yet it returns true.
	/// </summary>
	public bool SetCameraCenter()
	{
		var before = cameraPosTarget;
		if(setTargetMas!=null)
		{
			SetCameraTarget(setTargetMas, false);
			var after = cameraPosTarget;
			return Vector3.Distance(before, after) < 1;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// Line z = a1·x + b1 through two ground points, with b1 averaged over both.
	/// </summary>
	protected void GetOutChokusen(out float a1, out float b1, Vector3 v1, Vector3 v2)
	{
		a1 = (v1.z - v2.z) / (v1.x - v2.x);
		b1 = (v1.z + v2.z - ((v1.x + v2.x) * a1)) / 2;
	}

	protected void GetOutKouten(out float x, out float y, float a1, float a2, float b1, float b2)
	{
		x = -(b1 - b2) / (a1 - a2);
		y = a1 * x + b1;
	}

	/// <summary>
	/// Projects the corners and intersects the diagonals (0,0)–(w,h) and (0,h)–(w,0) to find the
	/// ground point at the view centre.
	/// </summary>
	public Vector3 GetCenterPoint()
	{
		var lt = GetWorldPointFromNaitiveXY(0, 0);
		var lb = GetWorldPointFromNaitiveXY(0, Screen.height);
		var rb = GetWorldPointFromNaitiveXY(Screen.width, Screen.height);
		var rt = GetWorldPointFromNaitiveXY(Screen.width, 0);
		
		float a1, b1;
		a1 = 0;
		b1 = 0;
		float a2, b2;
		a2 = 0;
		b2 = 0;
		GetOutChokusen(out a1, out b1, lb, rt);
		GetOutChokusen(out a2, out b2, lt, rb);
		
		float _x, _y;
		GetOutKouten(out _x, out _y, a1, a2, b1, b2);
		
		var temp = new Vector3(_x, 0, _y);
		temp.y = 0;
		return temp;
	}

	public Vector3 GetWorldPointFromNaitiveXY(float x, float y)
	{
		Vector3 temp = new Vector3(x, GetKyoriY, y);
		temp = Camera.main.ScreenToWorldPoint(temp);
		temp.y = 0;
		
		return temp;
	}

	public Mas CameraMasTarget
	{
		get
		{
			// Inverse of tile placement with half-tile centres: with MasSize 10, a target x of 35
			// gives (35-5)/10 = 3.
			return new Mas((cameraPosTarget.x - (Map.GetInstance().MasSize / 2)) / Map.GetInstance().MasSize,
			               (cameraPosTarget.z - (Map.GetInstance().MasSize / 2)) / Map.GetInstance().MasSize);
		}
	}

	protected void MoveKyoriY()
	{
	}
}
