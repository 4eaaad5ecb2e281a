/*
 * Loads one prefab by path and instantiates it under every placeholder, one per frame at Start or
 * all at once through the Spawn context-menu command; Clean removes the placeholders' children.
 */
using System.Collections;
using UnityEngine;
using Garvotor.Utils.Assets;

public class PrefabSpawner : MonoBehaviour
{
    public string PrefabPath;
    public Transform[] PlaceHolders;

    [ContextMenu("Spawn")]
    void Spawn()
    {
        var prefab = AssetsManager.LoadPrefab(PrefabPath);
        foreach (var ph in PlaceHolders)
            GameObject.Instantiate(prefab, ph);
    }

    [ContextMenu("Clean")]
    void Clean()
    {
        foreach (var ph in PlaceHolders)
            Game.Utils.UnityUtils.DestroyChildren(ph);
    }

    public void Start()
    {
        StartCoroutine(SpawnPrefabs());
    }

    IEnumerator SpawnPrefabs()
    {
        GameObject prefab = AssetsManager.LoadPrefab(PrefabPath);
        foreach (var ph in PlaceHolders)
        {
            // Yielding before each spawn spreads the work over frames, so the first copy appears
            // one frame after Start.
            yield return null;
            GameObject.Instantiate(prefab, ph);
        }
    }
}
