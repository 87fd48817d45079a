/*
 * A persistent loading overlay that fades a canvas group in and out, swings a crown back and
 * forth, and requests a bottom banner ad at start. Start keeps only the first instance across
 * scene loads. Open and Close each start a fade coroutine that restarts itself every frame until
 * alpha reaches its bound.
 */
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour {

    public static LoadingScreen thisInstance = null;

    public GameObject crown;
    public CanvasGroup loadPnl;
    public float animTime;
    public string bannerId;
    public string videoId;

    void Update()
    {
        // The crown swings between -90 and 90 degrees about the y axis, one full cycle roughly
        // every 6.28 seconds.
        crown.transform.rotation = Quaternion.Euler(0, Mathf.Sin(Time.time) * 90, 0);
    }

    public void Open()
    {

        loadPnl.gameObject.SetActive(true);
        loadPnl.alpha = 0;
        StartCoroutine(FadeAlphaUp(loadPnl));
    }
    public void Close()
    {

        loadPnl.alpha = 1;
        StartCoroutine(FadeAlphaDown(loadPnl));
    }

    IEnumerator FadeAlphaUp(CanvasGroup obj)
    {
        yield return new WaitForSeconds(0.0f);
        // Each frame adds deltaTime times animTime. With animTime 2 at 60 fps, alpha rises about
        // 0.033 per frame and reaches 1 in about half a second.
        obj.alpha = Mathf.Clamp(obj.alpha + Time.deltaTime * animTime, 0f, 1f);
        if (obj.alpha != 1)
        {
            StartCoroutine(FadeAlphaUp(obj));
        }
    }
    IEnumerator FadeAlphaDown(CanvasGroup obj)
    {
        yield return new WaitForSeconds(0.0f);
        obj.alpha = Mathf.Clamp(obj.alpha - Time.deltaTime * animTime, 0f, 1f);
        if (obj.alpha == 0)
        {
            // Alpha is reset to 1 so the panel is fully opaque the next time it is shown.
            obj.alpha = 1;
            obj.gameObject.SetActive(false);
        }
        else
        {
            StartCoroutine(FadeAlphaDown(obj));
        }
    }

    void Start()
    {
        if (thisInstance != null && thisInstance != this)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        else
        {
            thisInstance = this;
        }
        DontDestroyOnLoad(transform.gameObject);

        showBannerAd();

    }

    private void showBannerAd()
    {

        AdRequest request = new AdRequest.Builder().Build();
        BannerView bannerView = new BannerView(bannerId, AdSize.SmartBanner, AdPosition.Bottom);
        bannerView.LoadAd(request);
    }
}
