/*
 * Turns a single finger's drag into rotation (or translation) of an aim transform, and pushes
 * rotation beyond the current limits into its parent. LoadAimData copies tuning from the AimHelper
 * profile, and Init sets the pressed-state limits and places the camera. BeginTouch and EndTouch
 * switch the touch state and start or stop a fatigue coroutine, which raises the random range of
 * per-axis delta multipliers over time. Update runs only while enabled and no popup is open.
 * Static methods map a 0..1 sensitivity rate to a DPI value saved in LocalData.
 */
using UnityEngine;
using System.Collections;
using System;


public class AimController : MonoBehaviour
{
	const float DEFAULT_ROT_X = -0.3f;
	const float DEFAULT_ROT_Y = -1.5f;

	enum eState
	{
		NO_TOUCH = 0,
		TOUCH = 1,
	}

	/// <summary>
	/// While a touch is held, these limits are the ones passed to Init; otherwise a fixed range of
	/// -2..2 applies, so CheckRotRange clamps lastRotation to ±2 degrees between touches.
	/// </summary>
	float minRotValueX
	{
		get { return isPressed ? m_min_x_rot_value : -2; }
	}

	float maxRotValueX
	{
		get { return isPressed ? m_max_x_rot_value : 2; }
	}

	float minRotValueY
	{
		get { return isPressed ? m_min_y_rot_value : -2; }
	}

	float maxRotValueY
	{
		get { return isPressed ? m_max_y_rot_value : 2; }
	}

	public void LoadAimData()
	{
		// m_isSmooth is true only for the ORG profile, which makes Update use UpdateTouch instead
		// of UpdateTouchNoSmooth.
		AimData data = Singleton<AimHelper>.Instance.aimData;
		m_isSmooth = AimHelper.Type.ORG == Singleton<AimHelper>.Instance.type;
		xRotValue = data.xRotValue;
		yRotValue = data.yRotValue;
		// axisRevVelocity.x scales the horizontal drag's effect on yaw and .y the vertical drag's
		// effect on pitch; On, OnPull and OnAiming reassign these values.
		axisRevVelocity.x = data.pullMulX;
		axisRevVelocity.y = data.pullMulY;
		m_touchTimeMul = data.touchTimeMul;
		// The .x parts are the initial velocity passed to SmoothDampAngle each frame, and the .y
		// parts are its smooth time.
		m_smoothAngleX.x = data.smoothDampAngleVelX;
		m_smoothAngleX.y = data.smoothDampAngleXSmoothTime;
		m_smoothAngleY.x = data.smoothDampAngleVelY;
		m_smoothAngleY.y = data.smoothDampAngleYSmoothTime;

		fatigueStepCheckInterval = data.fatigueStepCheckIntervalTime;
		m_fFatigueApplyInterval = data.fatigueApplyIntervalTime;

		// There are three phase thresholds in seconds from touch start and four min/max pairs, one
		// for each phase index 0..3 reached by coUpdateFatigue.
		STEP_TIMES[0] = data.fatigueStepTime1;
		STEP_TIMES[1] = data.fatigueStepTime2;
		STEP_TIMES[2] = data.fatigueStepTime3;

		STEP_VALUES_MIN[0] = data.fatigueStep0ValueMin;
		STEP_VALUES_MAX[0] = data.fatigueStep0ValueMax;
		STEP_VALUES_MIN[1] = data.fatigueStep1ValueMin;
		STEP_VALUES_MAX[1] = data.fatigueStep1ValueMax;
		STEP_VALUES_MIN[2] = data.fatigueStep2ValueMin;
		STEP_VALUES_MAX[2] = data.fatigueStep2ValueMax;
		STEP_VALUES_MIN[3] = data.fatigueStep3ValueMin;
		STEP_VALUES_MAX[3] = data.fatigueStep3ValueMax;

		// These ranges clamp the parent's local rotation in CheckRotRange, in degrees after
		// mapping to -180..180.
		m_ClampAngleX.x = data.ctrl1RotXMin;
		m_ClampAngleX.y = data.ctrl1RotXMax;
		m_ClampAngleY.x = data.ctrl1RotYMin;
		m_ClampAngleY.y = data.ctrl1RotYMax;

		ApplySensitivity();
	}

