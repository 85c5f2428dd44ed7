/*
 * Animates a bar from a progress value clamped to 0–1: each change moves a marker, resizes the
 * fill, and restarts a light sweep once the lights have reached the right end.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ProgressBar : MonoBehaviour {

    public RectTransform bar;
    public RectTransform lights;
    public RectTransform probar;

    private float m_Progress = 0;
    private const float Light_POS = 270f;
    private const float BAR_POS = 335f;
    private const float MIN_Pro = 30f;
    private const float MAX_pro = 367f;


    public float progress
    {
        get { return m_Progress; }
        set
        {
            m_Progress = value;
            m_Progress = Mathf.Clamp01(m_Progress);

            // The sweep restarts only once the lights are at the right end; it slides them from
            // -270 to 270 after a one-second delay.
            if (lights.anchoredPosition.x >= 269f)
            {
                lights.DOKill();
                lights.anchoredPosition = new Vector2(-Light_POS, lights.anchoredPosition.y);
                lights.DOAnchorPosX(Light_POS, 0.5f).SetDelay(1f);
            }

            bar.DOKill();
            // The marker's x runs from 0 to 335, so 0.5 gives 167.5.
            bar.DOAnchorPosX(BAR_POS * m_Progress, 0.15f);

            // progress 是一个百分比， 需要知道进度存在的范围， 并把进度的范围等比转换到0-1范围内
            float sx = MAX_pro * m_Progress + 15;
            //进度大于百分数时，优化图片从桥下出去
            if(sx > 183.5f)
            {
                sx = sx - 15;
            }
            // Examples: 0.5 gives 198.5, which is above 183.5 and so trimmed to 183.5; 0 gives 15,
            // raised to the 30 minimum; 1 gives 382 minus 15, which is 367, the maximum.
            var size = new Vector2(Mathf.Clamp(sx, MIN_Pro, MAX_pro), probar.sizeDelta.y);
            probar.DOSizeDelta(size, 0.15f);
        }
    }
}
