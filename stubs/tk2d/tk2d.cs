// Stand-in for the 2D Toolkit plug-in: sprites hold their name and colour; the animator plays a
// clip's frames in turn, raising the events of its event frames, and reports the clip completed
// once its last frame has had its time (the clips whose events the game reads have their frames
// in the animation library, Resources/SpriteAnimation; any other clip has no frames and completes
// on the first frame it plays); the tile map holds its layers of tile ids, the sprite collection
// gives ids to names (the sprites are blank placeholders), and Build places the prefab of each
// tile sprite that has one (Resources/TilePrefabs) on its cells. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public string spriteName = string.Empty;

	public void SetSprite(string name)
	{
		spriteName = name;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
}

public class tk2dSpriteAnimationFrame
{
	public bool triggerEvent;
	public int eventInt;
}

public class tk2dSpriteAnimationClip
{
	public string name;
	public float fps;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;
	/// <summary>Plays the clip on Start.</summary>
	public bool playAutomatically;

	private static Dictionary<string, tk2dSpriteAnimationClip> s_library;
	private tk2dSpriteAnimationClip m_clip;
	private bool m_playing;
	private float m_time;
	private int m_frame;

	public tk2dSpriteAnimationClip CurrentClip { get { return m_clip; } }
	public bool Playing { get { return m_playing; } }

	/// <summary>
	/// The animation library: a clip a line, its name, its frames per second, then a word a frame,
	/// '-' for a plain frame or the eventInt of an event frame.
	/// </summary>
	private static tk2dSpriteAnimationClip findClip(string name)
	{
		if (s_library == null)
		{
			s_library = new Dictionary<string, tk2dSpriteAnimationClip>();
			foreach (string line in Encoding.UTF8.GetString(Resources.Load<TextAsset>("SpriteAnimation").bytes).Split('\n'))
			{
				string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length < 2)
					continue;
				tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip { name = words[0], fps = float.Parse(words[1]) };
				clip.frames = new tk2dSpriteAnimationFrame[words.Length - 2];
				for (int i = 0; i < clip.frames.Length; i++)
				{
					clip.frames[i] = new tk2dSpriteAnimationFrame { triggerEvent = words[i + 2] != "-" };
					if (clip.frames[i].triggerEvent)
						clip.frames[i].eventInt = int.Parse(words[i + 2]);
				}
				s_library[clip.name] = clip;
			}
		}
		tk2dSpriteAnimationClip found;
		return s_library.TryGetValue(name, out found) ? found : new tk2dSpriteAnimationClip { name = name };
	}

	void Start()
	{
		if (playAutomatically)
			Play();
	}

	public void Play()
	{
		Play(m_clip != null ? m_clip.name : string.Empty);
	}

	/// <summary>The clip that is playing goes on; any other starts from its first frame.</summary>
	public void Play(string name)
	{
		if (m_playing && m_clip.name == name)
			return;
		m_clip = findClip(name);
		m_playing = true;
		m_time = 0f;
		m_frame = -1;
	}

	public void StopAndResetFrame()
	{
		m_playing = false;
	}

	/// <summary>
	/// Enters each frame whose time has come, raising its event if it has one; once the last frame
	/// has had its time, the clip is completed.
	/// </summary>
	void Update()
	{
		tk2dSpriteAnimationClip clip = m_clip;
		float time = m_time;
		m_time += Time.deltaTime;
		while (m_playing && m_clip == clip && m_frame + 1 < clip.frames.Length && m_frame + 1 <= time * clip.fps)
		{
			m_frame++;
			if (clip.frames[m_frame].triggerEvent && AnimationEventTriggered != null)
				AnimationEventTriggered(this, clip, m_frame);
		}
		if (!m_playing || m_clip != clip || time * clip.fps < clip.frames.Length)
			return;
		m_playing = false;
		if (AnimationCompleted != null)
			AnimationCompleted(this, clip);
	}
}

public class tk2dSpriteCollectionData
{
	private readonly Dictionary<string, int> m_ids = new Dictionary<string, int>();
	private readonly List<string> m_names = new List<string>();

