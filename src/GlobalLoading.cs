/*
 * Drives a scene change behind a full-screen mask. Show creates one instance holding the target
 * scene, and its Start coroutine fades the mask in and loads the scene. It then either shows a
 * loading-page ad and waits for OnAdRemoved, or removes the black overlay and fades out. Both
 * endings report game entry, destroy the loader and run onRemoved once.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GlobalLoading : MonoBehaviour
{
    public static GlobalLoading Instance;

    public Image mask;
    public string nextScene;
    public Action onRemoved;

    public bool isShowAd;

    void Awake()
    {
        Instance = this;
    }

    IEnumerator Start()
    {
        // DontDestroyOnLoad keeps this object and its coroutine alive through the scene switch.
        DontDestroyOnLoad(gameObject);

        Messenger.Cleanup();
        mask.color = Color.clear;
        yield return mask.DOFade(1f, 0.3f).WaitForCompletion();
        yield return SceneManager.LoadSceneAsync(nextScene);
        // The black overlay covers the new scene until the ad closes or the fade-out path removes
        // it.
        GlobalBlackPopUp.Show();
        if (isShowAd && !PluginManager.Instance.IsAdRemovedByIAP) {
            if (PluginManager.Instance.adsPlugin.ShowAd(AdType.LoadingPage)) {
                PluginManager.Instance.OnAdsWillRemoveHandler += OnAdRemoved;
            } else {
                GlobalBlackPopUp.Remove();
                yield return mask.DOFade(0f, 0.4f).WaitForCompletion();
				MyGlobalManager.Instance.SendEnterGame();
				if (gameObject) {
					Destroy(gameObject);
				}

				if (onRemoved != null)
				{
					onRemoved();
					onRemoved = null;
				}
            }
        } else {
            GlobalBlackPopUp.Remove();
			yield return mask.DOFade(0f, 0.4f).WaitForCompletion();
			MyGlobalManager.Instance.SendEnterGame();
			// Destroy takes effect at the end of the frame, so the onRemoved call below still
			// runs.
			if (gameObject) {
				Destroy(gameObject);
			}

			if (onRemoved != null)
			{
				onRemoved();
				onRemoved = null;
			}
		}
		
    }

    //不显示广告，发送埋点
    void OnAdRemoved(AdType type) {
        // Unsubscribes right away so later ad-removal events can't finish this loader twice.
        if (type == AdType.LoadingPage) {
            PluginManager.Instance.OnAdsWillRemoveHandler -= OnAdRemoved;
            if(gameObject){
                Destroy(gameObject);
            }

            if (onRemoved != null)
            {
                onRemoved();
                onRemoved = null;
            }

            GlobalBlackPopUp.Remove();
			MyGlobalManager.Instance.SendEnterGame();
        }
    }

    public static GlobalLoading Show(string nextScene, bool showAds)
    {
        if (Instance == null)
        {
            GlobalLoading ent = Instantiate(Resources.Load<GlobalLoading>("HUGS1010/GlobalLoading"));
            ent.nextScene = nextScene;
            ent.isShowAd = showAds;
            return ent;
        }

        return Instance;
    }
}
