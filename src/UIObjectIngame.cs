using UnityEngine;

/// <summary>
/// Base of the in-game button bars: keeps the player whose turn it is, and hooks for the phases of
/// a turn that the bars react to.
/// </summary>
public class UIObjectIngame : MonoBehaviour
{
	protected Player m_player;

	protected virtual void SetListener()
	{
	}

	public virtual void SetData()
	{
		m_player = null;
	}

	public virtual void Clear()
	{
		m_player = null;
	}

	public virtual void SetBackState(bool is_game_playing)
	{
	}

	protected virtual void OnClickBtn(GameObject obj)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE(obj);
	}

	// A new turn: the bar shows what the next player may do.
	public virtual void UpdateData(Player next_player)
	{
		m_player = next_player;
		SetItemButton();
	}

	public virtual void SetItemButton()
	{
	}

	public virtual void SetItemEffect()
	{
	}

	public virtual void SetArrowCount()
	{
	}

	public virtual void SetPull(bool enabled)
	{
	}

	public virtual void SetUseBtn(int table_item_id)
	{
	}

	public virtual void SetReserveBtn(int table_item_id, bool enabled)
	{
	}

	public virtual void CloseAllPopup()
	{
	}
}
