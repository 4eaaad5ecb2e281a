/*
 * Keeps blueprint definitions as JSON and their preview images as PNG under the app's persistent
 * cache folder, and holds recently used textures in memory. Every lookup first runs
 * CheckCacheVersion, which deletes a blueprint's cached JSON and PNG when its stored version file
 * is older than the requested version. The lookup then falls through memory, disk and finally the
 * server or a rendered portrait. Definitions that come back from the server are written to disk
 * through CacheBlueprintDefinition. Bulk requests run as coroutines that batch server calls and
 * render missing images one at a time.
 */
namespace Game.Blueprints {
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Garvotor.Utils;
using Game.Data.Challenge;
using Game.GameData;
using Game.Logic;
using Game.PlayerData;
using Game.UI;
using Game.Utils;
using Game.Utils.Collections;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Rendering;
public class BlueprintsManager : MonoBehaviourSingleton<BlueprintsManager>, IBlueprintsManager {
	private const int MIN_MEMORY_REQUIRED = 1000;
	private const int MIN_SCREEN_RES_REQUIRED = 1000;
	private const int MAX_MEMORY_REQUIRED = 1500;
	private const int MAX_SCREEN_RES_REQUIRED = 2200;
	private const string STAGE_THUMBNAILS_FOLDER_NAME = "stage-thumbnails";
	private const string CLIENT_CACHE_FILE = "client_cache.version";
	private const string MIN_CACHE_VERSION = "2.0.1";
	public const int MODEL_PORTRAIT_MAX_SIZE = 256;
	private const int MODEL_PORTRAIT_SIZE = 256;
	private const int RequestBatchSize = 10;
	private const int PreviewBatchSize = 1;
	private string cacheFolderPath;
	private string cacheThumbnailsFolderPath;
	private int previewsCount;
	private const int TEXTURE_CACHE_MAX = 100;
	/// <summary>
	/// Texture memory cache keyed by blueprint id and shared by GetBlueprintTexture and
	/// GetBlueprintThumbnail, so whichever image was loaded first for an id is what both return
	/// until it is evicted or cleared.
	/// </summary>
	private readonly LinkedDictionary<string, Texture2D> texturesMemoryCache = new LinkedDictionary<string, Texture2D>();

	public int ModelPortraitSize {
		get;
		private set;
	}

	/// <summary>
	/// A device that passes both the low and the high test, such as one with 800 MB of memory and a
	/// 2400-pixel-wide screen, is not medium.
	/// </summary>
	public static bool IsMediumPerformanceDevice() {
		return !(IsLowPerformanceDevice() || IsHighPerformanceDevice());
	}

	/// <summary>
	/// systemMemorySize is in megabytes; any one of the three values under 1000 makes the device
	/// low.
	/// </summary>
	public static bool IsLowPerformanceDevice() {
		return SystemInfo.systemMemorySize < 1000 || Screen.height < 1000 || Screen.width < 1000;
	}

	public static bool IsHighPerformanceDevice() {
		return SystemInfo.systemMemorySize > MAX_MEMORY_REQUIRED || Screen.height > MAX_SCREEN_RES_REQUIRED || Screen.width > MAX_SCREEN_RES_REQUIRED;
	}

	/// <summary>
	/// Sets cacheFolderPath and cacheThumbnailsFolderPath; every cache method builds its file paths
	/// from them, so nothing else may be called before this has run.
	/// </summary>
	protected override void Initialize() {
		CalculateModelPortraitSize();
		CreateFolderDirectories();
	}

	/// <summary>
	/// Low is tested before high, so a device matching both gets the halved size: 256 becomes 128
	/// on a low device, 512 on a high one, and stays 256 otherwise.
	/// </summary>
	private void CalculateModelPortraitSize() {
		ModelPortraitSize = MODEL_PORTRAIT_SIZE;
		if (IsLowPerformanceDevice()) {
			ModelPortraitSize /= 2;
		} else if (IsHighPerformanceDevice()) {
			ModelPortraitSize *= 2;
		}
	}

