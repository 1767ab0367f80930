// Stand-in for Unity's rendering and UI: no renderer and no pixels here, only the state the scripts set and read.
// Not Unity's code.
namespace UnityEngine
{
    public class Sprite : Object { }

    public class Material : Object { }

    public class RenderTexture : Object
    {
        // What the image was last drawn through (Graphics.Blit).
        public Material material;
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5, aspect = 16f / 9;
        public RenderTexture targetTexture;
    }

    public static class Graphics
    {
        // The renderer's stand-in: no pixels are drawn; dest only records the material the image went through.
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) => dest.material = mat;
    }
}

namespace UnityEngine.Sprites
{
    public static class DataUtility { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
