/*
 * Keeps a single full-screen overlay loaded from Resources. Show and ShowLoading create it when it
 * is missing, and Remove destroys it and clears the static reference so a later call can create a
 * fresh one. Instantiate runs Awake at once, which sets _Instance, so the lines right after
 * Instantiate can use it.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GlobalBlackPopUp : MonoBehaviour
{
    static GlobalBlackPopUp _Instance;

    public Image img;
    public Sprite loadingSprite;

    void Awake()
    {
        _Instance = this;
    }

    public static void Show(bool isFade = false, Action callBack = null)
    {
        // When an overlay already exists, Show does nothing and its callback never runs.
        if (_Instance == null)
        {
            Instantiate(Resources.Load<GlobalBlackPopUp>("HUGS1010/Black"));

            if (isFade)
            {
                _Instance.img.DOKill(false);
                _Instance.img.color = Color.clear;

                // Fades from clear to opaque in 0.3 s, holds for 0.5 s, then calls back, about 0.8
                // s in all.
                Sequence seq = DOTween.Sequence();
                seq.Append(_Instance.img.DOFade(1f, 0.3f));
                seq.AppendInterval(0.5f);
                seq.OnComplete(() =>
                {
                    if (callBack != null)
                        callBack();
                });

                seq.Play();
            }
            else
            {
                _Instance.img.DOKill(false);
                _Instance.img.color = Color.black;

                if (callBack != null)
                    callBack();
            }
        }
    }

    public static void Remove()
    {
        if (_Instance)
        {
            Destroy(_Instance.gameObject);
            _Instance = null;
        }
    }

    public static void ShowLoading(Action callBack = null)
    {
        if (_Instance == null)
        {
            GlobalBlackPopUp ent = Instantiate(Resources.Load<GlobalBlackPopUp>("HUGS1010/Black"));
            _Instance.img.color = Color.white;
            _Instance.img.sprite = _Instance.loadingSprite;
            ent.img.DOFade(1.1f, 1f).OnComplete(() => {
                if (callBack != null)
                {
                    callBack();
                }
            });
        }
        else
        {
            // The existing overlay's tweens are stopped first, so the new 0.4 s fade doesn't
            // compete with an older one.
            _Instance.img.DOKill(false);
            _Instance.img.DOFade(1f, 0.4f).OnComplete(() => {
                if (callBack != null)
                {
                    callBack();
                }
            });
        }
    }
}