	/// <summary>
	/// CreateDirectory does nothing when the folder already exists, so this can be repeated; the
	/// thumbnails folder sits inside the cache folder, which is why ClearCache has to recreate
	/// both.
	/// </summary>
	private void CreateFolderDirectories() {
		cacheFolderPath = Path.Combine(Application.persistentDataPath, "cache");
		Directory.CreateDirectory(cacheFolderPath);
		cacheThumbnailsFolderPath = Path.Combine(cacheFolderPath, STAGE_THUMBNAILS_FOLDER_NAME);
		Directory.CreateDirectory(cacheThumbnailsFolderPath);
	}

	public void ClearTextureMemoryCache() {
		texturesMemoryCache.Clear();
	}

	private void AddTextureToMemoryCache(string bpName, Texture2D text) {
		// Eviction only starts once the count exceeds TEXTURE_CACHE_MAX, so up to 101 entries are
		// held; adding another then removes the entry at Keys[0].
		if (texturesMemoryCache.Count > TEXTURE_CACHE_MAX) {
			texturesMemoryCache.Remove(texturesMemoryCache.Keys[0]);
		}
		texturesMemoryCache[bpName] = text;
	}

	/// <summary>
	/// Callers check IsCached first; the indexer is not guarded against a missing id.
	/// </summary>
	private Texture2D GetTextureFromMemoryCache(string bpName) {
		return texturesMemoryCache[bpName];
	}

	private bool IsCached(string bpName) {
		return texturesMemoryCache.ContainsKey(bpName);
	}

	/// <summary>
	/// The version check runs before the file test, so a stale JSON is deleted and fetched again. A
	/// disk hit is parsed and wrapped directly with no server call; a miss asks the server and
	/// caches the reply in OnBlueprintReceived before filling the result.
	/// </summary>
	public AsyncResult<BlueprintDefinition> GetBlueprintDefinition(string blueprintId, int blueprintVersion) {
		CheckCacheVersion(blueprintId, blueprintVersion);
		if (FileExist(blueprintId)) {
			return new AsyncResult<BlueprintDefinition>(CreateBlueprintDefinitionFromFile(blueprintId));
		}
		var result = new AsyncResult<BlueprintDefinition>();
		GameInstances.commandsManager.GetBlueprint(blueprintId, delegate(BlueprintDefinition blueprint) {
			OnBlueprintReceived(blueprint, result);
		});
		return result;
	}

	private BlueprintDefinition CreateBlueprintDefinitionFromFile(string blueprintId) {
		string blueprintJsonFilePath = Path.Combine(cacheFolderPath, blueprintId + ".json");
		return new BlueprintDefinition(JSON.Parse(File.ReadAllText(blueprintJsonFilePath)));
	}

	private bool FileExist(string blueprintId) {
		string blueprintJsonFilePath = Path.Combine(cacheFolderPath, blueprintId + ".json");
		return File.Exists(blueprintJsonFilePath);
	}

	/// <summary>
	/// Same flow as GetBlueprintDefinition, but a miss goes to the personal blueprint command; both
	/// read and write the same cache files, so ids share one namespace.
	/// </summary>
	public AsyncResult<BlueprintDefinition> GetPersonalBlueprintDefinition(string blueprintId, int blueprintVersion) {
		CheckCacheVersion(blueprintId, blueprintVersion);
		string blueprintJsonFilePath = Path.Combine(cacheFolderPath, blueprintId + ".json");
		if (File.Exists(blueprintJsonFilePath)) {
			return new AsyncResult<BlueprintDefinition>(new BlueprintDefinition(JSON.Parse(File.ReadAllText(blueprintJsonFilePath))));
		}
		var result = new AsyncResult<BlueprintDefinition>();
		GameInstances.commandsManager.GetPersonalBlueprint(blueprintId, delegate(BlueprintDefinition blueprint) {
			OnBlueprintReceived(blueprint, result);
		});
		return result;
	}

