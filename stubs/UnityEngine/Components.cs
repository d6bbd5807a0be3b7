// Stand-in for Unity's built-in components and assets the scripts use: Camera, colliders, the 2D
// rigidbody (no physics engine: raycasts find nothing, collision messages come from a test),
// audio sources and clips, text assets, render textures and the legacy Animation.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public float orthographicSize = 5f;

		/// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in World.Objects)
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy)
						continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled)
						return c;
				}
				return null;
			}
		}

		/// <summary>Orthographic: the screen spans twice orthographicSize in height around the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unitsPerPixel = 2f * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (position.x - Screen.width / 2f) * unitsPerPixel, c.y + (position.y - Screen.height / 2f) * unitsPerPixel, c.z + position.z);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 offset;
		public Vector2 size = new Vector2(1f, 1f);
	}

	public class Rigidbody2D : Component
	{
		/// <summary>Without a physics step the body is at the new position at once.</summary>
		public void MovePosition(Vector2 position)
		{
			transform.position = new Vector3(position.x, position.y, transform.position.z);
		}
	}

	public class Collision2D
	{
		public Transform transform;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
	}

	public static class Physics2D
	{
		/// <summary>No physics engine is rebuilt, so a ray hits nothing.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			return new RaycastHit2D();
		}
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioClip : Object
	{
	}

	/// <summary>Plays nothing audible: it holds the clip and whether it plays.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float volume = 1f;
		private bool m_playing;

		public bool isPlaying { get { return m_playing && clip != null; } }

		public void Play()
		{
			m_playing = true;
		}

		public void Stop()
		{
			m_playing = false;
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes;
	}

	public class RenderTexture : Object
	{
	}

	public class AsyncOperation
	{
		public bool isDone { get { return true; } }
	}

	public class AnimationClip : Object
	{
	}

	public class AnimationState
	{
		public float speed;
		public float length;
	}

	/// <summary>The legacy animation component; its clips have no frames here.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		private readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

		public bool isPlaying { get; private set; }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!m_states.TryGetValue(name, out s))
					m_states[name] = s = new AnimationState();
				return s;
			}
		}

		public bool Play()
		{
			isPlaying = clip != null;
			return isPlaying;
		}

		public void Rewind()
		{
		}
	}
}
