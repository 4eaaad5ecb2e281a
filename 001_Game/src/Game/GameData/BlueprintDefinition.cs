/*
 * Holds a blueprint's grid size, colour palette, voxel list and optional preloaded voxels, and
 * converts it to and from SimpleJSON. The JSON constructor reads size, palette and voxels, and
 * counts how many voxels use each palette colour into PaletteStock. ToJson writes the same keys
 * back, so the two round-trip. In the JSON, positions are "x|z|y" strings and sizes are x = width,
 * y = depth, z = height, so the game's Y (height) and Z (depth) axes are swapped on both reads and
 * writes.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

namespace Game.GameData
{
	// Blueprint definition for blueprint level design purpose.

	public class BlueprintDefinition
	{
		private int _width; // Logic width
		private int _height; // Logic height for blueprint (math term and game term different!)
		private int _depth; // Logic depth (math term and game term different!)
		private string _id;

		private string _displayName;

		private int _fixedRows;

		private string[] _palette;
		/// <summary>
		/// Number of voxels per palette colour, keyed by the colour string. Only the JSON
		/// constructor fills it, so it stays null for blueprints built from dimensions.
		/// </summary>
		private Dictionary<string, int> _paletteStock;

		private VoxelDefinition[] _voxelsDef;

		// INITIAL SETUP
		private Vector3[] _preloadedCorrectVoxels;
		/// <summary>
		/// Both stay null when the JSON has no initialSetup node or lacks the matching array.
		/// </summary>
		private Vector3[] _preloadedFakeIncorrectVoxels;


		// PROPERTIES
		public int FixedRows { get { return _fixedRows; } }
		public int Width { get { return _width; } }
		public int Height { get { return _height; } }
		public int Depth { get { return _depth; } }
    	public VoxelDefinition[] VoxelsDef { get { return _voxelsDef; } }
		public string[] Palette { get { return _palette; } }
        public Dictionary<string, int> PaletteStock { get { return _paletteStock; } }

		public string Id { get { return _id; } set { _id = value; } }
		public string DisplayName { get { return _displayName; } set { _displayName = value; } }
		public int Version { get; set;  }

		public Vector3[] PreloadedCorrectVoxels { get { return _preloadedCorrectVoxels; } }
		public Vector3[] PreloadedFakeIncorrectVoxels { get { return _preloadedFakeIncorrectVoxels; } }


		// Generates blueprint without any voxels, maybe useful for level editions.
		public BlueprintDefinition(int width, int height, int depth, string[] palette = null, VoxelDefinition[] voxelsDef = null)
		{
			// Id, display name, fixed rows and PaletteStock stay unset here. ToJson iterates the
			// palette and voxel arrays, so it needs both to be non-null.
			_width = width;
			_height = height;
			_depth = depth;
			_palette = palette;
			_voxelsDef = voxelsDef;
		}
			
		// Generates blueprint definition from JSON content
		public BlueprintDefinition(JSONNode bpData)
		{
			
			// JSON size.y is the depth and size.z is the height. For example, size {x:4, y:3, z:5}
			// gives width 4, depth 3 and height 5.
			_width = bpData["size"]["x"].AsInt;
			_depth = bpData["size"]["y"].AsInt;
			_height = bpData["size"]["z"].AsInt;
			_id = bpData["id"];
			_displayName = bpData["displayName"];
			Version = bpData["version"].AsInt;
			_fixedRows = bpData["fixedRows"].AsInt;

			var jsonPalette = bpData["palette"].AsArray;
			_palette = new string[jsonPalette.Count];
			_paletteStock = new Dictionary<string,int>();
			for (int i = 0; i < jsonPalette.Count; i++)
			{
				_palette[i] = jsonPalette[i].Value;
				// Dictionary.Add throws if the palette lists the same colour twice.
				_paletteStock.Add(_palette[i], 0); // At beginning there is no voxels by color.
			}

			var jsonVoxels = bpData["voxels"].AsArray;
			_voxelsDef = new VoxelDefinition[jsonVoxels.Count];
			for (int i = 0; i < jsonVoxels.Count; i++)
			{
				_voxelsDef[i] = new VoxelDefinition(jsonVoxels[i], _palette);
				// The voxel's Color must already be a palette key, or the indexer throws
				// KeyNotFoundException. For example, two voxels coloured "#F00" and one "#0F0"
				// give stock {#F00: 2, #0F0: 1}.
				_paletteStock[_voxelsDef[i].Color]++;
			}

			JSONNode initialSetup = bpData["initialSetup"];
			// Preloaded voxels are read only when an initialSetup node exists.
			if (initialSetup != null)
			{
				_preloadedCorrectVoxels = LoadPreloadedVoxels(initialSetup["correctVoxels"].AsArray);

				_preloadedFakeIncorrectVoxels = LoadPreloadedVoxels(initialSetup["incorrectVoxels"].AsArray);
			}
		}

		// Empty blueprint for specific test purposes for example.
		public static BlueprintDefinition CreateEmpty()
		{
			// Uses zero size with empty, non-null arrays, so ToJson can still iterate them.
			// PaletteStock stays null.
			return new BlueprintDefinition(0, 0, 0, new string[0], new VoxelDefinition[0]);
		}

		// Load preloaded voxels from, for example, the initial step.
		private Vector3[] LoadPreloadedVoxels(JSONArray voxels)
		{
			// A missing array yields null, which ToJson treats the same as an empty one.
			if (voxels == null)
				return null;

			var result = new Vector3[voxels.Count];
			int index = 0;
			foreach (var voxel in voxels)
			{
				var iter = voxel.Value.Split('|');
				// Each entry is "x|z|y" and needs three integer parts, or int.Parse throws. For
				// example, "3|4|1" becomes Vector3(3, 1, 4), which matches the order ToJson
				// writes.
				result[index] = new Vector3(int.Parse(iter[0]), int.Parse(iter[2]), int.Parse(iter[1]));
				index++;
			}
			return result;
		}

		// Returns JSONNode version of this structure
		public JSONClass ToJson()
		{
			var result = new JSONClass();

			result["id"] = _id;
			result["displayName"] = _displayName;
			result["version"].AsInt = Version;
			result["fixedRows"].AsInt = _fixedRows;

			// The height goes in the Z part in the json structure, keep in mind!
			var json_size = new JSONClass();
			json_size["x"].AsInt = _width;
			json_size["y"].AsInt = _depth;
			json_size["z"].AsInt = _height;
			result.Add("size", json_size);

			var json_pallete = new JSONArray();
			// Palette order matters, because voxel colours are written as indexes into this array.
			foreach (string color in _palette)
			{
				json_pallete.Add(color);
			}
			result.Add("palette", json_pallete);

			var json_voxels = new JSONArray();
			foreach(VoxelDefinition voxelDefinition in _voxelsDef)
			{
				var voxelJson = new JSONClass();
				// Written as x|z|y so that the constructor's parse restores the same Vector3.
				voxelJson["position"] = string.Format("{0}|{1}|{2}", voxelDefinition.Position.x, voxelDefinition.Position.z, voxelDefinition.Position.y);
				// Array.IndexOf returns -1 when the voxel's colour is not in the palette.
				voxelJson["color"].AsInt = System.Array.IndexOf(_palette, voxelDefinition.Color);
				AddFlagsIfNeeded(voxelDefinition, voxelJson);
				json_voxels.Add(voxelJson);
			}
			result.Add("voxels", json_voxels);

			var json_initialSetup = new JSONClass();

			// Null or empty preloaded arrays are left out, so an empty array comes back as null
			// after reloading.
			if (_preloadedCorrectVoxels != null && _preloadedCorrectVoxels.Length > 0)
			{
				var json_correctVoxels = new JSONArray();
				foreach (Vector3 preloadedVoxel in _preloadedCorrectVoxels)
				{
					json_correctVoxels.Add(string.Format("{0}|{1}|{2}", preloadedVoxel.x, preloadedVoxel.z, preloadedVoxel.y));
				}
				json_initialSetup["correctVoxels"] = json_correctVoxels;
			}

			if (_preloadedFakeIncorrectVoxels != null && _preloadedFakeIncorrectVoxels.Length > 0)
			{
				var json_fakeIncorrectVoxels = new JSONArray();
				foreach (Vector3 preloadedVoxel in _preloadedFakeIncorrectVoxels)
				{
					json_fakeIncorrectVoxels.Add(string.Format("{0}|{1}|{2}", preloadedVoxel.x, preloadedVoxel.z, preloadedVoxel.y));
				}
				json_initialSetup["incorrectVoxels"] = json_fakeIncorrectVoxels;
			}

			// initialSetup is written only when it holds at least one of the two arrays, which
			// matches the constructor's check for a present node.
			if (json_initialSetup.Count > 0)
			{
				result.Add("initialSetup", json_initialSetup);
			}

			return result;
		}

        /// <summary>
        /// Add flags to json if present
        /// </summary>
        /// <param name="voxelDef"></param>
        /// <param name="voxelJson"></param>
        private static void AddFlagsIfNeeded(VoxelDefinition voxelDef, JSONClass voxelJson)
        {
            // Only a non-empty Flags collection produces a "flags" array, so voxels without flags
            // are serialized without that key.
            if(voxelDef.Flags.Count > 0)
            {
                var json_flags = new JSONArray();
                foreach (string flag in voxelDef.Flags)
                {
                    json_flags.Add(flag);
                }
                voxelJson["flags"] = json_flags;
            }
        }
    }
}
