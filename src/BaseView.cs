using UnityEngine;

/// <summary>
/// Base of the view and story controllers. The page manager sends PreLoadComplete once the
/// shared sprites are loaded.
/// </summary>
public class BaseView : MonoBehaviour
{
    protected virtual void PreLoadComplete()
    {
    }
}
