using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Base of the popups: scales in on Start, scales out on Close, then raises onCloseEvent and is
/// destroyed.
/// </summary>
public class BasePopUp : MonoBehaviour
{
    public UnityEvent onCloseEvent = new UnityEvent();

    /// <summary>
    /// The shared sprite table of the page managers.
    /// </summary>
    protected Dictionary<string, Sprite> loadedSprite
    {
        get { return BasePageManager.loadedSprite; }
    }

    /// <summary>
    /// Instantiates the prefab at path under parent, or under the Canvas when parent is null.
    /// </summary>
    public static T Show<T>(string path, Transform parent = null) where T : BasePopUp
    {
        T popUp = Instantiate(Resources.Load<T>(path));
        if (parent == null)
        {
            parent = GameObject.FindGameObjectWithTag("Canvas").transform;
        }
        popUp.transform.SetParent(parent);
        popUp.transform.localScale = Vector3.one;
        popUp.transform.localPosition = Vector3.zero;
        return popUp;
    }

    IEnumerator Start()
    {
        OnStart();
        transform.localScale = Vector3.zero;
        yield return transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).WaitForCompletion();
        OnShow();
    }

    /// <summary>
    /// Sets enabled to false first, so handlers that check enabled ignore taps while closing.
    /// </summary>
    public virtual void Close()
    {
        enabled = false;
        transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            onCloseEvent.Invoke();
            Destroy(gameObject);
        });
    }

    /// <summary>
    /// Loads a sprite from StreamingAssets into image and hands its texture to callBack.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string path, Image image, Action<Texture2D> callBack)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + path);
        yield return www;
        Texture2D texture = www.textureNonReadable;
        image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100);
        www.Dispose();
        if (callBack != null)
        {
            callBack(texture);
        }
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnShow()
    {
    }

    protected virtual void OnDestroy()
    {
    }
}
