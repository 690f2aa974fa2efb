using System.IO;
using UnityEngine;

/// <summary>
/// This file contains some functions for fuse-served assets. You can even make these
/// unity textures then serve them using a RawImage if you'd like. It falls back to
/// a resource if it doesn't exist in our data path.
/// </summary>
public class TextureManager : Manager<TextureManager>
{

    //START Image Path Info

    //Fallback Paths
    public string FALLBACK_UPSELL_IMAGE_PATH = "Textures/Upsell/HeroParts_";
    public string FALLBACK_VALUEPACK_LARGE_PATH = "Textures/ValuePacks/valuePackBig_";
    public string FALLBACK_VALUEPACK_MEDIUM_PATH = "Textures/ValuePacks/valuePackMedium_";
    public string FALLBACK_VALUEPACK_SMALL_PATH = "Textures/ValuePacks/valuePackSmall_";
    public string FALLBACK_VIDEO_IMAGE_PATH = "Textures/VideoStillFrames/MMShort";

    //Fuse Paths
    public string FUSE_HERO_PORTRAIT_PATH = "/Images/HeroesFull/hero";
    public string FUSE_ITEM_512_PATH = "/Images/SpecialItem512/ICON_SHOP_";
    public string FUSE_PROMO_BANNER_PATH = "/Images/PromoBanner/promo_";
    public string FUSE_VALUEPACK_LARGE_PATH = "/Images/ValuePacks/valuePackBig_";
    public string FUSE_VALUEPACK_MEDIUM_PATH = "/Images/ValuePacks/valuePackMedium_";
    public string FUSE_VALUEPACK_SMALL_PATH = "/Images/ValuePacks/valuePackSmall_";
    public string FUSE_VIDEO_IMAGE_PATH = "/Videos/MMShort";

    //Miscellaneous
    public string AD_BANNER_PATH = "/Images/PromoBanner/promo_1.png";
    public string PROMO_BANNER_PATH = "/Images/PromoBanner/promo_2.png";

    //END Image Path Info

    /// <summary>
    /// Gets the Hero's Portrait Image (RawImage), defaults to Texture
    /// </summary>
    /// <returns>The Hero's Portrait Texture (Texture2D).</returns>
    /// <param name="heroID">The ID matching the hero in the json file.</param>
    public Texture2D GetHeroPortrait(int heroID)
    {
        // A 2x2 placeholder that LoadImage resizes to match the file; it is returned unchanged if
        // loading fails.
        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        // Downloaded files sit under persistentDataPath, so each path constant starts with a
        // slash.
        string fullPath = Application.persistentDataPath + FUSE_HERO_PORTRAIT_PATH + heroID + ".png";

        if (File.Exists(fullPath))
        {
            byte[] fileData = File.ReadAllBytes(fullPath);
            texture.LoadImage(fileData);
        }
        else
        {
            // Falls back to the portrait on the character definition; the placeholder texture is
            // then discarded.
            texture = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(heroID).portrait;
        }

        return texture;
    }

    /// <summary>
    /// Gets the promo banner image (RawImage), defaults to Texture
    /// </summary>
    /// <returns>The promo banner texture (Texture2D).</returns>
    public Texture2D GetPromoBanner()
    {
        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        string fullPath = Application.persistentDataPath + PROMO_BANNER_PATH;

        if (File.Exists(fullPath))
        {
            byte[] fileData = File.ReadAllBytes(fullPath);
            texture.LoadImage(fileData);
        }

        return texture;
    }

    //Get Ad Banner
    public Texture2D GetAdBanner()
    {
        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        string fullPath = Application.persistentDataPath + AD_BANNER_PATH;

        if (File.Exists(fullPath))
        {
            byte[] fileData = File.ReadAllBytes(fullPath);
            texture.LoadImage(fileData);
        }

        return texture;
    }

    /// <summary>
    /// Gets the Character's Full Image, defaults to Texture
    /// </summary>
    /// <returns>The Character's Full Image (Texture2D).</returns>
    /// <param name="heroID">The ID matching the hero in the json file.</param>
    public Texture2D GetFullPersoImage(int heroID)
    {
        //For some reason, Lil Roo's ID is Lil Arrow's id.
        if (heroID == 1003)
        {
            // Only this one id is remapped; every other id is looked up unchanged.
            heroID = 12;
        }

        return Manager<CharacterManager>.Instance.GetCharacterDefinitionById(heroID).characterTexture;
    }

    /// <summary>
    /// Gets the Item's image for item unlock purchases (Special Items), defaults to Texture
    /// </summary>
    /// <returns>The Item's image (RawImage).</returns>
    /// <param name="product">The StoreProduct (becomes projectID).</param>
    public Texture2D GetItemUnlockImage(StoreProduct product)
    {
        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        string fullPath = Application.persistentDataPath + FUSE_ITEM_512_PATH + product.productID.ToString() + ".png";

        if (File.Exists(fullPath))
        {
            byte[] fileData = File.ReadAllBytes(fullPath);
            texture.LoadImage(fileData);
        }
        else
        {
            // The fallback is the product's 512 icon reference, converted to Texture2D.
            texture = product.icon512;
        }

        return texture;
    }

