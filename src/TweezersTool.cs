using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Each target the dragged tweezers reach is picked: it is hidden and counted in m_CompleteNum.
/// onDragEnd is raised on release.
/// </summary>
public class TweezersTool : MonoBehaviour
{
    public RectTransform[] targets;
    public UnityEvent onDragEnd = new UnityEvent();
    public int m_CompleteNum;

    public UGUIDrag drager
    {
        get { return GetComponent<UGUIDrag>(); }
    }

    private void Awake()
    {
        drager.OnDragAction += OnDragMove;
        drager.OnEndDragAction += OnDragEnd;
    }

    private void OnDragMove(PointerEventData eventData)
    {
        foreach (var target in targets)
        {
            // A picked target is hidden, so it counts only once.
            if (target.gameObject.activeSelf && CollisionTriggerTool.Overlaps(drager.dragTarget as RectTransform, target))
            {
                target.gameObject.SetActive(false);
                m_CompleteNum++;
            }
        }
    }

    private void OnDragEnd(PointerEventData eventData)
    {
        onDragEnd.Invoke();
    }
}
