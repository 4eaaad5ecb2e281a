/*
 * Takes a picture of what a camera sees (the model portraits' thumbnails and shared photos): the
 * camera renders into a texture of the given size, which is read back into a new image.
 */
using UnityEngine;

public static class ScreenshotUtils
{
    public static Texture2D RTImage(Camera camera, int width, int height)
    {
        var previousTarget = camera.targetTexture;
        var previousActive = RenderTexture.active;

        var renderTexture = new RenderTexture(width, height, 24);
        camera.targetTexture = renderTexture;
        RenderTexture.active = renderTexture;
        camera.Render();

        var image = new Texture2D(width, height, TextureFormat.RGBA32, false);
        image.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        image.Apply();

        camera.targetTexture = previousTarget;
        RenderTexture.active = previousActive;
        Object.Destroy(renderTexture);

        return image;
    }
}