	public void Init(float min_x_rot, float max_x_rot, float min_y_rot, float max_y_rot)
	{
		isChildCamera = Singleton<GlobalData>.Instance.isFpsCtrl;
		// m_isInited gates the transform restore in ResetData, and Clear lowers it again.
		m_isInited = true;
		m_min_x_rot_value = min_x_rot;
		m_max_x_rot_value = max_x_rot;
		m_min_y_rot_value = min_y_rot;
		m_max_y_rot_value = max_y_rot;

		// ResetCamera must run before any reset of rotations, because it decides the camera's
		// parent and seeds lastRotation.
		ResetCamera();
		ApplySensitivity();
	}

	public void Clear()
	{
		m_isInited = false;
		OnDeactive();
	}

	public void AimCancel()
	{
		// Zeroing the parent first removes any overflow rotation that CheckRotRange pushed into it
		// during the last touch.
		if (null != m_parentTrans)
		{
			m_parentTrans.localEulerAngles = Vector3.zero;
		}
		ResetData();
	}

	public void ResetData()
	{
		ResetCamera();
		ApplySensitivity();
		isPressed = false;
		velocity = Vector3.zero;
		fatigueVelocity = Vector3.zero;
		m_state = eState.NO_TOUCH;
		// Everything is returned to the idle NO_TOUCH state, so Update does nothing until the next
		// BeginTouch.
		lastPosition = Input.mousePosition;

		// actionBeginTouch is assigned only in Start, so the transforms are restored only after
		// both Start and Init have run; the aim takes the lastRotation that ResetCamera computed.
		if (m_isInited && (null != actionBeginTouch))
		{
			m_aimTrans.localEulerAngles = lastRotation;
			m_parentTrans.localEulerAngles = Vector3.zero;
		}
	}

	void ResetCamera()
	{
		// In first-person mode the camera becomes a child of this transform, so it follows every
		// aim rotation.
		if (Singleton<GlobalData>.Instance.isFpsCtrl)
		{
			m_3dCamera.transform.parent = this.transform;
			lastRotation = Vector3.zero;
		}
		else
		{
			// In other modes the camera hangs under the grandparent, so aim rotation alone does
			// not move it.
			m_3dCamera.transform.parent = this.transform.parent.parent;

			// Only on the local user's turn, with a crosshair equipped, is the aim turned toward
			// the shooter's fire start point; otherwise it starts from zero.
			if (true == VolatileMonoSingleton<InGameManager>.Instance_noneCreate.IsTurnPlayer(Singleton<UserManager>.Instance_noneCreate.LocalUser.playerData.SessionID))
			{
				Shooter shooter = VolatileMonoSingleton<ShooterManager>.Instance_noneCreate.GetShooter(Singleton<UserManager>.Instance_noneCreate.LocalUser.playerData);
				if ((null != shooter) && (true == shooter.IsCrossHairEquiped))
				{
					ResetRotation(shooter);
					return;
				}

			}
			lastRotation = Vector3.zero;
		}
	}

	/// <summary>
	/// Measures the angle between a reference direction, from the aim to the parent position offset
	/// by 0.1, 3.9 and the shooter distance along z, and the direction to the fire start point. It
	/// then applies the negated pitch and yaw of that rotation.
	/// </summary>
	void ResetRotation(Shooter _shooter)
	{
		lastRotation = Vector3.zero;
		m_aimTrans.localEulerAngles = lastRotation;
		Vector3 shooterPos = _shooter.FireStartPos;
		float dist = (shooterPos - m_aimTrans.position).magnitude;
		Vector3 orgPos = new Vector3
		(
			m_aimTrans.parent.position.x
			+ 0.1f
			, m_aimTrans.parent.position.y
			+ 3.9f
			, m_aimTrans.parent.position.z
			+ dist
		);
		Vector3 tarPos = shooterPos;
		Vector3 orgDir = orgPos - m_aimTrans.position;
		Vector3 tarDir = tarPos - m_aimTrans.position;
		float angle = Vector3.Angle(orgDir, tarDir);
		Quaternion q = Quaternion.AngleAxis(angle, Vector3.Cross(orgDir, tarDir));
		// eulerAngles are in 0..360, so the negated values lie in -360..0; CheckRotRange later
		// maps them into -180..180.
		lastRotation = new Vector3(-q.eulerAngles.x, -q.eulerAngles.y, 0.0f);
		m_aimTrans.localEulerAngles = lastRotation;
	}

