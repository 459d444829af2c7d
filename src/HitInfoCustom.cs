///*****************************************************
/// description : 클라이언트에서만 사용하는 변수.
/// 서버에서는 9999999999 같은 값이 전달되는 경우가 있기 때문.
///*****************************************************

using NetworkCommon;

public static class HitInfoCustom
{
    /// <summary>
    /// The pair point 0 and targetId int.MinValue marks a hit as already used.
    /// </summary>
    public static void ClearUsedData(this HitInfo info)
    {
        info.point = 0;
        info.targetId = int.MinValue;
    }
    public static bool IsDataUsed(this HitInfo info)
    {
        // Both fields must match. A zero-point hit on a real target still counts as unused.
        return info.point == 0 && info.targetId == int.MinValue;
    }
}
