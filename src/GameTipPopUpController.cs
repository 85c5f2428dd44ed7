/*
 * Shows a modal tip alert. CreateAlert instantiates the prefab under the Canvas-tagged object, and
 * Show fills the text, fades in the mask and pops the container. Closing plays the reverse
 * animation, then fires the callbacks collected by Show and destroys the popup.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GameTipPopUpController : MonoBehaviour
{
    public static GameTipPopUpController instance;

    public Image mask;
    public RectTransform container;
    public Text word;

    public event Action OnCallBack;

    void Awake()
    {
        instance = this;

        // The mask starts fully transparent and the container scaled to zero, so Show's fade and
        // OutBack scale animate from nothing.
        var m_col = mask.color;
        m_col.a = 0f;
        mask.color = m_col;

        container.localScale = Vector3.zero;
    }

    public void Show(string tip, Action callBack)
    {
        Messenger.DispatchEvent("event_popup");

        word.text = tip;

        mask.DOFade(0.5f, 0.25f);

        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0, true);

        container.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);

        // Callbacks accumulate, and every one added by Show runs once when the close animation
        // finishes.
        OnCallBack += callBack;
    }

    public void OnClickClose()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0, true);
            Close();
        }
    }

    void Close()
    {
        // Disabling the component makes OnClickClose ignore further clicks while the close
        // animation runs.
        enabled = false;

        mask.DOFade(0f, 0.25f);

        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1, 0, true);

        container.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() => {
            if (OnCallBack != null) {
                OnCallBack();
            }

            Destroy(gameObject);
        });
    }

    public static GameTipPopUpController CreateAlert()
    {
        RectTransform prefab = Resources.Load<RectTransform>("GameTipAlertPop");

        if (prefab)
        {
            RectTransform ent = Instantiate(prefab);
            ent.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            ent.localScale = Vector3.one;
            ent.localPosition = Vector3.zero;

            return ent.GetComponent<GameTipPopUpController>();
        }

        // Returns null when the GameTipAlertPop prefab can't be loaded from Resources.
        return null;
    }
    void OnDestroy(){
        instance = null;
    }
}