	/// <summary>Every name asked for is a (blank) sprite of the collection, with an id of its own.</summary>
	public int GetSpriteIdByName(string name)
	{
		int id;
		if (!m_ids.TryGetValue(name, out id))
		{
			m_ids[name] = id = m_ids.Count;
			m_names.Add(name);
		}
		return id;
	}

	internal string spriteName(int id)
	{
		return m_names[id];
	}
}

public class tk2dTileMapColorChannel
{
	private readonly Dictionary<long, Color> m_colors = new Dictionary<long, Color>();

	public void SetColor(int x, int y, Color color)
	{
		m_colors[((long)x << 32) | (uint)y] = color;
	}

	public Color GetColor(int x, int y)
	{
		Color c;
		return m_colors.TryGetValue(((long)x << 32) | (uint)y, out c) ? c : Color.white;
	}
}

public class tk2dTileMapLayer
{
}

public class tk2dTileMap : MonoBehaviour
{
	/// <summary>The number of layers, as the prefab sets it.</summary>
	public int layerCount = 1;
	public int width = 128;
	public int height = 128;
	public GameObject renderData;

	private static readonly tk2dSpriteCollectionData s_collection = new tk2dSpriteCollectionData();
	private readonly tk2dTileMapColorChannel m_colorChannel = new tk2dTileMapColorChannel();
	private tk2dTileMapLayer[] m_layers;
	private Dictionary<long, int>[] m_tiles;
	private readonly Dictionary<string, KeyValuePair<int, GameObject>> m_placed = new Dictionary<string, KeyValuePair<int, GameObject>>();

	public tk2dTileMapLayer[] Layers
	{
		get
		{
			if (m_layers == null)
			{
				m_layers = new tk2dTileMapLayer[layerCount];
				for (int i = 0; i < layerCount; i++)
					m_layers[i] = new tk2dTileMapLayer();
			}
			return m_layers;
		}
	}

	public tk2dSpriteCollectionData SpriteCollectionInst { get { return s_collection; } }
	public tk2dTileMapColorChannel ColorChannel { get { return m_colorChannel; } }

	private Dictionary<long, int> layer(int index)
	{
		if (m_tiles == null)
		{
			m_tiles = new Dictionary<long, int>[Layers.Length];
			for (int i = 0; i < m_tiles.Length; i++)
				m_tiles[i] = new Dictionary<long, int>();
		}
		return m_tiles[index];
	}

	public void SetTile(int x, int y, int layerIndex, int tile)
	{
		if (x < 0 || y < 0 || x >= width || y >= height)
			return;
		layer(layerIndex)[((long)x << 32) | (uint)y] = tile;
	}

	/// <summary>An empty cell, or one outside the map, gives -1.</summary>
	public int GetTile(int x, int y, int layerIndex)
	{
		int tile;
		if (x < 0 || y < 0 || x >= width || y >= height || !layer(layerIndex).TryGetValue(((long)x << 32) | (uint)y, out tile))
			return -1;
		return tile;
	}

	/// <summary>
	/// Makes the object that would hold the rendered meshes, and places the prefab of each tile
	/// sprite that has one (Resources/TilePrefabs/sprite name) on its cell, as a child of the map.
	/// A cell whose tile did not change since the last Build keeps what was placed on it.
	/// </summary>
	public void Build()
	{
		if (renderData == null)
			renderData = new GameObject(name + " render data");
		for (int l = 0; l < Layers.Length; l++)
		{
			foreach (KeyValuePair<long, int> cell in layer(l))
			{
				string key = l + ":" + cell.Key;
				KeyValuePair<int, GameObject> placed;
				if (m_placed.TryGetValue(key, out placed) && placed.Key == cell.Value)
					continue;
				Destroy(placed.Value);
				GameObject prefab = Resources.Load<GameObject>("TilePrefabs/" + s_collection.spriteName(cell.Value));
				GameObject go = null;
				if (prefab != null)
				{
					go = (GameObject)Instantiate(prefab);
					go.transform.parent = transform;
					go.transform.localPosition = new Vector3((int)(cell.Key >> 32) + 0.5f, (int)cell.Key + 0.5f, 0f);
				}
				m_placed[key] = new KeyValuePair<int, GameObject>(cell.Value, go);
			}
		}
	}
}
