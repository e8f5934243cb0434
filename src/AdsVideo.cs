/*
 * Hides its prompt on either button; only the ok button then asks the AdSdk singleton to play a
 * video ad.
 */
using UnityEngine;

public class AdsVideo : MonoBehaviour {

    public UIButton okBtn;
    public UIButton closeBtn;

    void Awake()
    {
        EventDelegate.Set(okBtn.onClick, OnOkBtn);
        EventDelegate.Set(closeBtn.onClick, OnCloseBtn);
    }

    void OnOkBtn()
    {
        gameObject.SetActive(false);
        Singleton<AdSdk>.Instance.showVedioAds();
    }

    void OnCloseBtn()
    {
        gameObject.SetActive(false);
    }
}
