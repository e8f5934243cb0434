/*
 * Prompt with two choices: Later just closes, and Play closes and then opens the daily dialog
 * through GameControl.
 */
using UnityEngine;

public class UIDailyNotice : UIDialog
{
    public UIButton uiLaterBtn;
    public UIButton uiPlayBtn;

    void Start()
    {
        closeAniName = "AM_TipBox_CL";

        EventDelegate.Add(uiLaterBtn.onClick, OnLaterBtn);
        EventDelegate.Add(uiPlayBtn.onClick, OnPlayBtn);
    }

    void OnLaterBtn()
    {
        OnClose();
    }

    void OnPlayBtn()
    {
        OnClose();
        GameControl.gameControl.ShowUIDaily();
    }
}
