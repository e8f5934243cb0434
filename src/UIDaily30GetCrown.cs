/*
 * Toggles a crown overlay; showing it rewinds its animation and replays it from the start.
 */
using UnityEngine;

public class UIDaily30GetCrown : MonoBehaviour
{
    public Animation ani;

    public void Show(bool show)
    {
        if(show)
        {
            gameObject.SetActive(show);
            ani.Rewind();
            ani.Play();
        }else{
            gameObject.SetActive(false);
        }
    }

}
