/*
 * A card pile component that owns an ordered list of cards, with index 0 at the bottom and the
 * last index on top. It handles taps, drags, drops, undo and JSON save/load for that list. Input
 * handlers take the touched card and every card above it and ask the MoveRule singleton for a
 * target. The target stacks the cards, the same count is popped here, FlipTopCard is called if a
 * face-down card is exposed, and a Move is recorded in MoveHistory. Repositioning is deferred:
 * SetRefresh sets a flag, and Update runs Refresh on the next frame and then drives the move
 * controller.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardSlot : MonoBehaviour
{
    //卡槽编号
    public int anchorIndex;
    //是否需要刷新
    protected bool needRefresh;
    //当前是否正在移动卡牌
    protected bool moving;
    //卡牌移动控制器
    protected MoveCardCtrl moveCtrl;
    //游戏控制类
    protected GameControl gameCtrl;
    //移动卡牌声音
    protected string placeCardSound;
    //放置卡牌声音
    protected string dropCardSound;

    //当前卡槽包含的卡牌表
    public List<CardBase> cardStack = new List<CardBase>();
    //拖拽的过程中，相应的卡牌要所在的卡槽。
    public List<CardBase> dragingCards = new List<CardBase>();
    //这是最下层的卡牌深度。
    protected int baseDepth = 200;
    //卡牌垂直偏移
    public float flipCardSpace
    {
        get
        {
            // Gap of 50 that GetEmptyPosition leaves below a face-up card and between each of the
            // new positions it returns.
            return 50;
        }
    }
    public float unflipCardSpace
    {
        get
        {
            // Smaller gap of 20 that GetEmptyPosition leaves below a face-down card.
            return 20;
        }
    }
    //卡槽类型
    public string type { get; protected set; }

    /// <summary>
    /// Serializable snapshot of a slot: its index plus the card data in stack order, bottom first.
    /// </summary>
    public class CardSlotData
    {
        public int anchorIndex;
        public List<CardBase.CardData> cards = new List<CardBase.CardData>();
    }

    //游戏开始后最开始的初始化工作。
    private void Awake()
    {
        // Init runs from Awake, so overrides that call base.Init have the move controller created
        // before their own setup.
        Init();
    }

    //功能: 规范游戏开始前的初始化。
    protected virtual void Init()
    {
        type = "CardSlot";
        placeCardSound = "place_card-wav";
        dropCardSound = "place_card-wav";
        // The controller is created with this slot as its owner; Update calls its OnUpdate every
        // frame.
        moveCtrl = new MoveCardCtrl(this);
    }

    //逐帧更新
    private void Update()
    {
        //刷新卡牌位置
        if (needRefresh)
        {
            // Refresh runs at most once per frame, however many times SetRefresh was called since
            // the last frame.
            Refresh();
            needRefresh = false;
        }

        //卡牌移动
        if (moveCtrl != null)
        {
            moveCtrl.OnUpdate();
        }
    }

    //功能: 将当前卡槽对象转换为Json字符串。
    //返回: Json字符串。
    public virtual string ToJsonString()
    {
        //转化
        CardSlotData slotData = new CardSlotData();
        slotData.anchorIndex = anchorIndex;
        for(int i = 0; i < cardStack.Count; i++)
        {
            // Cards are written bottom to top, and FromJsonString appends them back in the same
            // order.
            slotData.cards.Add(cardStack[i].ToCardData());
        }
        return JsonConvert.SerializeObject(slotData);
    }

    //功能: 从Json字符串中还原出一个卡槽的数据。
    //参数: data: Json字符串; deck: 卡牌包;
    public virtual void FromJsonString(string data, List<CardBase> deck)
    {
        //解析
        CardSlotData slotData = JsonConvert.DeserializeObject<CardSlotData>(data);
        List<CardBase> tempDeck = new List<CardBase>();
        for (int i = 0 ; i < slotData.cards.Count; i++)
        {
            CardBase.CardData cardData = slotData.cards[i];
            // Each saved card is matched in the deck by suit and rank. If no deck card matches,
            // Find returns null and the Flip call below throws.
            CardBase foundCard = deck.Find((CardBase item) => {
                return cardData.suit == (int)item.suit
                    && cardData.rank == item.rank;
            });
            foundCard.Flip(cardData.flip, false);
            tempDeck.Add(foundCard);
        }
        // Found cards are appended after any cards already stacked here. They are not removed from
        // deck, so the same deck list can be searched for every slot.
        AddCards(tempDeck);
        SetRefresh();
    }

    /***************************设置相关的工具函数*******************************/

    //功能: 设置游戏逻辑
    //参数: CardSlot: 要设置游戏逻辑的CardSlot
    public void SetGameControl(GameControl ctrl)
    {
        this.gameCtrl = ctrl;
    }

    //功能: 命令卡槽刷新为正确的位置、恰当的深度。
    public void SetRefresh()
    {
        // Only sets a flag; the actual repositioning happens in the next Update.
        this.needRefresh = true;
    }

    //功能: 判断本卡槽是否和指定卡槽相同。
    //参数:CardSlot: 要比较的卡槽。
    //返回: 相同为真，不同为假。
    public bool EqualTo(CardSlot slot)
    {
        // Slots compare by anchorIndex alone, so two slots with the same index count as equal.
        return anchorIndex == slot.anchorIndex;
    }

    //功能: 添加一组卡牌。
    //备注: 这里的添加不包含Deal操作，只是单纯的堆叠卡牌。因为卡牌自身可能会携带自己的动作。
    //      识别了本卡槽的卡牌会自动的堆叠在最上方。
    public virtual void AddCards(List<CardBase> cards)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            CardBase card = cards[i];
            card.SetSlot(this);
            // Cards are appended in list order, so the last card of the list becomes the new top.
            cardStack.Add(card);
        }
    }

    //功能: 刷新当前列表所有卡片的位置和深度。
    //前提: 卡牌设置好了新的卡槽。
    //时间: 在拖拽之前，或者拖拽之后。
    //一定: 不进行动画。
    public virtual void Refresh()
    {
        Vector3 localPosition = transform.localPosition;
        for (int i = 0; i < cardStack.Count; i++)
        {
            CardBase card = cardStack[i];
            // In the base layout every card sits at the slot position; only depth separates them,
            // with the bottom card at baseDepth.
            card.SetPosition(localPosition);
            card.SetIdle();
            card.SetDepth(baseDepth + i);
        }
    }

    //功能: 获得最上层的卡牌。
    //返回: 本卡槽最上层的卡牌。
    public virtual CardBase GetTopCard()
    {
        if (cardStack.Count == 0)
        {
            return null;
        }
        return cardStack[cardStack.Count - 1];
    }

    //功能: 返回最后一张卡牌
    public virtual CardBase GetLastCard()
    {
        if (cardStack.Count == 0)
        { return null; }
        // Unlike GetTopCard, this returns index 0, which is the bottom card of the stack.
        return cardStack[0];
    }

    //功能: 获得卡槽内部卡牌的个数
    public int Count()
    {
        return cardStack.Count;
    }

    //功能: 清理本卡槽内的所有卡牌。
    public void Clear()
    {
        cardStack.Clear();
    }

    //功能: 将自己的最后一张卡牌翻转。
    public virtual void FlipTopCard(bool flip = true)
    {

    }

    //功能: 当对自己恰恰选中的卡牌执行强力移动遇到阻碍的时候，发生的状态。它会被
    //      OnTapCard()方法调用。
    protected virtual void OnDenySmartMove(List<CardBase> cards)
    {
        Singleton<SoundManager>.Instance.PlaySound("card_error-wav");
        // The coroutine starts every card's shake in one frame and ends after a single yield.
        StartCoroutine(PlayShakingAni(cards));
    }

    //功能: 抖动给定的卡牌排。
    //参数: 要抖动的卡牌。
    protected IEnumerator PlayShakingAni(List<CardBase> cards)
    {
        foreach(CardBase card in cards)
        {
            card.ShakeCard();
        }
        yield return null;
    }

    //功能: 响应撤销操作。
    public virtual void OnReverseMove(List<CardBase> cards, bool flip)
    {
        // Runs on the slot the cards originally came from during undo. If the recorded move
        // flipped an exposed card, FlipTopCard(false) is called first, before the cards are
        // stacked back on top of it.
        if (flip)
        {
            this.FlipTopCard(false);
            
        }
        moveCtrl.SmartMove(cards, (MoveCardCtrl.State state) =>{
            SetRefresh();
        });
        AddCards(cards);
        // After an undo only the score check runs; there is no win check.
        gameCtrl.CheckGamePoint();
    }

    //功能: 撤销操作
    public virtual void ReverseMove(Move move)
    {
        // The moved cards are taken off this slot's top; when move.reverse is set, the popped run
        // is put back in reverse order.
        List<CardBase> cards = PopCards(move.count);
        if (move.reverse)
        {
            cards.Reverse();
        }

        // In portrait an origin index of 4 is read as 10, and otherwise 10 is read as 4. This
        // rewrites move.from on the Move object itself.
        if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {

            if (move.from == 4)
            {
                move.from = 10;
            }
        }
        else
        {
            if (move.from == 10)
            {
                move.from = 4;
            }
        }
        CardSlot target = gameCtrl.allCardSlot[move.from];
        target.OnReverseMove(cards, move.flip);
    }

    //功能: 对一定数量的卡牌执行强力移动。
    //性质: 状态迁移。
    //参数: 要堆叠的卡牌。
    //备注: 实际上包含了多张卡牌，数量不定。
    public virtual void SmartMove(List<CardBase> cards, CardSlot source)
    {
        // Refresh is requested from the controller's callback, but the cards join cardStack at
        // once, before that callback runs.
        moveCtrl.SmartMove(cards, (MoveCardCtrl.State state) =>
        {
            SetRefresh();
        }) ;
        AddCards(cards);
    }

    //功能: 成功找到目标后，触发的事件。它会被OnTapCard()方法调用。
    protected virtual void OnPrepareSmartMove(List<CardBase> cards, CardSlot target)
    {
        // The target stacks the cards first, then the same count is popped from this slot's top.
        // That count matches the tapped run, because a tapped run always ends at the top card.
        target.SmartMove(cards, target);
        PopCards(cards.Count);

        CardBase card =  GetTopCard();
        bool flip = false;
        // A face-down card left exposed gets FlipTopCard, and the Move records flip true so that
        // undo can pass false back to FlipTopCard.
        if (card != null && card.flip == false)
        {
            this.FlipTopCard();
            flip = true;
        }

        //添加历史记录
        Move move = Move.CreateMove(this.anchorIndex, target.anchorIndex, cards.Count, flip);
        Singleton<MoveHistory>.Instance.Add(move);
    }

    /// <summary>
    /// Variant used by OnVideoBangSelect. It removes the moved card by matching suit and rank
    /// rather than from the top, and it calls FlipTopCard and Refresh unconditionally. flip still
    /// records whether the exposed card was face down.
    /// </summary>
    protected virtual void OnPrepareSmartMove_video(List<CardBase> cards, CardSlot target)
    {
        target.SmartMove(cards, target);
        PopCards_video(cards[0],cards.Count);
        CardBase card = GetTopCard();
        bool flip = card != null && card.flip == false;
        FlipTopCard();
        Refresh();
        //添加历史记录
        Move move = Move.CreateMove(this.anchorIndex, target.anchorIndex, cards.Count, flip);
        Singleton<MoveHistory>.Instance.Add(move);
    }

    //功能: 复位指定列表中的卡牌。
    //参数: 卡牌列表。
    protected void ResetCards(List<CardBase> cards)
    {
        // Stops any shake started by OnDenySmartMove before the cards are handled again.
        foreach(CardBase card in cards)
        {
            card.StopShaking();
        }
    }
    /***************************基础的触摸事件*********************************/
    //功能: 在本Slot上点击了操作的操作
    //参数: card: 找到的卡牌
    //返回: 布尔，当前总是返回false
    public virtual bool OnTapCard(CardBase card)
    {
        // Face-down cards and taps during a move are ignored; every path returns false.
        bool rtn = false;
        if (card.flip == false || moving)
        { return rtn; }
        // The tapped card and every card above it form the run to move; nothing is removed from
        // cardStack yet.
        List<CardBase> cards = PopTapCards(card);
        ResetCards(cards);
        if (cards.Count > 0)
        {
            MoveRule rule = Singleton<MoveRule>.Instance;
            CardSlot foundCardSlot = null;
            // Portrait and landscape use different MoveRule searches; both branches then share the
            // same deny or move handling.
            if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
            {
                if (!rule.SmartMove(cards, this, ref foundCardSlot))
                {
                    //找不到可移动部分，播放不能移动的音效。
                    OnDenySmartMove(cards);
                }
                else
                {
                    //确定要移动到目标位置。
                    OnPrepareSmartMove(cards, foundCardSlot);
                    Singleton<SoundManager>.Instance.PlaySound(placeCardSound);
                    //移动完后才去检查游戏是否胜利
                    if (!gameCtrl.CheckGameWin()) { gameCtrl.CheckGamePoint(); }
                }
            }
            else
            {
                if (!rule.SmartMove_row(cards, this, ref foundCardSlot))
                {
                    //找不到可移动部分，播放不能移动的音效。
                    OnDenySmartMove(cards);
                }
                else
                {
                    //确定要移动到目标位置。
                    OnPrepareSmartMove(cards, foundCardSlot);
                    Singleton<SoundManager>.Instance.PlaySound(placeCardSound);
                    //移动完后才去检查游戏是否胜利
                    if (!gameCtrl.CheckGameWin()) { gameCtrl.CheckGamePoint(); }
                }
            }
        }
        return rtn;
    }

    //功能: 开始移动时，拖拽了卡牌，触发的事件。
    //时机: 在卡牌按下，移动后执行。
    public virtual void OnDragCard(CardBase card)
    {
        // A non-draggable card leaves the controller untouched, so no drag state starts.
        if (!card.Draggable())
        {
            return;
        }
        List<CardBase> cards = PopTapCards(card);
        ResetCards(cards);
        //只有拖拽到卡牌时，才进入拖拽状态。
        if (cards.Count > 0)
        {
            // The controller takes the run and enters normal_move; OnDragging then shifts it by
            // each delta, and OnDropCard resolves it.
            moveCtrl.Set(cards);
            moveCtrl.SetState(MoveCardCtrl.State.normal_move);
            card.state = CardBase.State.drag;
            Singleton<AdSdk>.Instance.cardState = 1;
        }
    }

    //功能: 移动卡牌
    //时机: 拖拽过程中执行。
    public virtual void OnDragging(CardBase card, Vector2 delta)
    {
        moveCtrl.Move(new Vector3(delta.x, delta.y, 0));
    }

    //功能: 将卡牌组堆叠到本卡槽上。
    //时机: 在一组卡牌落下时被执行。
    public virtual void DropCard(List<CardBase> cardList)
    {
        AddCards(cardList);
        SetRefresh();
    }

    //功能: 当松开手指时，触发的事件。
    public virtual bool OnDropCard(CardBase card)
    {
        // Every dragged card is set back to idle before a drop target is looked up.
        foreach(CardBase temp in moveCtrl.cardList)
        {
            temp.SetIdle();
        }

        CardSlot target = null;
        // Release fills target when the run can land there. The target stacks the cards before the
        // same count is popped from this slot's top.
        if (Singleton<MoveRule>.Instance.Release(moveCtrl.cardList, ref target))
        {
            target.DropCard(moveCtrl.cardList);
            PopCards(moveCtrl.Count());
            Singleton<SoundManager>.Instance.PlaySound(dropCardSound);
            //添加历史记录
            Move move = Move.CreateMove(this.anchorIndex, target.anchorIndex, moveCtrl.cardList.Count,false);

            CardBase card2 = GetTopCard();
            //这张牌未翻过，操作后翻牌。
            if (card2 != null && card2.flip == false)
            {
                this.FlipTopCard();
                move.flip = true;
            }
            Singleton<MoveHistory>.Instance.Add(move);
            moveCtrl.SetState(MoveCardCtrl.State.none);
            //移动完牌才检查游戏是否胜利
            if (!gameCtrl.CheckGameWin()) { gameCtrl.CheckGamePoint(); }
            return true;
        }
        // With no valid target, the controller animates the run back and the slot refreshes when
        // it reports back; cardStack was never changed, so the cards still belong here.
        moveCtrl.ReverseMove((MoveCardCtrl.State state) =>
        {
            SetRefresh();
        });
        return false;
    }

    //功能: 判断一张卡片是否和当前卡槽相交。
    //时机: 在拖拽的时候判定。
    public virtual bool IsOverlap(CardBase card)
    {
        // Compares against the top card's position, or the slot position when the slot is empty.
        // Example: a card 50 across and 100 down overlaps, but one 60 across does not, because
        // both tests are strict (under 60 and under 110).
        Vector3 center = Vector3.zero;
        Vector3 cardCenter = card.GetPosition();
        if (cardStack.Count > 0)
        {
            center = cardStack[cardStack.Count - 1].GetPosition();
        }
        else
        {
            center = transform.localPosition;
        }
        float deltaX = Mathf.Abs(center.x - cardCenter.x);
        float deltaY = Mathf.Abs(center.y - cardCenter.y);

        if (deltaX < 60 && deltaY < 110)
        {
            return true;
        }
        return false;
    }

    //功能: 判定是否可以在本卡槽放置点击的卡牌。
    //性质: 状态迁移
    //参数: 点击的卡牌。
    //返回: 是否可以放置。
    public virtual bool CanDropCard(CardBase card)
    {
        // Base slots accept no card; subclasses override this with their own rules.
        return false;
    }

    //功能: 在本卡槽中获得指定个数的空白位置
    //返回: 该空白位置相对于游戏空间的。
    public virtual List<Vector3> GetEmptyPosition(int num)
    {
        List<Vector3> pos = new List<Vector3>();
        float middle = 0.0f;
        Vector3 localPosition = transform.localPosition;
        bool isFlip = false;
        // Walks up to the top card's y. Each card is offset by the gap chosen for the card before
        // it, so the first card stays at the slot's y. Example: face up, face down, face up from y
        // 0 gives 0, -50, -70, and the first new position is -70 - 50 = -120.
        for (int i = 0; i < cardStack.Count; i++)
        {
            CardBase card = cardStack[i];
            localPosition.y += middle;
            isFlip = card.flip;
            if (isFlip)
            {
                middle = -flipCardSpace;
            }
            else
            {
                middle = -unflipCardSpace;
            }
        }

        //在该位置基础的下方创建位置
        if (cardStack.Count != 0)
        {
            localPosition.y += isFlip ? -flipCardSpace : -unflipCardSpace;
        }
        for (int i = 0; i < num; i++)
        {
            Vector3 vector = new Vector3();
            vector.x = localPosition.x;
            vector.y = localPosition.y;
            vector.z = localPosition.z;
            pos.Add(vector);
            // Positions after the first each step down by flipCardSpace, as if every new card were
            // face up.
            localPosition.y -= flipCardSpace;
        }

        return pos;
    }

    //功能: 弹出顶部一张牌
    public virtual CardBase PopTopCard(bool remove = true)
    {
        // With remove false this only peeks at the top card; it returns null on an empty stack.
        if (cardStack.Count == 0)
        {
            return null;
        }
        CardBase card = cardStack[cardStack.Count - 1];
        if(remove)
        {
            cardStack.RemoveAt(cardStack.Count - 1);
        }
        return card;
    }

    //功能: 点击义一张卡牌得到的牌的组合。
    //性质: 状态迁移。
    //参数: 点击的卡牌。
    //返回: 卡牌列表。
    protected virtual List<CardBase> PopTapCards(CardBase card, bool removeCard = false)
    {
        // Collects the card equal to the argument plus every card after it; if that card is not in
        // this slot, the list is empty. With removeCard true, exactly that collected range is
        // removed.
        List<CardBase> list = new List<CardBase>();
        int removeIndex = -1;
        for (int i = 0; i < cardStack.Count; i++)
        {
            CardBase item = cardStack[i];
            if (removeIndex != -1)
            {
                list.Add(item);
            }
            else
            {
                if (item == card)
                {
                    list.Add(item);
                    removeIndex = i;
                }
            }
        }

        if (removeCard && removeIndex != -1)
        {
            //弹出顶部的第一张就决定了要删除哪些卡牌
            cardStack.RemoveRange(removeIndex, list.Count);
        }

        return list;
   }

    //功能: 视频提示时，从指定卡牌开始弹出一定数量的卡牌。
    public List<CardBase> PopCards_video(CardBase card,int num)
    {
        if (cardStack.Count < num)
        {
            return null;
        }
       
        for (int i = 0; i < cardStack.Count; i++)
        {
            // Takes num cards starting at the first card with the same suit and rank. GetRange
            // throws if fewer than num cards lie from that index to the end.
            if (cardStack[i].suit == card.suit && cardStack[i].rank == card.rank)
            {
                List<CardBase> list = cardStack.GetRange(i, num);
                cardStack.RemoveRange(i, num);
                return list;
            }
              
        }

        return null;
    }
   
    //功能: 从本卡槽弹出一定数量的副牌。一般用于拖拽的时候。
    //性质: 状态迁移。
    //备注: 卡牌的数量由外部逻辑指定。
    //返回: 就是那些被弹出的卡牌。
    public List<CardBase> PopCards(int num)
    {
        // Takes the top num cards in bottom-to-top order. If the stack holds fewer, it returns
        // null and changes nothing; num 0 returns an empty list.
        if (cardStack.Count < num)
        {
            return null;
        }

        int index = cardStack.Count - num;
        List<CardBase> list = cardStack.GetRange(index, num);
        cardStack.RemoveRange(index, num);
        return list;
    }

    public void OnVideoBangSelect(CardBase card)
    {
        // Handles one selected card: its shake is stopped and it is passed to
        // MoveRule.SmartVideoMove. When no target is found nothing happens; otherwise the video
        // variant moves it, plays the place sound and refreshes this slot.
        List<CardBase> cards = new List<CardBase>();
        cards.Add(card);
        ResetCards(cards);
            MoveRule rule = Singleton<MoveRule>.Instance;
            CardSlot foundCardSlot = null;

            if (!rule.SmartVideoMove(cards, this, ref foundCardSlot))
            {
        //找不到可移动部分，播放不能移动的音效。
            }
            else
            {
            //确定要移动到目标位置。
            OnPrepareSmartMove_video(cards, foundCardSlot);
            Singleton<SoundManager>.Instance.PlaySound(placeCardSound);
            Refresh();
            //移动完后才去检查游戏是否胜利
            if (!gameCtrl.CheckGameWin()) { gameCtrl.CheckGamePoint(); }
            }
        
    }
}
