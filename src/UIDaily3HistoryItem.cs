/*
 * One row of the score history: Create spawns the row prefab and fills its number, date, score,
 * icon and background, and SetData and ShowIcon change it later.
 */
using UnityEngine;

public class UIDaily3HistoryItem : MonoBehaviour
{
    public UILabel uiDate;
    public UILabel uiScore;
    public UILabel uiNo;
    public GameObject uiIconGo;
    public GameObject uiBGGo;

    public static UIDaily3HistoryItem Create(Transform parent, int no, string date, string score, bool showIcon, bool showBG)
    {
        // The prefab is loaded from Resources and reset to unit scale at the parent's origin, so
        // the placeholder transform alone decides where the row sits.
        GameObject go = Instantiate(Resources.Load("Prefabs/normal/UI_Daily3HistoryItem")) as GameObject;
        go.transform.parent = parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        UIDaily3HistoryItem item = go.GetComponent<UIDaily3HistoryItem>();
        item.uiNo.text = no.ToString();
        item.uiDate.text = date;
        item.uiScore.text = score;
        item.uiIconGo.SetActive(showIcon);
        item.uiBGGo.SetActive(showBG);
        return item;
    }

    public void SetData(string date, string score)
    {
        uiDate.text = date;
        uiScore.text = score;
    }    

    public void ShowIcon(bool show)
    {
        uiIconGo.SetActive(show);
    }
}
