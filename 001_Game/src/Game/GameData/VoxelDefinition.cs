/*
 * One voxel of a blueprint: where it goes, its colour from the blueprint's palette, and its flags
 * ("optional": the model is complete without it). In the blueprint's JSON the position is
 * "x|z|y", with the height last.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace Game.GameData
{
    public class VoxelDefinition
    {
        public const string OptionalFlag = "optional";

        public VoxelDefinition(JSONNode data, string[] palette)
        {
            var position = data["position"].Value.Split('|');
            Position = new Vector3(int.Parse(position[0]), int.Parse(position[2]), int.Parse(position[1]));
            Color = palette[data["color"].AsInt];
            Flags = new List<string>();
            var flags = data["flags"];
            if (flags != null)
            {
                foreach (JSONNode flag in flags.AsArray)
                {
                    Flags.Add(flag.Value);
                }
            }
        }

        protected VoxelDefinition(Vector3 position, string color)
        {
            Position = position;
            Color = color;
            Flags = new List<string>();
        }

        public Vector3 Position { get; set; }

        public string Color { get; set; }

        public List<string> Flags { get; private set; }

        public bool IsOptional()
        {
            return Flags.Contains(OptionalFlag);
        }
    }
}
