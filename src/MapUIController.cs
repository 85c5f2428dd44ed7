/*
 * Drives the map's 14 level buttons (lv) inside a container that scrolls between y = 568 and y =
 * -568. Init enables buttons up to the unlocked map level, highlights the current level in yellow
 * and picks which scroll arrow to show. ShowUI then slides the top buttons in and, when Init found
 * a newly unlocked level in sharedData, plays its unlock effect, so Init must run before ShowUI.
 * Choosing a level highlights it, translates its number to a scene name and loads the loading
 * page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HUGS;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;
using UnityEngine.SceneManagement;

public class MapUIController : MonoBehaviour {
    public Toggle btnSound;
    public RectTransform btnHome;
    public RectTransform btnMoregame;
    public RectTransform btnStore;
    public RectTransform container;

    public Image[] lv;

    public SpriteRenderer bg;
    public Button btnUp;
    public Button btnDown;

    public Image block;
    /// <summary>
    /// A 1-based level number carried from Init to ShowUI, valid only while m_HaveUnlockMap is
    /// true.
    /// </summary>
    private int m_CurrentUnlockMap;
    private bool m_HaveUnlockMap;

    private void Awake() {
        // isOn means muted, matching a stored 0. It is set before the listener is added, so the
        // first assignment neither plays a sound nor saves.
        btnSound.isOn = PlayerPrefs.GetInt("audio", 1) == 0;
        btnSound.onValueChanged.AddListener(OnAudioChange);
        if (UnlockManager.currentLv > 8) {
            // A zero-duration move places the view at the upper position at once when the current
            // level is above 8.
            container.DOLocalMoveY(568f, 0);
        } 
    }

    public void UnlockLevels() {
        UnlockScence();
    }

    /// <summary>
    /// Enables all 14 buttons, so lv needs at least 14 entries. Clearing m_HaveUnlockMap makes
    /// ShowUI skip the unlock effect, since nothing is newly unlocked.
    /// </summary>
    public void UnlockScence() {
        for (int i = 0; i < 14; i++) {
            lv[i].color = Color.white;
            lv[i].GetComponent<Button>().enabled = true;
        }
        lv[UnlockManager.currentLv - 1].color = new Color(1, 1, 0);
        m_HaveUnlockMap = false;
        // The down arrow appears only while the container sits below y = 0.
        if (container.localPosition.y < 0)
        {
            btnDown.gameObject.SetActive(true);
        }
    }

    public void Init() {
        block.gameObject.SetActive(false);
        bg.sprite = BasePageManager.loadedSprite["MELRABEX/bg/map.jpg"];
        // At map level 1, "UnlockedMap" = 1 is stored so that level 1 is treated as just unlocked
        // below. Otherwise the levels before it are enabled; for example, map level 5 enables
        // indices 0 to 3.
        int unlockMapLevel = UnlockManager.instance.GetUnlockMapLevel();
        if (unlockMapLevel == 1)
        {
            BasePageManager.sharedData["UnlockedMap"] = 1;
        }else{
            for (int i = 0; i < unlockMapLevel - 1; i++)
            {
                lv[i].color = Color.white;
                lv[i].GetComponent<Button>().enabled = true;
            }
        }

        // At level 8 the container still starts at its scene position, so OnClickDown scrolls it
        // up to 568. letsgo starts music 3 s later.
        if (UnlockManager.currentLv == 8)
        {
            StartCoroutine(letsgo());
            OnClickDown();
        }
        else if (UnlockManager.currentLv > 8)
        {
            btnUp.gameObject.SetActive(true);
        }
        else if (unlockMapLevel > 8 && UnlockManager.currentLv < 8)
        {
            btnDown.gameObject.SetActive(true);
        }
        // The entry is removed once read, so the unlock effect plays on only one visit.
        if (BasePageManager.sharedData.ContainsKey("UnlockedMap"))
        {
            m_CurrentUnlockMap = (int)BasePageManager.sharedData["UnlockedMap"];
            BasePageManager.sharedData.Remove("UnlockedMap");
            m_HaveUnlockMap = true;
        }else{
            // With no pending unlock, the highest unlocked button is enabled at once, and the
            // current level pulses toward scale 0.6 indefinitely.
            lv[unlockMapLevel - 1].color = Color.white;
            lv[unlockMapLevel-1].GetComponent<Button>().enabled = true;
    		lv[UnlockManager.currentLv - 1].color = new Color(1, 1, 0);
            lv[UnlockManager.currentLv - 1].transform.DOScale(0.6f, 1).SetLoops(-1, LoopType.Yoyo);
        }
        // A full-version or all-levels unlock overrides the per-level setup above.
        if (UnlockManager.instance.GetUnlockFullVersion() || UnlockManager.instance.GetUnlockAllLevel())
        {
            UnlockScence();
        }
    }

    IEnumerator letsgo() {
        yield return new WaitForSeconds(3);
        AudioManager.Instance.PlayMusic("daily/boy0");
    }

    public IEnumerator ShowUI() {
        yield return new WaitForSeconds(0.1f);
        // The tween delays of 0, 0.1, 0.2 and 0.4 s make the buttons arrive one after another.
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        (btnSound.transform as RectTransform).DOAnchorPosY(-50, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);
        btnStore.DOAnchorPosX(80, 0.3f).SetEase(Ease.OutBack).SetDelay(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.4f);
        yield return new WaitForSeconds(1f);
        // About 2.1 s after ShowUI starts, the pending level turns yellow, becomes clickable,
        // pulses and gets the particle burst.
        if(m_HaveUnlockMap)
        {
            yield return new WaitForSeconds(1f);
            lv[m_CurrentUnlockMap-1].color = new Color(1, 1, 0);
            lv[m_CurrentUnlockMap - 1].GetComponent<Button>().enabled = true;
            lv[m_CurrentUnlockMap-1].transform.DOScale(0.6f, 1).SetLoops(-1, LoopType.Yoyo);
            MapPageManager.Instance.togetherParticle.transform.position = lv[m_CurrentUnlockMap-1].transform.position;
            MapPageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }
        // From here on, a later load into MapPage may show an interstitial in Loading3.
        UnlockManager.returnMap = true;
    }

    private void OnAudioChange(bool isMuted) {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnSound.isOn = isMuted;
        // The stored value is 0 for muted and 1 for sound on.
        PlayerPrefs.SetInt("audio", isMuted ? 0 : 1);
        // The listener's volume is set directly to 0 or 1, matching the saved value.
        AudioListener.volume = isMuted ? 0 : 1;
        PlayerPrefs.Save();
    }

    public void OnClickUp()
    {
        btnUp.gameObject.SetActive(false);
        BlockLayer.Show("MELRABEX/BlockLayer2");
        // Input is blocked for the 2 s scroll, and the opposite arrow appears only once the scroll
        // completes.
        container.DOLocalMoveY(-568f, 2f).OnComplete(() => {
            btnDown.gameObject.SetActive(true);
            BlockLayer.Remove();   
        });
    }

    public void OnClickDown()
    {
        btnDown.gameObject.SetActive(false);
        BlockLayer.Show("MELRABEX/BlockLayer2");
        container.DOLocalMoveY(568f, 2f).OnComplete(() => {
            btnUp.gameObject.SetActive(true);
            BlockLayer.Remove();
        });
    }

    /// <summary>
    /// level is a 0-based index. The old current button loses its pulse and returns to scale 0.5,
    /// and gotoLevel receives level + 1.
    /// </summary>
    public void OnClickLevel(int level) {
        BlockLayer.Show("MELRABEX/BlockLayer2");
        AudioManager.Instance.PlaySoundEffect("Map/selectlevel");
        lv[UnlockManager.currentLv-1].color = Color.white;
        lv[UnlockManager.currentLv - 1].transform.DOKill();
        lv[UnlockManager.currentLv - 1].transform.localScale = Vector3.one * 0.5f;
        lv[level].color = new Color(1, 1, 0);
        lv[level].transform.DOScale(0.6f,0.5f).SetLoops(-1,LoopType.Yoyo);
        StartCoroutine(gotoLevel(level+1));
    }

    public IEnumerator gotoLevel(int level) {

        yield return new WaitForSeconds(1f);
        MapPageManager.Instance.togetherParticle.transform.position = lv[level-1].transform.position;
        MapPageManager.Instance.togetherParticle.Play();
        yield return new WaitForSeconds(1f);
        BlockLayer.Remove();
        UnlockManager.currentLv = level;
        UnlockManager.instance.SaveCurrentlv();
        // Levels 1 to 7 load level1 to level7 with currentSex false. Levels 8 to 13 load level1 to
        // level6 with currentSex true; for example, 10 loads "level3". Level 14 loads level8.
        if (level < 8)
        {
            UnlockManager.currentSex = false;
            UnlockManager.loadingScenes = "level" + level;
        }
        else
        {
            UnlockManager.currentSex = true;
            if (level == 14)
            {
                UnlockManager.loadingScenes = "level8";
            }
            else
            {
                UnlockManager.loadingScenes = "level" + (level - 7);
            }
        }
        // LoadingPage reads loadingScenes to decide what to load next.
        SceneManager.LoadScene("LoadingPage");
    }
}
