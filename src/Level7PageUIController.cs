/*
 * Runs the final level's interface. ShowUI slides in the tool bar behind a block layer and pops
 * its items in one by one, then drops the top buttons and plays a voice line. ToolProcessStart and
 * ToolProcessEnd show and hide the progress bar, which Update fills from the active tool's
 * completion. OnClickNext hides the tool bar and hands over to the story controller, whose second
 * phase calls GoNext. GoNext saves level 8 and the completion count, then loads the loading scene
 * with "EndPage" as its target.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;


public class Level7PageUIController : MonoBehaviour
{
    public RectTransform btnMap;
    public RectTransform btnNext;
    public RectTransform btnMoregame;
    public RectTransform btnPhoto;
    public RectTransform btnReturn;

    public RectTransform firstBar;
    public ScribbleCleanTool tool1;
    public ScribbleCleanTool tool3;
    public ScribbleTool tool4;
    public RectTransform handTip;
    public Scrollbar process;
    bool m_isProcess;

    /// <summary>
    /// The looping hand-hint sequence; it is killed before a new one is built, so only one runs at
    /// a time.
    /// </summary>
    Sequence m_HandTipQue;
    #region UnityFunc
    void Awake()
	{
        // The bar stays hidden until ShowUI reveals it.
        firstBar.gameObject.SetActive(false);
    }
    #endregion
    public void Init()
    {
        
    }
    public void UnlockContents()
    {
        
    }

    public void UnlockLevels()
    {
    }
    #region CustomFunc
        
    public void HideHandTip()
    {    
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(false);
    }
    public void ShowHandTip(Vector3 startPos,Vector3 endPos,float duration)
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(true);
        // Restores full opacity, since killing the old sequence can leave the image part-faded.
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        handTip.transform.SetAsLastSibling();
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, duration).SetEase(Ease.Linear));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        // A loop count of -1 repeats the fade-in, move, fade-out and 0.2 s pause until HideHandTip
        // or the next ShowHandTip kills it.
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }
    public IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(1.5f);
        BlockLayer.Show("HUGS1010/BlockLayer2");
        firstBar.gameObject.SetActive(true);
        // Child 0 is skipped, so at most children 1 to 7 move; each is shifted 200 units left so
        // it can slide back after the bar arrives.
        for (int i = 1; i < firstBar.childCount&&i<8; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            var pos = child.anchoredPosition;
            pos.x -= 200;
            child.anchoredPosition = pos;
        }
        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // Waits for the bar's slide to x 85 to finish before the items appear.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.05f);
        for (int i = 1; i < firstBar.childCount&&i<8; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            
            // Returns each item to its original x, 0.1 s apart.
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
        }
        BlockLayer.Remove();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnMap.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        btnPhoto.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.5f);
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect("girl/lv71");

    }
    public void HideFirstBar()
    {
        // Stops any running tween on the bar, such as ShowUI's slide, before it slides out to x
        // -90 and deactivates.
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });
    }
    public void OnClickNext()
    {
        btnNext.gameObject.SetActive(false);
        HideFirstBar();
        Level7PageManager.Instance.storyController.StartCoroutine(Level7PageManager.Instance.storyController.ShowAnim());
    }
    public IEnumerator GoNext()
    {
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        Level7PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2f);
        int nextLv = 8;
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.instance.SaveLvCompleteCount();
        UnlockManager.loadingScenes = "EndPage";

        SceneManager.LoadScene("LoadingPage");
    }
    int m_toolIndex;
    public void ToolProcessStart(int toolIndex)
    {
        m_isProcess = true;
        m_toolIndex = toolIndex;
        process.gameObject.SetActive(true);
    }
    public void ToolProcessEnd()
    {
        m_isProcess = false;
        process.gameObject.SetActive(false);
    }
    void Update()
    {
        if (m_isProcess)
        {
            // Index 1 and 3 read the clean tools' completePecent and 4 reads tool4's
            // check.Progress; any other index leaves the bar unchanged.
            if (m_toolIndex == 1)
            {
                process.size = tool1.completePecent;
            }
            else if (m_toolIndex == 3)
            {
                process.size = tool3.completePecent;
            }
            else if (m_toolIndex == 4)
            {
                process.size = tool4.check.Progress;
            }
        }
    }
    #endregion
}
