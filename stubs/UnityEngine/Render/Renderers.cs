// Stand-in for the Unity engine: Renderer, SpriteRenderer, LineRenderer, TrailRenderer, ParticleSystem, Sprite, Material (values only, no drawing).
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		Material _material;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		// World box of the sprite (1 x 1 units unscaled), zero without a sprite.
		public Bounds bounds { get { return new Bounds(transform.position, m_Sprite == null ? Vector3.zero : Vector3.Scale(new Vector3(1, 1, 0), transform.lossyScale)); } }
	}

	public sealed class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public Color startColor = Color.white, endColor = Color.white;
		public float startWidth = 1f, endWidth = 1f;
		public int positionCount { get { return positions.Length; } set { System.Array.Resize(ref positions, value); } }
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetPositions(Vector3[] value) { System.Array.Copy(value, positions, Mathf.Min(value.Length, positions.Length)); }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public sealed class TrailRenderer : Renderer { }
	public sealed class ParticleSystemRenderer : Renderer { }

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public sealed class ParticleSystem : Component
	{
		public float startSize = 1f;
		public Color startColor = Color.white;
		/// <summary>
		/// Playing from creation until Stop in this stub; in Unity, isPlaying also turns false once
		/// a non-looping system has finished.
		/// </summary>
		bool _playing = true;
		public bool isPlaying { get { return _playing; } }
		public void Play() { _playing = true; }
		public void Stop() { _playing = false; }
	}

	public sealed class Sprite : Object { }

	public class Material : Object
	{
		public Vector2 mainTextureScale = Vector2.one, mainTextureOffset;
		/// <summary>
		/// Only the name _MainTex is stored here; Unity sets the offset for any texture property it
		/// is given.
		/// </summary>
		public void SetTextureOffset(string name, Vector2 value) { if (name == "_MainTex") mainTextureOffset = value; }
	}
}
