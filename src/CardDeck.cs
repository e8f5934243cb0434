/*
 * Holds the face-down stock, whose top is the front of the list (index 0). Tapping it deals up to
 * cardMode cards to the draw pile for the current orientation and records the move. Releasing a
 * press on an empty stock brings the draw pile back. Cards here cannot be dragged.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardDeck : CardSlot {
		
	override protected void Init(){
		base.Init();
		type = "CardDeck" + anchorIndex;
	}
	
	public void InitAnchor(List<CardBase> cards){
		cardStack.Clear();
		AddCards(cards);
		SetRefresh();
	}

	/// <summary>
	/// All cards share one position and depth. Only the top card sits one level higher, is
	/// clickable and is kept face down.
	/// </summary>
	public override void Refresh(){
		Vector3 sp = transform.localPosition;
		for(int i=0;i<cardStack.Count;i++){
			CardBase card = cardStack[i];
			card.SetPosition(sp);
			card.SetDepth(baseDepth);
			card.clickable = false;
			card.HideShadows();
		}
		CardBase topCard = GetTopCard();
		if(topCard != null){
			topCard.SetDepth(baseDepth + 1);
			topCard.clickable = true;
			topCard.Flip(false, false);
		}
	}

	public override CardBase GetTopCard(){
		if(cardStack.Count == 0){
			return null;
		}
		return cardStack[0];
	}

	public override List<Vector3> GetEmptyPosition(int num){
		List<Vector3> sps = new List<Vector3>();
		Vector3 sp = transform.localPosition;
		for(int i=0; i<num; i++){
			sps.Add(sp);
		}
		return sps;
	}

	/// <summary>
	/// Each card is inserted at the front in turn, so cards [A, B] make the stack [B, A, ...], with
	/// B on top.
	/// </summary>
	public override void OnReverseMove(List<CardBase> cards, bool flip){
		moveCtrl.SmartMove(cards, (MoveCardCtrl.State state)=>{
			SetRefresh();
		});
		foreach (CardBase card in cards) {
			card.SetSlot(this);
			cardStack.Insert(0, card);
		}
		gameCtrl.CheckGamePoint();
	}
	
	/// <summary>
	/// Appends to the bottom of the stock, face down and not clickable.
	/// </summary>
	public override void AddCards(List<CardBase> cards){
		
		for(int i=0; i<cards.Count; i++){
			CardBase card = cards[i];
			card.SetSlot(this);
			card.Flip(false, false);
			card.clickable = false;
			cardStack.Add(card);
		}
	}
	
	public override bool OnTapCard(CardBase card){
		if(cardStack.Count > 0){
			// 一次发牌数
			int changeNum = (cardStack.Count >= Singleton<GameSetting>.Instance.cardMode ? Singleton<GameSetting>.Instance.cardMode : cardStack.Count);

			// Example: cardMode 3 with 2 cards left deals 2 and plays the three-card sound. Only a
			// deal of exactly one card plays draw_card1.
			if(changeNum == 1){
				Singleton<SoundManager>.Instance.PlaySound("draw_card1-wav");
			}else{
				Singleton<SoundManager>.Instance.PlaySound("draw_card3-wav");
			}

			List<CardBase> cards = new List<CardBase>();
			for(int i=0; i<changeNum; i++){
				cards.Add(cardStack [i]);
			}
			cardStack.RemoveRange(0, changeNum);

			int targetIndex;
			int sourceIndex;
			// Portrait and landscape use different draw piles and different slot indices for the
			// recorded move (11 to 10, or 5 to 4).
			if(Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown){
				gameCtrl.cardDraw.SmartMove(cards, this);
				sourceIndex = 11;
				targetIndex = 10;
			}else{
				gameCtrl.cardDraw_row.SmartMove(cards, this);
				sourceIndex = 5;
				targetIndex = 4;
			}
		
			Move move = Move.CreateMove(sourceIndex, targetIndex, cards.Count, false, 0, true);
			Singleton<MoveHistory>.Instance.Add(move);			
			gameCtrl.CheckGamePoint();
			SetRefresh();
		}
		// Always false, so the tapped card goes back to ide in CardBase.OnClick.
		return false;
	}

	void OnPress(bool state){
		// Acts only on release (state false) and only when the stock is empty.
		if(cardStack.Count == 0 && !state){
			if(Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown){
				gameCtrl.cardDraw.RecycleCards();
			}else{
				gameCtrl.cardDraw_row.RecycleCards();
			}
			SetRefresh();
		}
	}

	public override void OnDragCard(CardBase card){}	
	public override void OnDragging(CardBase card, Vector2 delta){}	
	public override bool OnDropCard(CardBase card){ return false;}	
}
