/*
 * Shows the waste pile: the last two cards sit at a right and a centre point, and the rest at a
 * left point, 35 and 70 units left of the slot. Before new cards arrive, CollapseCards shifts the
 * visible cards left. After a card leaves, ExpandCards moves the new last two back to right and
 * centre. Both use a second move controller, stackMove, which Update ticks alongside the base one.
 * RecycleCards hands the whole pile back to the deck for the current orientation.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardDraw : CardSlot {
	private MoveCardCtrl stackMove;
	private Vector3 leftSlot;
	private Vector3 centerSlot;
	private Vector3 rightSlot;
	
	override protected void Init(){
		base.Init();
		type = "CardDraw" + anchorIndex;
		stackMove = new MoveCardCtrl(this);
		baseDepth = 100;

		Vector3 position = transform.localPosition;
		rightSlot = position;
		centerSlot = new Vector3(position.x-35f, position.y, position.z);
		leftSlot = new Vector3(position.x-70f, position.y, position.z);
	}
	
	/// <summary>
	/// The pending-refresh flag is cleared after one Refresh, so at most one refresh runs per
	/// frame.
	/// </summary>
	void Update () {
		if(needRefresh){
			Refresh();
			needRefresh = false;
		}

		if(moveCtrl != null){
			moveCtrl.OnUpdate();
		}

		if(stackMove != null){
			stackMove.OnUpdate();
		}
	}

	public override void AddCards(List<CardBase> cards){
		
		for(int i=0; i<cards.Count; i++){
			CardBase card = cards[i];
			card.Flip(true, false);
			card.SetSlot(this);
			card.clickable = false;
			cardStack.Add(card);
		}
	}
	
	public override void FromJsonString(string data, List<CardBase> deck){
		base.FromJsonString(data, deck);
		foreach(var card in cardStack){
			card.SetPosition(leftSlot);
		}
		if(cardStack.Count > 0){
			cardStack[cardStack.Count - 1].SetPosition(rightSlot);
		}
		if(cardStack.Count > 1){
			cardStack[cardStack.Count - 2].SetPosition(centerSlot);
		}
	}

	public override void OnReverseMove(List<CardBase> cards, bool flip){
		CollapseCards(cards.Count);
		moveCtrl.SmartMove(cards, (MoveCardCtrl.State state)=>{
			SetRefresh();
		});
		AddCards(cards);
		gameCtrl.CheckGamePoint();
	}

	public override void ReverseMove(Move move){
		base.ReverseMove(move);
		ExpandCards(move.count);
	}

	/// <summary>
	/// Shifts the visible cards left first, then lets the base move bring the new cards in, face up
	/// and clickable.
	/// </summary>
	override public void SmartMove(List<CardBase> cards, CardSlot source){
		CollapseCards(cards.Count);
		base.SmartMove (cards, source);
		foreach(var card in cards){
			card.Flip(true, false);
			card.clickable = true;
		}
		Refresh();
	}
	
	public void ExpandCards(int num){
		List<CardBase> cards = new List<CardBase>();
		List<Vector3> positions = new List<Vector3>();
		if(cardStack.Count > 0){
			CardBase card1 = cardStack[cardStack.Count - 1];
			cards.Add(card1);
			positions.Add(rightSlot);
		}

		if(cardStack.Count > 1){
			CardBase card2 = cardStack[cardStack.Count - 2];
			cards.Add(card2);
			positions.Add(centerSlot);
		}

		if(cards.Count > 0 && positions.Count > 0){
			stackMove.HorizontalMove(cards, positions, null);
		}
		SetRefresh();
	}
	
	public void CollapseCards(int num){
		List<CardBase> cards = new List<CardBase>();
		List<Vector3> positions = new List<Vector3>();
		if(cardStack.Count > 0){
			// Example: drawing three moves the card at the right point 70 units left to the left
			// point, while drawing one moves it 35 units to the centre. The second card always
			// moves 35 units.
			int distance = num > 1 ? 70 : 35;
			CardBase card1 = cardStack[cardStack.Count - 1];
			cards.Add(card1);
			Vector3 pos1 = card1.GetPosition();
			pos1.x -= distance;
			positions.Add(pos1);
		}

		if(cardStack.Count > 1){
			CardBase card2 = cardStack[cardStack.Count - 2];
			cards.Add(card2);
			Vector3 pos2 = card2.GetPosition();
			pos2.x -= 35f;
			positions.Add(pos2);
		}

		if(cards.Count > 0 && positions.Count > 0){
			stackMove.HorizontalMove(cards, positions, null);
		}
	}
	
	public override void Refresh(){
		for(int i=0;i<cardStack.Count;i++){
			CardBase card = cardStack[i];
			card.SetDepth(baseDepth + i);
			// Only the last three cards keep their shadows; with 5 cards, indices 0 and 1 lose
			// theirs.
			if(cardStack.Count > 3 && i < cardStack.Count - 3){
				card.HideShadows();
			}
		}
		CardBase topCard = GetTopCard();
		if(topCard != null){
			topCard.clickable = true;
		}
		CardBase lastCard = GetLastCard();
		if(lastCard != null){
			lastCard.Flip(true, false);
		}
	}

	/// <summary>
	/// Example: num 4 builds [right, centre, left, left] and reverses it to [left, left, centre,
	/// right], so the last card lands on the right.
	/// </summary>
	public override List<Vector3> GetEmptyPosition(int num){
		List<Vector3> sps = new List<Vector3>();
		if(num > 0){
			sps.Add(rightSlot);
		}
		if(num > 1){
			sps.Add(centerSlot);
		}
		for(int i=0; i<num - 2; i++){
			sps.Add(leftSlot);
		}
		sps.Reverse();
		return sps;
	}
	
	protected override void OnPrepareSmartMove(List<CardBase> cards, CardSlot target){
		base.OnPrepareSmartMove(cards, target);
		ExpandCards(2);
	}
	
	/// <summary>
	/// Only the top card responds, and the result is always false.
	/// </summary>
	public override bool OnTapCard(CardBase card){
		CardBase topCard = GetTopCard();
		if(topCard == card){
			base.OnTapCard(card);
		}
		return false;
	}
	
	public override void OnDragCard(CardBase card){
		if(GetTopCard() == card){
			base.OnDragCard(card);
		}
	}
	
	public override bool OnDropCard(CardBase card){
		if(base.OnDropCard(card)){
			ExpandCards(2);
			return true;
		}else{
			SetRefresh();
			return false;
		}
	}
	
	public void RecycleCards(){
		// Nothing is recycled with one card or none.
		if(cardStack.Count <= 1){
			return;
		}

		// This local hides the anchorIndex field, so the recorded move goes from this.anchorIndex
		// to the deck's index.
		int anchorIndex;
		if(Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown){
			gameCtrl.cardDeck.AddCards(cardStack);
			anchorIndex = 11;
		}else{
			gameCtrl.cardDeck_row.AddCards(cardStack);
			anchorIndex = 5;
		}

		Move move = Move.CreateMove(this.anchorIndex, anchorIndex, cardStack.Count, false, 0, false);
		Singleton<MoveHistory>.Instance.Add(move);	
	
		cardStack.Clear();
		SetRefresh();
		gameCtrl.CheckGamePoint();
	}

	public Vector3 getLeftPosition(){
		return leftSlot;
	}

	public Vector3 getCenterPosition(){
		return centerSlot;
	}

	public Vector3 getRightPosition(){
		return rightSlot;
	}
}
