/*
 * AnimEvent sends strEventFunction to the single goDest object, and no receiver is required.
 */
using UnityEngine;

public class AnimationEventTransfer : MonoBehaviour
{
	public GameObject goDest;
	public string strEventFunction;

	void AnimEvent()
	{
		goDest.SendMessage(strEventFunction, SendMessageOptions.DontRequireReceiver);
	}
}
