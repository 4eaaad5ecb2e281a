/*
 * Pools of instantiated prefabs, one per Resources path. An object of a pool is free while it is
 * inactive: returning one deactivates it and parks it under a hidden holder kept across scenes,
 * and an object that switches itself off when done (a finished effect) is free again too. Taking
 * from a pool with no free object grows it by its inflation rule. Objects destroyed with their
 * users are forgotten.
 */
using System.Collections.Generic;
using Garvotor.Utils.Assets;
using UnityEngine;

namespace Game.Utils
{
    public enum PoolInflationType
    {
        /// <summary>Grow by a fixed number of objects.</summary>
        INCREMENT,

        /// <summary>Grow by as many objects as the pool holds.</summary>
        DOUBLE
    }

    public class ResourceManager
    {
        private const int DefaultInflation = 1;

        private static ResourceManager _instance;

        private readonly Dictionary<string, Pool> _pools = new Dictionary<string, Pool>();

        private readonly Dictionary<GameObject, Pool> _owners = new Dictionary<GameObject, Pool>();

        private Transform _holder;

        public static ResourceManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ResourceManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Creates the pool of a prefab path holding initialSize free objects; a pool that exists
        /// is topped up to that size.
        /// </summary>
        public void InitPool(string path, int initialSize, PoolInflationType inflationType, int inflation)
        {
            Pool pool;
            if (!_pools.TryGetValue(path, out pool))
            {
                var prefab = AssetsManager.LoadPrefab(path);
                if (prefab == null)
                {
                    Debug.LogErrorFormat("ResourceManager: no prefab at {0}", path);
                    return;
                }
                pool = new Pool(prefab, inflationType, inflation);
                _pools.Add(path, pool);
            }

            DropDestroyed(pool);
            while (pool.Objects.Count < initialSize)
            {
                Park(Create(pool));
            }
        }

        /// <summary>
        /// A free object of the path's pool, active and unparented. A path without a pool gets one
        /// at first use, initialSize objects ahead, growing one at a time.
        /// </summary>
        public GameObject GetObjectFromPool(string path, int initialSize = 1)
        {
            Pool pool;
            if (!_pools.TryGetValue(path, out pool))
            {
                InitPool(path, initialSize, PoolInflationType.INCREMENT, DefaultInflation);
                if (!_pools.TryGetValue(path, out pool))
                {
                    return null;
                }
            }

            DropDestroyed(pool);
            var pooled = pool.Objects.Find(o => !o.activeSelf);
            if (pooled == null)
            {
                int growth = pool.InflationType == PoolInflationType.DOUBLE
                    ? Mathf.Max(1, pool.Objects.Count)
                    : Mathf.Max(1, pool.Inflation);
                for (int i = 0; i < growth; i++)
                {
                    Park(Create(pool));
                }
                pooled = pool.Objects.Find(o => !o.activeSelf);
            }

            pooled.transform.SetParent(null, false);
            pooled.SetActive(true);
            return pooled;
        }

        /// <summary>
        /// Frees the object; one no pool made (or whose pool was removed) is destroyed.
        /// </summary>
        public void ReturnObjectToPool(GameObject pooled)
        {
            if (pooled == null)
            {
                return;
            }

            if (!_owners.ContainsKey(pooled))
            {
                Object.Destroy(pooled);
                return;
            }

            Park(pooled);
        }

        /// <summary>
        /// Destroys the free objects of the path's pool and forgets the pool; objects in use stay
        /// with their users and are destroyed if returned.
        /// </summary>
        public void RemovePool(string path)
        {
            Pool pool;
            if (!_pools.TryGetValue(path, out pool))
            {
                return;
            }

            _pools.Remove(path);
            foreach (var pooled in pool.Objects)
            {
                _owners.Remove(pooled);
                if (pooled != null && !pooled.activeSelf)
                {
                    Object.Destroy(pooled);
                }
            }
            pool.Objects.Clear();
        }

        private GameObject Create(Pool pool)
        {
            var pooled = Object.Instantiate(pool.Prefab);
            pooled.name = pool.Prefab.name;
            pool.Objects.Add(pooled);
            _owners[pooled] = pool;
            return pooled;
        }

        private void Park(GameObject pooled)
        {
            pooled.SetActive(false);
            pooled.transform.SetParent(Holder, false);
        }

        private void DropDestroyed(Pool pool)
        {
            for (int i = pool.Objects.Count - 1; i >= 0; i--)
            {
                var pooled = pool.Objects[i];
                if (pooled == null)
                {
                    _owners.Remove(pooled);
                    pool.Objects.RemoveAt(i);
                }
            }
        }

        private Transform Holder
        {
            get
            {
                if (_holder == null)
                {
                    var holder = new GameObject("ResourceManagerPool");
                    holder.SetActive(false);
                    Object.DontDestroyOnLoad(holder);
                    _holder = holder.transform;
                }
                return _holder;
            }
        }

        private class Pool
        {
            public readonly GameObject Prefab;
            public readonly PoolInflationType InflationType;
            public readonly int Inflation;
            public readonly List<GameObject> Objects = new List<GameObject>();

            public Pool(GameObject prefab, PoolInflationType inflationType, int inflation)
            {
                Prefab = prefab;
                InflationType = inflationType;
                Inflation = inflation;
            }
        }
    }
}
