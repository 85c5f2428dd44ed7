/*
 * Sets up the app at startup: frame rate, touch input, purchase identifiers and audio. It then
 * waits for a network-check callback before opening the home page. The iOS identifiers are written
 * first and replaced on Android with the Google Play or Amazon set, chosen by a platform code read
 * from the Android side.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;


public class LaunchPageManager : MonoBehaviour
{
    public Transform launch;

    [Header("ios iap id")]
    public string ios_full_version = string.Empty;
    public string ios_all_content = string.Empty;
    public string ios_all_level = string.Empty;
    public string ios_no_ads = string.Empty;
    [Header("google play iap id")]
    public string gp_full_version = string.Empty;
    public string gp_all_content = string.Empty;
    public string gp_all_level = string.Empty;
    public string gp_no_ads = string.Empty;
    [Header("amazon iap id")]
    public string amazon_full_version = string.Empty;
    public string amazon_all_content = string.Empty;
    public string amazon_all_level = string.Empty;
    public string amazon_no_ads = string.Empty;

    [Header("Other")]
    [Range(0.1f, 1f)]
    public float bgVolume = 1f; // the volume of background music
    IEnumerator Start()
    {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;
        // Trim strips stray whitespace typed into the Inspector fields.
        UnlockManager.full_version = ios_full_version.Trim();
        UnlockManager.all_content = ios_all_content.Trim();
        UnlockManager.all_level = ios_all_level.Trim();
        UnlockManager.no_ads = ios_no_ads.Trim();
        UnlockManager.instance.Init();
        if (Application.platform == RuntimePlatform.Android)
        {
            // platformCode is read as a static int from the Java object; 32 selects the Google
            // Play IDs and any other value the Amazon IDs.
            int code = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
            if (code == 32) // google play
            {
                UnlockManager.full_version = gp_full_version.Trim();
                UnlockManager.all_content = gp_all_content.Trim();
                UnlockManager.all_level = gp_all_level.Trim();
                UnlockManager.no_ads = gp_no_ads.Trim();
            }
            else // amazon
            {
                UnlockManager.full_version = amazon_full_version.Trim();
                UnlockManager.all_content = amazon_all_content.Trim();
                UnlockManager.all_level = amazon_all_level.Trim();
                UnlockManager.no_ads = amazon_no_ads.Trim();
            }
        }

        yield return new WaitForSeconds(0.12f);
        //sound
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1);
        AudioManager.Instance.bgMusicVolume = bgVolume;
        AudioManager.Instance.searchPath = "HUGS1010/";
        if (!UnlockManager.instance.GetUnlockAllContent())
        {
        }

        StartCoroutine(AnimateScale());

        // Each time the network check reports back, EnterHome starts and shows the home page 4.9 s
        // later.
        PluginManager.Instance.AddNetworkCheckCallBack((msg) => {
            StartCoroutine(EnterHome());
        });
    }

    IEnumerator EnterHome()
    {
        yield return new WaitForSeconds(4.9f);
        GlobalLoading.Show("HomePage", true);
    }

    IEnumerator AnimateScale()
    {
        yield return new WaitForSeconds(4.9f);
        // After 4.9 s, the launch transform pulses between its scale and 1.1 once per second,
        // forever.
        launch.DOScale(1.1f, 1f).SetLoops(-1, LoopType.Yoyo);
    }
}
