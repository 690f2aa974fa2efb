/*
 * Prompts the player about a hero through the static heroID and occurrenceType fields, which
 * callers set before showing the view. Start loads the hero's definition and images, then picks
 * the action, cancel and description texts for the occurrence type. Action sends the player to the
 * mash lab when the store has no product for the hero. Otherwise it logs analytics and opens the
 * mash lab or the shop's character page. Continue logs analytics and closes the view, going on to
 * the level screen in the bonus-head case.
 */
using UI;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Localization;

public class CharacterBuyPrompt : View
{
    public enum OccurrenceType
    {
        EquipHeadForBonus,
        UnlockForItem,
        UnlockForStory,
    }


    /// <summary>
    /// Used as the character id, the product's unique id and the story lookup key, so it must be
    /// set before the view is shown.
    /// </summary>
    [HideInInspector]
    public static int heroID;

    /// <summary>
    /// Chooses the texts in InitializeText and the branches in Action and Continue. Because it is
    /// static, it keeps its last value for the next prompt.
    /// </summary>
    [HideInInspector]
    public static OccurrenceType occurrenceType;

    [SerializeField]
    private RawImage heroImage;

    [SerializeField]
    private RawImage nameplate;


    /// <summary>
    /// Each occurrence type has its own action, cancel and description texts, and an explicit cast
    /// turns each TextID into its string.
    /// </summary>
    [SerializeField]
    private TextID headActionID;
    [SerializeField]
    private TextID headCancelID;
    [SerializeField]
    private TextID headDescriptionID;

    [SerializeField]
    private TextID itemActionID;
    [SerializeField]
    private TextID itemCancelID;
    [SerializeField]
    private TextID itemDescriptionID;

    [SerializeField]
    private TextID storyActionID;
    [SerializeField]
    private TextID storyCancelID;
    [SerializeField]
    private TextID storyDescriptionID;

    [SerializeField]
    private TextMeshProUGUI actionText;
    [SerializeField]
    private TextMeshProUGUI cancelText;
    [SerializeField]
    private TextMeshProUGUI descriptionText;
    [SerializeField]
    private TextMeshProUGUI titleText;

    
    private CharacterDefinition hero;



	// UI callbacks

	private void Start()
	{
		// InitializeHero must run first, because InitializeText reads hero.HeroName to fill the
		// description placeholder.
		InitializeHero();
		InitializeText();
	}

	private void OnDestroy()
	{

	}

    public void Action()
    {
        StoreProduct product = Manager<StoreManager>.Instance.GetProductByUniqueID(heroID);

        // With no store product for the hero, the player goes to the mash lab and no analytics are
        // logged.
        if (product == null)
        {
            UIManager.CloseAllViewOfLayer(ViewLayers.Prompt);
            UIManager.ShowView<MashLabScreen>(ViewLayers.Main);
        }
        else
        {
            var storyTag = Manager<LevelManager>.Instance.GetStory(heroID).AnalyticsTag;
            var playerCharacterTag = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
            // With no selected level the tag is empty. For example, story "s", head "p" and
            // product "x" then give "s_p_level__x_locked_popup".
            var currentLevelTag = Manager<LevelManager>.Instance.selectedLevel != null ? Manager<LevelManager>.Instance.selectedLevel.AnalyticsTag : string.Empty;
            Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(
                storyTag + "_" + playerCharacterTag + "_level_" + currentLevelTag + "_" + product.AnalyticsTag + "_locked_popup", 
                "buy_button", 
                "store"
            );
            // The page view puts the current page name and an underscore in front of that same
            // tag.
            Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(
                Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage + "_" + storyTag + "_" + playerCharacterTag + "_level_" + currentLevelTag + "_" + product.AnalyticsTag + "_locked_popup"
            );

            Debug.Log("Occurence Type: " + (occurrenceType).ToString());
            switch (occurrenceType)
            {
                case OccurrenceType.EquipHeadForBonus:
                    UIManager.CloseAllViewOfLayer(ViewLayers.Prompt);
                    UIManager.ShowView<MashLabScreen>(ViewLayers.Main);
                    break;

                case OccurrenceType.UnlockForItem:

                    // This second navigation event is logged on top of the buy_button one above.
                    Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(
                        Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage,
                        "store_button",
                        "store"
                    );

                    // These static fields are set before ShowView so the shop can start on the
                    // character category at this hero. The story case below does the same.
                    ShopScreen.InitialCategory = ShopScreen.ShopCategory.Character;
                    ShopScreen.heroIDToScrollTo = hero.Id;
                    UIManager.CloseAllViewOfLayer(ViewLayers.Prompt);
                    UIManager.ShowView<ShopScreen>(ViewLayers.Main);
                    break;

                case OccurrenceType.UnlockForStory:

                    Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(
                        Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage,
                        "store_button",
                        "store"
                    );

                    ShopScreen.InitialCategory = ShopScreen.ShopCategory.Character;
                    ShopScreen.heroIDToScrollTo = hero.Id;
                    UIManager.CloseAllViewOfLayer(ViewLayers.Prompt);
                    UIManager.ShowView<ShopScreen>(ViewLayers.Main);
                    break;

                default:
                    //nothing to do
                    break;
            }
        }
    }

