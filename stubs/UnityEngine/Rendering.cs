// Stand-in for Unity's renderers, materials, textures and sprites: plain holders, nothing is drawn.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Sprite : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
		public Vector2 mainTextureScale = Vector2.one;

		public Material() { }
		public Material(Material source) { mainTexture = source.mainTexture; mainTextureScale = source.mainTextureScale; }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		public int sortingOrder;
		[System.NonSerialized] Material m_Material;

		// As in Unity: this renderer's own copy of its shared material.
		public Material material
		{
			// Here sharedMaterial keeps the original; in Unity it then returns this copy.
			get { return m_Material ?? (m_Material = sharedMaterial != null ? new Material(sharedMaterial) : new Material()); }
			set { m_Material = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public void Clear() { }
	}
}
