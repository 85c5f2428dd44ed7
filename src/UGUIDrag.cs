using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Drags dragTarget with the pointer and tweens it back to where the drag began on release.
/// The tools beside it follow the drag through the OnBeginDragAction, OnDragAction and
/// OnEndDragAction events: they then see a move after the target has moved, and see the
/// release even while they are disabled themselves.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private const float BACK_TIME = 0.3f;

    public event System.Action<UGUIDrag> OnTweenOverAction;
    public event System.Action<PointerEventData> OnBeginDragAction;
    public event System.Action<PointerEventData> OnDragAction;
    public event System.Action<PointerEventData> OnEndDragAction;

    private Transform m_DragTarget;
    private Vector3 m_StartPos;
    private Vector3 m_Offset;
    private bool m_IsDragging;
    private bool m_IsBacking;
    private bool m_IgnoreDrag;

    /// <summary>
    /// What moves with the drag: this object's own transform unless set.
    /// </summary>
    public Transform dragTarget
    {
        get { return m_DragTarget != null ? m_DragTarget : transform; }
        set { m_DragTarget = value; }
    }

    // The enabled checks keep "disabled: no dragging" when the events are sent by hand; Unity
    // itself sends none to a disabled behaviour.
    public void OnBeginDrag(PointerEventData eventData)
    {
        // A drag that begins while the target flies home is ignored, release included.
        if (!enabled || (m_IgnoreDrag = m_IsBacking)) return;
        m_IsDragging = true;
        m_StartPos = dragTarget.position;
        m_Offset = dragTarget.position - (Vector3)eventData.position;
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Once BackPosition has been called, the rest of this drag no longer moves the target.
        if (!enabled || !m_IsDragging) return;
        dragTarget.position = (Vector3)eventData.position + m_Offset;
        if (OnDragAction != null)
        {
            OnDragAction(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!enabled || m_IgnoreDrag) return;
        if (OnEndDragAction != null)
        {
            OnEndDragAction(eventData);
        }
        if (m_IsDragging)
        {
            BackPosition();
        }
    }

    public void BackPosition()
    {
        m_IsDragging = false;
        m_IsBacking = true;
        dragTarget.DOMove(m_StartPos, BACK_TIME).OnComplete(() =>
        {
            m_IsBacking = false;
            if (OnTweenOverAction != null)
            {
                OnTweenOverAction(this);
            }
        });
    }
}