    /// <summary>
    /// Gets the promo banner image (RawImage), defaults to Texture
    /// </summary>
    /// <returns>The promo banner image (RawImage).</returns>
    public Texture2D GetPromoBannerImage(int bannerID)
    {
        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        string fullPath = Application.persistentDataPath + FUSE_PROMO_BANNER_PATH + bannerID + ".png";

        if (File.Exists(fullPath))
        {
            byte[] fileData = File.ReadAllBytes(fullPath);
            texture.LoadImage(fileData);
        }
        else
        {
            // Unlike the other getters this returns null when the file is missing, so callers must
            // handle null.
            return null;
        }

        return texture;
    }

    /// <summary>
    /// Gets the upsell image (RawImage), defaults to Texture
    /// </summary>
    /// <returns>The upsell image (Texture2D).</returns>
    public Texture2D GetUpsellImage(int heroId, string partName)
    {
        // Loads only from Resources, never from the download folder; returns null when no asset
        // matches.
        return Resources.Load(FALLBACK_UPSELL_IMAGE_PATH + heroId + "_" + partName) as Texture2D;
    }

    /// <summary>
    /// Gets the Value Pack window large image (RawImage), defaults to Texture
    /// </summary>
    /// <returns>The Value Pack window large image (Texture2D).</returns>
    /// <param name="product">The StoreProduct (it becomes the productID).</param>
    public Texture2D GetValuePackLargeImage(StoreProduct product)
    {
        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        string fullPath = Application.persistentDataPath + FUSE_VALUEPACK_LARGE_PATH + product.productID.ToString() + ".png";

        if (File.Exists(fullPath))
        {
            byte[] fileData = File.ReadAllBytes(fullPath);
            texture.LoadImage(fileData);
        }
        else
        {
            // Resources paths take no extension, so the fallback name is just prefix plus
            // productID.
            texture = Resources.Load(FALLBACK_VALUEPACK_LARGE_PATH + product.productID.ToString()) as Texture2D;
        }

        return texture;
    }

    /// <summary>
    /// Gets the Value Pack window medium image (RawImage), defaults to Texture
    /// </summary>
    /// <returns>The Value Pack window medium image (Texture2D).</returns>
    /// <param name="product">The StoreProduct (its productID becomes the file name).</param>
    public Texture2D GetValuePackMediumImage(StoreProduct product)
    {
        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        string fullPath = Application.persistentDataPath + FUSE_VALUEPACK_MEDIUM_PATH + product.productID.ToString() + ".png";

        if (File.Exists(fullPath))
        {
            byte[] fileData = File.ReadAllBytes(fullPath);
            texture.LoadImage(fileData);
        }
        else
        {
            texture = Resources.Load(FALLBACK_VALUEPACK_MEDIUM_PATH + product.productID.ToString()) as Texture2D;
        }

        return texture;
    }

    /// <summary>
    /// Gets the Value Pack window small image (RawImage), defaults to Texture
    /// </summary>
    /// <returns>The Value Pack window small image (Texture2D).</returns>
    /// <param name="product">The StoreProduct (its productID becomes the file name).</param>
    public Texture2D GetValuePackSmallImage(StoreProduct product)
    {
        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        int productID = product.productID;
        string fullPath = Application.persistentDataPath + FUSE_VALUEPACK_SMALL_PATH + productID.ToString() + ".png";

        if (File.Exists(fullPath))
        {
            byte[] fileData = File.ReadAllBytes(fullPath);
            texture.LoadImage(fileData);
        }
        else
        {
            texture = Resources.Load(FALLBACK_VALUEPACK_SMALL_PATH + productID.ToString()) as Texture2D;
        }

        return texture;
    }

    /// <summary>
    /// Gets the video image (RawImage), defaults to Texture
    /// </summary>
    /// <returns>The video image (Texture2D).</returns>
    /// <param name="videoId">The ID matching the video in json.</param>
    public Texture2D GetVideoImage(int videoId)
    {
        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        string fullPath = Application.persistentDataPath + FUSE_VIDEO_IMAGE_PATH + videoId + ".png";

        if (File.Exists(fullPath))
        {
            byte[] fileData = File.ReadAllBytes(fullPath);
            texture.LoadImage(fileData);
        }
        else
        {
            // Fallback assets are named by prefix plus video id, for example MMShort3.
            texture = Resources.Load(FALLBACK_VIDEO_IMAGE_PATH + videoId.ToString()) as Texture2D;
        }

        return texture;
    }
}
