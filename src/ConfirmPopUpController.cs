using System;
using UnityEngine;

/// <summary>
/// Yes/no dialog, opened by the back key on the home page.
/// </summary>
public class ConfirmPopUpController : MonoBehaviour
{
    /// <summary>
    /// The dialog open now, null when none.
    /// </summary>
    public static ConfirmPopUpController instance;

    public enum PopupType
    {
        Quit_Game
    }

    private Action<bool> m_callBack;

    void Awake()
    {
        instance = this;
    }

    public void Show(PopupType type, Action<bool> callBack)
    {
        m_callBack = callBack;
    }

    public void OnClickYes()
    {
        m_callBack(true);
        Destroy(gameObject);
    }

    public void OnClickNo()
    {
        m_callBack(false);
        Destroy(gameObject);
    }

    public static ConfirmPopUpController CreateAlert()
    {
        ConfirmPopUpController ent = Instantiate(Resources.Load<ConfirmPopUpController>("ConfirmPopUp"));
        ent.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        ent.transform.localScale = Vector3.one;
        ent.transform.localPosition = Vector3.zero;
        return ent;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