	void On(bool useInput)
	{
		isUpdate = true;
		m_useInput = useInput;
		// This drops the pull multipliers loaded by LoadAimData, so the callers below set the
		// values they need.
		axisRevVelocity = Vector3.one;
		// Without input, Update calls UpdateOther and the aim is moved by coUpdateOther's random
		// wander instead.
		if (false == m_useInput)
		{
			StartCoroutine("coUpdateOther");
		}
	}

	public void OnReady()
	{
		// OnPull then sets the horizontal multiplier to 0.5 and the vertical one to 0, so vertical
		// drags leave pitch unchanged until OnAiming.
		On(true);
		OnPull();
	}

	public void OnAiWait()
	{
		On(false);
	}

	public void OnPlayerWait(Vector2 _otherRot)
	{
		// otherRot is the upper bound, in degrees per axis, for the random targets picked in
		// coUpdateOther.
		otherRot = _otherRot;
		On(false);
	}

	void OnPull()
	{
		axisRevVelocity.x = 0.5f;
		axisRevVelocity.y = 0f;
	}

	public void OnAiming()
	{
		axisRevVelocity.x = 1;
		axisRevVelocity.y = 1;
		MonoSingleton<VibratorAndroid>.Instance.OnShortVibrate();
	}

	public void OnDeactive()
	{
		isUpdate = false;
		// Only the wander coroutine is stopped here; the fatigue coroutine is stopped by EndTouch.
		StopCoroutine("coUpdateOther");
	}

	public void ToRotation()
	{
	}

	/// <summary>
	/// Both actions are called through Utility.SafeInvoke. Start assigns them, and ResetData reads
	/// a non-null actionBeginTouch as a sign that Start has run.
	/// </summary>
	public System.Action actionBeginTouch;
	public System.Action actionEndTouch;
	public Transform m_aimTrans;
	public Transform m_parentTrans;
	public Camera m_3dCamera;
	/// <summary>
	/// Extra rotation added to lastRotation on one pressed frame and then zeroed.
	/// </summary>
	Vector3 fatigueVelocity = Vector3.zero;
	/// <summary>
	/// Accumulates across frames from drag deltas and is only zeroed by ResetTouch or ResetData. A
	/// drag therefore keeps rotating the aim at its built-up rate after the finger stops, until the
	/// limits clamp it.
	/// </summary>
	Vector3 velocity = Vector3.zero;
	Vector3 axisRevVelocity = Vector3.one;
	Vector3 lastPosition;
	Vector3 lastRotation;
	Vector3 lastDelta;
	Vector2 otherRot;
	[SerializeField]
	bool isChildCamera = false;

	[SerializeField]
	float xRotValue = 0.001f;

	[SerializeField]
	float yRotValue = 0.002f;

	bool isPressed = false;
	/// <summary>
	/// Selects rotation of the aim transform; when false, velocity translates it instead.
	/// </summary>
	bool isRotation = true;
	bool isUpdate = true;

	bool m_useInput = true;
	bool m_isInited = false;
	bool m_isSmooth = true;
	float m_touchTimeMul = 0.8f;
	eState m_state = eState.NO_TOUCH;
	float m_min_x_rot_value = 0;
	float m_max_x_rot_value = 0;
	float m_min_y_rot_value = 0;
	float m_max_y_rot_value = 0;
	Vector2 m_smoothAngleX = new Vector2(0.2f, 0.05f);
	Vector2 m_smoothAngleY = new Vector2(0.2f, 0.05f);
	Vector2 m_ClampAngleX = new Vector2(-10f, 10f);
	Vector2 m_ClampAngleY = new Vector2(-20f, 20f);

	float fatigueStepCheckInterval = 1.5f;
	float m_fFatigueApplyInterval = 1.0f;
	float m_fFatigueRevCheckTime = 0f;
	float m_fFatigueRevMin = 1.0f;
	float m_fFatigueRevMax = 1.0f;
	float m_fFatigueRevX = 1.0f;
	float m_fFatigueRevY = 1.0f;
	/// <summary>
	/// The divisor for touch deltas in UpdateTouchNoSmooth, set by ApplySensitivity.
	/// </summary>
	float m_fScreenIndependRev = 1.0f;
	float[] STEP_TIMES = new float[] { 3f, 10f, 20f };
	/// <summary>
	/// Random ranges per phase, read only by coUpdateFatigueUp.
	/// </summary>
	float[] STEP_VALUES = new float[] { 0.0f, 300f, 300f, 500f };
	float[] STEP_VALUES_MIN = new float[] { 1.0f, 1.2f, 1.4f, 1.6f };
	float[] STEP_VALUES_MAX = new float[] { 1.0f, 1.4f, 1.6f, 1.8f };

