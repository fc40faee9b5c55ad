// Stand-ins for URP's 2D light (UnityEngine.Experimental.Rendering.Universal), the engine's sorting
// group (UnityEngine.Rendering) and Unity UI (UnityEngine.UI). They hold what the game sets; the
// start's show command reports it in place of a renderer.
using UnityEngine;

namespace UnityEngine.Experimental.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public string sortingLayerName = "Default";
    }
}

namespace UnityEngine.UI
{
    /// <summary>The main menu's Play button; the start's send command stands in for its click.</summary>
    public class Button : Behaviour
    {
    }
}
