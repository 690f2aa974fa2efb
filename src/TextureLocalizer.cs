/*
 * Sets the renderer's first material texture for the current language (French, Russian or a
 * default), redoing it each time localization loads until destroyed.
 */
using UnityEngine;
using Localization;

public class TextureLocalizer : MonoBehaviour {

    public Renderer textureRenderer;
    public TextureReference  defaultTexture;    
    public TextureReference frTexture;
    public TextureReference ruTexture;

    private void Start() {
        LocalizeTexture();
        LocalizationManager.OnLocalizationLoaded += OnLocChanged;
    }

    private void LocalizeTexture() {
        if (textureRenderer == null) {
            return;
        }

        switch (LocalizationManager.Language) {
            case "fr":
                // Reading materials gives the renderer its own material instances, which OnDestroy
                // destroys.
                textureRenderer.materials[0].mainTexture = frTexture;
                break;
            case "ru":
            textureRenderer.materials[0].mainTexture = ruTexture;
                break;
            default:
                textureRenderer.materials[0].mainTexture = defaultTexture;
                break;
        }   
    }

    private void OnLocChanged() {
        // All three textures are unloaded before the current language's one is set again.
        Resources.UnloadAsset(defaultTexture);
        Resources.UnloadAsset(frTexture);
        Resources.UnloadAsset(ruTexture);
        LocalizeTexture();
    }

    private void OnDestroy() {
        // Unsubscribes so the static event no longer calls this destroyed object.
        Localization.LocalizationManager.OnLocalizationLoaded -= OnLocChanged;

        Resources.UnloadAsset(defaultTexture);
        Resources.UnloadAsset(frTexture);
        Resources.UnloadAsset(ruTexture);

        Destroy(textureRenderer.materials[0]);
    }    
}
