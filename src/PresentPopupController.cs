/*
 * Presents three gift boxes, lets the player open one and reveals a random reward from the
 * configured data. Opening a box locks all three, saves the reward's id at once, loads its image
 * and plays the reveal. After a fixed wait it calls OnComplete and, when autoMap is set, loads the
 * map page.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using DG.Tweening;

public class PresentPopupController : BasePopUp {

    [Space]
    public Image bg;
    public Image title;
    public Image box1;
    public Image box2;
    public Image box3;
    public Image reward;
    public ParticleSystem paticle;

    [Header("数据")]
    public TextAsset csv;
    /// <summary>
    /// One entry per possible reward: img names a file under rewards/ and id goes to the unlock
    /// save. It must hold at least one entry, because a box click indexes into it.
    /// </summary>
    public Data[] datas;

    public bool autoMap = true;

    [System.Serializable]
    public class Data{
        public string lv;
        public string id;
        public string img;
    }

    public System.Action OnComplete;

    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = this.loadedSprite["comm/box/bg.png"];
        title.sprite = this.loadedSprite["comm/box/choose.png"];
        box1.sprite = this.loadedSprite["comm/box/box1_2.png"];
        box2.sprite = this.loadedSprite["comm/box/box2_2.png"];
        box3.sprite = this.loadedSprite["comm/box/box3_2.png"];
    }

    protected override void OnShow()
    {
        base.OnShow();
        GetComponent<Animator>().enabled = true;
    }

    /// <summary>
    /// The boxes become clickable only here; each click makes them non-interactive again.
    /// </summary>
    public void OnAnimComplete()
    {
        box1.GetComponent<Button>().interactable = true;
        box2.GetComponent<Button>().interactable = true;
        box3.GetComponent<Button>().interactable = true;
    }

    public void OnClickBox(Image img)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        box1.GetComponent<Button>().interactable = false;
        box2.GetComponent<Button>().interactable = false;
        box3.GetComponent<Button>().interactable = false;

        // The opened sprite is looked up by the image object's name, so box objects must match the
        // sprite files; for example, box2 loads comm/box/box2_1.png.
        img.sprite = this.loadedSprite["comm/box/" + img.name + "_1.png"];
        img.SetNativeSize();

        reward.rectTransform.anchoredPosition = img.rectTransform.anchoredPosition;

        // The integer Random.Range excludes its upper bound, so every entry is equally likely; the
        // pick is saved before its image finishes loading.
        Data data = datas[Random.Range(0,datas.Length)];
        string rewardPath = "rewards/" + data.img +".png";

        StartCoroutine(LoadSpriteAndReplace(rewardPath, reward, (Texture2D obj)=>{
            reward.SetNativeSize();
            StartCoroutine(ShowRewardAnim());
        }));

        //save
        UnlockManager.instance.SaveById(data.id);
    }

    IEnumerator ShowRewardAnim()
    {
        AudioManager.Instance.PlaySoundEffect("UI/magic");

        reward.color = Color.white;
        reward.transform.localScale = Vector3.zero;
        reward.transform.DOScale(1, 1);
        reward.rectTransform.DOAnchorPos(new Vector2(0, 70), 1).SetEase(Ease.OutSine);
        // The reward grows and rises for one second, then after a 1.2 s delay it falls to its
        // resting spot; the coroutine waits for that fall before it fades the boxes.
        yield return reward.rectTransform.DOAnchorPos(new Vector2(0, -80), 1).SetEase(Ease.InSine).SetDelay(1.2f).WaitForCompletion();
        box1.DOFade(0, 0.3f);
        box2.DOFade(0, 0.3f);
        box3.DOFade(0, 0.3f);
        paticle.transform.position = reward.transform.position;
        paticle.Play();
        reward.transform.DOScale(1.5f, 0.75f).SetLoops(-1, LoopType.Yoyo);

        // OnComplete and the map load come three seconds after the particle burst, while the
        // reward keeps pulsing.
        yield return new WaitForSeconds(3f);
        if(OnComplete != null)
        {
            OnComplete();
        }

        if(autoMap)
        {
            Loading.Create("MapPage");
        }
    }
}
