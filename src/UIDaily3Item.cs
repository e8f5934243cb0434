/*
 * One day marker with done and undone visuals; after SetState or PlayDoneAni exactly one of the
 * two is active.
 */
using UnityEngine;

public class UIDaily3Item : MonoBehaviour
{
    public Animation ani;
    public GameObject uiUndoneGo;
    public GameObject uiDoneGo;
    public UILabel uiDayLabel;

    public static UIDaily3Item Create(Transform parent, int day)
    {
        GameObject go = Instantiate(Resources.Load("Prefabs/normal/UI_Daily3Item")) as GameObject;
        go.transform.parent = parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        UIDaily3Item item = go.GetComponent<UIDaily3Item>();
        item.uiDayLabel.text = day.ToString();
        return item;
    }

    public void SetState(bool done)
    {
        uiDoneGo.SetActive(done);
        uiUndoneGo.SetActive(!done);
    }

    /// <summary>
    /// Sets the same visuals as SetState(true), then rewinds, so the animation starts from its
    /// beginning on the done state.
    /// </summary>
    public void PlayDoneAni()
    {
        uiDoneGo.SetActive(true);
        uiUndoneGo.SetActive(false);

        ani.Rewind();
        ani.Play();
    }
}
