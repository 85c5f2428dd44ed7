/*
 * Shows the boy's daily result card. SetDay turns on that day's day and label children and starts
 * loading the day's photo from streaming assets, keeping the photo hidden. OnShow then starts
 * Init, which reveals weight, fat, photo and stamp label about one second apart, each with a
 * sound, and ends with that day's music. Init reads dayIndex after its first half-second wait, so
 * SetDay must have run by then.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class DailyBoyController : BasePopUp
{
    [Space]
    public Image bg;
    [Space]
    public Image photo;
    public RectTransform day;
    public RectTransform fat;
    public RectTransform weight;
    public RectTransform label;

    /// <summary>
    /// One-based day number. SetDay(2) stores 3, so Init shows child 2 of weight and fat and plays
    /// daily/boy3.
    /// </summary>
    int dayIndex;

    protected override void OnStart()
    {
        base.OnStart();

        bg.sprite = loadedSprite["HUGS1010/daily/boybg.png"];
    }

    protected override void OnShow()
    {
        base.OnShow();

        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.5f);

        AudioManager.Instance.PlaySoundEffect("sport/dailyline", 1, 0, true);
        weight.GetChild(dayIndex - 1).gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);

        AudioManager.Instance.PlaySoundEffect("sport/dailyline", 1, 0, true);
        fat.GetChild(dayIndex - 1).gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);

        AudioManager.Instance.PlaySoundEffect("sport/dailyline", 1, 0, true);
        photo.gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);

        label.gameObject.SetActive(true);


        AudioManager.Instance.PlaySoundEffect("sport/Stamp of Approval", 1, 0, true);
        label.DOScale(1f, 0.2f);

        AudioManager.Instance.PlayMusic("daily/boy" + dayIndex, 1, false, false, true);
    }

    public void SetDay(int index)
    {
        dayIndex = index+1;
        day.GetChild(index).gameObject.SetActive(true);
        label.GetChild(index).gameObject.SetActive(true);

        string fileUrl = ResManager.streamingAssetPath + "HUGS1010/daily/boy" + dayIndex + ".png";
        StartCoroutine(LoadTexture(fileUrl, photo));

        // The photo stays hidden until Init's third step, so it never appears before the weight
        // and fat lines even when the download finishes quickly.
        photo.gameObject.SetActive(false);
    }

    public void OnBtnClose()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0, true);
        Close();
    }

    public void OnComplete()
    {
        StartCoroutine(Complete());
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0, true);
    }

    public IEnumerator Complete()
    {
        yield return new WaitForSeconds(0.5f);
        onCloseEvent.AddListener(() => { });
        Close();
    }

    IEnumerator LoadTexture(string url, Image image, System.Action callBack = null)
    {
        var www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            // The current sprite and its texture are destroyed only when the sprite is unpacked,
            // so photos loaded earlier at runtime are freed and atlas-packed sprites are kept.
            if (image.sprite && !image.sprite.packed && image.sprite.texture)
            {
                DestroyImmediate(image.sprite.texture, false);
                DestroyImmediate(image.sprite, false);
            }

            Texture2D texture = www.textureNonReadable;
            image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100);
        }

        // This runs even when the download failed, in which case the image keeps its old sprite.
        if (callBack != null)
            callBack();

        www.Dispose();
    }
}
