// Stand-in for the LoopScrollRect plugin (stubs/Plugins/LoopScrollRect), in the form the game uses: a
// vertical ScrollRect filled from prefab pools. Each refill puts one cell per item under content (from
// the item type's pool, else a new instance of its prefab), tells the cell its index, then reports it, and
// lays the content out at once.
// Its normalizedPosition runs from 0 at the first item to 1 at the last (y), as the plugin's does.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>The owner of a loop scroll: it says which prefab type shows each item.</summary>
    public interface ILoopScrollContainer
    {
        string GetTypeForItem(int itemIdx);
    }

    /// <summary>A cell component that is told which item it shows.</summary>
    public interface ICellIndexable
    {
        void SetScrollCellIndex(int idx);
    }

    public class LoopVerticalScrollRect : ScrollRect
    {
        /// <summary>Number of items; a refill shows this many cells.</summary>
        public int totalCount;

        /// <summary>Called with each cell's object after its index is set.</summary>
        public Action<GameObject> OnItemCreated;

        ILoopScrollContainer container;
        readonly Dictionary<string, string> prefabPaths = new Dictionary<string, string>();
        readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        readonly Dictionary<string, Stack<GameObject>> pools = new Dictionary<string, Stack<GameObject>>();
        readonly List<KeyValuePair<string, GameObject>> cells = new List<KeyValuePair<string, GameObject>>();

        /// <summary>Position with y from 0 (first item at the top) to 1 (last item at the bottom).</summary>
        public new Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, 1f - verticalNormalizedPosition); }
            set
            {
                horizontalNormalizedPosition = value.x;
                verticalNormalizedPosition = 1f - value.y;
            }
        }

        /// <summary>Sets the owner and the prefab (a Resources path) for each item type.</summary>
        public void InitializePrefabsPool(ILoopScrollContainer container, Dictionary<string, string> prefabNames)
        {
            this.container = container;
            foreach (var pair in prefabNames)
            {
                prefabPaths[pair.Key] = pair.Value;
            }
        }

        /// <summary>Puts every cell back into its pool and forgets the items.</summary>
        public void ClearCells()
        {
            ReturnCells();
            totalCount = 0;
        }

        /// <summary>Shows every item, scrolled so that item <paramref name="offset"/> is at the top.</summary>
        public void RefillCells(int offset = 0)
        {
            Fill();
            normalizedPosition = new Vector2(normalizedPosition.x, Fraction(offset));
        }

        /// <summary>Shows every item, scrolled so that the item <paramref name="offset"/> places before the last is at the bottom.</summary>
        public void RefillCellsFromEnd(int offset = 0)
        {
            Fill();
            normalizedPosition = new Vector2(normalizedPosition.x, Fraction(totalCount - 1 - offset));
        }

        float Fraction(int index)
        {
            if (totalCount <= 1)
            {
                return 0f;
            }
            return Mathf.Clamp01((float)index / (totalCount - 1));
        }

        void Fill()
        {
            ReturnCells();
            Transform parent = content != null ? (Transform)content : transform;
            for (int i = 0; i < totalCount; i++)
            {
                string type = TypeOf(i);
                GameObject cell = TakeCell(type, parent);
                if (cell == null)
                {
                    continue;
                }
                cells.Add(new KeyValuePair<string, GameObject>(type, cell));
                foreach (ICellIndexable indexable in cell.GetComponents<ICellIndexable>())
                {
                    indexable.SetScrollCellIndex(i);
                }
                if (OnItemCreated != null)
                {
                    OnItemCreated(cell);
                }
            }
            if (content != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(content); // the content takes the cells' size at once, as the plugin sizes it
            }
        }

        string TypeOf(int index)
        {
            if (container != null)
            {
                return container.GetTypeForItem(index);
            }
            foreach (string type in prefabPaths.Keys)
            {
                return type;
            }
            return string.Empty;
        }

        GameObject TakeCell(string type, Transform parent)
        {
            Stack<GameObject> pool;
            if (pools.TryGetValue(type, out pool))
            {
                while (pool.Count > 0)
                {
                    GameObject pooled = pool.Pop();
                    if (pooled != null)
                    {
                        pooled.transform.SetParent(parent, false);
                        pooled.transform.SetAsLastSibling();
                        pooled.SetActive(true);
                        return pooled;
                    }
                }
            }

            GameObject prefab = PrefabOf(type);
            if (prefab == null)
            {
                Debug.LogError("LoopVerticalScrollRect: no prefab for item type " + type);
                return null;
            }
            GameObject cell = Instantiate(prefab, parent, false);
            cell.SetActive(true);
            return cell;
        }

        GameObject PrefabOf(string type)
        {
            GameObject prefab;
            if (!prefabs.TryGetValue(type, out prefab) || prefab == null)
            {
                string path;
                prefab = prefabPaths.TryGetValue(type, out path) ? Resources.Load<GameObject>(path) : null;
                prefabs[type] = prefab;
            }
            return prefab;
        }

        void ReturnCells()
        {
            foreach (var cell in cells)
            {
                if (cell.Value == null)
                {
                    continue;
                }
                cell.Value.SetActive(false);
                Stack<GameObject> pool;
                if (!pools.TryGetValue(cell.Key, out pool))
                {
                    pool = new Stack<GameObject>();
                    pools[cell.Key] = pool;
                }
                pool.Push(cell.Value);
            }
            cells.Clear();
        }
    }
}
