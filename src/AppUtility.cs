/*
 * Returns edge insets packed as left, top, right, bottom; all four are zero, and the device check
 * returns false.
 */
using UnityEngine;

public class AppUtility
{

    static bool IsDeviceiPhoneXIdentifier()
    {
        return false;
    }
		
    public static Vector4 GetEdgeInsets()
    {
		float bottomSafeArea = 0F;
		float topSafeArea = 0F;
		float leftSafeArea = 0F;
		float rightSafeArea = 0F;
		return new Vector4(leftSafeArea, topSafeArea, rightSafeArea, bottomSafeArea);
    }
}
