/*
 * Controls the platform's opacity through the alpha of the shared material on its first child
 * renderer, either set at once or faded by coroutines. SetTransparent fades between 1 and 0.2 over
 * 0.5 seconds. Show and Hide fade to 1 or to 0 over 0.2 seconds, and a finished hide deactivates
 * the renderer's object. Both paths share _isTransparent, so a call is skipped when the flag
 * already matches.
 */
using System.Collections;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
public class PlatformController : MonoBehaviour
{
    private const float TRANSPARENT = 0.2f;

    private const float NO_TRANSPARENT = 1f;

    private Material _material;

    private Renderer _renderer;

    private float _currentAlpha;

    private bool _isTransparent;

    public void Start()
    {
        this._renderer = base.GetComponentInChildren<Renderer>();
        // sharedMaterial is the asset itself, so alpha changes reach every renderer using that
        // material.
        this._material = this._renderer.sharedMaterial;
        this.SetAlpha(NO_TRANSPARENT);
        this._isTransparent = false;
    }

    public void SetAlpha(float alpha)
    {
        // Equal values are skipped; _currentAlpha starts at 0, so the call to 1 in Start is
        // applied.
        if (this._currentAlpha == alpha)
        {
            return;
        }
        this._currentAlpha = alpha;
        Color color = this._material.color;
        color.a = alpha;
        this._material.color = color;
    }

    public void SetTransparent(bool transparent)
    {
        if (this._isTransparent == transparent)
        {
            return;
        }
        this._isTransparent = transparent;
        base.StartCoroutine(this.SetAlpha((!transparent) ? NO_TRANSPARENT : TRANSPARENT, 0.5f));
    }

    private IEnumerator SetAlpha(float alpha, float duration)
    {
        float startAlpha = this._currentAlpha;
        float time = 0f;
        // Each frame lerps by the elapsed fraction, and the final call snaps to the target because
        // the last step can stop short of it.
        while (time <= duration)
        {
            this.SetAlpha(Mathf.Lerp(startAlpha, alpha, time / duration));
            time += Time.deltaTime;
            yield return null;
        }
        this.SetAlpha(alpha);
        yield break;
    }

    public void Show()
    {
        if (!this._isTransparent)
        {
            return;
        }
        this._isTransparent = false;
        // TRANSPARENT is passed as the duration here, so the fade takes 0.2 seconds.
        base.StartCoroutine(this.MakeVisible(true, TRANSPARENT));
    }

    public void Hide()
    {
        if (this._isTransparent)
        {
            return;
        }
        this._isTransparent = true;
        base.StartCoroutine(this.MakeVisible(false, TRANSPARENT));
    }

    private IEnumerator MakeVisible(bool visible, float duration)
    {
        if (visible)
        {
            this._renderer.gameObject.SetActive(true);
        }
        float startAlpha = this._currentAlpha;
        float time = 0f;
        while (time <= duration)
        {
            this.SetAlpha(Mathf.Lerp(startAlpha, (!visible) ? 0f : 1f, time / duration));
            time += Time.deltaTime;
            yield return null;
        }
        this.SetAlpha((!visible) ? 0f : 1f);
        // The flag is checked again so that a Show started during the fade keeps the renderer
        // active.
        if (!visible && this._isTransparent)
        {
            this._renderer.gameObject.SetActive(false);
        }
        yield break;
    }
}
}
