// Stand-in for the 2D Toolkit plug-in: sprites hold their name and colour, the animator plays
// named clips that have no frames here and reports each clip completed on the next frame, the tile
// map holds its layers of tile ids and the sprite collection gives ids to names (the sprites are
// blank placeholders). Nothing is drawn.
using System;
using System.Collections.Generic;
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
	public int eventInt;
}

public class tk2dSpriteAnimationClip
{
	public string name;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	private tk2dSpriteAnimationClip m_clip;
	private bool m_playing;

	public tk2dSpriteAnimationClip CurrentClip { get { return m_clip; } }
	public bool Playing { get { return m_playing; } }

	public void Play()
	{
		Play(m_clip != null ? m_clip.name : string.Empty);
	}

	public void Play(string name)
	{
		m_clip = new tk2dSpriteAnimationClip { name = name };
		m_playing = true;
	}

	public void StopAndResetFrame()
	{
		m_playing = false;
	}

	void Update()
	{
		if (!m_playing)
			return;
		m_playing = false;
		if (AnimationCompleted != null)
			AnimationCompleted(this, m_clip);
	}
}

public class tk2dSpriteCollectionData
{
	private readonly Dictionary<string, int> m_ids = new Dictionary<string, int>();

	/// <summary>Every name asked for is a (blank) sprite of the collection, with an id of its own.</summary>
	public int GetSpriteIdByName(string name)
	{
		int id;
		if (!m_ids.TryGetValue(name, out id))
			m_ids[name] = id = m_ids.Count;
		return id;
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

	/// <summary>Makes the object that would hold the rendered meshes.</summary>
	public void Build()
	{
		if (renderData == null)
			renderData = new GameObject(name + " render data");
	}
}
