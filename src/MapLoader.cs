/*
 * Fills the tk2dTileMap on the same object from a TMX XML map and then removes itself. Loading
 * starts from Start when MapName is set in advance, or from loadMap once Start has found the
 * tilemap. Either way, startLoading runs internLoadMap once, reports the result to EventMapLoaded
 * and destroys this component. internLoadMap reads the map size, then one tile entry per cell for
 * each tilemap layer, then object rectangles whose properties are passed to RoomManager as trap
 * timing values.
 */
using System;
using System.IO;
using UnityEngine;
using System.Xml;

public class MapLoader : MonoBehaviour
{
	private tk2dTileMap m_tilemap = null;

	public string MapName = string.Empty;

	public Action<bool> EventMapLoaded = null;

	public void Start ()
	{
		this.m_tilemap = base.GetComponent<tk2dTileMap>();

		if (this.MapName != string.Empty)
			this.startLoading();
	}

	public void loadMap (string name)
	{
		this.MapName = name;

		// Before Start has run, m_tilemap is still null, so the name is only stored and Start
		// picks it up.
		if (this.m_tilemap != null)
			this.startLoading();
	}

	private void startLoading ()
	{
		bool complete = internLoadMap(this.MapName);

		if (this.EventMapLoaded != null)
		{
			this.EventMapLoaded.Invoke(complete);
			// Cleared so the listener is called at most once.
			this.EventMapLoaded = null;
		}

		// Only this component is destroyed; the GameObject and the built tilemap remain.
		Destroy(this);
	}

