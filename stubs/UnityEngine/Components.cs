// Stand-in for the Unity engine: render, audio, camera and physics components. Nothing is drawn,
// heard or simulated; each keeps its state for the scripts to read back.
using System;

namespace UnityEngine {
	public class Material : Object {
		public Color color = Color.white;
		public int renderQueue = 2000;
	}
	public class Mesh : Object { }
	public class Sprite : Object { }
	public class Font : Object { }
	public class AudioClip : Object { }

	public class Renderer : Component {
		public bool enabled = true;
		public Material material;
		public string sortingLayerName = "Default";
		// A unit box through the transform.
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class TrailRenderer : Renderer {
		public float time = 5f;
	}
	public class LineRenderer : Renderer {
		Vector3[] positions = new Vector3[0];
		public float startWidth = 1f, endWidth = 1f;
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}
	public class Light : Behaviour {
		public float intensity = 1f;
	}
	public class LensFlare : Behaviour {
		public Color color = Color.white;
	}
	public class ParticleSystem : Component {
		public bool enableEmission = true;
		public Color startColor = Color.white;
	}

	public class Camera : Behaviour {
		public Color backgroundColor = Color.black;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;

		// The enabled camera tagged "MainCamera".
		public static Camera main {
			get {
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
					if (((Camera)o).enabled && ((Camera)o).tag == "MainCamera") return (Camera)o;
				return null;
			}
		}

		float tanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
		float aspect { get { return (float)Screen.width / Screen.height; } }

		// A perspective projection from the camera's transform; z is the depth.
		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(0.5f + l.x / (2 * l.z * tanHalf * aspect), 0.5f + l.y / (2 * l.z * tanHalf), l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			Vector3 l = new Vector3((v.x - 0.5f) * 2 * v.z * tanHalf * aspect, (v.y - 0.5f) * 2 * v.z * tanHalf, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float volume = 1f;
		public float pitch = 1f;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// In this stub, isPlaying stays true until Stop or Pause; in Unity, a clip that does not
		/// loop ends on its own and isPlaying turns false.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		// No sound is made, so the spectrum is silence.
		public float[] GetSpectrumData(int numSamples, int channel, FFTWindow window) { return new float[numSamples]; }
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// The world box around the eight corners.
		public override Bounds bounds {
			get {
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++) {
					Vector3 c = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 w = transform.TransformPoint(c);
					min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
					max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity = Vector3.zero;
		public Vector3 angularVelocity = Vector3.zero;
		public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }

		// A push away from the centre, weaker with distance and lifted by the upwards modifier.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) {
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 d = transform.position - from;
			float dist = d.magnitude;
			if (dist > explosionRadius) return;
			// In this stub, the push goes straight into velocity; Unity applies it as a force,
			// scaled by the body's mass, at the next physics step.
			velocity += d.normalized * (explosionForce * (1 - dist / explosionRadius));
		}
	}
}
