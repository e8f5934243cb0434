/*
 * Pages through a list of info panels with wrapping previous and next buttons; ShowPage activates
 * the panel at pageIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIDailyInfo : UIDialog
{
    public List<GameObject> uiPageList;
    public UIButton uiPagePrevBtn;
    public UIButton uiPageNextBtn;
    public UIButton uiConfirmBtn;

    protected int pageIndex = 0;

    void Awake()
    {
        closeAniName = "AM_UI_TipBox_Close2";

        EventDelegate.Add(uiPagePrevBtn.onClick, OnPagePrevBtn);
        EventDelegate.Add(uiPageNextBtn.onClick, OnPageNextBtn);
        EventDelegate.Add(uiConfirmBtn.onClick, OnConfirmBtn);
        
        pageIndex = 0;
    }

    void OnPagePrevBtn()
    {
        // Wraps backwards: with 3 pages, going back from 0 lands on 2.
        pageIndex--;
        if(pageIndex < 0)
        {
            pageIndex = uiPageList.Count - 1;
        }

        ShowPage();
    }

    void OnPageNextBtn()
    {
        pageIndex++;
        // Wraps forwards: with 3 pages, next from 2 gives 3, which resets to 0.
        if(pageIndex == uiPageList.Count)
        {
            pageIndex = 0;
        }

        ShowPage();
    }

    void OnConfirmBtn()
    {
        OnClose();
    }

    /// <summary>
    /// Deactivates every other panel, so exactly one page is visible whenever the list is not
    /// empty.
    /// </summary>
    void ShowPage()
    {
        for(int i = 0; i < uiPageList.Count; i ++)
        {
            if(i == pageIndex)
            {
                uiPageList[i].SetActive(true);
            }else{
                uiPageList[i].SetActive(false);
            }
        }
    }
}