	void Start()
	{
		m_parentTrans = transform.parent;
		actionBeginTouch = new System.Action(TestBeginTouch);
		actionEndTouch = new System.Action(TestEndTouch);

		// LoadAimData overwrites these sensitivities straight away with the loaded profile's
		// values.
		if (isRotation)
		{
			xRotValue = 0.001f;
			yRotValue = 0.002f;
		}
		else
		{
			xRotValue = 0.0003f;
			yRotValue = 0.0005f;
		}

		LoadAimData();
	}

	void Update()
	{
		// A PopupState above 0 freezes the aim without changing any state.
		if ((false == isUpdate) || (InGameUI.PopupState > 0))
		{
			return;
		}

		if (true == m_useInput)
		{
			if (eState.NO_TOUCH == m_state)
			{
				return;
			}

			// Fatigue multipliers are refreshed before the frame's delta is scaled by them.
			UpdateFatigue();

			if (true == m_isSmooth)
			{
				UpdateTouch();
			}
			else
			{
				UpdateTouchNoSmooth();
			}
		}
		else
		{
			UpdateOther();
		}
	}

	public void BeginTouch()
	{
		// The fatigue coroutine re-runs its phase check every fatigueStepCheckInterval seconds,
		// starting from phase 0.
		StartCoroutine("coUpdateFatigue", fatigueStepCheckInterval);
		Utility.SafeInvoke(actionBeginTouch);

		// isPressed is set before ResetTouch, so from now on the limits come from Init.
		isPressed = true;
		ResetTouch();
	}

	public void EndTouch()
	{
		Utility.SafeInvoke(actionEndTouch);

		isPressed = false;
		m_state = eState.NO_TOUCH;
		// The fatigue multipliers keep their last values until the next BeginTouch resets the
		// check timer.
		StopCoroutine("coUpdateFatigue");
		StopCoroutine("coUpdateOther");
	}

	void ResetTouch()
	{
		m_state = eState.TOUCH;
		lastPosition = Input.mousePosition;
		// Seeding from the current local angles, which lie in 0..360, is safe because
		// CheckRotRange maps them to -180..180.
		lastRotation = m_aimTrans.localEulerAngles;
		fatigueVelocity = Vector3.zero;
		velocity = Vector3.zero;
		lastDelta = Vector3.zero;
	}

