// Stand-ins for the asset-store plug-ins: Bones2D's Armature (sprite frame swaps are recorded),
// Particle2DUGUI, and the namespaces DarkTonic.MasterAudio, Anima2D, HUGS and
// HedgehogTeam.EasyTouch, which the game imports but whose types it does not call.
using UnityEngine;

namespace Bones2D
{
    public class Armature : MonoBehaviour
    {
        public void ChangeSpriteFrame(string meshName, Texture2D texture, Material material) =>
            Debug.Log("Armature frame " + meshName);
    }
}

/// <summary>Nothing is drawn, so Play has nothing to do.</summary>
public class Particle2DUGUI : MonoBehaviour
{
    public void Play() { }
}

namespace DarkTonic.MasterAudio
{
    internal class Marker { }
}

namespace Anima2D
{
    internal class Marker { }
}

namespace HUGS
{
    internal class Marker { }
}

namespace HedgehogTeam.EasyTouch
{
    internal class Marker { }
}
