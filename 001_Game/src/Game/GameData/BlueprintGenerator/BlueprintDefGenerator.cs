/*
 * Turns the voxels currently placed in a constructor scene into a BlueprintDefinition and
 * validates it against free-mode rules. Active voxels are gathered and shifted so their bounding
 * box starts at zero. They are then written into the JSON layout BlueprintDefinition reads and
 * parsed back through its JSON constructor. BlueprintDefChecker then decides whether the result
 * carries the definition or an error.
 */
using System.Collections.Generic;
using Game.GameData;
using Game.Logic.FreeMode.FreeModeRules;
using Game.Logic.Gameplay.Constructor;
using SimpleJSON;
using UnityEngine;

namespace Game.GameData.BlueprintGenerator
{

	public class BlueprintDefGenerator
	{
		public GeneratedBlueprint GenerateBlueprintDefinition(List<BaseFreeModeRule> rules, List<IVoxelController> vControllers)
		{
			var bpDef = GetBlueprintDefinition(vControllers);

			// The definition is built before validation, but on failure it is dropped and only the
			// error id and message are returned.
			var result = CheckBlueprintDefinition(rules, bpDef);
			
			return result;
		}

		private BlueprintDefinition GetBlueprintDefinition(List<IVoxelController> vControllers)
		{
			List<VoxelDefinition> finalVDefinitions;
			Dictionary<string, int> finalPalette;
			int width, height, depth, innerVoxels;

			ExtractModelData(vControllers, out finalVDefinitions, out finalPalette, out width, out height, out depth, out innerVoxels);
			JSONNode bpJSON = GenerateJson(width, height, depth, finalPalette, finalVDefinitions);
			BlueprintDefinition bp = new BlueprintDefinition(bpJSON);
			return bp;
		}

		private void ExtractModelData(List<IVoxelController> vControllers, out List<VoxelDefinition> finalVDefinitions, out Dictionary<string, int> finalPalette, out int width, out int height, out int depth, out int innerVoxels)
		{
			finalVDefinitions = new List<VoxelDefinition>();
			finalPalette = new Dictionary<string, int>();
			

			// Calculate width height and depth
			int minX = 11, minY = 15, minZ = 11, maxX = 0, maxY = 0, maxZ = 0;

            innerVoxels = 0;
			foreach (var voxelController in vControllers)
			{
				// Null or inactive controllers are skipped, so they affect neither the bounds nor
				// the palette.
				if (voxelController != null && voxelController.IsActiveAndEnabled)
				{
                    if(voxelController.IsInnerVoxel())
                    {
                        innerVoxels++;
                    }
                    // Positions are truncated to int before the bounds are taken and before
                    // normalisation.
                    int positionX = (int)voxelController.Definition.Position.x;
					int positionY = (int)voxelController.Definition.Position.y;
					int positionZ = (int)voxelController.Definition.Position.z;

					if (positionX < minX)
					{
						minX = positionX;
					}
					if (positionY < minY)
					{
						minY = positionY;
					}
					if (positionZ < minZ)
					{
						minZ = positionZ;
					}

					if (positionX > maxX)
					{
						maxX = positionX;
					}
					if (positionY > maxY)
					{
						maxY = positionY;
					}
					if (positionZ > maxZ)
					{
						maxZ = positionZ;
					}

					// Copies position and colour into a new FreeVoxelDefinition, so the shift
					// below changes only these copies and not the controller's Definition.
					FreeVoxelDefinition defFinal = new FreeVoxelDefinition(positionX, positionY, positionZ, voxelController.Definition.Color);

					finalVDefinitions.Add(defFinal);

					if (!finalPalette.ContainsKey(defFinal.Color))
					{
						// Each new colour gets the next 1-based number in order of first
						// appearance. GenerateJson subtracts 1 from it to get the palette index.
						finalPalette.Add(defFinal.Color, finalPalette.Keys.Count + 1);
					}
				}
			}

			// The size counts both ends of the bounding box. For example, voxels at x = 2 and x =
			// 5 give width 4.
			width = maxX - minX + 1;
			height = maxY - minY + 1;
			depth = maxZ - minZ + 1;


			// normalize model VoxelDefinitions to 0 index
			foreach (var vDefinition in finalVDefinitions)
			{
				// Shifts every voxel so the minimum corner becomes 0. For example, with minX 2, x
				// = 5 becomes 3.
				vDefinition.Position = new Vector3(vDefinition.Position.x - minX, vDefinition.Position.y - minY, vDefinition.Position.z - minZ);
			}
		}

		private JSONNode GenerateJson(int width, int height, int depth, Dictionary<string, int> finalPalette, List<VoxelDefinition> finalVDefinitions)
		{
			// Generated blueprints always get version 1 and fixedRows 0.
			JSONNode bpJSON = JSON.Parse("{}");
			bpJSON["version"].AsInt = 1;
			bpJSON["fixedRows"].AsInt = 0;


			//Generate size JSON
			JSONNode size = JSON.Parse("{}");
			size["x"].AsInt = width;
			// Uses the same axis swap as BlueprintDefinition: size.y holds the depth and size.z
			// the height.
			size["y"].AsInt = depth;
			size["z"].AsInt = height;

			bpJSON.Add("size", size);
			// Finish generateSize JSON

			// Generate palette JSON
			JSONArray palette = new JSONArray();
			foreach (string color in finalPalette.Keys)
			{
				// Palette entries are stored with a leading #, which is added when the key lacks
				// one. finalPalette keeps the key as it was, and voxel colours are looked up by
				// that key.
				if (color.IndexOf("#") == 0)
				{
					palette.Add(color);
				}
				else
				{
					palette.Add("#" + color); // MANDAR ESTO COMO # + COLOR
				}
			}

			bpJSON.Add("palette", palette);
			// FINISH generate palette JSON

			// GENEERATE VOXELS DEFINITION
			JSONArray voxelsDef = new JSONArray();

			foreach (VoxelDefinition def in finalVDefinitions)
			{
				JSONNode defJSON = JSON.Parse("{}");

				// Normalized finished position inserting in pseudo-string-float
				defJSON["position"] = string.Format("{0}|{1}|{2}", def.Position.x, def.Position.z, def.Position.y);
				// Turns the 1-based palette number back into a 0-based index. For example, the
				// second colour seen has number 2 and is written as 1.
				defJSON["color"].AsInt = finalPalette[def.Color] - 1;

				voxelsDef.Add(defJSON);
			}
			bpJSON.Add("voxels", voxelsDef);

			return bpJSON;
		}

		private GeneratedBlueprint CheckBlueprintDefinition(List<BaseFreeModeRule> rules, BlueprintDefinition bpDef)
		{
			var blueprintRuleError = BlueprintDefChecker.CheckBlueprint(rules, bpDef);
			if (blueprintRuleError != null)
				return new GeneratedBlueprint { ErrorMsg = blueprintRuleError.ErrorMsg, ErrorId = blueprintRuleError.ErrorId };
			else
				return new GeneratedBlueprint { BpDef = bpDef };
		}
	}
}