	/// <summary>
	/// Writes the .version and .json files before filling the result, so anything that continues on
	/// completion can already read the definition from disk.
	/// </summary>
	private void OnBlueprintReceived(BlueprintDefinition blueprint, AsyncResult<BlueprintDefinition> result) {
		CacheBlueprintDefinition(blueprint);
		result.FillData(blueprint);
	}

	/// <summary>
	/// Lookup order is memory, then the rendered PNG in the main cache folder, then a coroutine
	/// that loads the definition and renders a portrait. Only a disk hit is added to the memory
	/// cache here.
	/// </summary>
	public AsyncResult<Texture2D> GetBlueprintTexture(string blueprintId, int blueprintVersion) {
		CheckCacheVersion(blueprintId, blueprintVersion);
		if (IsCached(blueprintId)) {
			return new AsyncResult<Texture2D>(GetTextureFromMemoryCache(blueprintId));
		}
		string cachePath = Path.Combine(cacheFolderPath, blueprintId + ".png");
		if (File.Exists(cachePath)) {
			return BlueprintTexture(blueprintId, cachePath);
		} else {
			var getBluePrintTexture = new AsyncResult<Texture2D>();
			StartCoroutine(GetBlueprintAndTexture(blueprintId, blueprintVersion, getBluePrintTexture));
			return getBluePrintTexture;
		}
	}

	/// <summary>
	/// The 2x2 size is only a starting value: LoadImage resizes the texture to the PNG, and its
	/// true argument marks it non-readable after upload, so its pixels can't be read back on the
	/// CPU.
	/// </summary>
	private AsyncResult<Texture2D> BlueprintTexture(string blueprintId, string cachePath) {
		var texture = new Texture2D(2, 2, TextureFormat.RGBA4444, false);
		texture.LoadImage(File.ReadAllBytes(cachePath), true);
		AddTextureToMemoryCache(blueprintId, texture);
		return new AsyncResult<Texture2D>(texture);
	}

	/// <summary>
	/// Same order as GetBlueprintTexture, but it reads the thumbnails folder and, on a miss,
	/// downloads from thumbnailUrl, falling back to rendering.
	/// </summary>
	public AsyncResult<Texture2D> GetBlueprintThumbnail(string blueprintId, int blueprintVersion, string thumbnailUrl) {
		CheckCacheVersion(blueprintId, blueprintVersion, true);
		if (IsCached(blueprintId)) {
			return new AsyncResult<Texture2D>(GetTextureFromMemoryCache(blueprintId));
		}
		string cachePath = Path.Combine(cacheThumbnailsFolderPath, blueprintId + ".png");
		if (File.Exists(cachePath)) {
			return BlueprintTexture(blueprintId, cachePath);
		} else {
			var getBluePrintTexture = new AsyncResult<Texture2D>();
			StartCoroutine(DownloadOrCreateThumbnail(blueprintId, blueprintVersion, thumbnailUrl, getBluePrintTexture));
			return getBluePrintTexture;
		}
	}

	/// <summary>
	/// autoDispose is off, so the downloader stays alive while WaitUntil polls it each frame. A
	/// downloaded image is returned and saved to the thumbnails folder, and any rendered PNG for
	/// the id in the main folder is deleted. A failed download, or one that gives no image, runs
	/// GetBlueprintAndTexture to completion inside this coroutine, which fills the same result.
	/// </summary>
	private IEnumerator DownloadOrCreateThumbnail(string blueprintId, int blueprintVersion, string thumbnailUrl, AsyncResult<Texture2D> result) {
		var imageDownloaderAndCache = new ImageDownloader(cacheImage: false);
		imageDownloaderAndCache.Download(thumbnailUrl);
		yield return new WaitUntil(() => IsImageDownloadComplete(imageDownloaderAndCache));
		if (imageDownloaderAndCache.IsOk) {
			Texture2D texture = imageDownloaderAndCache.Image;
			if (texture != null) {
				result.FillData(texture);
				CacheBlueprintTexture(blueprintId, blueprintVersion, texture, textureIsThumbnail: true);
				DeleteFileIfExists(Path.Combine(cacheFolderPath, blueprintId + ".png"));
			} else {
				yield return GetBlueprintAndTexture(blueprintId, blueprintVersion, result);
			}
		} else {
			yield return GetBlueprintAndTexture(blueprintId, blueprintVersion, result);
			if (result.Success) {
				result.FillData(result.Data);
			}
		}
		imageDownloaderAndCache = null;
	}

