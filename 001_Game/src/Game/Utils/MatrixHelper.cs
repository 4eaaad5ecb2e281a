/*
 * A model held as a 3D matrix indexed [x][y][z] (y is the height): creates it empty, puts and reads
 * an element at a position (outside the matrix reads as empty), lists what it holds, one height
 * layer, or the six direct neighbours of a cell keyed by the face they touch.
 */
using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game.Utils
{
    public class MatrixHelper
    {
        public List<List<List<T>>> InitMatrix<T>(int width, int height, int depth)
        {
            var matrix = new List<List<List<T>>>(width);
            for (int x = 0; x < width; x++)
            {
                var column = new List<List<T>>(height);
                for (int y = 0; y < height; y++)
                {
                    var row = new List<T>(depth);
                    for (int z = 0; z < depth; z++)
                    {
                        row.Add(default(T));
                    }
                    column.Add(row);
                }
                matrix.Add(column);
            }
            return matrix;
        }

        public void AddElement<T>(List<List<List<T>>> matrix, Vector3 position, T element)
        {
            int x, y, z;
            if (!TryGetIndex(matrix, position, out x, out y, out z))
            {
                Debug.LogWarningFormat("MatrixHelper: position {0} is outside the matrix", position);
                return;
            }
            matrix[x][y][z] = element;
        }

        public T GetElement<T>(List<List<List<T>>> matrix, Vector3 position)
        {
            int x, y, z;
            if (!TryGetIndex(matrix, position, out x, out y, out z))
            {
                return default(T);
            }
            return matrix[x][y][z];
        }

        /// <summary>
        /// Every element set in the matrix (empty cells are skipped), in x, then y, then z order.
        /// </summary>
        public List<T> GetElements<T>(List<List<List<T>>> matrix)
        {
            var elements = new List<T>();
            if (matrix == null)
            {
                return elements;
            }
            foreach (var column in matrix)
            {
                foreach (var row in column)
                {
                    foreach (var element in row)
                    {
                        if (!IsEmpty(element))
                        {
                            elements.Add(element);
                        }
                    }
                }
            }
            return elements;
        }

        /// <summary>
        /// The elements set on the layer at height y, in x then z order.
        /// </summary>
        public List<T> GetElementsByY<T>(List<List<List<T>>> matrix, int y)
        {
            var elements = new List<T>();
            foreach (var column in matrix)
            {
                if (y < 0 || y >= column.Count)
                {
                    continue;
                }
                foreach (var element in column[y])
                {
                    if (!IsEmpty(element))
                    {
                        elements.Add(element);
                    }
                }
            }
            return elements;
        }

        /// <summary>
        /// The elements set in the six cells that share a face with the given one, keyed by that
        /// face; a face whose cell is empty or outside the matrix has no entry.
        /// </summary>
        public Dictionary<Voxel.Side, T> GetDirectNeighbours<T>(List<List<List<T>>> matrix, Vector3 position)
        {
            var neighbours = new Dictionary<Voxel.Side, T>();
            foreach (var face in Voxel.Direction)
            {
                if (face.Key == Voxel.Side.None)
                {
                    continue;
                }
                T element = GetElement(matrix, position + face.Value);
                if (!IsEmpty(element))
                {
                    neighbours.Add(face.Key, element);
                }
            }
            return neighbours;
        }

        private static bool TryGetIndex<T>(List<List<List<T>>> matrix, Vector3 position, out int x, out int y, out int z)
        {
            x = Mathf.RoundToInt(position.x);
            y = Mathf.RoundToInt(position.y);
            z = Mathf.RoundToInt(position.z);
            return matrix != null
                   && x >= 0 && x < matrix.Count
                   && y >= 0 && y < matrix[x].Count
                   && z >= 0 && z < matrix[x][y].Count;
        }

        /// <summary>
        /// Empty cell: the default value, or a destroyed Unity object (which compares equal to null).
        /// </summary>
        private static bool IsEmpty<T>(T element)
        {
            if (ReferenceEquals(element, null))
            {
                return true;
            }
            var unityObject = element as Object;
            if (!ReferenceEquals(unityObject, null))
            {
                return unityObject == null;
            }
            return EqualityComparer<T>.Default.Equals(element, default(T));
        }
    }
}
