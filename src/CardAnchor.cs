/*
 * Lays out a tableau column: cards stack downward from the slot's position, and a card may be
 * dropped only if it continues a descending run of alternating colours, or if it is a king on an
 * empty column. InitAnchor replaces the stack, turns the top card face up and asks for a refresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardAnchor : CardSlot {

    public int capacity;

    override protected void Init(){
        base.Init();
        type = "CardAnchor_" + anchorIndex;
    }

    public void InitAnchor(List<CardBase> cards){
        cardStack.Clear();
        AddCards(cards);
        FlipTopCard(true);
        SetRefresh();
    }

    /// <summary>
    /// Each card is placed below the previous one, by a gap chosen from the previous card's face.
    /// For example, a face-down card followed by another card spaces them by unflipCardSpace. Depth
    /// rises with the index, so later cards draw on top.
    /// </summary>
    public override void Refresh(){
        float offset = 0f;
        Vector3 position = transform.localPosition;
        for(int i = 0; i < cardStack.Count; i++){
            CardBase card = cardStack[i];
            position.y += offset;
            card.SetPosition(position);
            offset = card.flip ? -flipCardSpace : -unflipCardSpace;
            card.SetDepth(baseDepth + i);
            if(card.flip){
                card.clickable = true;
            }
        }
    }

    override public void FlipTopCard(bool flip = true){
        CardBase card = GetTopCard();
        if(card!=null && card.flip != flip){
            card.Flip(flip, true);
            card.clickable = flip;
        }
    }

    /// <summary>
    /// Example: a top 8 of Hearts accepts the 7 of Spades (8 - 7 = 1, different colours) but not
    /// the 7 of Diamonds. An empty column accepts only rank 13.
    /// </summary>
    public override bool CanDropCard(CardBase card){
        if(cardStack.Count == 0 && card.rank == 13){
            return true;
        }else if(cardStack.Count > 0){
            CardBase topCard = cardStack [cardStack.Count - 1];
            if(topCard.rank - card.rank == 1 && !topCard.IsSameColor(card)){
                return true;
            }
        }
        return false;
    }

    public bool HaveUnflipCard(){
        bool have = false;
        foreach(var card in cardStack){
            if(!card.flip){
                have = true;
                break;
            }
        }
        return have;
    }

    public List<CardBase> GetFlippedCards(){
        List<CardBase> cards = new List<CardBase>();
        foreach(var card in cardStack){
            if(card.flip){
                cards.Add(card);
            }
        }
        return cards;
    }
}
