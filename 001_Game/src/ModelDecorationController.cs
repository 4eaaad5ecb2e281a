/*
 * Shows a blueprint's model as a decoration sprite. Initialize caches the model SpriteRenderer and
 * Animator, then starts a two-step load: the blueprint definition first, and on success its
 * texture. The definition has to arrive first because its dimensions set the sprite's pivot and
 * scale. A failure at either step is only logged, and the sprite is left as it was.
 */
using UnityEngine;
using Game.Blueprints;
using Garvotor.Utils;
using Game.Utils;
using System.Collections;
using Game.GameData;

public class ModelDecorationController : global::Game.Utils.ClickeableGameObject
{
	private SpriteRenderer modelSprite;
	private Vector3 modelStartSize;
    private Animator animator;
    private string blueprintId;
    private int blueprintVersion;
    private BlueprintDefinition bpDefinition;

    public void Initialize(string blueprintId, int blueprintVersion)
    {
        this.blueprintId = blueprintId;
        this.blueprintVersion = blueprintVersion;

        this.modelSprite = this.transform.Find("modelParent").Find("model").GetComponent<SpriteRenderer>();
        // Always unit scale; the texture width and the blueprint size are multiplied onto it.
        this.modelStartSize = (Vector3.one * 1.0f);
        this.animator = this.GetComponent<Animator>();

		StartCoroutine(LoadBlueprint(blueprintId, blueprintVersion));
    }
		
	private IEnumerator LoadBlueprint(string blueprintId, int blueprintVersion)
	{
        AsyncResult<BlueprintDefinition> getBlueprint = BlueprintsManager.Instance.GetBlueprintDefinition(blueprintId, blueprintVersion);

		yield return getBlueprint;

		if(getBlueprint.Success)
		{
			bpDefinition = getBlueprint.Data;
            StartCoroutine(LoadTexture(blueprintId, blueprintVersion));
		}
		else
		{
			Debug.LogErrorFormat("Error getting blueprint {0}: {1} - {2}", blueprintId, getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
		}
	}

    private IEnumerator LoadTexture(string blueprintId, int blueprintVersion, bool showAnim = false)
    {
        AsyncResult<Texture2D> getTexture = BlueprintsManager.Instance.GetBlueprintTexture(blueprintId, blueprintVersion);

        yield return getTexture;

        if (getTexture.Success)
        {
            Texture2D image = getTexture.Data;

            if (this.modelSprite != null)
            {
                // The pivot drops 0.01 per unit of blueprint height, so taller models sit higher.
                // For a height of 10 the pivot y is 0.4, which lifts the image by 10% of its
                // height.
                this.modelSprite.sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f - bpDefinition.Height * 0.01f));
                // Normalizes to a 256 px width: a 512 px texture gives scale 0.5.
                this.modelSprite.transform.localScale = this.modelStartSize * (256f / this.modelSprite.sprite.texture.width);

                // The largest of width, height and depth sets the size, at 1/10 per unit and
                // capped at 2. A size of 15 gives 1.5, 30 is capped to 2, 5 gives 0.5, and 0
                // collapses the sprite.
                var size = Mathf.Max(bpDefinition.Width, Mathf.Max(bpDefinition.Height, bpDefinition.Depth));
                modelSprite.transform.localScale *= Mathf.Min(2, (size / 10.0f));
            }
        }
        else
        {
            Debug.LogErrorFormat("Error getting blueprint texture {0}: {1} - {2}", blueprintId, getTexture.ErrorCode, getTexture.ErrorMessage);
        }		
    }		
}
