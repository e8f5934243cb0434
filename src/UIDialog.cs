using UnityEngine;
using System.Collections;

/// <summary>
/// 弹框基类: 打开播放 AM_UI_TipBox_OP, 关闭播放 closeAniName, 等 closeWait 秒后隐藏并执行 closeCallback
/// </summary>
public class UIDialog : MonoBehaviour
{
    protected string closeAniName = "AM_UI_TipBox_Close";
    protected float closeWait = 0.5f;
    protected Callback closeCallback;

    private Coroutine closing;

    public virtual void Show(bool show, Callback callback)
    {
        if (show)
        {
            // 正在关闭时重新打开, 取消关闭
            if (closing != null)
            {
                StopCoroutine(closing);
                closing = null;
            }
            closeCallback = callback;
            gameObject.SetActive(true);
            Animation ani = GetComponent<Animation>();
            if (ani != null)
            {
                ani.Play("AM_UI_TipBox_OP");
            }
            OnShow();
        }
        else
        {
            OnClose();
        }
    }

    public bool IsShowing()
    {
        return gameObject.activeSelf;
    }

    protected virtual void OnShow()
    {
    }

    protected virtual void OnClose()
    {
        if (!IsShowing())
        {
            return;
        }
        if (!gameObject.activeInHierarchy)
        {
            // 父节点隐藏时协程跑不了, 直接关
            gameObject.SetActive(false);
            RunCloseCallback();
            return;
        }
        closing = StartCoroutine(DoClose());
    }

    public virtual void OnEscapeKeyDown()
    {
        OnClose();
    }

    private IEnumerator DoClose()
    {
        Animation ani = GetComponent<Animation>();
        if (ani != null)
        {
            ani.Play(closeAniName);
        }
        yield return new WaitForSeconds(closeWait);
        closing = null;
        gameObject.SetActive(false);
        RunCloseCallback();
    }

    private void RunCloseCallback()
    {
        // 先清掉再调用, 保证只执行一次
        Callback cb = closeCallback;
        closeCallback = null;
        if (cb != null)
        {
            cb();
        }
    }
}
