/*
 * Loads a blueprint's texture asynchronously and shows it as a sprite on the first Image among
 * this object's children. On failure the sprite is cleared and the error code and message are
 * logged.
 */
using Game.Blueprints;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RewardItemView : MonoBehaviour {

    public void ShowModel(string blueprintId, int blueprintVersion)
    {
        StartCoroutine(LoadTexture(blueprintId, blueprintVersion));
    }

    private IEnumerator LoadTexture(string blueprintId, int blueprintVersion)
    {
        var getTexture = BlueprintsManager.Instance.GetBlueprintTexture(blueprintId, blueprintVersion);
        // The coroutine waits on the request before it reads Success or Data.
        yield return getTexture;
        if (getTexture.Success)
        {
            var tex = getTexture.Data;
            var picture = GetComponentInChildren<Image>();
            if(picture != null)
                picture.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
        }
        else
        {
            var picture = GetComponentInChildren<Image>();
            if(picture != null)
                picture.sprite = null;
            Debug.LogErrorFormat("Error getting blueprint texture {0}: {1} - {2}", blueprintId, getTexture.ErrorCode, getTexture.ErrorMessage);
        }
    }

}
