// Stand-in for TextMesh Pro (TMPro): a text component with its colour and a font material shared by
// every text that has not been given its own.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public Material fontSharedMaterial = ShaderUtilities.defaultFontMaterial;
    }

    public static class ShaderUtilities
    {
        public static readonly int ID_GlowColor = 1;
        internal static readonly Material defaultFontMaterial = new Material();
    }
}
