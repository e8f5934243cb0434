/*
 * Animates a group of cards that belongs to one CardSlot, chosen by the constructor, in one of
 * four modes that OnUpdate must drive once per frame. normal_move applies drag offsets gathered
 * through Move. smart_move waits while the cards' own MoveTo animations reach the target
 * positions. reverse_move takes the cards off the slot, sends them back to it and waits for them
 * to arrive. hint_move moves the cards and a hint object itself. When the positions are reached,
 * the modes that finish call finCallback and then Clear, which returns the state to none.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MoveCardCtrl 
{
    /// <summary>
    /// Units per second for hint_move; 0 means it has not been computed yet.
    /// </summary>
    public float hintSpeed;
    public List<CardBase> cardList = new List<CardBase>();
    public List<Vector3> movePosition = new List<Vector3>();
    /// <summary>
    /// Passed to every CardBase.MoveTo call as its speed factor.
    /// </summary>
    public float speedRate = 1.0f;
    public int depth = 1000;
    /// <summary>
    /// Offsets added up by Move since the last frame; OnNormalMove applies them and zeroes them.
    /// </summary>
    private Vector3 moveDelta;
    public enum State
    {
        none,
        normal_move,
        smart_move,
        reverse_move,
        hint_move,
    }

    public MoveCardCtrl.State state;
    public CardSlot sourceSlot;
    public Callback<MoveCardCtrl.State> finCallback;
    public GameObject hintGo;
    public Vector3 hintMovePosition;

    public MoveCardCtrl(CardSlot slot)
    {
        // All positions this controller moves cards to, except those passed to HorizontalMove,
        // come from this slot.
        sourceSlot = slot;
        moveDelta = Vector3.zero;
        state = State.none;
    }

    //------------------------------------------
    // 卡片數
    //------------------------------------------

    public int Count()
    {
        // A null cardList counts as zero cards.
        return cardList != null ? cardList.Count : 0;
    }

    //------------------------------------------
    // 設置卡片
    //------------------------------------------

    public void Set(List<CardBase> cards)
    {
        Clear();
        for (int i = 0; i < cards.Count; i++)
        {
            // The depth grows with the list index, so the moved cards get depths 1000 and up in
            // order.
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
        hintSpeed = 0;
        state = State.none;
        // The callback is also dropped, so a finished move cannot fire it again.
        finCallback = null;
    }

    //------------------------------------------
    // 設置狀態
    //------------------------------------------

    public void SetState(State state)
    {
        this.state = state;
    }

    //------------------------------------------
    // 移動
    //------------------------------------------

    public void Move(Vector3 move)
    {
        // Drag input is ignored while no cards are set.
        if (cardList.Count == 0)
            return;
        moveDelta += move;
    }

    //------------------------------------------
    // 水平移動
    //------------------------------------------

    public void HorizontalMove(List<CardBase> cards, List<Vector3> positions, Callback<MoveCardCtrl.State> callback = null)
    {
        // Unlike SmartMove this does not call Set, so the cards keep their current depths.
        Clear();
        finCallback = callback;

        // 將要移動的卡片列表存到本地
        for (int i = 0; i < cards.Count; i++)
        {
            cardList.Add(cards[i]);
        }

        // 卡片位置
        movePosition = positions;

        // 設置卡片移動到的位置
        for (int i = 0; i < cards.Count; i++)
        {
            // MoveTo starts each card's own animation; OnSmartMove only checks for arrival.
            cards[i].MoveTo(movePosition[i], speedRate);
        }

        // 設置狀態
        SetState(State.smart_move);
    }

    //------------------------------------------
    // 提示移動
    //------------------------------------------

    public void HintMove(List<CardBase> cards, GameObject hint, Callback<MoveCardCtrl.State> callback = null)
    {
        Set(cards);
        finCallback = callback;
        hintGo = hint;

        // One empty position in the source slot is requested for each card, and cards[i] goes to
        // position i.
        movePosition = sourceSlot.GetEmptyPosition(cardList.Count);

        // The two-argument constructor sets z to 0.
        hintMovePosition = new Vector3(movePosition[0].x, movePosition[0].y);
        if (movePosition.Count > 0)
        {
            // Unlike HintMoveCtrl this adds half the span. Example: first y 100 and last y 40 give
            // offset 60, so the hint object goes to y 130.
            float offset = Math.Abs(movePosition[movePosition.Count - 1].y - movePosition[0].y);
            hintMovePosition.y = hintMovePosition.y + offset / 2.0f;
        }
        // hint_move begins on the next update, with no delay.
        SetState(State.hint_move);
    }

    //------------------------------------------
    // 智能移動
    //------------------------------------------

    public void SmartMove(List<CardBase> cards, Callback<MoveCardCtrl.State> callback = null)
    {
        Set(cards);
        finCallback = callback;

        movePosition = sourceSlot.GetEmptyPosition(cardList.Count);

        // 設置卡片移動到的位置
        for (int i = 0; i < cards.Count; i++)
        {
            // The loop bounds come from cards while the positions come from the slot, so
            // GetEmptyPosition must return at least cards.Count positions.
            cards[i].MoveTo(movePosition[i], speedRate);
        }

        // 設置狀態
        SetState(State.smart_move);
    }

    //------------------------------------------
    // 反轉移動
    //------------------------------------------

    public void ReverseMove(Callback<MoveCardCtrl.State> callback = null)
    {
        // No Set or Clear happens here, so cardList must still hold the cards from the earlier
        // move.
        finCallback = callback;
        // Positions are read between PopCards and AddCards, so they are computed for the slot
        // without these cards on it.
        sourceSlot.PopCards(cardList.Count);

        // 卡片位置
        movePosition = sourceSlot.GetEmptyPosition(cardList.Count);

        // 設置卡片移動到的位置
        for (int i = 0; i < cardList.Count; i++)
        {
            cardList[i].MoveTo(movePosition[i], speedRate);
        }
        
        // 還原卡片
        sourceSlot.AddCards(cardList);

        // 設置狀態
        SetState(State.reverse_move);
    }

    //------------------------------------------
    // 狀態管理
    //------------------------------------------

    public void OnUpdate()
    {
        // This only dispatches; without a call every frame no mode advances and no callback fires.
        switch (state)
        {
            case State.none:
                break;

            case State.normal_move:
                OnNormalMove();
                break;

            case State.smart_move:
                OnSmartMove();
                break;

            case State.reverse_move:
                OnReverseMove();
                break;

            case State.hint_move:
                OnHintMove();
                break;
        }
    }

    //------------------------------------------
    // 正常移動
    //------------------------------------------

    private void OnNormalMove()
    {
        if (moveDelta != Vector3.zero)
        {
            foreach (CardBase card in cardList)
            {
                // All the deltas gathered since the last frame are applied at once, then reset.
                // Example: two Move calls of (3,0,0) and (2,1,0) shift every card by (5,1,0).
                card.gameObject.transform.localPosition += moveDelta;
            }
            moveDelta = Vector3.zero;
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
                if (hintSpeed == 0)
                {
                    float distance = Vector3.Distance(cardPosition, position);
                    // The speed comes from the first card's distance and is then shared by all
                    // cards. Example: a distance of 256 gives 200 units per second, so the first
                    // card takes about 1.28 s.
                    hintSpeed = 100.0f * distance / 128.0f;
                }
                float step = hintSpeed * Time.deltaTime;
                card.SetPosition(Vector3.MoveTowards(cardPosition, position, step));
                if (card.GetPosition() != position)
                {
                    isMoveFin = false;
                }
            }

            if (hintGo != null)
            {
                float step = hintSpeed * Time.deltaTime;
                hintGo.transform.localPosition = Vector3.MoveTowards(hintGo.transform.localPosition, hintMovePosition, step);
            }

            if (isMoveFin)
            {
                if (finCallback != null)
                {
                    // The callback reports smart_move even for a hint, and it runs before Clear
                    // while cardList still holds the cards.
                    finCallback(State.smart_move);
                }
                Clear();
            }
        }
    }

    //------------------------------------------
    // 智能移動
    //------------------------------------------

    private void OnSmartMove()
    {
        if (cardList.Count > 0 && movePosition.Count > 0)
        {
            bool isMoveFin = true;
            for (int i = 0; i < movePosition.Count; i++)
            {
                Vector3 position = movePosition[i];
                CardBase card = cardList[i];
                // Arrival needs exact equality with the target, so it depends on MoveTo ending
                // exactly on the given position.
                if (card.GetPosition() != position)
                {
                    isMoveFin = false;
                }
            }

            if (isMoveFin)
            {
                if (finCallback != null)
                {
                    finCallback(State.smart_move);
                }
                Clear();
            }
        }
    }

    //------------------------------------------
    // 反轉移動
    //------------------------------------------

    private void OnReverseMove()
    {
        // Only movePosition is checked here; the loop still reads cardList[i] for each position.
        if (movePosition.Count > 0)
        {
            bool isMoveFin = true;
            for (int i = 0; i < movePosition.Count; i++)
            {
                Vector3 position = movePosition[i];
                CardBase card = cardList[i];
                if (card.GetPosition() != position)
                {
                    isMoveFin = false;
                }
            }

            if (isMoveFin)
            {
                if (finCallback != null)
                {
                    // This is the only mode whose callback receives reverse_move.
                    finCallback(State.reverse_move);
                }
                Clear();
            }
        }
    }
}
