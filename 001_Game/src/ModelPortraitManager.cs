/*
 * Renders one blueprint model into a RenderTexture portrait that the user can turn, and captures
 * screenshots of it. Create instantiates the prefab; Initialize offsets it, binds the camera to
 * the target texture and records starting camera values; ShowModel fits the cameras to the model,
 * rebuilds it through ModelPreview and starts one automatic spin. A second camera is switched on
 * only while capturing, either a cached thumbnail keyed by blueprint id and version or a
 * white-background PNG passed to NativeShare. ShowModel and Remove stop all coroutines, so a
 * capture still waiting is dropped and its callback never runs.
 */
using Garvotor.Tweening;
using Garvotor.Utils;
using Game.Blueprints;
using Game.GameData;
using Game.Localization;
using Game.Logic.Gameplay.Constructor;
using System;
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class ModelPortraitManager : Draggable
{
    private const string MODEL_PORTRAIT_PREFAB = "ModelPortrait";

    private const string FOLDER_NAME = "personal_models_screenshots";
    private const string SCREENSHOT_NAME = "model";
    private const string SCREENSHOT_EXTENSION = "png";
    private const int SHARE_PHOTO_SIZE = 512;

    public Transform hiddenContainer;
    public Transform previewContainer;
    public Camera myCamera;
    public Camera screenshotCamera;
    private ModelPreview modelPreview;

    private string bpId;
    private int bpVersion;

    public Transform subCamHolder;
    public Transform camHolder;
    public GameObject shadow;

    /// <summary>
    /// Starting values recorded in Initialize; SetupCamera offsets from them, so repeated ShowModel
    /// calls do not accumulate.
    /// </summary>
    private Vector3 cameraStartPosition;
    private float screenshotCameraStartSize;
    private Vector3 screenshotCameraStartPosition;
    private ScreenSpaceAmbientOcclusion occlusion;

    /// <summary>
    /// Invoked when the spin started by ShowModel finishes; assign it before ShowModel runs.
    /// </summary>
    public Action ModelAutoRotationCompleted;

    /// <summary>
    /// Initialize must precede ShowModel, which uses the ModelPreview, occlusion component and
    /// start values it sets up.
    /// </summary>
    public static ModelPortraitManager Create(BlueprintDefinition bpDef, RenderTexture target, int idx = 0)
    {
        GameObject go = UnityEngine.Object.Instantiate(Garvotor.Utils.Assets.AssetsManager.LoadPrefab($"Prefabs/Popups/Common/{MODEL_PORTRAIT_PREFAB}"));
        ModelPortraitManager modelPortraitManager = go.GetComponent<ModelPortraitManager>();
        modelPortraitManager.Initialize(target, idx);
        modelPortraitManager.ShowModel(bpDef);

        return modelPortraitManager;
    }

    /// <summary>
    /// idx spaces portraits 1000 units apart on world x (idx 2 puts one at x = 2000) so several can
    /// exist at once without overlapping.
    /// </summary>
    public void Initialize(RenderTexture target, int idx = 0)
    {
        // Move position (different position for each portrait)
        this.transform.position = Vector3.right * 1000.0f * idx;

        myCamera.targetTexture = target;

        //Setup View and Lights to generate screenshots
        modelPreview = new ModelPreview(hiddenContainer);

        occlusion = screenshotCamera.GetComponent<ScreenSpaceAmbientOcclusion>();

        shadow.SetActive(false);

        cameraStartPosition = myCamera.transform.localPosition;
        screenshotCameraStartSize = screenshotCamera.orthographicSize;
        screenshotCameraStartPosition = screenshotCamera.transform.localPosition;
    }

    public void GenerateAndSaveThumb(float delay = 0.0f, Action<Texture2D> callback = null)
    {
        GenerateAndSaveThumb(bpId, delay, callback);
    }

    public void GenerateAndSaveThumb(string blueprintId, float delay = 0.0f, Action<Texture2D> callback = null)
    {
        StartCoroutine(WaitGenerateAndSaveThumb(blueprintId, delay, callback));
    }

    /// <summary>
    /// Waits the delay and then the end of the frame so the capture reads a fully rendered frame;
    /// the shadow is shown only when the device is not flagged low performance. The texture is
    /// cached under the given id but always with bpVersion from the last ShowModel.
    /// </summary>
    IEnumerator WaitGenerateAndSaveThumb(string blueprintId, float delay, Action<Texture2D> callback)
    {
        screenshotCamera.gameObject.SetActive(true);
        screenshotCamera.backgroundColor = Color.clear;
        if (!BlueprintsManager.IsLowPerformanceDevice())
        {
            shadow.SetActive(true);
        }

        yield return new WaitForSeconds(delay);
        yield return new WaitForEndOfFrame();

        Texture2D texture = ScreenshotUtils.RTImage(screenshotCamera, BlueprintsManager.Instance.ModelPortraitSize,
            BlueprintsManager.Instance.ModelPortraitSize);
        texture.filterMode = FilterMode.Point;
        texture.Apply();
        //Save screenshot in Cache
        BlueprintsManager.Instance.CacheBlueprintTexture(blueprintId, bpVersion, texture, false);

        Resources.UnloadUnusedAssets();

        screenshotCamera.gameObject.SetActive(false);
        shadow.SetActive(false);

        if (callback != null)
            callback(texture);
    }

    public void GenerateAndSharePersonalModelThumb()
    {
        StartCoroutine(WaitGenerateAndShareThumb());
    }

    /// <summary>
    /// Writes the same temporal_model_thumb.png in the temporary cache each time, replacing the
    /// previous share image; CreateDirectory does nothing if the folder exists. The texture is
    /// destroyed once encoded and the background restored to clear before sharing.
    /// </summary>
    IEnumerator WaitGenerateAndShareThumb()
    {
        screenshotCamera.gameObject.SetActive(true);
        screenshotCamera.backgroundColor = Color.white;

        yield return new WaitForEndOfFrame();

        Texture2D texture = ScreenshotUtils.RTImage(screenshotCamera, SHARE_PHOTO_SIZE,
            SHARE_PHOTO_SIZE);
        texture.filterMode = FilterMode.Point;
        texture.Apply();

        string dirPath = String.Format("{0}/{1}", Application.temporaryCachePath, FOLDER_NAME);
        System.IO.Directory.CreateDirectory(dirPath);
        string _photoPath = String.Format("{0}/temporal_model_thumb.{1}", dirPath, SCREENSHOT_EXTENSION);
        System.IO.File.WriteAllBytes(_photoPath, texture.EncodeToPNG());
        Destroy(texture);

        screenshotCamera.backgroundColor = Color.clear;
        screenshotCamera.gameObject.SetActive(false);

        string subject = GameLocalizationManager.Instance.getText("TID_voxsy_app_name");
        string body = GameLocalizationManager.Instance.getText("TID_popup_ar_share");
        NativeShare.Share(_photoPath, subject, body, true, "com.garvotor.valdelin");
    }

    /// <summary>
    /// Input is polled each physics step, so keyboard rotation speed follows the fixed timestep.
    /// </summary>
    private void FixedUpdate()
    {
        UpdateInput();
    }

    private void UpdateInput()
    {
        // Keyboard gives fixed steps: A or D turn 5 * 0.5 = 2.5 degrees per step about Y, W or S
        // tilt 20 * 0.1 = 2 degrees.
        float pcH = 0;
        float pcV = 0;

        if (Input.GetKey(KeyCode.A))
        {
            pcH = -5;
        }
        else if (Input.GetKey(KeyCode.D))
        {
            pcH = 5;
        }
        if (Input.GetKey(KeyCode.W))
        {
            pcV = -20;
        }
        else if (Input.GetKey(KeyCode.S))
        {
            pcV = 20;
        }

        if (pcH != 0)
            RotateHorizontal(pcH);

        if (pcV != 0)
            RotateVertical(pcV);

        // A single touch starts rotating only between 30% and 70% of screen height; once
        // isTouching is set it keeps rotating wherever the finger goes and resets only when no
        // touches remain.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.position.y > Screen.height * 0.3f)
            {
                if (touch.position.y < Screen.height * 0.7f && !isTouching)
                {
                    isTouching = true;
                }
            }

            if (isTouching)
            {
                // Each axis of the normalized drag rotates only when its magnitude exceeds
                // DragThreshold; the vertical one is negated before tilting.
                float horizontalTouch = Math.Abs(NormalizePosition(touch).x) > DragThreshold ? NormalizePosition(touch).x : 0;
                if (horizontalTouch != 0)
                {
                    RotateHorizontal(horizontalTouch);
                }
                float verticalTouch = Math.Abs(NormalizePosition(touch).y) > DragThreshold ? NormalizePosition(touch).y : 0;
                if (verticalTouch != 0)
                {
                    RotateVertical(-verticalTouch);
                }
            }
        }
        else if (isTouching && Input.touchCount == 0)
        {
            isTouching = false;
        }

    }

    private void RotateHorizontal(float delta)
    {
        camHolder.transform.Rotate(Vector3.up, delta * 0.5f);
    }

    /// <summary>
    /// Tilts about the holder's own forward axis and undoes the step when the local z angle leaves
    /// -20 to 20, seen as 340 to 20 because euler angles wrap at 360; e.g. 19 plus 2 gives 21 and
    /// reverts to 19.
    /// </summary>
    private void RotateVertical(float delta)
    {
        Quaternion saveQuaternion = subCamHolder.localRotation;
        subCamHolder.Rotate(subCamHolder.forward, delta * 0.1f, Space.World);

        if (subCamHolder.localEulerAngles.z > 20 && subCamHolder.localEulerAngles.z < 340)
        {
            subCamHolder.localRotation = saveQuaternion;
        }

    }

    /// <summary>
    /// The id and version stored here are the ones later thumbnail captures use.
    /// </summary>
    public void ShowModel(BlueprintDefinition bpDef)
    {
        StopAllCoroutines();

        this.bpId = bpDef.Id;
        this.bpVersion = bpDef.Version;

        SetupCamera(bpDef);

        modelPreview.Clear();
        modelPreview.Create(bpDef, previewContainer, shadow.transform);
        SetVisible(true);

        camHolder.localRotation = Quaternion.identity;
        StartCoroutine(Rotate());
    }

    /// <summary>
    /// After a 0.25 second pause, resets and tweens the holder through -360 degrees about Y over
    /// one second, then calls ModelAutoRotationCompleted.
    /// </summary>
    IEnumerator Rotate()
    {
        yield return new WaitForSeconds(0.25f);
        camHolder.localRotation = Quaternion.identity;

        TweenRotationEuler.Begin(camHolder.gameObject, 1.0f, new Vector3(0, -360.0f, 0)).
            SetPlayMethod(Tweener.Method.Circular).
            SetOnFinished(ModelAutoRotationCompleted);
    }

    /// <summary>
    /// Fits both cameras to the largest dimension and switches ambient occlusion off. With maxSize
    /// 10, camHolder y becomes 3 (set outright, not from a start value), myCamera moves 14 along
    /// local x from its start, orthographic size grows by 9 and the screenshot camera rises by 5.
    /// Models with width or depth at most 5 and height over 9 get 2 less orthographic size.
    /// </summary>
    private void SetupCamera(BlueprintDefinition bpDef)
    {
        occlusion.enabled = false;
        int maxSize = Math.Max(bpDef.Height, Math.Max(bpDef.Width, bpDef.Depth));

        camHolder.transform.localPosition = new Vector3(camHolder.transform.localPosition.x,
            -7.0f + (maxSize * 1.0f), camHolder.transform.localPosition.z);

        myCamera.transform.localPosition = cameraStartPosition + Vector3.right * ((maxSize * 3.0f) - 16.0f);

        screenshotCamera.orthographicSize = screenshotCameraStartSize + (maxSize * 1.5f) - 6.0f;
        if ((bpDef.Width <= 5 || bpDef.Depth <= 5) && bpDef.Height > 9)
        {
            screenshotCamera.orthographicSize -= 2.0f;
        }

        screenshotCamera.transform.localPosition = screenshotCameraStartPosition + Vector3.up * ((maxSize * 1.2f) - 7.0f);

        // Half-voxel shift for even widths only; ModelPreview.Create's truncated centering treats
        // the two cases differently (Width 8 gives -4, Width 7 gives -3).
        if (bpDef.Width % 2 == 0)
            screenshotCamera.transform.localPosition += Vector3.left * 0.5f;
    }

    public void Show()
    {
        myCamera.gameObject.SetActive(true);
    }

    /// <summary>
    /// Stops coroutines, detaches the target texture and returns voxels to the pool before
    /// destroying this object.
    /// </summary>
    public void Remove()
    {
        StopAllCoroutines();
        myCamera.targetTexture = null;
        modelPreview.Clear();
        Destroy(gameObject);
    }

    private void SetVisible(bool visible)
    {
        previewContainer.gameObject.SetActive(visible);
    }
}