	/// <summary>
	/// Only touch 0 is read, in any phase. Each frame its fatigue-scaled delta adds to velocity,
	/// and velocity plus fatigueVelocity adds to lastRotation. The aim then eases toward that
	/// target.
	/// </summary>
	void UpdateTouch()
	{
		float touchTimeMul = InputHelper.TouchDeltaRev * m_touchTimeMul;
		int multitouchCount = Input.touchCount;

		if (0 < multitouchCount)
		{
			Touch touch = Input.GetTouch(0);
			Vector3 delta = touch.deltaPosition;

			delta.x *= m_fFatigueRevX;
			delta.y *= m_fFatigueRevY;

			// Screen y drives pitch with its sign flipped, and screen x drives yaw.
			if (isRotation)
			{
				velocity.x -= delta.y * xRotValue * axisRevVelocity.y * touchTimeMul;
				velocity.y += delta.x * yRotValue * axisRevVelocity.x * touchTimeMul;
			}
			else
			{
				velocity.x += delta.x * xRotValue * axisRevVelocity.y * touchTimeMul;
				velocity.y += delta.y * yRotValue * axisRevVelocity.x * touchTimeMul;
			}
		}

		if (true == isPressed)
		{
			if (isRotation)
			{
				lastRotation += velocity + fatigueVelocity;
				CheckRotRange();
				// The damping velocity restarts from the configured value every frame, so
				// SmoothDampAngle keeps no state between frames.
				float currentX_velocity = m_smoothAngleX.x;
				float currentY_velocity = m_smoothAngleY.x;
				float angleX = Mathf.SmoothDampAngle(m_aimTrans.localEulerAngles.x, lastRotation.x, ref currentX_velocity, m_smoothAngleX.y);
				float angleY = Mathf.SmoothDampAngle(m_aimTrans.localEulerAngles.y, lastRotation.y, ref currentY_velocity, m_smoothAngleY.y);

				m_aimTrans.localEulerAngles = new Vector3(angleX, angleY, 0);
			}
			else
			{
				m_aimTrans.Translate(velocity);
			}

			fatigueVelocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Same flow as UpdateTouch, but only Moved touches count and the aim is set to lastRotation
	/// directly. Deltas are divided by the DPI ratio, and velocity is clamped.
	/// </summary>
	void UpdateTouchNoSmooth()
	{
		float touchTimeMul = InputHelper.TouchDeltaRev * m_touchTimeMul;
		int multitouchCount = Input.touchCount;

		if (0 < multitouchCount)
		{
			Touch touch = Input.GetTouch(0);
			if (TouchPhase.Moved == touch.phase)
			{
				// Example: screen DPI 400 and saved DPI 200 give a ratio of 2, so a 30-pixel move
				// counts as 15.
				Vector3 delta = touch.deltaPosition / m_fScreenIndependRev;
				Vector3 deltaOrg = delta;
				delta.x *= m_fFatigueRevX;
				delta.y *= m_fFatigueRevY;
				lastDelta = delta;


				if (isRotation)
				{
					velocity.x -= delta.y * xRotValue * axisRevVelocity.y * touchTimeMul;
					velocity.y += delta.x * yRotValue * axisRevVelocity.x * touchTimeMul;
				}
				else
				{
					velocity.x += delta.x * xRotValue * axisRevVelocity.y * touchTimeMul;
					velocity.y += delta.y * yRotValue * axisRevVelocity.x * touchTimeMul;
				}

				// Limits the built-up rate to ±0.2 degrees per frame on each axis, whatever the
				// drag speed.
				velocity.x = Mathf.Clamp(velocity.x, -0.2f, 0.2f);
				velocity.y = Mathf.Clamp(velocity.y, -0.2f, 0.2f);
			}
		}

		if (true == isPressed)
		{
			if (true == isRotation)
			{
				lastRotation += velocity + fatigueVelocity;
				CheckRotRange();
				m_aimTrans.localEulerAngles = new Vector3(lastRotation.x, lastRotation.y, 0);
			}
			else
			{
				m_aimTrans.Translate(velocity);
			}
			fatigueVelocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Every m_fFatigueApplyInterval seconds, new X and Y multipliers are drawn from the current
	/// phase's range. With phase 1's defaults of 1.2..1.4, deltas grow by 20 to 40 percent.
	/// </summary>
	void UpdateFatigue()
	{
		if (0f >= m_fFatigueRevCheckTime)
		{
			m_fFatigueRevX = UnityEngine.Random.Range(m_fFatigueRevMin, m_fFatigueRevMax);
			m_fFatigueRevY = UnityEngine.Random.Range(m_fFatigueRevMin, m_fFatigueRevMax);
			m_fFatigueRevCheckTime = m_fFatigueApplyInterval;
		}

		// coUpdateFatigue sets this timer to 0 at touch start, so the first frame of a touch draws
		// new multipliers.
		m_fFatigueRevCheckTime -= Time.deltaTime;
	}

	void UpdateNoTouch()
	{
		if (true == isRotation)
		{
			lastRotation += velocity;
			CheckRotRange();
			float currentX_velocity = 0.2f;
			float currentY_velocity = 0.1f;
			float angleX = Mathf.SmoothDampAngle(m_aimTrans.rotation.eulerAngles.x, lastRotation.x, ref currentX_velocity, 0.3f);
			float angleY = Mathf.SmoothDampAngle(m_aimTrans.rotation.eulerAngles.y, lastRotation.y, ref currentY_velocity, 0.3f);

			m_aimTrans.rotation = Quaternion.Euler(angleX, angleY, 0);
		}
		else
		{
			m_aimTrans.Translate(velocity);
		}
	}

	void UpdateOther()
	{
	}

	/// <summary>
	/// Outside first-person mode, whatever part of lastRotation passes the limits is added to the
	/// parent's rotation, which is then clamped to m_ClampAngle; lastRotation is clamped afterward.
	/// Example: limits ±2, lastRotation.y 5 and parent y 0 give parent y 3 and lastRotation.y 2.
	/// </summary>
	void CheckRotRange()
	{
		if (!isChildCamera)
		{
			Vector3 currRotation = m_parentTrans.localEulerAngles;
			// Euler angles come back in 0..360; values above 180 become negative, so 350 becomes
			// -10 before any comparison.
			if (180f < currRotation.x)
			{
				currRotation.x -= 360f;
			}
			if (180f < currRotation.y)
			{
				currRotation.y -= 360f;
			}

			if (180f < lastRotation.x)
			{
				lastRotation.x -= 360f;
			}
			if (180f < lastRotation.y)
			{
				lastRotation.y -= 360f;
			}

			// Only the excess beyond the limit moves the parent, so rotation within the limits
			// stays on the aim transform.
			if (minRotValueY > lastRotation.y)
			{
				currRotation.y += (lastRotation.y - minRotValueY);
			}
			else if (maxRotValueY < lastRotation.y)
			{
				currRotation.y += (lastRotation.y - maxRotValueY);
			}

			if (minRotValueX > lastRotation.x)
			{
				currRotation.x += (lastRotation.x - minRotValueX);
			}
			else if (maxRotValueX < lastRotation.x)
			{
				currRotation.x += (lastRotation.x - maxRotValueX);
			}

			// Adding the excess can push currRotation past 180 again, so it is normalised once
			// more before clamping.
			if (180f < currRotation.x)
			{
				currRotation.x -= 360f;
			}
			if (180f < currRotation.y)
			{
				currRotation.y -= 360f;
			}

			if (180f < lastRotation.x)
			{
				lastRotation.x -= 360f;
			}
			if (180f < lastRotation.y)
			{
				lastRotation.y -= 360f;
			}

			// With the default profile, the parent is held to -10..4 degrees of pitch and -15..15
			// of yaw.
			currRotation.x = Mathf.Clamp(currRotation.x, m_ClampAngleX.x, m_ClampAngleX.y);
			currRotation.y = Mathf.Clamp(currRotation.y, m_ClampAngleY.x, m_ClampAngleY.y);

			// The camera is briefly parented under m_parentTrans so that the parent's new rotation
			// carries it along. Restoring its parent keeps its world pose, so it keeps that turn.
			Transform currParent = m_3dCamera.transform.parent;
			m_3dCamera.transform.parent = m_parentTrans;
			m_parentTrans.localEulerAngles = currRotation;
			m_3dCamera.transform.parent = currParent;
		}

		// Mapped to -180..180 in first-person mode too, so a slightly negative angle clamps to the
		// minimum limit.
		lastRotation.x = Mathf.Clamp(Mathf.DeltaAngle(0f, lastRotation.x), minRotValueX, maxRotValueX);
		lastRotation.y = Mathf.Clamp(Mathf.DeltaAngle(0f, lastRotation.y), minRotValueY, maxRotValueY);
	}

	/// <summary>
	/// Wanders the aim through legs of 0.8 to 1.5 seconds. Each leg starts at the last target and
	/// ends at a random target in 0..otherRot on one axis or both. The range shrinks by 5 percent
	/// per leg, so after ten legs it is about 60 percent.
	/// </summary>
	IEnumerator coUpdateOther()
	{
		Vector2 fromRot = m_aimTrans.rotation.eulerAngles;
		Vector2 toRot = fromRot;

		float fStartTime = Time.time;
		float fCheckTime = UnityEngine.Random.Range(1f, 2f);
		// Starting at 1 forces a new leg on the first pass, so the 1 to 2 second check time set
		// above is replaced before use.
		float fDiff = 1f;
		float fRevRate = 1f;

		while (true)
		{
			if (1f <= fDiff)
			{
				fStartTime = Time.time;
				fCheckTime = UnityEngine.Random.Range(0.8f, 1.5f);
				fromRot = toRot;

				// The integer Random.Range excludes its upper bound, so randType is 0, 1 or 2; an
				// axis that is not chosen keeps its previous target.
				int randType = UnityEngine.Random.Range(0, 3);
				if (0 == randType)
				{
					toRot.x = UnityEngine.Random.Range(0f, otherRot.x * fRevRate);
					toRot.y = UnityEngine.Random.Range(0f, otherRot.y * fRevRate);
				}
				else if (1 == randType)
				{
					toRot.x = UnityEngine.Random.Range(0f, otherRot.x * fRevRate);
				}
				else if (2 == randType)
				{
					toRot.y = UnityEngine.Random.Range(0f, otherRot.y * fRevRate);
				}

				fRevRate *= 0.95f;
			}

			fDiff = Time.time - fStartTime;
			fDiff /= fCheckTime;
			// Quaternion.Lerp clamps fDiff to 1, and the next pass starts a new leg once fDiff
			// reaches 1.
			m_aimTrans.rotation = Quaternion.Lerp
			(
				Quaternion.Euler(fromRot.x, fromRot.y, 0)
				, Quaternion.Euler(toRot.x, toRot.y, 0)
				, fDiff
			);

			yield return null;
		}
	}

	float CalcStaminaValue()
	{
		return 1.0f;
	}

	/// <summary>
	/// Advances the multiplier phase at most once per wake-up. With thresholds 3, 10 and 20 and a
	/// 1.5 second interval, phases change at about 3, 10.5 and 21 seconds. The isMaxFatigue flag
	/// stops STEP_TIMES from being read past its last entry.
	/// </summary>
	IEnumerator coUpdateFatigue(float seconds)
	{
		m_fFatigueRevCheckTime = 0.0f;
		float fStartTime = Time.time;
		bool isMaxFatigue = false;
		int phase_index = 0;
		m_fFatigueRevMin = STEP_VALUES_MIN[phase_index];
		m_fFatigueRevMax = STEP_VALUES_MAX[phase_index];

		while (true)
		{
			if (false == isMaxFatigue)
			{
				float passTime = (Time.time - fStartTime);
				if (passTime >= STEP_TIMES[phase_index])
				{
					++phase_index;
					m_fFatigueRevMin = STEP_VALUES_MIN[phase_index];
					m_fFatigueRevMax = STEP_VALUES_MAX[phase_index];
					isMaxFatigue = (phase_index == STEP_TIMES.Length);
				}
			}

			yield return new WaitForSeconds(seconds);
		}
	}

	IEnumerator coUpdateFatigueUp(float seconds)
	{
		float fStartTime = Time.time;
		Vector3 delta = Vector3.zero;

		bool isMaxFatigue = false;

		int phase_index = 0;
		float fRandomRange = STEP_VALUES[phase_index];

		while (true)
		{
			if (false == isMaxFatigue)
			{
				float passTime = (Time.time - fStartTime);
				if (passTime >= STEP_TIMES[phase_index])
				{
					++phase_index;
					fRandomRange = STEP_VALUES[phase_index];
					isMaxFatigue = (phase_index == STEP_TIMES.Length);
				}
			}

			delta.x = UnityEngine.Random.Range(-fRandomRange, fRandomRange);
			delta.y = UnityEngine.Random.Range(-fRandomRange, fRandomRange);

			if (isRotation)
			{
				fatigueVelocity.x -= delta.y * xRotValue;
				fatigueVelocity.y += delta.x * yRotValue;
			}
			else
			{
				fatigueVelocity.x += delta.x * xRotValue;
				fatigueVelocity.y += delta.y * yRotValue;
			}

			yield return new WaitForSeconds(seconds);
			seconds += 0.5f;
		}
	}

	void ApplySensitivity()
	{
		float dpi = Singleton<LocalData>.Instance.LoadFloat(LocalData.DataType.AimControl_DPI, Screen.dpi);
		// Ratio of the real screen DPI to the saved DPI; with no saved value, or both 0, it is 1.
		m_fScreenIndependRev = Screen.dpi / dpi;
		// A zero screen DPI with a nonzero saved value gives 0, which also falls back to 1.
		if (0 == m_fScreenIndependRev || float.IsNaN(m_fScreenIndependRev))
		{
			m_fScreenIndependRev = 1.0f;
		}
	}

	//========================================================================
	// 민감도 설정
	public void ApplySensitivity(float rate)
	{
		// Mathf.Lerp clamps rate to 0..1. Example: min 160, max 480 and rate 0.5 save 320, after
		// which the DPI ratio is recomputed for this controller.
		float minDpi = GetMinDpi();
		float maxDpi = GetMaxDpi();

		float dpi = Mathf.Lerp(minDpi, maxDpi, rate);
		Singleton<LocalData>.Instance.SaveFloat(LocalData.DataType.AimControl_DPI, dpi);

		ApplySensitivity();
	}

	public static int GetSensitivity()
	{
		float minDpi = GetMinDpi();
		float maxDpi = GetMaxDpi();
		float dpi = Singleton<LocalData>.Instance.LoadFloat(LocalData.DataType.AimControl_DPI, Screen.dpi);

		// InverseLerp returns 0..1, and the cast truncates. Saved 320 in 160..480 gives 50; equal
		// min and max give 0.
		return (int)(Mathf.InverseLerp(minDpi, maxDpi, dpi) * 100);
	}

	public static float GetDefaultSensitivityRate()
	{
		float minDpi = GetMinDpi();
		float maxDpi = GetMaxDpi();
		// minDpi is the smaller of the screen DPI and the configured minimum, so a screen below
		// that minimum gives a rate above 0.
		float defaultMinDpi = GetDefaultMinDpi();

		float curDpi = Screen.dpi;
		if (curDpi < defaultMinDpi)
		{
			curDpi = defaultMinDpi;
		}

		return Mathf.InverseLerp(minDpi, maxDpi, curDpi);
	}

	public static void SetSensitivity()
	{
		float defaultMinDpi = GetDefaultMinDpi();
		float maxDpi = GetMaxDpi();

		float curDpi = Screen.dpi;
		// A configured max of exactly 1 saves the configured minimum. A max of exactly 2 saves the
		// screen DPI raised to at least that minimum. Any other max saves the raw screen DPI.
		if (1 == maxDpi)
		{
			// 옵션이 미적용 상태일 경우
			curDpi = defaultMinDpi;
		}
		else if ((2 == maxDpi) && (curDpi < defaultMinDpi))
		{
			curDpi = defaultMinDpi;
		}

		Singleton<LocalData>.Instance.SaveFloat(LocalData.DataType.AimControl_DPI, curDpi);
	}

	public static float GetMinSensitivityRate()
	{
		float minDpi = GetMinDpi();
		float maxDpi = GetMaxDpi();

		// InverseLerp of the lower bound always evaluates to 0, even when min and max are equal.
		return Mathf.InverseLerp(minDpi, maxDpi, minDpi);
	}

	public static float RestoreDefaultSensitivity()
	{
		float minDpi = GetMinDpi();
		float defaultMinDpi = GetDefaultMinDpi();

		float curDpi = Screen.dpi;
		if (curDpi < defaultMinDpi)
		{
			curDpi = defaultMinDpi;
		}

		// This saves the same DPI that GetDefaultSensitivityRate derives. It does not refresh any
		// controller's ratio until ApplySensitivity runs on it.
		Singleton<LocalData>.Instance.SaveFloat(LocalData.DataType.AimControl_DPI, curDpi);

		return GetDefaultSensitivityRate();
	}

	public static void ChangeSensitivity(float rate)
	{
		float minDpi = GetMinDpi();
		float maxDpi = GetMaxDpi();

		// Stores the DPI the same way as the instance overload, but without recomputing
		// m_fScreenIndependRev.
		float dpi = Mathf.Lerp(minDpi, maxDpi, rate);
		Singleton<LocalData>.Instance.SaveFloat(LocalData.DataType.AimControl_DPI, dpi);
	}

	/// <summary>
	/// Returns the smaller of the screen DPI and the configured minimum. Example: a configured 320
	/// with screen 401 gives 320, and with screen 200 gives 200.
	/// </summary>
	public static float GetMinDpi()
	{
		float defaultMinDpi = GetDefaultMinDpi();

		float curDpi = Screen.dpi;
		if (curDpi > defaultMinDpi)
		{
			curDpi = defaultMinDpi;
		}

		return curDpi;
	}

	public static float GetDefaultMinDpi()
	{
		TableHeader.TableHeader_CommonConfig header = TableManager.GetData<TableHeader.TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "Sensitivity_Z");
		// If the config row is missing, the screen DPI is used. Text in Value1 that is not a
		// number makes float.Parse throw.
		if (null == header)
		{
			return Screen.dpi;
		}

		return float.Parse(header.Value1);
	}

	public static float GetMaxDpi()
	{
		TableHeader.TableHeader_CommonConfig header = TableManager.GetData<TableHeader.TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "Sensitivity_Y");
		// The configured maximum follows the same rule, falling back to the screen DPI when the
		// row is missing.
		if (null == header)
		{
			return Screen.dpi;
		}

		return float.Parse(header.Value1);
	}
	// 민감도 설정
	//========================================================================

	void TestBeginTouch()
	{
	}

	void TestEndTouch()
	{
	}
}