    public void Continue()
    {
        var storyTag = Manager<LevelManager>.Instance.GetStory(heroID).AnalyticsTag;
        var bonusHead = Manager<LevelManager>.Instance.GetStory(heroID).BonusHeadId;
        var hasBonusHead = Manager<CharacterManager>.Instance.IsIdUnlocked(bonusHead);
        // The tag is "bonus_reminder" when the story's bonus head is already unlocked, and
        // "bonus_reminder_locked" when it is not.
        var screenTag = hasBonusHead ? "bonus_reminder" : "bonus_reminder_locked";
        var playerCharacterTag = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId).AnalyticsTag;
        Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(
            storyTag + "_" + playerCharacterTag + "_" + screenTag,
            "continue_button",
            storyTag + "_" + playerCharacterTag + "_smash_map"
        );
        // Only the bonus-head case moves on to the level screen. The two unlock cases just close
        // this prompt.
        switch (occurrenceType)
        {
            case OccurrenceType.EquipHeadForBonus:
                UIManager.CloseView(this);
                UIManager.ShowView<LevelScreen>(ViewLayers.Main);
                break;

            case OccurrenceType.UnlockForItem:
                UIManager.CloseView(this);
                break;

            case OccurrenceType.UnlockForStory:
                UIManager.CloseView(this);
                break;

            default:
                //nothing to do
                break;
        }
    }

    // private methods

    private void InitializeHero()
    {
        hero = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(heroID);
        // TextureManager swaps one hero id for another before it returns the character texture.
        heroImage.texture = Manager<TextureManager>.Instance.GetFullPersoImage(heroID);
        nameplate.texture = (Texture2D)hero.nameplateTexture;
        titleText.text = hero.HeroName;
    }

    private void InitializeText()
    {
        var passageText = string.Empty;

        // An occurrence type outside the three cases leaves all three texts as they were.
        switch (occurrenceType)
        {
            case OccurrenceType.EquipHeadForBonus:
                actionText.text = (string)headActionID;
                cancelText.text = (string)headCancelID;
                descriptionText.text = (string)headDescriptionID;
                break;

            case OccurrenceType.UnlockForItem:
                actionText.text = (string)itemActionID;
                cancelText.text = (string)itemCancelID;

                passageText = (string)itemDescriptionID;
                // Only the item and story descriptions get [CHARACTER_NAME] replaced with the
                // hero's name. The head description is shown as is.
                descriptionText.text = passageText.Replace("[CHARACTER_NAME]", hero.HeroName);
                break;

            case OccurrenceType.UnlockForStory:
                actionText.text = (string)storyActionID;
                cancelText.text = (string)storyCancelID;

                passageText = (string)storyDescriptionID;
                descriptionText.text = passageText.Replace("[CHARACTER_NAME]", hero.HeroName);
                break;

            default:
                //nothing to do
                break;
        }
    }
}
