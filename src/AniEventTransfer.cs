/*
 * When AnimEvent runs, it sends strEventFunction to each goDest object; objects lacking that
 * method are skipped silently.
 */
using UnityEngine;

public class AniEventTransfer : MonoBehaviour
{
	public GameObject[] goDest;
	public string strEventFunction;

	void AnimEvent()
	{
		for(int i = 0, cnt = goDest.Length; i < cnt; i++)
		{
			goDest[i].SendMessage(strEventFunction, SendMessageOptions.DontRequireReceiver);
		}
	}

}