	/// <summary>
	/// The downloader is advanced by this Update call before IsDone is read, once per frame.
	/// </summary>
	private bool IsImageDownloadComplete(ImageDownloader imageDownloader) {
		imageDownloader.Update();
		return imageDownloader.IsDone;
	}

	/// <summary>
	/// Errors from either step are copied into getTexture, so the caller sees the failing step's
	/// code and message; the rendered texture is passed on without being written to disk here.
	/// </summary>
	private IEnumerator GetBlueprintAndTexture(string blueprintId, int blueprintVersion, AsyncResult<Texture2D> getTexture) {
		AsyncResult<BlueprintDefinition> getBlueprint = GetBlueprintDefinition(blueprintId, blueprintVersion);
		yield return getBlueprint;
		if (getBlueprint.Success) {
			AsyncResult<Texture2D> createTexture = CreateTexture(getBlueprint.Data);
			yield return createTexture;
			if (createTexture.Success) {
				getTexture.FillData(createTexture.Data);
			} else {
				getTexture.SetError(createTexture.ErrorCode, createTexture.ErrorMessage);
			}
		} else {
			getTexture.SetError(getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
		}
	}

	private AsyncResult<Texture2D> CreateTexture(BlueprintDefinition blueprint) {
		var result = new AsyncResult<Texture2D>();
		// previewsCount counts portraits in progress. It is raised before Create, so the first of
		// two overlapping renders gets 1 and the second gets 2, and OnTextureCreated lowers it
		// again after removing the portrait object.
		ModelPortraitManager preview = ModelPortraitManager.Create(blueprint, null, ++previewsCount);
		preview.GenerateAndSaveThumb(0f, delegate(Texture2D texture) {
			OnTextureCreated(preview, texture, result);
		});
		return result;
	}

	private void OnTextureCreated(ModelPortraitManager preview, Texture2D texture, AsyncResult<Texture2D> result) {
		previewsCount--;
		preview.Remove();
		result.FillData(texture);
	}

	/// <summary>
	/// Runs the version check first, so a stale PNG in the target folder is deleted before the new
	/// one is written. The .version file is not touched here; only CacheBlueprintDefinition writes
	/// it.
	/// </summary>
	public void CacheBlueprintTexture(string blueprintId, int blueprintVersion, Texture2D texture, bool textureIsThumbnail = false) {
		CheckCacheVersion(blueprintId, blueprintVersion, textureIsThumbnail);
		string cacheFolder = textureIsThumbnail ? cacheThumbnailsFolderPath : cacheFolderPath;
		File.WriteAllBytes(Path.Combine(cacheFolder, blueprintId + ".png"), texture.EncodeToPNG());
	}

	/// <summary>
	/// The .version file written here is what CheckCacheVersion compares against; it is written
	/// before the JSON.
	/// </summary>
	private void CacheBlueprintDefinition(BlueprintDefinition blueprint) {
		File.WriteAllText(Path.Combine(cacheFolderPath, blueprint.Id + ".version"), blueprint.Version.ToString());
		File.WriteAllText(Path.Combine(cacheFolderPath, blueprint.Id + ".json"), blueprint.ToJson().ToString());
	}

	/// <summary>
	/// Runs CreateBlueprintsTextures through a BatchEnumerator with GetBlueprints as the loader;
	/// the result's data is how many identifiers ended up with a texture.
	/// </summary>
	public AsyncResult<int> PrepareBlueprintsTextures(List<Tuple<string, int>> identifiers) {
		var result = new AsyncResult<int>();
		StartCoroutine(new BatchEnumerator(CreateBlueprintsTextures(identifiers, result, GetBlueprints), 0.25f, 5));
		return result;
	}

	/// <summary>
	/// Only ids without a cached JSON are requested. The reply is rebuilt in the order of
	/// blueprintsIds, taking the server copy when present and reading the disk file otherwise; an id
	/// found in neither is left out. For ids a and b with only a on disk, the server is asked for b
	/// and the list becomes a from disk, then b from the server. All entries, disk copies included, are rewritten by
	/// OnBlueprintsReceived.
	/// </summary>
	public AsyncResult<List<BlueprintDefinition>> GetBlueprints(List<string> blueprintsIds) {
		var result = new AsyncResult<List<BlueprintDefinition>>();
		List<string> notCachedBlueprintIds = new List<string>();
		foreach (var blueprintId in blueprintsIds) {
			if (!FileExist(blueprintId)) {
				notCachedBlueprintIds.Add(blueprintId);
			}
		}
		GameInstances.commandsManager.GetBlueprints(notCachedBlueprintIds, delegate(List<BlueprintDefinition> blueprints) {
			var loadedBlueprints = new List<BlueprintDefinition>();
			foreach (var blueprintId in blueprintsIds) {
				var bp = blueprints.FirstOrDefault(b => b.Id == blueprintId);
				if (bp != null || FileExist(blueprintId)) {
					loadedBlueprints.Add(bp ?? CreateBlueprintDefinitionFromFile(blueprintId));
				}
			}

			OnBlueprintsReceived(loadedBlueprints, result);
		});
		return result;
	}

	public AsyncResult<int> PreparePersonalBlueprintsTextures(List<Tuple<string, int>> identifiers) {
		var result = new AsyncResult<int>();
		StartCoroutine(new BatchEnumerator(CreateBlueprintsTextures(identifiers, result, GetPersonalBlueprints), 0.25f, 5));
		return result;
	}

	/// <summary>
	/// Unlike GetBlueprints, this always asks the server for every id, with no disk check.
	/// </summary>
	private AsyncResult<List<BlueprintDefinition>> GetPersonalBlueprints(List<string> identifiers) {
		var result = new AsyncResult<List<BlueprintDefinition>>();
		GameInstances.commandsManager.GetPersonalBlueprints(identifiers, delegate(List<BlueprintDefinition> blueprints) {
			OnBlueprintsReceived(blueprints, result);
		});
		return result;
	}

	/// <summary>
	/// Works in passes, yielding a frame per item in the first two. Pass one runs the version check
	/// and counts ids whose PNG is already in the main cache folder. Pass two loads JSON from disk
	/// for the rest. Pass three fetches what remains in batches of RequestBatchSize. Every
	/// collected definition is then rendered, and each success adds one to count. Progress is count
	/// over all identifiers: with 10 ids and 4 PNGs on disk it reads 0.4 after pass one.
	/// </summary>
	private IEnumerator CreateBlueprintsTextures(List<Tuple<string, int>> identifiers, AsyncResult<int> result, Func<List<string>, AsyncResult<List<BlueprintDefinition>>> LoadBlueprints) {
		int count = 0;
		result.SetGetProgress(() => count / (float)identifiers.Count);
		var missingTexturesIds = new List<string>();
		foreach (var identifier in identifiers) {
			string blueprintId = identifier.Item1;
			int blueprintVersion = identifier.Item2;
			CheckCacheVersion(blueprintId, blueprintVersion);
			var cachePath = Path.Combine(cacheFolderPath, blueprintId + ".png");
			if (File.Exists(cachePath)) {
				count++;
			} else {
				missingTexturesIds.Add(blueprintId);
			}

			yield return null;
		}
		var cachedBlueprints = new List<BlueprintDefinition>();
		var missingBlueprintsIds = new List<string>();
		foreach (var blueprintId in missingTexturesIds) {
			string blueprintJsonFilePath = Path.Combine(cacheFolderPath, blueprintId + ".json");
			if (File.Exists(blueprintJsonFilePath)) {
				cachedBlueprints.Add(new BlueprintDefinition(JSON.Parse(File.ReadAllText(blueprintJsonFilePath))));
			} else {
				missingBlueprintsIds.Add(blueprintId);
			}

			yield return null;
		}
		if (missingBlueprintsIds.Count > 0) {
			var batchedIds = missingBlueprintsIds.Batch<string>(RequestBatchSize);
			foreach (var batchedBlueprintsIds in batchedIds) {
				var getBlueprints = LoadBlueprints(batchedBlueprintsIds);
				yield return getBlueprints;
				if (getBlueprints.Success) {
					cachedBlueprints.AddRange(getBlueprints.Data);
				} else {
					// A failed batch is logged and skipped, so its ids get no texture and the
					// final count stays below identifiers.Count.
					Debug.LogErrorFormat("Error getting blueprints {0}: {1} - {2}", missingBlueprintsIds, getBlueprints.ErrorCode, getBlueprints.ErrorMessage);
				}
			}
		}
		// Each render adds to the same count that the progress callback reads, so progress rises
		// as portraits finish.
		Func<BlueprintDefinition, IEnumerator> createTexture = blueprint => CreateAndWaitTexture(blueprint, texture => { count++; });
		var poolCreation = new PoolConsumer<BlueprintDefinition>(1, cachedBlueprints, createTexture);
		yield return poolCreation.Execute();
		result.FillData(count);
	}

	/// <summary>
	/// Failures are only logged; the callback runs just for a successful render, which keeps count
	/// equal to the textures actually made.
	/// </summary>
	private IEnumerator CreateAndWaitTexture(BlueprintDefinition blueprint, Action<Texture2D> callback) {
		AsyncResult<Texture2D> createTexture = CreateTexture(blueprint);
		yield return createTexture;
		if (createTexture.Success) {
			callback(createTexture.Data);
		} else {
			Debug.LogErrorFormat("Error creating blueprint texture: {0} - {1}", createTexture.ErrorCode, createTexture.ErrorMessage);
		}
	}

	/// <summary>
	/// Uses the same disk-then-server flow as the first passes of CreateBlueprintsTextures, but the
	/// result holds the definitions instead of rendering them.
	/// </summary>
	public AsyncResult<List<BlueprintDefinition>> GetPersonalBlueprints(List<Tuple<string, int>> identifiers) {
		var result = new AsyncResult<List<BlueprintDefinition>>();
		StartCoroutine(new BatchEnumerator(CreatePersonalBlueprints(result, identifiers), 0.25f, 5));
		return result;
	}

	private IEnumerator CreatePersonalBlueprints(AsyncResult<List<BlueprintDefinition>> result, List<Tuple<string, int>> identifiers) {
		var cachedBlueprints = new List<BlueprintDefinition>();
		var missingBlueprintsIds = new List<string>();
		foreach (var identifier in identifiers) {
			CheckCacheVersion(identifier.Item1, identifier.Item2);
			var cachePath = Path.Combine(cacheFolderPath, identifier.Item1 + ".json");
			if (File.Exists(cachePath)) {
				cachedBlueprints.Add(new BlueprintDefinition(JSON.Parse(File.ReadAllText(cachePath))));
			} else {
				missingBlueprintsIds.Add(identifier.Item1);
			}

			yield return null;
		}
		if (missingBlueprintsIds.Count > 0) {
			var batchedIds = missingBlueprintsIds.Batch<string>(RequestBatchSize);
			foreach (var batchedBlueprintsIds in batchedIds) {
				var getBlueprints = GetPersonalBlueprints(batchedBlueprintsIds);
				yield return getBlueprints;
				if (getBlueprints.Success) {
					cachedBlueprints.AddRange(getBlueprints.Data);
				} else {
					Debug.LogErrorFormat("Error getting blueprints {0}: {1} - {2}", missingBlueprintsIds, getBlueprints.ErrorCode, getBlueprints.ErrorMessage);
				}
			}
		}
		// Disk hits come first in input order, then fetched definitions in batch order, so the
		// list need not match the order of identifiers; ids in a failed batch are simply absent.
		result.FillData(cachedBlueprints);
	}

	private void OnBlueprintsReceived(List<BlueprintDefinition> blueprints, AsyncResult<List<BlueprintDefinition>> result) {
		blueprints.ForEach(blueprint => {
			CacheBlueprintDefinition(blueprint);
		});
		result.FillData(blueprints);
	}

	/// <summary>
	/// Deleting recursively also removes the thumbnails folder and the client cache version file,
	/// so NeedTextureCacheUpdate returns true afterwards. The memory cache is left as is.
	/// </summary>
	public void ClearCache() {
		Directory.Delete(cacheFolderPath, recursive: true);
		Directory.CreateDirectory(cacheFolderPath);
		Directory.CreateDirectory(cacheThumbnailsFolderPath);
	}

	/// <summary>
	/// GetFiles without a search option looks only at the top folder, so thumbnails, JSON and
	/// version files survive, and textures already in memory stay.
	/// </summary>
	public void ClearTexturesCacheOnly() {
		var pathsOnFolder = Directory.GetFiles(cacheFolderPath, "*.png");
		foreach (string file in pathsOnFolder) {
			File.Delete(file);
		}
	}

	/// <summary>
	/// Parsing through Version normalizes the text and throws if Application.version is not a
	/// dotted number.
	/// </summary>
	public void UpdateCacheVersionFile() {
		string filePath = Path.Combine(cacheFolderPath, CLIENT_CACHE_FILE);
		File.WriteAllText(filePath, new Version(Application.version).ToString());
	}

	/// <summary>
	/// True when the version file is missing or older than MIN_CACHE_VERSION. The comparison goes
	/// by component: 2.0.0 needs an update, while 2.1 does not, since its minor part 1 beats 0.
	/// </summary>
	public bool NeedTextureCacheUpdate() {
		var needCacheUpdate = false;
		string filePath = Path.Combine(cacheFolderPath, CLIENT_CACHE_FILE);
		var updateCacheVersion = new Version(MIN_CACHE_VERSION);
		Version currentCacheVersion = null;
		if (File.Exists(filePath)) {
			currentCacheVersion = new Version(File.ReadAllText(filePath));
			if (currentCacheVersion < updateCacheVersion) {
				needCacheUpdate = true;
			}
		} else {
			needCacheUpdate = true;
		}
		Debug.LogFormat("{0} - {1} - {2}", currentCacheVersion, updateCacheVersion, needCacheUpdate);
		return needCacheUpdate;
	}

	/// <summary>
	/// A missing .version file means nothing is checked. An unreadable one leaves cacheVersion at 0
	/// from TryParse, so any positive requested version counts as newer. With 3 stored and 4
	/// requested, the PNG in the chosen folder and the JSON are deleted, while the .version file
	/// stays until the definition is cached again. File.Delete does not throw when the JSON is
	/// already gone.
	/// </summary>
	private void CheckCacheVersion(string blueprintId, int currentVersion, bool isBlueprintThumbnail = false) {
		string cacheVersionFile = Path.Combine(cacheFolderPath, blueprintId + ".version");
		if (File.Exists(cacheVersionFile)) {
			int cacheVersion;
			int.TryParse(File.ReadAllText(cacheVersionFile), out cacheVersion);
			if (cacheVersion < currentVersion) {
				string cacheFolder = isBlueprintThumbnail ? cacheThumbnailsFolderPath : cacheFolderPath;
				DeleteFileIfExists(Path.Combine(cacheFolder, blueprintId + ".png"));

				string cachedBlueprintPath = Path.Combine(cacheFolderPath, blueprintId + ".json");
				File.Delete(cachedBlueprintPath);
			}
		}
	}

	private void DeleteFileIfExists(string path) {
		if (File.Exists(path)) {
			File.Delete(path);
		}
	}

	/// <summary>
	/// Writes the definition and its version to disk, where later lookups find it before asking the
	/// server.
	/// </summary>
	public void SaveBlueprint(BlueprintDefinition blueprintDefinition) {
		CacheBlueprintDefinition(blueprintDefinition);
	}
}
}
