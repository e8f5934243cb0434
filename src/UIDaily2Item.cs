/*
 * A row of a score list: Create instantiates the row prefab from Resources under a parent, and the
 * setters fill its number, date and score or reset it to dashes.
 */
using UnityEngine;

public class UIDaily2Item : MonoBehaviour {
	public UILabel uiDate;
	public UILabel uiScore;
	public UILabel uiIndex;
	public GameObject uiBestGo;

	public static UIDaily2Item Create (Transform parent) {
		GameObject go = (GameObject)GameObject.Instantiate (Resources.Load ("Prefabs/normal/UI_Daily2Item"));
		// Scale and position are reset so the row sits on its placeholder's origin.
		go.transform.parent = parent;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		return go.GetComponent<UIDaily2Item> ();
	}

	public void SetNum (int index) {
		uiIndex.text = index.ToString ();
	}

	public void SetEmpty () {
		uiDate.text = "--";
		uiScore.text = "--";
		uiBestGo.SetActive (false);
	}

	public void SetData (string date, int score, bool best) {
		uiDate.text = date; // 日期
		uiScore.text = score.ToString (); // 分数 
		uiBestGo.SetActive (best); // 星标
	}

}
