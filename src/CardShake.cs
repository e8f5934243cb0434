using UnityEngine;

/// <summary>
/// 纸牌动画事件: AM_Card_Shake 结束调 OnShakeEnd, AM_Card_Show 结束调 OnFlipEnd
/// </summary>
public class CardShake : MonoBehaviour
{
    public Callback cb;
    public Callback flipCB;

    void OnShakeEnd()
    {
        // 抖动会留下偏移, 归位
        transform.localPosition = Vector3.zero;
        if (cb != null)
        {
            cb();
        }
    }

    void OnFlipEnd()
    {
        if (flipCB != null)
        {
            flipCB();
        }
    }
}
