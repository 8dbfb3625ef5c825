// Stand-in of Unity's built-in components and assets: they keep their values and do nothing more
// (no renderer, sound or physics simulation); Camera projects, and Physics answers queries against colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// Only the size is kept; unlike Unity's Texture2D, no pixel data is allocated.
		/// </summary>
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class AudioClip : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material() { }
		/// <summary>
		/// Copies name, main texture and colour only, not the floats given to SetFloat, whereas
		/// Unity's copy constructor takes every property.
		/// </summary>
		public Material(Material source) { name = source.name; mainTexture = source.mainTexture; color = source.color; }
		public void SetFloat(string property, float value) { floats[property] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = { new Material() };
		[NonSerialized] bool instanced;

		public Material sharedMaterial { get { return sharedMaterials[0]; } set { sharedMaterials[0] = value; } }
		public Material material { get { return materials[0]; } set { sharedMaterials[0] = value; instanced = true; } }

		/// <summary>
		/// Hands out the live array rather than a copy as Unity does, and the copies made here keep
		/// the source's name without Unity's " (Instance)" suffix.
		/// </summary>
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					instanced = true;
					for (int i = 0; i < sharedMaterials.Length; i++) sharedMaterials[i] = new Material(sharedMaterials[i]);
				}
				return sharedMaterials;
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public bool mute, playOnAwake = true, isPlaying;
		public float volume = 1;
		public AudioClip clip, lastOneShot;
		/// <summary>
		/// isPlaying stays true until Stop, as no clip ever ends here.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
	}

	public class Animation : Behaviour
	{
		public string lastPlayed;
		public void Play() { lastPlayed = "default"; }
		public void Play(string animation) { lastPlayed = animation; }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		/// <summary>
		/// Moves at once and never applies velocity, as no physics step runs here.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void WakeUp() { }
	}

	public class Collision
	{
		public Vector3 relativeVelocity;
	}

	public class Projector : Behaviour
	{
		public Material material = new Material();
		public float farClipPlane = 10;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			get
			{
				foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					var cam = go.GetComponent<Camera>();
					if (cam && cam.enabled) return cam;
				}
				return null;
			}
		}

		float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			float x = (2 * position.x / Screen.width - 1) * TanHalf * Aspect;
			float y = (2 * position.y / Screen.height - 1) * TanHalf;
			// The ray starts at the camera's position, not on the near clip plane as in Unity.
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float x = local.x / (local.z * TanHalf * Aspect), y = local.y / (local.z * TanHalf);
			return new Vector3((x + 1) * 0.5f * Screen.width, (y + 1) * 0.5f * Screen.height, local.z);
		}
	}

	public struct LayerMask
	{
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Pickable", "No Shadow", "Trigger" };
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
		public static int NameToLayer(string name) { return Array.IndexOf(s_names, name); }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Vector3 center;
		internal abstract bool Raycast(Ray ray, out float distance);
		internal abstract float Distance(Vector3 point);
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal override bool Raycast(Ray ray, out float distance)
		{
			Vector3 s = transform.lossyScale, half = size * 0.5f;
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = Quaternion.Inverse(transform.rotation) * ray.direction;
			d = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			// A ray starting inside the box hits at distance 0, whereas Unity's raycasts miss
			// colliders they start inside.
			float near = 0, far = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { half.x, half.y, half.z };
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-8f) { if (Math.Abs(os[i]) > hs[i]) return false; continue; }
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near <= far;
		}

		internal override float Distance(Vector3 point)
		{
			Vector3 p = transform.InverseTransformPoint(point) - center, half = size * 0.5f;
			var q = new Vector3(Mathf.Clamp(p.x, -half.x, half.x), Mathf.Clamp(p.y, -half.y, half.y), Mathf.Clamp(p.z, -half.z, half.z));
			return (transform.TransformPoint(q + center) - point).magnitude;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

		internal override bool Raycast(Ray ray, out float distance)
		{
			Vector3 oc = ray.origin - transform.TransformPoint(center);
			float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - WorldRadius * WorldRadius, disc = b * b - c;
			distance = disc < 0 ? 0 : -b - (float)Math.Sqrt(disc);
			if (distance < 0) distance = 0;
			return disc >= 0 && -b + Math.Sqrt(disc) >= 0;
		}

		internal override float Distance(Vector3 point) { return Math.Max(0, (transform.TransformPoint(center) - point).magnitude - WorldRadius); }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			foreach (var go in Engine.Objects())
				if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
					foreach (var c in go.components.ToArray())
						if (c is Collider col && col.enabled && !col.destroyed) yield return col;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			foreach (var col in Colliders(layerMask))
				if (col.Raycast(ray, out float d) && d <= distance && d < hit.distance)
					hit = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = col };
			return hit.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			var found = new List<Collider>();
			foreach (var col in Colliders(layerMask)) if (col.Distance(position) <= radius) found.Add(col);
			return found.ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask) { return OverlapSphere(position, radius, layerMask).Length > 0; }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
