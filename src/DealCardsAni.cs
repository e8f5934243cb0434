/*
 * Animates the opening deal in a coroutine. Each pass restacks the remaining deck at the card
 * deck's position, then gives at most one card to each anchor. With a round, the cards come from
 * the round's per-anchor lists; without one, they come from the front of the deck until each
 * anchor reaches its capacity. Passes repeat until one deals nothing. The rest of the deck then
 * goes to the card deck, each anchor's top card is flipped, and finish becomes true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DealCardsAni : MonoBehaviour
{
    List<CardBase> deck;
    CardDeck cardDeck;
    List<CardAnchor> cardAnchorList;
    CardSolvableRound round;
    List<List<MoveCardCtrl>> moveCardList;

    public bool finish { get; private set; }

    void Start()
    {
        // finish is false only from StartDeal until DoDeal completes.
        finish = true;
        moveCardList = new List<List<MoveCardCtrl>>();
    }

    /// <summary>
    /// 开始发牌
    /// </summary>
    /// <param name="deck">牌</param>
    /// <param name="cardDeck">牌堆控制对象</param>
    /// <param name="cardAnchorList">牌槽控制对象列表</param>
    /// <param name="round">牌局 用于根据数据打牌，null代表随机。默认为null</param>
    public void StartDeal(List<CardBase> deck, CardDeck cardDeck, List<CardAnchor> cardAnchorList, CardSolvableRound round = null)
    {
        finish = false;
        this.deck = deck;
        this.cardDeck = cardDeck;
        this.cardAnchorList = cardAnchorList;
        this.round = round;
        StartCoroutine(DoDeal());
    }

    private void MoveCard(CardSlot sourceSlot, CardBase card)
    {
        //确定了目标位置
        List<Vector3> newPosList = sourceSlot.GetEmptyPosition(1);
        //移动卡牌到位置
        card.MoveTo(newPosList[0], 1.0f);
        //将卡牌放在槽的第一个
        List<CardBase> cardList = new List<CardBase>();
        cardList.Add(card);
        sourceSlot.AddCards(cardList);
    }

    private IEnumerator DoDeal()
    {
        // baseDepth keeps rising across passes, so each card placed later draws above the cards
        // placed before it.
        int baseDepth = 200;
        int times = 0;
        bool playingAni;
        do
        {
            playingAni = false;
            times++;
            //先把所有的牌放在“牌堆”里
            List<Vector3> cardDeckPos = cardDeck.GetEmptyPosition(1);
            foreach (CardBase card in deck)
            {
                card.SetDepth(baseDepth++);
                card.SetPosition(cardDeckPos[0]);
            }

            // The deal sound plays on the first four passes only.
            if (times < 5)
            {
                Singleton<SoundManager>.Instance.PlaySound("new_deal-wav");
            }

            //发牌的时候，把最底层的牌放在一起。
            if (round != null)
            {
                //遍历所有的卡槽
                for (int i = 0; i < cardAnchorList.Count; i++)
                {
                    CardAnchor anchor = cardAnchorList[i];
                    //在对应序号的卡槽里，找到适合的牌。
                    List<CardSolvableItem> anchorCards = round.cardList[i];
                    // An anchor whose list is used up is skipped; once every list is empty, the
                    // pass deals nothing and the loop ends.
                    if (anchorCards.Count == 0) { continue; }
                    playingAni = true;
                    //每次只发到一张牌，这张牌一定是从deck中找到的。
                    CardSolvableItem item = anchorCards[0];

                    int removeIndex = -1;
                    CardBase foundCard = null;
                    for (int j = 0; j < deck.Count; j++)
                    {
                        // The card is matched by suit and rank. If the deck lacks it, foundCard
                        // stays null and SetDepth below throws.
                        if (deck[j].suit == item.suit && deck[j].rank == item.rank)
                        {
                            //确保不会有重复的牌发到槽里。
                            removeIndex = j;
                            foundCard = deck[j];
                            break;
                        }
                    }
                    foundCard.SetDepth(baseDepth++);
                    MoveCard(anchor, foundCard);

                    deck.RemoveAt(removeIndex);
                    // Removing the entry consumes the round's lists, so one round object drives
                    // only one deal.
                    anchorCards.RemoveAt(0);

                    // Yields a frame after each card, so cards appear one at a time.
                    yield return null;
                }
            }
            else
            {
                //随机发牌
                for (int i = 0; i < cardAnchorList.Count; i++)
                {
                    CardAnchor anchor = cardAnchorList[i];
                    // In the random deal the deck order decides which card each anchor gets, and
                    // an anchor stops receiving cards at its capacity.
                    if(anchor.capacity > anchor.Count())
                    {
                        playingAni = true;
                        //获得一张牌
                        CardBase card = deck[0];
                        card.SetDepth(baseDepth++);

                        MoveCard(anchor, card);
                        deck.RemoveAt(0);
                        yield return null;
                    }
                }
            }
            // playingAni is true if any card was dealt in this pass; a pass that deals none ends
            // the loop.
            yield return new WaitForFixedUpdate();
        } while (playingAni);

        //剩下的放在牌堆里
        cardDeck.AddCards(deck);
        cardDeck.SetRefresh();
        //这里是为了发牌
        for (int i = 0; i < cardAnchorList.Count; i++)
        {
            CardAnchor anchor = cardAnchorList[i];
            // Top cards are flipped one per fixed update, only after all dealing is done.
            anchor.FlipTopCard(true);
            yield return new WaitForFixedUpdate();
        }
        finish = true;
    }
}
