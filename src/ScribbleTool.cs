/*
 * Paints a single painterCanvas with each drag move of the UGUIDrag on the same object, and raises
 * onComplete once when coverage first reaches 0.9. The begin and end of each drag are passed on as
 * onDragStart and onDragEnd, and check exposes the grid so callers can read its Progress.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Scribbling with the dragged tool over painterCanvas paints it; onComplete is raised once, when
/// check.Progress reaches COMPLETE_PERCENT.
/// </summary>
public class ScribbleTool : MonoBehaviour
{
    [System.Serializable]
    public class CompleteEvent : UnityEvent<ScribbleTool> {}

    private const float COMPLETE_PERCENT = 0.9f;

    public RectTransform painterCanvas;
    public UnityEvent onDragStart = new UnityEvent();
    public UnityEvent onDragEnd = new UnityEvent();
    public CompleteEvent onComplete = new CompleteEvent();

    /// <summary>
    /// Covered cells are never cleared, so progress only grows for this component's life.
    /// </summary>
    private ScribbleCheck m_Check = new ScribbleCheck();
    private bool m_Completed;

    public UGUIDrag drager
    {
        get { return GetComponent<UGUIDrag>(); }
    }

    public ScribbleCheck check
    {
        get { return m_Check; }
    }

    private void Awake()
    {
        drager.OnBeginDragAction += OnDragStart;
        drager.OnDragAction += OnDragMove;
        drager.OnEndDragAction += OnDragEnd;
    }

    private void OnDragStart(PointerEventData eventData)
    {
        onDragStart.Invoke();
    }

    private void OnDragMove(PointerEventData eventData)
    {
        if (m_Completed) return;
        m_Check.Paint(painterCanvas, eventData.position);
        // The grid has 10 by 10 cells, so 90 covered cells give 0.9 and fire onComplete.
        if (m_Check.Progress >= COMPLETE_PERCENT)
        {
            m_Completed = true;
            onComplete.Invoke(this);
        }
    }

    private void OnDragEnd(PointerEventData eventData)
    {
        onDragEnd.Invoke();
    }
}
