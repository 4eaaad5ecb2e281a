using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

namespace Game.GameData.BlueprintGenerator
{
	public class BlueprintDifficultyCalculator
	{
		public static string GetDifficulty(List<VoxelDefinition> voxels, IEnumerable<Color> palette)
		{
			var difficultyNumber = GetDifficultyNumber(voxels, palette.Select(ColorUtility.ToHtmlStringRGB), 0);
			return NumberToDifficulty(difficultyNumber);
		}

		public static string GetDifficulty(List<VoxelDefinition> voxels, IEnumerable<string> palette)
		{
			var difficultyNumber = GetDifficultyNumber(voxels, palette, 0);
			return NumberToDifficulty(difficultyNumber);
		}

		private static float GetDifficultyNumber(List<VoxelDefinition> voxels, IEnumerable<string> palette, int fixedRows)
		{
			var visibleVoxels = voxels.Where(vd => vd.Position.z >= fixedRows);
			return GetModelColorLevel(palette.ToList(), visibleVoxels) + GetModelPositionLevel(visibleVoxels);
		}

		/***
		 * Based on the difference between colors, give a value to the color component of the Difficulty Level
		 */
		private static float GetModelColorLevel(List<string> pallete, IEnumerable<VoxelDefinition> voxels)
		{
			float levelColor = 0;

			var colorNumber = pallete.ToDictionary(ColorUtils.FormatColorString, c => 0);

			foreach (var vd in voxels)
			{
				colorNumber[vd.Color]++;
			}

			for (int i = 0; i < pallete.Count; i++)
			{
				var hex1 = pallete[i];
				var color1 = ColorUtils.HexToColor(hex1);

				for (int j = i + 1; j < pallete.Count; j++)
				{
					var hex2 = pallete[j];
					var color2 = ColorUtils.HexToColor(hex2);

					// What is actually calculated is how different those two colors are.
					var colorDiff = ColorUtils.CalculateSimilarityNumber(color1, color2);

					var hex1Count = colorNumber[ColorUtils.FormatColorString(hex1)];
					var hex2Count = colorNumber[ColorUtils.FormatColorString(hex2)];

					var colorLevelMultiplier = hex1Count * hex2Count;

					levelColor += colorDiff * colorLevelMultiplier;
				}
			}

			return levelColor;
		}

		/***
		 * Based on the distance between voxel positions, give a value to the position component of the Difficulty Level
		 */
		private static float GetModelPositionLevel(IEnumerable<VoxelDefinition> voxels)
		{
			var size = 600f;
			float levelPosition = 0f;
			//It iterates all combination of voxels
			foreach (var position in voxels)
			{
				float levelPositionItem = size;
				foreach (var innerposition in voxels)
				{
					//Calculates the distance on X for two voxels on X and Z, and it removes part of level, because they are easier
					if (Math.Abs((int)position.Position.x - (int)innerposition.Position.x) == 1)
					{
						if ((int)position.Position.z == (int)innerposition.Position.z)
						{
							if ((int)position.Position.y == (int)innerposition.Position.y)
							{
								levelPositionItem -= size / 2 / 4;
								continue;
							}
						}
					}
					//Calculates the distance on Z for two voxels on X and Z, and it removes part of level, because they are easier		
					if (Math.Abs((int)position.Position.z - (int)innerposition.Position.z) == 1)
					{
						if ((int)position.Position.x == (int)innerposition.Position.x)
						{
							if ((int)position.Position.y == (int)innerposition.Position.y)
							{
								levelPositionItem -= size / 2 / 4;
								continue;
							}
						}
					}
					//Calculates the distance on Y for two voxels on Y and X, and it removes part of the level, because they are easier.
					if ((int)position.Position.y - (int)innerposition.Position.y == 1)
					{
						if ((int)position.Position.x == (int)innerposition.Position.x)
						{
							if ((int)position.Position.z == (int)innerposition.Position.z)
							{
								levelPositionItem -= size / 2;
							}
						}
					}
				}

				levelPosition += levelPositionItem;
			}

			return levelPosition;
		}

		/***
		 * Given a number, Return the difficulty of the model
		 */
		private static string NumberToDifficulty(float difficultyNumber)
		{
			if (difficultyNumber < 20000)
			{
				return "Very Easy";
			}

			if (difficultyNumber < 50000)
			{
				return "Easy";
			}

			if (difficultyNumber < 150000)
			{
				return "Medium";
			}

			if (difficultyNumber < 500000)
			{
				return "Hard";
			}

			return "Very Hard";
		}
	}
}
