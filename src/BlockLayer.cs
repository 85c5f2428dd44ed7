using UnityEngine;

/// <summary>
/// A full-screen prefab on top of the Canvas that takes every tap. Only one is up at a time.
/// </summary>
public static class BlockLayer
{
    private static GameObject m_layer;

    public static void Show(string prefabPath)
    {
        if (m_layer != null)
        {
            return;
        }
        m_layer = Object.Instantiate(Resources.Load<GameObject>(prefabPath));
        m_layer.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        m_layer.transform.localScale = Vector3.one;
        m_layer.transform.localPosition = Vector3.zero;
        m_layer.transform.SetAsLastSibling();
    }

    /// <summary>
    /// A Show after this puts up a new layer even while this one waits for its delay.
    /// </summary>
    public static void Remove(float delay = 0)
    {
        if (m_layer != null)
        {
            Object.Destroy(m_layer, delay);
            m_layer = null;
        }
    }
}
