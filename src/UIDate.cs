using UnityEngine;
using System;

/// <summary>
/// 每日挑战日历的一个格子
/// </summary>
public class UIDate : MonoBehaviour
{
    public UILabel uiDay;
    public GameObject uiCrownTong;          // 铜皇冠: 完成一关
    public GameObject uiCrown;              // 皇冠: 完成两关
    public GameObject uiPlatinumCrown;      // 白金皇冠: 三关全部完成
    public GameObject uiNewTip;
    public GameObject uiSelected;

    public int year;
    public int month;
    public int day;
    public bool clickable;

    public static UIDate Create(Transform parent, Vector3 position)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/normal/UI_Date"));
        go.transform.parent = parent;
        go.transform.localPosition = position;
        go.transform.localScale = Vector3.one;
        return go.GetComponent<UIDate>();
    }

    public void Set(int year, int month, int day, bool crownTong, bool crown, bool platinumCrown, bool newTip, bool dayHasCome)
    {
        this.year = year;
        this.month = month;
        this.day = day;

        uiDay.text = day.ToString();
        // 还没到的日子显示成灰色
        uiDay.alpha = dayHasCome ? 1f : 0.5f;

        uiCrownTong.SetActive(crownTong);
        uiCrown.SetActive(crown);
        uiPlatinumCrown.SetActive(platinumCrown);
        ShowNewTip(newTip);
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    public void ShowNewTip(bool show)
    {
        uiNewTip.SetActive(show);
    }

    public void SetClickable(bool clickable)
    {
        this.clickable = clickable;
    }

    public void SetSelected(bool selected)
    {
        uiSelected.SetActive(selected);
    }

    public void ShowCrownTong(bool show, bool animate)
    {
        ShowOneCrown(uiCrownTong, show, animate);
    }

    public void ShowCrown(bool show, bool animate)
    {
        ShowOneCrown(uiCrown, show, animate);
    }

    public void ShowPlatinumCrown(bool show, bool animate)
    {
        ShowOneCrown(uiPlatinumCrown, show, animate);
    }

    public bool Equal(DateTime dt)
    {
        return year == dt.Year && month == dt.Month && day == dt.Day;
    }

    // 同一时间只显示一种皇冠
    void ShowOneCrown(GameObject crownGo, bool show, bool animate)
    {
        if (show)
        {
            uiCrownTong.SetActive(crownGo == uiCrownTong);
            uiCrown.SetActive(crownGo == uiCrown);
            uiPlatinumCrown.SetActive(crownGo == uiPlatinumCrown);
            if (animate)
            {
                Animation ani = crownGo.GetComponent<Animation>();
                if (ani != null)
                {
                    ani.Rewind();
                    ani.Play();
                }
            }
        }
        else
        {
            crownGo.SetActive(false);
        }
    }
}
