using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 设置里的选择框基类: 一排 toggle, 勾选当前设置, 点别的就保存并关闭
/// </summary>
public abstract class UIPicker : UIDialog
{
    public List<UIToggle> items;

    void Awake()
    {
        foreach (UIToggle item in items)
        {
            UIToggle toggle = item;
            EventDelegate.Add(toggle.onChange, () => OnItemChange(toggle));
        }
    }

    protected override void OnShow()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].value = IsCurrent(i);
        }
    }

    void OnItemChange(UIToggle toggle)
    {
        int index = items.IndexOf(toggle);
        if (!toggle.value || !IsShowing() || IsCurrent(index))
        {
            return;
        }
        Choose(index);
        Singleton<GameSetting>.Instance.Save();
        // 关闭后 UIOption 的回调刷新预览
        OnClose();
    }

    protected abstract bool IsCurrent(int index);

    protected abstract void Choose(int index);
}
