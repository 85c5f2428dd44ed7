/*
 * Makes the logo wobble with a squash-and-stretch tween and a sound when it is clicked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LogoController : MonoBehaviour, IPointerClickHandler {
    float m_baseScale;
    private void Start() {
        m_baseScale = transform.localScale.x;
    }
    public void OnPointerClick( PointerEventData eventData ) {
            // Disabling the component stops the event system from sending more clicks until the
            // 0.5 s sequence completes. With base 1, the scale goes to (1.05, 0.95), then (0.95,
            // 1.05), then back to 1.
            enabled = false;
            AudioManager.Instance.PlayMusic("Home/breakup");
            Sequence s = DOTween.Sequence();
            s.Append(transform.DOScale(new Vector3(m_baseScale + 0.05f, m_baseScale - 0.05f, 1f), 0.15f));
            s.Append(transform.DOScale(new Vector3(m_baseScale - 0.05f, m_baseScale + 0.05f, 1f), 0.2f));
            s.Append(transform.DOScale(new Vector3(m_baseScale, m_baseScale, 1f), 0.15f));
            s.Play();
            s.OnComplete(() => {
                enabled = true;
            });
    }

}
