/*
 * OnAnimEvent relays the given function name to goDest, and no receiver is required.
 */
using UnityEngine;

public class AnimEventTransfer : MonoBehaviour
{
	public GameObject goDest;

	void OnAnimEvent(string func_name)
	{
		goDest.SendMessage(func_name, SendMessageOptions.DontRequireReceiver);
	}
}
