/*
 * Plays a timed hint animation for a group of cards. HintMove takes the cards, reads their target
 * positions from sourceSlot and enters show_frame. The caller must then call OnUpdate once per
 * frame. From show_frame it waits 500 ms, moves the cards and the hint object toward their
 * targets, waits another 500 ms once all cards have arrived, fires finCallback and clears. Delays
 * go through SetState, which parks the wanted state in delayState until a wall-clock millisecond
 * deadline passes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HintMoveCtrl 
{
    public float speed;
    public List<CardBase> cardList = new List<CardBase>();
    public List<Vector3> movePosition = new List<Vector3>();
    /// <summary>
    /// Set gives the cards depths 1000, 1001, ... in list order.
    /// </summary>
    public int depth = 1000;
    private Vector3 moveDelta;
    /// <summary>
    /// Deadline in milliseconds from GetTickCount; it is only meaningful while state is delay.
    /// </summary>
    private long tickCount;

    public HintMoveCtrl.State state;
    public HintMoveCtrl.State delayState;
    public CardSlot sourceSlot;
    public Callback<HintMoveCtrl.State> finCallback;
    public GameObject hintGo;
    public Vector3 hintMovePosition;

    public HintMoveCtrl()
    {
        moveDelta = Vector3.zero;
        state = HintMoveCtrl.State.none;
    }

    //------------------------------------------
    // 設置卡片
    //------------------------------------------

    public void Set(List<CardBase> cards)
    {
        Clear();
        for (int i = 0; i < cards.Count; i++)
        {
            // The depth grows with the list index, so later cards in the group get higher depth
            // values.
            cards[i].SetDepth(depth + i);
            cardList.Add(cards[i]);
        }
    }

    //------------------------------------------
    // 清除卡片
    //------------------------------------------

    public void Clear()
    {
        cardList.Clear();
        movePosition.Clear();
        // Resetting speed to 0 makes OnHintMove compute a fresh speed for the next hint.
        speed = 0;
        state = HintMoveCtrl.State.none;
    }

    //------------------------------------------
    // 設置狀態
    //------------------------------------------

    public void SetState(HintMoveCtrl.State state, int delay = 0)
    {
        // With no delay the new state takes effect at the next OnUpdate; otherwise the state
        // becomes delay and the wanted state is stored in delayState.
        this.state = state;
        if (delay > 0)
        {
            // Example: if now is 10,000 ms and delay is 500, OnUpdate switches to delayState on
            // the first frame at or after 10,500 ms.
            tickCount = GetTickCount() + delay;
            delayState = state;
            this.state = HintMoveCtrl.State.delay;
        }
    }

    //------------------------------------------
    // 移動
    //------------------------------------------

    public void Move(Vector3 move)
    {
        if (cardList.Count == 0)
            return;
        moveDelta += move;
    }

    //------------------------------------------
    // 提示移動
    //------------------------------------------

    public void HintMove(List<CardBase> cards, GameObject hint, Callback<HintMoveCtrl.State> callback = null)
    {
        // Set clears the previous hint first, so calling HintMove again restarts the animation
        // with the new cards.
        Set(cards);
        finCallback = callback;
        hintGo = hint;

        // sourceSlot must be assigned before this call; the constructor leaves it unset.
        movePosition = sourceSlot.GetEmptyPosition(cardList.Count);

        hintMovePosition = new Vector3(movePosition[0].x, movePosition[0].y, 0);
        if (movePosition.Count > 0)
        {
            // offset is the vertical span between the first and last target. Example: first y 100
            // and last y 40 give offset 60, so the hint object goes to y 70.
            float offset = Math.Abs(movePosition[movePosition.Count - 1].y - movePosition[0].y);
            hintMovePosition.y = hintMovePosition.y -  offset / 2.0f;
        }
        SetState(State.show_frame);
    }

    //------------------------------------------
    // 獲得當前時間的毫秒數
    //------------------------------------------
    private long GetTickCount()
    {
        // Uses local wall-clock time, so a change to the system clock during a delay moves the
        // deadline.
        return DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
    }

    //------------------------------------------
    // 狀態管理
    //------------------------------------------

    public void OnUpdate()
    {
        switch (state)
        {
            case HintMoveCtrl.State.none:
                break;

            case HintMoveCtrl.State.delay:
                if (GetTickCount() >= tickCount)
                {
                    SetState(delayState);
                }
                break;

            case HintMoveCtrl.State.show_frame:
                // show_frame lasts exactly one update; it then schedules hint_move 500 ms later.
                SetState(HintMoveCtrl.State.hint_move, 500);
                break;

            case HintMoveCtrl.State.hint_move:
                OnHintMove();
                break;

            case HintMoveCtrl.State.hide_all:
                if (finCallback != null)
                {
                    // The callback always receives hint_move, even though the current state is
                    // hide_all.
                    finCallback(HintMoveCtrl.State.hint_move);
                }
                // Clear sets state to none, so the callback fires only once per hint.
                Clear();
                break;
        }
    }

    //------------------------------------------
    // 提示移動
    //------------------------------------------

    private void OnHintMove()
    {
        // The loop reads cardList[i] for each target position, so cardList must hold at least as
        // many cards as movePosition.
        if (cardList.Count > 0 && movePosition.Count > 0)
        {
            bool isMoveFin = true;
            for (int i = 0; i < movePosition.Count; i++)
            {
                Vector3 position = movePosition[i];
                CardBase card = cardList[i];
                Vector3 cardPosition = card.GetPosition();
                // The speed is set once, from the first card's distance, and all cards and the
                // hint object then use it. Example: a distance of 256 gives 600 units per second,
                // about 10 units per frame at 60 fps, so the first card arrives in about 0.43 s.
                if (speed == 0)
                {
                    float distance = Vector3.Distance(cardPosition, position);
                    speed = 300.0f * distance / 128.0f;
                }
                float step = speed * Time.deltaTime;
                // MoveTowards never overshoots, so the exact equality test below does become true
                // on arrival.
                card.SetPosition(Vector3.MoveTowards(cardPosition, position, step));
                if (card.GetPosition() != position)
                {
                    isMoveFin = false;
                }
            }

            // The hint object moves at the same speed, but whether it has arrived does not affect
            // finishing.
            if (hintGo != null)
            {
                float step = speed * Time.deltaTime;
                hintGo.transform.localPosition = Vector3.MoveTowards(hintGo.transform.localPosition, hintMovePosition, step);
            }

            if (isMoveFin)
            {
                // Once every card is at its target, the state holds for 500 ms before hide_all
                // fires the callback.
                SetState(HintMoveCtrl.State.hide_all, 500);
            }
        }
    }

    //------------------------------------------
    // HintMoveCtrl
    //------------------------------------------

    public enum State
    {
        none,
        delay,
        show_frame,
        hint_move,
        hide_all,
    }
}
