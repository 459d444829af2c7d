/*
 * Base for popup panels with a lifecycle driven by callers: In activates the panel, restores its
 * start position and optionally shifts its child UIPanel depths; Out runs the hooks, waits for any
 * current animation and then stops the panel, while OutNow stops at once. Stopping clears loaded
 * textures and deactivates the object. LostFocus and SetForceHide move the panel to hidePosition
 * and Focus brings it back, re-applying anchors over several frames before restoration counts as
 * complete. Subclasses react through the empty virtual On* hooks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPopupPanel : MonoBehaviourObject
{
	protected bool m_isIn = false;
	bool m_isFirstOut = false;

	public bool IsIn
	{
		get
		{
			return _activeSelf && m_isIn;
		}
	}

	public bool IsFirstOut
	{
		get 
		{
			return m_isFirstOut;
		}
	}

	[SerializeField]
	protected Vector3 hidePosition = new Vector3(-100000, 0, 0);

	/// <summary>
	/// Authored depth of each child UIPanel, captured once in Init so every depth shift starts from
	/// the original values.
	/// </summary>
	private Dictionary<UIPanel, int> m_dicDepth = new Dictionary<UIPanel, int>();
	Vector3 m_lastHidePosition = Vector3.zero;


	[SerializeField]
	bool isAutomaticallyOut = false;

	/// <summary>
	/// Unity's StopCoroutine with a string only stops coroutines started by the same string, so
	/// these names must keep matching the iterator method names.
	/// </summary>
	const string waitAnimationAndOutCoroutine = "WaitAnimationAndOut";
	const string waitAnimationAndStopCoroutine = "WaitAnimationAndStop";

	int m_inCount = 0;

	bool m_isInit = false;
	bool m_isOut = false;
	bool m_isAnimationCheck = false;
	bool m_isFocus = false;
	bool m_isHide = false;
	bool m_isAppliedHide = false;
	bool m_isInRestoration = false;
	ActiveAnimation m_currentAnimation;

	[SerializeField]
	bool isLostFocusHide = false;

	public bool IsInOrOutAnimationPlaying
	{
		get
		{
			return m_currentAnimation != null && m_currentAnimation.isPlaying;
		}
	}

	public bool IsStopAnimation
	{
		get
		{
			return _activeSelf && !IsInOrOutAnimationPlaying && m_isOut == false;
		}
	}

	public bool IsFocus
	{
		get
		{
			return m_isFocus;
		}
	}

	private Vector3 m_initPosition = Vector3.zero;

	public System.Action eventIn;
	public System.Action eventOut;
	public System.Action eventStopPanel;

	public bool SetRecycle{get{return m_bIsRecycle;}set{m_bIsRecycle=value;}}
	protected bool m_bIsRecycle = false;

	public bool IsCompleteRestoration	// forcehide 등에서 화면이 돌아왔는가
	{
		get
		{
			if (m_isInRestoration || m_isFocus == false) return false;
			return true;
		}
	}

	public bool IsHide
	{
		get
		{
			return m_isAppliedHide || m_isHide;
		}
	}

	private void OnDisable()
	{
		StopCoroutine(waitAnimationAndOutCoroutine);
		StopCoroutine(waitAnimationAndStopCoroutine);
		StopCoroutine("IvkApplyAnchors");
	}

	private void OnDestroy()
	{
		m_dicDepth.Clear();
		ReleaseHandler();
	}

	public void In()
	{
		SetIn(0);
	}

	public void In(int depth)
	{
		SetIn(depth);
	}

	public void SetEscape()
	{
		OnEventEscape();
	}

	/// <summary>
	/// Init runs before StartPanel so the captured start position is the authored one; OnIn sees
	/// isFirstCall true only on the first In, since m_inCount is raised afterwards.
	/// </summary>
	void SetIn(int depth)
	{
		Init();
		StartPanel();
		OnIn(m_inCount == 0);

		m_isIn = true;
		m_isFocus = true;
		RebuildDepth(depth);
		m_inCount++;

		Utility.SafeInvoke(eventIn);

		if (isAutomaticallyOut)
		{
			StartCoroutine(waitAnimationAndOutCoroutine);
		}
	}

	public void Out()
	{
		SetOut(false, false);
	}

	public void Out(bool isFirstOut)
	{
		SetOut(isFirstOut, false);
	}

	public void OutNow()
	{
		SetOut(false, true);
	}

	/// <summary>
	/// Flags change even for an inactive panel, but hooks, handler release and stopping only happen
	/// when it is active; Out fires eventOut and waits, OutNow skips eventOut and stops at once.
	/// </summary>
	void SetOut(bool isFirstOut, bool isOutNow)
	{
		m_isIn = false;
		m_isOut = true;

		if (_activeSelf == false)
			return;

		m_isFirstOut = isFirstOut;

		OnOut();
		ReleaseHandler();

		if (isOutNow)
		{
			StopPanel();
		}
		else
		{
			Utility.SafeInvoke(eventOut);
			StartCoroutine(waitAnimationAndStopCoroutine);
		}
	}

	public void Focus()
	{
		RestoreHide();
		OnFocus();
		m_isFocus = true;
	}

	public void LostFocus()
	{
		Hide();
		OnLostFocus();
		m_isFocus = false;
	}

	/// <summary>
	/// Runs once; it also records the child UIAnchor and UIPanel lists, inactive ones included, as
	/// entries keyed 0 and 1 that IvkApplyAnchors later re-applies.
	/// </summary>
	void Init()
	{
		if (m_isInit)
			return;

		m_isIn = true;
		m_isInit = true;
		m_initPosition = _localPosition;

		UIAnchor[] listAnchor = _gameObject.GetComponentsInChildren<UIAnchor>(true);
		if (listAnchor.Length > 0)
		{
			m_listAnchors.Add(new KeyValuePair<int, MonoBehaviour[]>(0, listAnchor));
		}

		UIPanel[] listPanel = _transform.GetComponentsInChildren<UIPanel>(true);

		for (int i = 0, count = listPanel.Length; i < count; ++i)
		{
			if (m_dicDepth.ContainsKey(listPanel[i]) == false)
				m_dicDepth.Add(listPanel[i], listPanel[i].depth);
		}
		if (listPanel.Length > 0)
			m_listAnchors.Add(new KeyValuePair<int, MonoBehaviour[]>(1, listPanel));
	}

	public void RebuildDepth(int depth)
	{
		// Zero keeps current depths, so In() without a depth leaves them alone.
		if (depth == 0) return;
		BuildDepth(this.transform, depth);
	}

	/// <summary>
	/// Example with a level size of 100: a panel authored at 105 and moved with depth 300 gets 5 +
	/// 300 = 305, and again 305 if moved with 300 later, because the stored authored value is used.
	/// </summary>
	private void BuildDepth(Transform trans, int depth)
	{
		Dictionary<UIPanel, int>.Enumerator enumerator = m_dicDepth.GetEnumerator();

		while (enumerator.MoveNext())
		{
			enumerator.Current.Key.depth = (enumerator.Current.Value % UIPopupPanelManager.OneLevelDepth) + depth;
		}
	}

	void StartPanel()
	{
		StopCoroutine(waitAnimationAndStopCoroutine);
		// The stop of an earlier Out no longer follows, so its out state ends here.
		m_isOut = false;
		SetActive(true);

		if (m_isHide)
		{
			RestoreHide();
		}

		// Undoes any earlier hide offset by putting the panel back where Init found it.
		_localPosition = m_initPosition;
	}

	void StopPanel()
	{
		m_isOut = false;
		m_isFirstOut = false;
		m_isHide = false;
		m_isAppliedHide = false;
		m_isInRestoration = false;
		m_lastHidePosition = Vector3.zero;
		StopCoroutine("IvkApplyAnchors");

		// Collected while the object is still active, so textures on inactive children are left
		// alone; assets are unloaded only when at least one UITexture was found.
		UITexture[] listTexture = GetComponentsInChildren<UITexture>();

		if (listTexture.Length > 0)
		{
			for (int i = 0, count = listTexture.Length; i < count; ++i)
			{
				if (listTexture[i].mainTexture == null) continue;
				if (listTexture[i].GetComponent<DontClearTex>() != null) continue;

				listTexture[i].mainTexture = null;
			}

			Resources.UnloadUnusedAssets();
		}

		OnStopPanel();
		SetActive(false);

		Utility.SafeInvoke(eventStopPanel);
	}

	void AnimationCheck()
	{
		if (m_isAnimationCheck)
			return;

		m_isAnimationCheck = true;
	}

	void Hide()
	{
		if (m_isHide == false && isLostFocusHide)
		{
			// Position is saved only on the first hide of either kind so a second cannot overwrite
			// it with the hide position.
			if (m_isAppliedHide == false) m_lastHidePosition = _localPosition;
			_localPosition = hidePosition;
			m_isHide = true;
		}
	}

	/// <summary>
	/// Both hide kinds share m_lastHidePosition, so one restore undoes either; while anchors are
	/// being re-applied m_isInRestoration keeps IsCompleteRestoration false.
	/// </summary>
	void RestoreHide()
	{
		bool is_restoration = false;

		if (m_isHide && isLostFocusHide)
		{
			_localPosition = m_lastHidePosition;
			m_isHide = false;
			is_restoration = true;
		}

		if (m_isAppliedHide)
		{
			_localPosition = m_lastHidePosition;
			m_isAppliedHide = false;
			is_restoration = true;
		}

		if (is_restoration == true)
		{
			m_isInRestoration = true;

			if (m_listAnchors.Count == 0)
			{
				OnRestoreForceHide();
			}
			else
			{
				StopCoroutine("IvkApplyAnchors");
				StartCoroutine("IvkApplyAnchors");
			}
		}

		m_lastHidePosition = Vector3.zero;
	}

	public void SetForceHide()
	{
		if (m_isAppliedHide == false)
		{
			// Same rule as in Hide: a lost-focus hide has already saved the real position.
			if (m_isHide == false) m_lastHidePosition = _localPosition;
			_localPosition = hidePosition;
			OnForceHide();
			m_isAppliedHide = true;
		}
	}

	protected List<KeyValuePair < int , MonoBehaviour[] >> m_listAnchors = new List<KeyValuePair<int, MonoBehaviour[]>>();

	/// <summary>
	/// Applies one entry per step, waiting 0.01 seconds plus an end of frame between them, then
	/// ends the restoration through OnRestoreForceHide.
	/// </summary>
	IEnumerator IvkApplyAnchors()
	{
		int _index = 0;

		while(_index < m_listAnchors.Count)
		{
			ApplyAnchors(m_listAnchors[_index]);
			++_index;
			yield return new WaitForSeconds(0.01f);
			yield return new WaitForEndOfFrame();
			
		}

		OnRestoreForceHide();
	}

	void ApplyAnchors(KeyValuePair<int, MonoBehaviour[]> data)
	{
		switch (data.Key)
		{
			case 0: //anchor
				{
					for (int i = 0, count = data.Value.Length; i < count; ++i)
					{
						(data.Value[i] as UIAnchor).enabled = true;
					}

					break;
				}
			case 1: // panel
				{
					for (int i = 0, count = data.Value.Length; i < count; ++i)
					{
						(data.Value[i] as UIPanel).UpdateAnchors();
					}

					break;
				}
		}
	}

	/// <summary>
	/// Passes true when the panel is not going out, that is, for the in animation.
	/// </summary>
	void OnAniFinish()
	{
		OnAniEnd(!m_isOut);
	}

	IEnumerator WaitAnimationAndStop()
	{
		while (true)
		{
			if (m_currentAnimation == null || (m_currentAnimation != null && m_currentAnimation.isPlaying == false))
			{
				StopPanel();
				break;
			}

			yield return 0;
		}
	}

	IEnumerator WaitAnimationAndOut()
	{
		while (true)
		{
			if (m_currentAnimation == null || (m_currentAnimation != null && m_currentAnimation.isPlaying == false))
			{
				Out();
				break;
			}

			yield return 0;
		}
	}

	protected virtual void ReleaseHandler()
	{

	}

	protected virtual void OnIn()
	{

	}

	protected virtual void OnIn(bool isFirstCall)
	{

	}

	protected virtual void OnOut()
	{

	}

	protected virtual void OnFocus()
	{

	}

	protected virtual void OnLostFocus()
	{

	}

	protected virtual void OnStopPanel()
	{

	}

	protected virtual void OnAniEnd(bool isInAni)
	{
		
	}

	protected virtual void OnEventEscape()
	{

	}

	protected virtual void OnForceHide()
	{

	}

	/// <summary>
	/// Overrides must call this base version, or m_isInRestoration stays set and
	/// IsCompleteRestoration never turns true.
	/// </summary>
	protected virtual void OnRestoreForceHide()
	{
		m_isInRestoration = false;	
	}
}
