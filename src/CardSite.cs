/*
 * A foundation-style pile. It stacks every card at the slot's own local position and accepts only
 * an ace on an empty pile, or the next rank of the same suit on its top card. It reuses the base
 * slot's tap, drag, undo and history flow. It overrides the layout, the refresh, the placement
 * rule and the animation played when cards land.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardSite : CardSlot
{

    protected override void Init()
    {
        base.Init();
        // The type string carries the anchor index, so anchorIndex 3 gives CardSite_3 and each
        // site instance has a distinct type.
        type = "CardSite_" + anchorIndex;
    }

    //功能: 将卡牌堆叠在本CardSite中。
    //时机: 在完成一张卡牌的拖拽后。
    public override void DropCard(List<CardBase> cardList)
    {
        base.DropCard(cardList);
        // Only the first card of the dropped list gets the landing animation; an empty list would
        // throw here after the base has stacked it.
        cardList[0].PlayOnSiteAnimation();
    }

    //功能: 强力移动卡牌，没有任何动画。
    //性质: 状态迁移
    //参数: 要堆叠的卡牌。
    //备注: 实际上包含了多张卡牌，数量不定。
    public override void SmartMove(List<CardBase> cards, CardSlot source)
    {
        // The move controller gets an empty callback, so unlike the base SmartMove the refresh is
        // requested directly here, before the cards are stacked.
        moveCtrl.SmartMove(cards, (MoveCardCtrl.State state) => { });
        SetRefresh();
        cards[0].PlayOnSiteAnimation();
        AddCards(cards);
    }

    //功能: 获得本CardSlot可以容纳卡牌的位置。
    //备注: 对于CardSite而言，他的一组位置是挤在一起的，所以下述的Loop操作虽然返回
    //      了一个列表，但他内部的每个元素实际上存放的是相同的坐标。
    public override List<Vector3> GetEmptyPosition(int num)
    {
        // Every returned position equals the slot's local position; num 3 gives three identical
        // vectors, because this pile has no vertical offset.
        List<Vector3> pos = new List<Vector3>();
        Vector3 localPosition = transform.localPosition;
        for (int i = 0; i < num; i++)
        {
            Vector3 vector = new Vector3();
            vector.x = localPosition.x;
            vector.y = localPosition.y;
            vector.z = localPosition.z;
            pos.Add(vector);
        }
        return pos;
    }

    //功能: 刷新本CardSite中所有卡牌的位置。
    public override void Refresh()
    {
        Vector3 localPosition = transform.localPosition;
        for (int i = 0; i < cardStack.Count; i++)
        {
            CardBase card = cardStack[i];
            card.SetPosition(localPosition);
            card.SetIdle();
            // Depth rises with stack index from baseDepth, so the last card in the list draws on
            // top.
            card.SetDepth(baseDepth + i);
            card.HideShadows();
        }
        //给最上层的卡牌启用触控
        CardBase topCard = GetTopCard();
        if (topCard != null)
        {
            // Only the top card is turned face up and made clickable; this loop does not change
            // the lower cards' clickable flag.
            topCard.Flip(true, false);
            topCard.clickable = true;
        }
    }

    //功能: 判定是否可以在本卡槽放置点击的卡牌。
    //性质: 状态迁移
    //参数: 点击的卡牌。
    //返回: 是否可以放置。
    public override bool CanDropCard(CardBase card)
    {
        //可以放A
        if (cardStack.Count == 0 && card.rank == 1)
        {
            return true;
        }
        //可以放相同种类且序号上次号的牌。
        if (cardStack.Count > 0)
        {
            CardBase myTopCard = cardStack[cardStack.Count - 1];
            // Example: a top card of rank 5 accepts rank 6 of the same suit; rank 7, or rank 6 of
            // another suit, falls through to false.
            if (card.rank - myTopCard.rank == 1 && card.suit == myTopCard.suit)
            {
                return true;
            }
        }
        return false;
    }
}
