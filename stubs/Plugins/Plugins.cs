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

public class Particle2DUGUI : MonoBehaviour
{
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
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
