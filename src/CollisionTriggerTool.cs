using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// While its UGUIDrag is dragged, raises onHover each time the drag target enters one of the
/// colliders; currentCollider is the one entered.
/// </summary>
public class CollisionTriggerTool : MonoBehaviour
{
    [System.Serializable]
    public class HoverEvent : UnityEvent<CollisionTriggerTool> {}

    private const float HIT_RADIUS = 50f;

    public RectTransform[] colliders;
    public HoverEvent onHover = new HoverEvent();

    private RectTransform m_Over;

    public UGUIDrag drager
    {
        get { return GetComponent<UGUIDrag>(); }
    }

    public RectTransform currentCollider { get; private set; }

    /// <summary>
    /// The rects (from sizeDelta, centred on position) overlap once each is widened by HIT_RADIUS,
    /// so empty rects still hit when their positions are near.
    /// </summary>
    public static bool Overlaps(RectTransform a, RectTransform b)
    {
        return Mathf.Abs(a.position.x - b.position.x) <= (a.sizeDelta.x + b.sizeDelta.x) / 2 + HIT_RADIUS
            && Mathf.Abs(a.position.y - b.position.y) <= (a.sizeDelta.y + b.sizeDelta.y) / 2 + HIT_RADIUS;
    }

    private void Awake()
    {
        drager.OnDragAction += OnDragMove;
    }

    public void SetDragEnable(bool enable)
    {
        drager.enabled = enable;
    }

    private void OnDragMove(PointerEventData eventData)
    {
        if (!enabled) return;
        RectTransform hit = null;
        foreach (var c in colliders)
        {
            if (c.gameObject.activeInHierarchy && Overlaps(drager.dragTarget as RectTransform, c))
            {
                hit = c;
                break;
            }
        }
        // Only entering a collider triggers; staying over it does not.
        if (hit != null && hit != m_Over)
        {
            currentCollider = hit;
            onHover.Invoke(this);
        }
        m_Over = hit;
    }
}