	private bool internLoadMap (string name)
	{
		Stream fileStream = null;

		// Custom maps are read from a Room folder next to the data path; other maps come from a
		// Resources TextAsset under Data/.
		if (BaseManager<RoomManager>.Instance.IsCustomMap)
		{
			string filename = Application.dataPath + "/../Room/" + name + ".tmx";

			if (!File.Exists(filename))
			{
				Debug.Log("File '" + filename + "' does not exist");
				// A missing file makes EventMapLoaded receive false, and the tilemap is left
				// untouched.
				return false;
			}
			fileStream = File.Open(filename, FileMode.Open, FileAccess.Read);
		} else {
			TextAsset textAsset = Resources.Load<TextAsset>("Data/" + name);
			if (textAsset == null)
			{
				Debug.Log("File 'storymaps/" + name + "' does not exist");
				return false;
			}
			fileStream = new MemoryStream(textAsset.bytes);
		}

		XmlReaderSettings readerSettings = new XmlReaderSettings();
		// With no resolver, external entities and DTDs referenced by the file are not fetched.
		readerSettings.XmlResolver = null;
		XmlReader reader = XmlReader.Create(fileStream, readerSettings);

		reader.ReadToFollowing("map");

		int width = int.Parse(reader.GetAttribute("width"));
		int height = int.Parse(reader.GetAttribute("height"));

		this.m_tilemap.width = width;
		this.m_tilemap.height = height;

		//xml read + load tiles
		for (int layer = 0; layer < this.m_tilemap.Layers.Length; layer++)
		{
			reader.ReadToFollowing("layer");

			// Tiles are listed row by row from the top, while tilemap rows count from the bottom,
			// so row y is written to height - y - 1; with height 10, the first row lands in row 9.
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					reader.ReadToFollowing("tile");

					// A gid of 0 marks an empty cell; after subtracting 1 it becomes -1, which
					// turns into an empty tile name, so the cell is skipped.
					int mapID = int.Parse(reader.GetAttribute("gid")) - 1;

					drawToTilemap(x, height - y - 1, layer, mapID);
				}
			}
		}

		reader.ReadToFollowing("objectgroup");

		while (reader.ReadToFollowing("object")) //object loader
		{
			int x,y,w,h;
			try
			{
				// Object coordinates are in pixels, with 16 pixels per tile.
				int tilesize = 16;

				float object_x = float.Parse(reader.GetAttribute("x"));
				float object_y = float.Parse(reader.GetAttribute("y"));

				// An object at x = 20 with width 24 covers pixels 20 to 44, which gives x = 1 and
				// w = ceil(44/16) - 1 = 3 - 1 = 2 tiles.
				x = (int)Math.Floor(object_x / tilesize);
				y = (int)Math.Floor(object_y / tilesize);
				w = (int)Math.Ceiling((object_x + float.Parse(reader.GetAttribute("width"))) / tilesize) - x;
				h = (int)Math.Ceiling((object_y + float.Parse(reader.GetAttribute("height"))) / tilesize) - y;

				// After the flip, y is the object's top row counted from the bottom; the call
				// below passes y - h + 1 as its bottom row. With height 10, pixel y 32 and h 2, y
				// becomes 7 and the bottom row is 6.
				y = height - 1 - y; //map is upside down
			}
			catch (Exception e)
			{
				Debug.Log(e.Message + " at " + name);
				continue;
			}

			// Properties that the object does not set are passed on as -1.
			int delay = -1, period = -1, period2 = -1;

			// Read Data of block
			if (reader.ReadToDescendant("properties"))
			{
				while(reader.Read()){
					if (reader.NodeType == XmlNodeType.EndElement)
						break;
					
					if (reader.Name == "property")
					{
						string propertyName = reader.GetAttribute("name");

						// Property names are matched without regard to case.
						if (propertyName.ToLower () == "delay")
							delay = int.Parse(reader.GetAttribute("value"));
						
						if (propertyName.ToLower () == "period")
							period = int.Parse(reader.GetAttribute("value"));

						if (propertyName.ToLower () == "period2")
							period2 = int.Parse(reader.GetAttribute("value"));
					}
                }

				BaseManager<RoomManager>.Instance.addTrapValues(x, y - h + 1, w, h, delay, period, period2);
			}
		}
		reader.Close();
		fileStream.Close();

		this.m_tilemap.Build ();

		return true;
	}

	/// <summary>
	/// Ids with no tile name, and names the sprite collection does not know (GetSpriteIdByName
	/// below 0), leave the cell unchanged.
	/// </summary>
	private void drawToTilemap (int x, int y, int layer, int id)
	{
		string tileName = convertMapID2TileName(id);

		if (tileName == string.Empty)
			return;

		int spriteId = this.m_tilemap.SpriteCollectionInst.GetSpriteIdByName(tileName);
		if (spriteId < 0)
			return;
		this.m_tilemap.SetTile(x, y, layer, spriteId);
	}

	/// <summary>
	/// Maps a zero-based tile index to a sprite name; negative indices and indices past the table
	/// give an empty string.
	/// </summary>
	private string convertMapID2TileName (int id)
	{
		if (id < 0)
			return string.Empty;

		switch (id)
		{
		case 0: return "ground_White0";
			
		case 1: return "wall0B";
		case 2: return "wall0L";
		case 3: return "wall0R";
		case 4: return "wall0T";
			
		case 5: return "wall2B";
		case 6: return "wall2L";
		case 7: return "wall2R";
		case 8: return "wall2T";
			
		case 9: return "wall3T";
		case 10: return "wall3R";
		case 11: return "wall3L";
		case 12: return "wall3B";
			
		case 13: return "door0B";
		case 14: return "door0L";
		case 15: return "door0R";
		case 16: return "door0T";
			
		case 17: return "door1B";
		case 18: return "door1L";
		case 19: return "door1R";
		case 20: return "door1T";
			
		case 21: return "wall4B";
		case 22: return "wall4L";
		case 23: return "wall4R";
		case 24: return "wall4T";
			
		case 25: return "doorEventB";
		case 26: return "doorEventL";
		case 27: return "doorEventR";
		case 28: return "doorEventT";
			
		case 29: return "exit";
		case 30: return "entrance";
			
		case 31: return "torchB";
		case 32: return "torchL";
		case 33: return "torchR";
		case 34: return "torchT";
			
		case 35: return "trap_bumperWhite0";
			
		case 36: return "trap_darttrapB";
		case 37: return "trap_darttrapL";
		case 38: return "trap_darttrapR";
		case 39: return "trap_darttrapT";
			
		case 40: return "trap_spike0";
		case 41: return "trap_switch0";
			
		case 42: return "trap_windB";
		case 43: return "trap_windL";
		case 44: return "trap_windpB";
		case 45: return "trap_windpL";
		case 46: return "trap_windpR";
		case 47: return "trap_windpT";
		case 48: return "trap_windR";
		case 49: return "trap_windT";
		case 50: return "bluelevel";
		case 51: return "symbol";
							}
		return string.Empty;
	}
}
