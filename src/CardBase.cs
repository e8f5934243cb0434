/*
 * A single playing-card view: it keeps suit, rank and face, fills the sprites of eight visual
 * styles from name patterns, and passes NGUI click and drag events to the slot that owns the card.
 * The style-dependent properties read the list entry at index style, so each per-style list needs
 * an entry for the active style. The state field gates input: clicks need ide, drags accept ide or
 * shake, and the shaker's callbacks return the card to ide. Position changes go through
 * SetPosition or MoveTo, which keep the cached position in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardBase : MonoBehaviour {
	public enum Suit{Diamonds, Hearts, Spades, Clubs};
	/// <summary>
	/// ide is the resting state. Clickable() requires it, while Draggable() also allows shake.
	/// </summary>
	public enum State{ide, click, drag, shake, move, flip, auto_move};
	/// <summary>
	/// In SetCard the unsuffixed patterns fill list index 0 and each -sN pattern fills index N-1.
	/// {0:D2} pads an int rank to two digits (rank 7 gives Card-Red-Num-07). Suit arguments are
	/// strings, so the format is ignored and Hearts gives Card-Color-Hearts.
	/// </summary>
	string suitSprite       = "Card-Color-{0:D2}";
	string cardBlackNum     = "Card-Black-Num-{0:D2}";
	string cardRedNum       = "Card-Red-Num-{0:D2}";
	string cardJack         = "Card-Texture-Jack{0}";
	string cardQueen        = "Card-Texture-Queen{0}";
	string cardKing         = "Card-Texture-King{0}";
	string suitSpriteS2     = "Card-Color-{0:D2}-s2";
	string cardBlackNumS2   = "Card-Black-Num-{0:D2}-s2";
	string cardRedNumS2     = "Card-Red-Num-{0:D2}-s2";
	string cardJackS2       = "Card-Texture-Jack{0}-s2";
	string cardQueenS2      = "Card-Texture-Queen{0}-s2";
	string cardKingS2       = "Card-Texture-King{0}-s2";
	string suitSpriteS3     = "Card-Color-{0:D2}-s3";
	string cardBlackNumS3   = "Card-Black-Num-{0:D2}-s3";
	string cardRedNumS3     = "Card-Red-Num-{0:D2}-s3";
	string suitSpriteS4     = "Card-Color-{0:D2}-s4";
	string cardBlackNumS4   = "Card-Black-Num-{0:D2}-s4";
	string cardRedNumS4     = "Card-Red-Num-{0:D2}-s4";
	string cardJackS4       = "Card-Texture-Jack{0}-s4";
	string cardQueenS4      = "Card-Texture-Queen{0}-s4";
	string cardKingS4       = "Card-Texture-King{0}-s4";
	string suitSpriteS5     = "Card-Color-{0:D2}-s5";
	string cardBlackNumS5   = "Card-Black-Num-{0:D2}-s5";
	string cardRedNumS5     = "Card-Red-Num-{0:D2}-s5";
	string suitSpriteS6     = "Card-Color-{0:D2}-s6";
	string cardBlackNumS6   = "Card-Black-Num-{0:D2}-s6";
	string cardRedNumS6     = "Card-Red-Num-{0:D2}-s6";
	string cardJackS6       = "Card-Texture-Jack{0}-s6";
	string cardQueenS6      = "Card-Texture-Queen{0}-s6";
	string cardKingS6       = "Card-Texture-King{0}-s6";
	string suitSpriteS7     = "Card-Color-{0:D2}-s7";
	string cardBlackNumS7   = "Card-Black-Num-{0:D2}-s7";
	string cardRedNumS7     = "Card-Red-Num-{0:D2}-s7";
	string suitSpriteS8     = "Card-Color-{0:D2}-s8";
	string cardBlackNumS8   = "Card-Black-Num-{0:D2}-s8";
	string cardRedNumS8     = "Card-Red-Num-{0:D2}-s8";

	/// <summary>
	/// Index into the per-style lists; Awake reads it from GameSetting and SetStyle changes it.
	/// </summary>
	public int   style;
	public List<GameObject> styleGo;

	// 颜色
	public List<UISprite> cardColorStyle;
	public UISprite cardColor{
		get{ return cardColorStyle[style]; }
	}

	public List<UISprite> cardColorBigStyle;
	public UISprite cardColorBig{
		get{ return cardColorBigStyle[style]; }
	}
	
	// 数字
	public List<UISprite> cardNumberStyle;
	public UISprite cardNumber{
		get{ return cardNumberStyle[style]; }
	}
	
	// 背面
	public List<UISprite> cardBackStyle;
	public UISprite cardBack{
		get{ return cardBackStyle[style]; }
	}

	// 动画
	public List<Animation> aniStyle;
	public Animation ani{
		get{ return aniStyle[style]; }
	}

	// 抖动
	public List<CardShake> shakeStyle;
	public CardShake shake{
		get{ return shakeStyle[style]; }
	}

	// 阴影
	public List<GameObject> frontShadowStyle;       // 纸牌正面阴影
	public List<GameObject> backShadowStyle;        // 纸牌反面阴影
	public GameObject frontShadow{
		get{ return frontShadowStyle[style]; }
	}
	public GameObject backShadow{
		get{ return backShadowStyle[style]; }
	}

	// 位移动画
	public TweenPosition tweenPosition;

	/// <summary>
	/// One effect object per suit, indexed by the suit's enum value (Diamonds 0 to Clubs 3).
	/// </summary>
	public List<GameObject> particleList;
	public UIPanel        depthPanel;
	public Suit	          suit;
	public int            rank;            // 1=ace, 2-9=pipcards, 10=ten, 11=jack, 12=queen, 13=king
	public State          state;
	public CardSlot       slot;		
	public int width{
		get{ 
			return cardBack.width;
		}
	}
	
	public int height{
		get { 
			return cardBack.height;
		}
	}
	
	/// <summary>
	/// Ratio of the UI root's manual height to the screen height, used to turn drag deltas from
	/// pixels into UI units.
	/// </summary>
	private float scaleDiff;
	private bool  dragEvent;

	public bool   flip { get; private set;}
	public bool   clickable{ get; set;}
	
	/// <summary>
	/// Last position given to SetPosition or MoveTo; StopShaking snaps the card back to it.
	/// </summary>
	private Vector3 myPosition;
	/// <summary>
	/// Prefab tween duration, cached so MoveTo scales from the same base every time.
	/// </summary>
	private float moveDuration;

	/// <summary>
	/// Instantiates the prefab from Resources under parent, at zero local position and unit scale.
	/// The caller still has to call SetCard to give the card a face.
	/// </summary>
	public static CardBase Create(Transform  parent){
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/normal/CardBase"));
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go.GetComponent<CardBase>();
	}
	
	/// <summary>
	/// Sets only the style index; SetStyle is what activates that style's objects.
	/// </summary>
	void Awake(){
		myPosition = transform.localPosition;
		moveDuration = tweenPosition.duration;
		style = Singleton<GameSetting>.Instance.style;
	}

	void Start (){
		clickable = false;
		state = State.ide;
		Singleton<AdSdk>.Instance.cardState = 0;
		
		// Every style's shaker reports the end of its shake and flip animations back here, which
		// returns the card to ide.
		foreach(var shakeItem in shakeStyle){
			shakeItem.cb = new Callback(this.ShakeStop);
			shakeItem.flipCB = new Callback(this.FlipStop);
		}

		// Example: a manual height of 1280 on a 2560-pixel screen gives scaleDiff 0.5, so a
		// 10-pixel drag reaches the slot as 5 units.
		int manualHeight = NGUITools.FindInParents<UIRoot>(gameObject).manualHeight;
		int realHeight = Screen.height;
		scaleDiff = (float)manualHeight/realHeight;		
	}

	public void Show(bool show){
		gameObject.SetActive(show);
	}

	/// <summary>
	/// Save snapshot: the suit is stored as the enum's integer (Diamonds 0, Hearts 1, Spades 2,
	/// Clubs 3).
	/// </summary>
	public CardData ToCardData(){
		return new CardData{
			suit = (int)suit,
			rank = rank,
			flip = flip,
		};
	}

	/// <summary>
	/// The copy gets this card's position, face, slot and style, but its back texture comes from
	/// the current game setting. It is not added to the slot's stack here.
	/// </summary>
	public CardBase Duplicate(){
		CardBase newCard = CardBase.Create(transform.parent);
		newCard.SetPosition(transform.localPosition);
		newCard.SetCard(suit, rank, flip);
		newCard.SetSlot(slot);
		newCard.SetStyle(style);
		newCard.SetCardBack(Singleton<GameSetting>.Instance.cardback);
		return newCard;
	}
		
	/// <summary>
	/// 纸牌动作中断
	/// </summary>
	public void StopShaking(){
		// Cancelling a shake stops the clip, clears the shaker's local offset and puts the card
		// back at its last set position.
		state = State.ide;
		Singleton<AdSdk>.Instance.cardState = 0;
		ani.Stop();
		shake.transform.localPosition = Vector3.zero;
		SetPosition(myPosition);
	}
	
	/// <summary>
	/// 纸牌抖动
	/// </summary>
	public void ShakeCard(){
		// Rewind restarts the clip from its first frame even if it is already playing.
		state = State.shake;
		Singleton<AdSdk>.Instance.cardState = 0;
		ani.Rewind();
		ani.Play("AM_Card_Shake");
	}	

	/// <summary>
	/// Every style gets the same back sprite name, so switching style keeps the chosen back.
	/// </summary>
	public void SetCardBack(string textureName){
		foreach(var item in cardBackStyle){
			item.spriteName = textureName;
		}
	}

	/// <summary>
	/// style must be a valid index into styleGo, or the indexer throws after every root has already
	/// been hidden.
	/// </summary>
	public void SetStyle(int style){
		foreach(var go in styleGo){
			go.SetActive(false);
		}
		styleGo[style].SetActive(true);
		this.style = style;
	}

	private void FlipStop(){
		SetIdle();
	}
	
	private void ShakeStop(){
		SetIdle();
	}
		
	public void SetIdle(){
		state = State.ide;
		Singleton<AdSdk>.Instance.cardState = 0;
	}

	//设置播放纸牌入位效果
	public void PlayOnSiteAnimation(){
		StartCoroutine(DoPlayOnSiteAnimation());
	}

	//纸牌入位动画
	protected IEnumerator DoPlayOnSiteAnimation(){
		// The suit's effect stays on for 0.8 s in total, with the sound at 0.2 s. It runs as a
		// coroutine so the caller is not blocked.
		particleList[(int)suit].SetActive(true);
		yield return new WaitForSeconds(0.2f);
		Singleton<SoundManager>.Instance.PlaySound("cardbacksite-wav");
		yield return new WaitForSeconds(0.6f);
		particleList[(int)suit].SetActive(false);
	}
	
	// 纸牌位置
	public void SetPosition(Vector3 position){
		// With both tween ends set to the same point, a later replay of the tween leaves the card
		// where it is.
		myPosition = position;
		tweenPosition.from = position;
		tweenPosition.to = position;
		transform.localPosition = position;
	}
	
	public Vector3 GetPosition(){
		return transform.localPosition;
	}

	// 纸牌深度
	public int GetDepth(){
		return depthPanel.depth;
	}
	
	public void SetDepth(int depth){
		depthPanel.depth = depth;
	}
	
	public CardSlot GetSourceSlot(){
		return slot;
	}
	
	public bool IsEqual(CardBase c){
		return (suit == c.suit)&&(rank == c.rank);
	}
	
	public bool IsSameColor(CardBase peer){
		// Clubs and Spades count as one colour and the other two suits as the other. For example,
		// Hearts against Diamonds gives false == false, so true.
		bool clubsOrSpades = (suit == Suit.Clubs || suit == Suit.Spades);
		bool peerCs = (peer.suit == Suit.Clubs || peer.suit == Suit.Spades);
		return clubsOrSpades == peerCs;
	}

	public override string ToString ()
	{
		return "Card suit = " + suit.ToString () + ", rank = " + rank + ", flip = " + flip;
	}

	/// <summary>
	/// Sets identity and face, then rewrites the suit, number and centre sprite names for indices 0
	/// to 7, so each of these lists needs at least eight entries.
	/// </summary>
	public void SetCard(Suit suit, int rank, bool f){
		this.suit = suit;
		this.rank = rank;

		Flip(f);
		cardColorStyle[0].spriteName = string.Format(suitSprite, suit.ToString());
		cardColorStyle[1].spriteName = string.Format(suitSpriteS2, suit.ToString());
		cardColorStyle[2].spriteName = string.Format(suitSpriteS3, suit.ToString());
		cardColorStyle[3].spriteName = string.Format(suitSpriteS4, suit.ToString());
		cardColorStyle[4].spriteName = string.Format(suitSpriteS5, suit.ToString());
		cardColorStyle[5].spriteName = string.Format(suitSpriteS6, suit.ToString());
		cardColorStyle[6].spriteName = string.Format(suitSpriteS7, suit.ToString());
		cardColorStyle[7].spriteName = string.Format(suitSpriteS8, suit.ToString());

		if(suit == Suit.Diamonds || suit == Suit.Hearts){
			cardNumberStyle[0].spriteName = string.Format(cardRedNum, rank);
			cardNumberStyle[1].spriteName = string.Format(cardRedNumS2, rank);
			cardNumberStyle[2].spriteName = string.Format(cardRedNumS3, rank);
			cardNumberStyle[3].spriteName = string.Format(cardRedNumS4, rank);
			cardNumberStyle[4].spriteName = string.Format(cardRedNumS5, rank);
			cardNumberStyle[5].spriteName = string.Format(cardRedNumS6, rank);
			cardNumberStyle[6].spriteName = string.Format(cardRedNumS7, rank);
			cardNumberStyle[7].spriteName = string.Format(cardRedNumS8, rank);
		}else{
			cardNumberStyle[0].spriteName = string.Format(cardBlackNum, rank);
			cardNumberStyle[1].spriteName = string.Format(cardBlackNumS2, rank);
			cardNumberStyle[2].spriteName = string.Format(cardBlackNumS3, rank);
			cardNumberStyle[3].spriteName = string.Format(cardBlackNumS4, rank);
			cardNumberStyle[4].spriteName = string.Format(cardBlackNumS5, rank);
			cardNumberStyle[5].spriteName = string.Format(cardBlackNumS6, rank);
			cardNumberStyle[6].spriteName = string.Format(cardBlackNumS7, rank);
			cardNumberStyle[7].spriteName = string.Format(cardBlackNumS8, rank);
		}

		// Ranks 1 to 10 show the suit sprite in the centre. Jack, queen and king show face
		// textures at indices 0, 1, 3 and 5 and the suit sprite at the others. A rank outside 1 to
		// 13 leaves the centre sprites unchanged.
		switch(rank){
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
			cardColorBigStyle[0].spriteName = string.Format(suitSprite, suit.ToString());
			cardColorBigStyle[1].spriteName = string.Format(suitSpriteS2, suit.ToString());
			cardColorBigStyle[2].spriteName = string.Format(suitSpriteS3, suit.ToString());
			cardColorBigStyle[3].spriteName = string.Format(suitSpriteS4, suit.ToString());
			cardColorBigStyle[4].spriteName = string.Format(suitSpriteS5, suit.ToString());
			cardColorBigStyle[5].spriteName = string.Format(suitSpriteS6, suit.ToString());
			cardColorBigStyle[6].spriteName = string.Format(suitSpriteS7, suit.ToString());
			cardColorBigStyle[7].spriteName = string.Format(suitSpriteS8, suit.ToString());
			break;
		case 11:
			cardColorBigStyle[0].spriteName = string.Format(cardJack, suit.ToString());
			cardColorBigStyle[1].spriteName = string.Format(cardJackS2, suit.ToString());
			cardColorBigStyle[2].spriteName = string.Format(suitSpriteS3, suit.ToString());
			cardColorBigStyle[3].spriteName = string.Format(cardJackS4, suit.ToString());
			cardColorBigStyle[4].spriteName = string.Format(suitSpriteS5, suit.ToString());
			cardColorBigStyle[5].spriteName = string.Format(cardJackS6, suit.ToString());
			cardColorBigStyle[6].spriteName = string.Format(suitSpriteS7, suit.ToString());
			cardColorBigStyle[7].spriteName = string.Format(suitSpriteS8, suit.ToString());
			break;
		case 12:
			cardColorBigStyle[0].spriteName = string.Format(cardQueen, suit.ToString());
			cardColorBigStyle[1].spriteName = string.Format(cardQueenS2, suit.ToString());
			cardColorBigStyle[2].spriteName = string.Format(suitSpriteS3, suit.ToString());
			cardColorBigStyle[3].spriteName = string.Format(cardQueenS4, suit.ToString());
			cardColorBigStyle[4].spriteName = string.Format(suitSpriteS5, suit.ToString());
			cardColorBigStyle[5].spriteName = string.Format(cardQueenS6, suit.ToString());
			cardColorBigStyle[6].spriteName = string.Format(suitSpriteS7, suit.ToString());
			cardColorBigStyle[7].spriteName = string.Format(suitSpriteS8, suit.ToString());
			break;
		case 13:
			cardColorBigStyle[0].spriteName = string.Format(cardKing, suit.ToString());
			cardColorBigStyle[1].spriteName = string.Format(cardKingS2, suit.ToString());
			cardColorBigStyle[2].spriteName = string.Format(suitSpriteS3, suit.ToString());
			cardColorBigStyle[3].spriteName = string.Format(cardKingS4, suit.ToString());
			cardColorBigStyle[4].spriteName = string.Format(suitSpriteS5, suit.ToString());
			cardColorBigStyle[5].spriteName = string.Format(cardKingS6, suit.ToString());
			cardColorBigStyle[6].spriteName = string.Format(suitSpriteS7, suit.ToString());
			cardColorBigStyle[7].spriteName = string.Format(suitSpriteS8, suit.ToString());
			break;
		}
	}

	public void HideShadows(){
		frontShadow.SetActive(false);
		backShadow.SetActive(false);
	}
	
	/// <summary>
	/// myPosition takes the target at once, so StopShaking during the tween jumps the card to the
	/// destination.
	/// </summary>
	public void MoveTo(Vector3 position, float speed = 1f){
		tweenPosition.from = transform.localPosition;
		myPosition = position;
		// The prefab's duration is divided, so repeated calls with speed 2 all last half of it.
		tweenPosition.duration = moveDuration/speed;
		tweenPosition.ResetToBeginning();
		tweenPosition.to = position;
		tweenPosition.PlayForward();
	}

	/// <summary>
	/// Face down shows the back and hides both shadows; face up does the reverse. Only a turn face
	/// up with ani true plays the show clip, and the card then stays in state flip until the
	/// shaker's flip callback.
	/// </summary>
	public void Flip(bool f, bool ani = false){
		flip = f;
		
		foreach(var cardBack in cardBackStyle){
			cardBack.gameObject.SetActive(!flip);
		}

		foreach(var front in frontShadowStyle){
			front.SetActive(flip);
		}

		foreach(var back in backShadowStyle){
			back.SetActive(flip);
		}

		if(f && ani){
			state = State.flip;
			Singleton<AdSdk>.Instance.cardState = 0;
			this.ani.Play("AM_Card_Show");
		}
	}
	
	public void SetSlot(CardSlot slot){
		this.slot = slot;
	}

	/// <summary>
	/// Without a GameControl instance, neither this card's nor the game's clickability is checked.
	/// A slot that returns false from OnTapCard puts the card back in ide.
	/// </summary>
	void OnClick(){
		if(GameControl.gameControl != null){
			if(!Clickable() || !GameControl.gameControl.Clickable()){
				return;
			}
		}
		
		state = State.click;
		Singleton<AdSdk>.Instance.cardState = 0;
		if(!slot.OnTapCard(this)){
			SetIdle();
		}
	}
	
	/// <summary>
	/// Unlike a click, a drag may start during a shake; the slot's OnDragCard handles what follows.
	/// </summary>
	void OnDragStart(){
		if(!Draggable() || (GameControl.gameControl != null && !GameControl.gameControl.Clickable())){
			return;
		}

		slot.OnDragCard(this);
	}

	/// <summary>
	/// Forwards the drag only while state is drag, which this class never sets itself.
	/// </summary>
	void OnDrag(Vector2 delta){
		if(state != State.drag){
			return;
		}

		slot.OnDragging(this, delta*scaleDiff);
	}	

	void OnDragEnd() {
		if(state != State.drag){
			return;
		}
		
		slot.OnDropCard(this);
	}
	
	public bool Draggable(){
		if(!clickable){
			return false;
		}
		
		if(state == State.ide || state == State.shake){
			return true;
		}
		
		return false;
	}
	
	public bool Clickable(){
		if(!clickable){
			return false;
		}

		if(state != State.ide){
			return false;
		}

		return true;
	}

	public class CardData{
		public int suit;
		public int rank;
		public bool flip;
	}
}
