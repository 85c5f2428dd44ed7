/*
 * Drives the home screen. Init hides the play button, and once the loading overlay is gone a timed
 * intro plays particles, the logo and music. Only after that does the button scale in and become
 * clickable. The Play, rate-us, privacy and title buttons each trigger one action, and Escape
 * opens a quit confirmation.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HomePageManager : GamePageManager {
    [Space]
    public Animator logoAnimator;
    [Space]
    public Animator sport;
    public Image btnPlay;
    public SpriteRenderer bg;
    public RectTransform btnStore;
    public RectTransform btnRateus;
    public RectTransform btnTitle;
    public Image block;

    public string privacyUrl;

    static bool s_firstHome = true;

    private void Awake()
    {
        // s_firstHome is static, so it survives scene reloads. The first Awake leaves block
        // hidden, and every later visit shows it until Init hides it again.
        if (!s_firstHome)
        {
            block.gameObject.SetActive(true);
        }
        else
        {
            s_firstHome = false;
        }
    }

    protected override void Init()
    {
        block.gameObject.SetActive(false);
        bg.sprite = loadedSprite["HUGS1010/bg/home.jpg"];
        btnPlay.transform.localScale = Vector3.zero;
        // The button stays disabled until ShowAnim finishes scaling it in, about 3.6 s plus a
        // frame after ShowAnim starts, so it cannot be pressed while invisible.
        btnPlay.GetComponent<Button>().enabled = false;
        btnStore.DOAnchorPosY(177, 0.1f);
        btnRateus.DOAnchorPosY(177, 0.1f);
    }

    protected override void OnLoadingRemoved()
    {
        // 给各平台抛出进入游戏后的动作
        ModuleManager.Instance.EnterModule("comb1.0_home");

        AudioManager.Instance.bgMusicVolume = 0.5f; // 降低背景音乐音量

        if (GlobalLoading.Instance)
        {
            // When a global loading overlay exists, the intro waits for its onRemoved callback;
            // assigning with = replaces any callback already set there.
            GlobalLoading.Instance.onRemoved = () =>
            {
                StartCoroutine(ShowAnim());
                PluginManager.Instance.showBannerSceneIdx = 0;
            };
        }
        else
        {
            StartCoroutine(ShowAnim());
        }
    }

    IEnumerator ShowAnim()
    {
        yield return new WaitForSeconds(1f);
        // 等待一帧
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(1.5f);
        quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        yield return new WaitForSeconds(0.5f);
        logoAnimator.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        logoAnimator.transform.localScale = Vector3.one * 113.6f;

        AudioManager.Instance.PlayMusic("Home/home", 1f, false, true);

        yield return btnPlay.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
        btnPlay.GetComponent<Button>().enabled = true;
        btnTitle.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Home/Play button");
        // After the scale-in, the button pulses between 1 and 0.9 every 1.5 s indefinitely.
        btnPlay.transform.DOScale(Vector3.one * 0.9f, 1.5f).SetLoops(-1,LoopType.Yoyo);
        yield return new WaitForSeconds(1.5f);
    }

    public void OnClickPlay()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common2");
        btnPlay.GetComponentInChildren<Particle2DUGUI>().Play();
        StartCoroutine(GotoNext());
    }

    IEnumerator GotoNext()
    {
        // The one-second wait lets the button's particle effect play before LoadingPage opens with
        // StoryPage recorded in UnlockManager.loadingScenes.
        yield return new WaitForSeconds(1f);
        UnlockManager.loadingScenes = "StoryPage";
        SceneManager.LoadScene("LoadingPage");
    }

    public void OnClickReset()
    {
    }
    public void OnClickRateus()
    {
        BasePopUp.Show<RateUsPopUp>("RateUsPopUp", null);
    }

    public void OnClickPrivacy()
    {
        Application.OpenURL(privacyUrl);
    }

    public void OnClickTitle()
    {
        AudioManager.Instance.PlayMusic("Home/home", 1f, false, true);
    }
    private void OnDisable()
    {
    }

    void Update()
    {
        // home界面返回
        if (Loading.current == null && Input.GetKeyDown(KeyCode.Escape) && ConfirmPopUpController.instance == null)
        {
            ConfirmPopUpController confirm = ConfirmPopUpController.CreateAlert();
            confirm.Show(ConfirmPopUpController.PopupType.Quit_Game, (result) =>
            {
                if (result)
                {
                    PluginManager.Instance.QuitGame();
                }
            });
        }
    }
}
