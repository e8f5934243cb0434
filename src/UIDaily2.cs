/*
 * Shows the player's best results on two tabs: today's top scores, and one best score per day over
 * the last seven days. It also shows a seven-day bar with crowns for days 1, 3 and 7, and a
 * hold-to-show tip with today's best score, time and moves. Awake creates a row item under each
 * placeholder and wires events. Start and OnShow run the same refresh methods, which read
 * ScoreStats and rewrite the rows, bar and tip. The new-game button closes the dialog with a
 * callback that shows the table and starts a new game.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

public class UIDaily2 : UIDialog {
	public UIButton uiScoreBtn;
	public UIButton uiNewGameBtn;
	public UIButton uiConfirmBtn;

	public List<UIToggle> uiTabToggle;
	public List<GameObject> todayList;
	public List<GameObject> day7List;
	public List<GameObject> day30List;

	public List<UIDaily2Item> todayItemList;
	public List<UIDaily2Item> day7ItemList;
	public List<UIDaily2Item> day30ItemList;

	public GameObject todayGo;
	public GameObject day7Go;
	public GameObject day30Go;
	// 对里面的crown进行开关
	public UIToggle uiCrown01; // 技巧,用toggle来控制是否展示,一些toggle若没有做动画,那就用setActive
	public UIToggle uiCrown03;
	public UIToggle uiCrown07;
	public List<UIToggle> uiDay7Toggle; // 技巧,用链表表示哪天做了,这里显示几个 就状态几为真
	public List<GameObject> uiDay7Record; // 技巧,链表表示7天内做了哪些,用来最后显示哪天做的最好

	public UIProgressBar uiDay7Bar;

	public GameObject uiTodayTipGo;

	public GameObject uiTipBGGo;
	public UILabel uiTodayTipScore;
	public UILabel uiTodayTipTime;
	public UILabel uiTodayTipMoves;
	public UILabel uiTodayTipDate;

	void Awake () {
		foreach (UIToggle toggle in uiTabToggle) {   // 技巧:用foreach遍历
			EventDelegate.Add (toggle.onChange, OnToggleChange);
		}

		// init
		todayItemList = new List<UIDaily2Item> ();
		for (int i = 0; i < todayList.Count; i++) {
			UIDaily2Item item = UIDaily2Item.Create (todayList [i].transform);
			todayItemList.Add (item);
			item.SetEmpty (); // 设置默认属性"--"
			item.SetNum (i + 1);
		}
		day7ItemList = new List<UIDaily2Item> ();
		for (int i = 0; i < day7List.Count; i++) {
			UIDaily2Item item = UIDaily2Item.Create (day7List [i].transform);
			day7ItemList.Add (item);
			item.SetEmpty ();
			item.SetNum (i + 1);
		}

		uiCrown01.value = false; // 技巧,用toggle来控制皇冠,初始化先设为false,总不至于第一天就满皇冠吧
		uiCrown03.value = false;
		uiCrown07.value = false;

		EventDelegate.Add (uiConfirmBtn.onClick, OnConfirmBtn);
		EventDelegate.Add (uiNewGameBtn.onClick, OnNewGameBtn);

		UIEventListener.Get (uiTipBGGo).onPress += OnTipBGPress;
	}

	void Start () {

		// 1.首页top5
		RefreshTopList ();

		Refresh7DaysBar (); // 7天内做了几个

		RefreshTodayTip ();

		RefreshDay7TopList ();
		// Selects the today tab; OnToggleChange shows the panel of whichever tab is on.
		uiTabToggle [0].value = true;

	}

	protected override void OnShow ()
	{
		RefreshTopList ();

		Refresh7DaysBar ();

		RefreshTodayTip ();

		RefreshDay7TopList ();

		// The tip stays hidden until the background is pressed.
		uiTodayTipGo.SetActive (false);
	}

	private void RefreshTodayTip () {
		uiTodayTipDate.text = System.DateTime.Now.ToString ("yyyy-M-d"); //显示当日,如果更改了系统时间,会刷新今天的分数和日期
		uiTodayTipScore.text = "--"; //分数--
		uiTodayTipTime.text = "--"; //时间--
		uiTodayTipMoves.text = "--"; // 步数

		List<ScoreData> scoreList = Singleton<ScoreStats>.Instance.GetTodayTopScore (); // 取记录
		if (scoreList.Count > 0) {
			int topScore = -1;
			int leastTime = -1;
			int leastMoves = -1;
			// Best score, shortest time and fewest moves are each found separately, so they may
			// come from different games. For example, (500, 120, 90) and (400, 100, 95) give 500,
			// 100 and 90. A value of -1 means nothing has been found yet.
			foreach (ScoreData data in scoreList) {
				if (topScore == -1 || data.score > topScore) {
					topScore = data.score;
				}
				if (leastTime == -1 || data.time < leastTime) {
					leastTime = data.time;
				}
				if (leastMoves == -1 || data.moves < leastMoves) {
					leastMoves = data.moves;
				}
			}
			uiTodayTipScore.text = topScore.ToString ();
			uiTodayTipTime.text = Utils.FormatTime (leastTime);
			uiTodayTipMoves.text = leastMoves.ToString ();
		}

	}

	private void RefreshTopList () {

		List<ScoreData> scoreList = Singleton<ScoreStats>.Instance.GetTodayTopScore ();

		// Rows past the number of records are cleared.
		for (int i = 0; i < scoreList.Count && i < todayList.Count; i++) {
			UIDaily2Item item = todayItemList [i];
			// The first row gets the best marker, so the order of the returned list decides which
			// score is flagged.
			bool top = (i == 0);
			item.SetData (scoreList [i].date, scoreList [i].score, top);
		}
		for (int i = scoreList.Count; i < todayList.Count; i++) {
			todayItemList [i].SetEmpty ();
		}

	}

	private void RefreshDay7TopList () {
		List<ScoreData> scoreList = Singleton<ScoreStats>.Instance.Get7DaysTopScore (); // 取每天的
		// Stops at the first zero score, and rows after it keep their earlier text. The list needs
		// an entry for every row before that point.
		for (int i = 0; i < day7ItemList.Count; i++) {
			if (scoreList [i].score == 0) { // 技巧: 自动跳出循环
				break;
			}
			UIDaily2Item item = day7ItemList [i];
			bool top = (i == 0);
			item.SetData (scoreList [i].date, scoreList [i].score, top);
		}

	}

	private void Refresh7DaysBar () {  // 两大作用: 刷新有皇冠的位置和与进度条的数据走到哪儿的动画

		foreach (UIToggle toggle in uiDay7Toggle) { // 技巧:重置
			toggle.value = false;
			toggle.gameObject.SetActive (true);
		}
		foreach (GameObject go in uiDay7Record) { // 技巧:重置
			go.SetActive (false);
		}

		// The resets above are needed because a refresh may find fewer scored days than the last
		// one.
		List<ScoreData> scoreList = Singleton<ScoreStats>.Instance.Get7DaysStatus ();
		int topRecord = -1;
		int topScore = 0;
		int day7Count = 0;
		for (int i = 0; i < scoreList.Count && i < day7List.Count; i++) {

			ScoreData data = scoreList [i];
			// Milestone crowns are lit while day 1, day 3 or day 7 in the list has a score.
			if (i == 0) {
				uiCrown01.value = data.score > 0; // 技巧,满足上面条件的天,已亮
			}
			if (i == 2) {
				uiCrown03.value = data.score > 0;
			}
			if (i == 6) {
				uiCrown07.value = data.score > 0;
			}
			uiDay7Toggle [i].value = data.score > 0;

			if (data.score > 0) {
				// The strict comparison keeps the earliest day when two days tie.
				if (data.score > topScore) {
					topRecord = i;     // 技巧:统计一周内第几天做的最好,只是为了找出来,所以最后只是个i
					topScore = data.score;   // 只做比较作用
				}
				day7Count++;
			}
		}

		if (topRecord != -1) { // 技巧:注意:用来统计最好成绩的第几次
			// The best day shows its record marker in place of its toggle, until the reset above
			// shows the toggle again.
			uiDay7Toggle [topRecord].gameObject.SetActive (false);
			uiDay7Record [topRecord].SetActive (true);
		}

		// Fraction of the seven days with a score; for example, 3 days give 3/7, about 0.43. The
		// 7f keeps the division from being integer.
		uiDay7Bar.value = day7Count / 7f;

	}
	//-----------------------event list

	private void OnToggleChange () {  // 功能:为了改变tabIndex的状态,从而点击today时只不会亮一个today,day7也一样
		todayGo.SetActive (uiTabToggle [0].value);
		day7Go.SetActive (uiTabToggle [1].value);
		day30Go.SetActive (false);
	}

	private void OnConfirmBtn () {
		OnClose ();
	}

	private void OnNewGameBtn () {
		closeCallback = () => {

			GameControl.gameControl.ShowTable (true);
			GameControl.gameControl.StartNewGame (true, 2);

		};
		OnClose ();
	}

	/// <summary>
	/// The tip is visible only while the background is held down.
	/// </summary>
	private void OnTipBGPress (GameObject go, bool state) {
		if (state) {
			uiTodayTipGo.SetActive (true);
		} else {
			uiTodayTipGo.SetActive (false);
		}
	}

}
