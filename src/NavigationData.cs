/// <summary>
/// Holds only string constants and no logic, spread over nine classes that nothing here
/// instantiates or calls. Most classes pair one constant ending in _ACTION, or PAGE_VIEW, with a
/// set of snake_case keys and values. Many strings recur across classes with the same text, such as
/// "type", "level", "item_id" and "context", so a key reads the same whichever class supplies it.
/// Most members are const and are copied into calling code at compile time. A few are static
/// fields, which are read at runtime and can be reassigned.
/// </summary>
public class ELVOFENAdActionData
{
	/// <summary>
	/// Each value is the lower-case form of its name, and any comparison against these strings is
	/// exact and case-sensitive.
	/// </summary>
	public const string PLAYER_ID = "player_id";
	public const string CREATIVE = "creative";
	public const string PLACEMENT ="placement";
	public const string OFFER = "offer";
	public const string TYPE ="type";
	public const string REFERALSTORE_VERSION ="referalstore_version";
	public const string PAGE_URL ="page_url";
	public const string URL ="url";
	public const string MESSAGE ="message";
	
	/// <summary>
	/// The same role is played by GAME_ACTION, IN_APP_CURRENCY_ACTION, NAVIGATION_ACTION,
	/// PAGE_VIEW, PAYMENT_ACTION and TIMING_ACTION in the other classes.
	/// </summary>
	public const string AD_ACTION ="ad_action";
	
	/// <summary>
	/// This block sits apart from the keys above, and each value again mirrors its constant's name
	/// in lower case.
	/// </summary>
	public const string MAIN_BUTTON ="main_button";
	public const string MORE_STAR_WARS ="more_star_wars";
	public const string IMPRESSION ="impression";
	public const string REWARDED_VIDEO = "rewarded_video";
	public const string INTERSTITIAL_STATIC_AD = "interstitial_static_ad";
	public const string CONTINUE_LIFE_VIDEO_OFFER = "continue_life_video_offer";
	public const string DAILY_REWARD_VIDEO_OFFER = "daily_reward_video_offer";
	public const string INITIAL_OR_SECOND_VICTORY_INTERSTITIAL = "initial_or_second_victory_interstitial";
	public const string OFFER_ACCEPTED ="offer_accepted";
	public const string OFFER_EXTENDED = "offer_extended";
	public const string QUALIFIED_USER = "qualified_user";
	public const string REWARD_RECEIVED = "reward_received";
	public const string TRIGGER_ACHIEVED = "trigger_achieved";	
}

public class ELVOFENGameActionData
{
	public const string GAME_ACTION ="game_action";
	/// <summary>
	/// CONTEXT, ACTION and TYPE share their text with same-named constants in other classes, so
	/// "type" is one identical string wherever it comes from.
	/// </summary>
	public const string CONTEXT = "context";
	public const string ACTION ="action";
	public const string TYPE ="type";
	public const string LEVEL ="level";
	/// <summary>
	/// AGE_GATE, MIX_LAB and MIX_LAB_PHOTO carry the same text as the constants of those names in
	/// ELVOFENPageViewData.
	/// </summary>
	public const string AGE_GATE ="age_gate";
	public const string LOCALE ="locale";
	
	public const string MIX_LAB = "mix_lab";
	public const string MIX_LAB_PHOTO = "mix_lab_photo";
	public const string COMBAT = "combat";
	public const string WIN ="win";
	public const string WATCH ="watch";
	public const string SUCCESS ="success";
	public const string FAILURE = "failure";
	public const string RESTORE_PURCHASES = "restore_purchases";
	public const string CHANGED = "changed";
	public const string DEFAULT ="default";
	
	/// <summary>
	/// TAKE_PHOTO and RETAKE_PHOTO match the same-named constants in ELVOFENNavigationActionData.
	/// </summary>
	public const string TAKE_PHOTO ="take_photo";
	public const string RETAKE_PHOTO = "retake_photo";
	public const string DOWNLOAD_PHOTO = "download_photo";
	public const string AUTOMIX ="automix";
	/// <summary>
	/// These names say FINISH but the values say "finished", e.g. MASH_FINISH_AUTOMIX is
	/// "mash_finished_automix". Code that matches on text must use the value.
	/// </summary>
	public const string MASH_FINISH_CUSTOM = "mash_finished_custom";
	public const string MASH_FINISH_AUTOMIX = "mash_finished_automix";
	public const string GAME_START = "game_start";
	public const string GAME_END ="game_end";
	public const string USE_ITEM ="use_item";
	public const string HERO_POWER = "hero_power";
	
	public const string CHAPTER_UNLOCKED = "chapter_unlocked";
	public const string MOVIE_START = "movie_start";
	public const string MOVIE_END ="movie_end";
	public const string MISSION_COMPLETE ="mission_complete";
	public const string VICTORY_AFTER_USING_A_REVIVE ="victory_after_using_a_revive";
	/// <summary>
	/// The body-part values keep their digits, so ARM1 is "arm1" and LEG2 is "leg2".
	/// </summary>
	public const string HEAD ="head";
	public const string BODY ="body";
	public const string ARM1 ="arm1";
	public const string ARM2 = "arm2";
	public const string LEG1 = "leg1";
	public const string LEG2 = "leg2";
	public const string LOSS = "loss";
	public const string QUIT = "quit";
	public const string ITEM = "item";
	public const string POWER ="power";
	public const string COMPLETED = "completed";
	
}

public class ELVOFENInAppActionData
{
	public const string IN_APP_CURRENCY_ACTION = "in_app_currency_action";
	/// <summary>
	/// This member is named in lower case, unlike its siblings. Its text "player_id" matches
	/// PLAYER_ID in ELVOFENAdActionData.
	/// </summary>
	public const string player_id = "player_id";
	public const string CURRENCY = "currency";
	/// <summary>
	/// AMOUNT here is "amount", whereas the payment and purchase classes give their AMOUNT the text
	/// "amount_paid".
	/// </summary>
	public const string AMOUNT ="amount";
	public const string ITEM ="item";
	public const string TYPE ="type";
	public const string SUBTYPE ="subtype";
	public const string CONTEXT ="context";
	public const string BALANCE ="balance";
	public const string LEVEL ="level";
	public const string ITEM_ID ="item_id";
	public const string ITEM_COUNT ="item_count";
	public const string COINS = "coins";
	public const string CONSUMABLE = "consumable";		
}

public class ELVOFENItemData
{
	public const string ITEM_COUNT ="item_count";
	/// <summary>
	/// ITEM_ID is static rather than const, so it is read at runtime and can be reassigned. It also
	/// cannot serve as a switch case label or attribute argument, unlike ITEM_COUNT above.
	/// </summary>
	public static string ITEM_ID ="item_id";	
}

public class ELVOFENNavigationActionData
{
	public const string NAVIGATION_ACTION ="navigation_action";
	public const string FROM_LOCATION ="from_location";
	/// <summary>
	/// BUTTON_PRESSED, FROM_LOCATION and TO_LOCATION are keys, while the constants after them are
	/// values whose text is the lower-case form of their names unless noted.
	/// </summary>
	public const string BUTTON_PRESSED="button_pressed";
	public const string TO_LOCATION ="to_location";
	public const string STORE_BUTTON ="store_button";
	public const string AUTOMIX_BUTTON = "automix_button";
	public const string TAKE_PHOTO = "take_photo";
	public const string PURCHASE = "purchase";
	public const string NEXT_BUTTON = "next_button";
	public const string MENU_BUTTON = "menu_button";
	public const string EXIT_BUTTON = "exit_button";
	public const string SETTINGS_BUTTON = "settings_button";
	public const string ACHIEVEMENTS_BUTTON = "achievements_button";
	public const string THEATER_BUTTON = "theater_button";
	public const string HOW_TO_BUTTON = "how_to_button";
	public const string BACK_BUTTON = "back_button";
	public const string CLAIM_BUTTON = "claim_button";
	public const string PLAY ="play";
	public const string TAP_MOVIE ="tap_movie";
	public const string RETRY_BUTTON = "retry_button";
	public const string RETAKE_PHOTO = "retake_photo";
	public const string DOWNLOAD_BUTTON = "download_button";
	public const string LEVEL ="level";
	public const string INTERSTITIAL ="interstitial";
	public const string OK_BUTTON = "ok_button";
	public const string CHOSEN ="chosen";
	public const string BOUGHT ="bought";
	public const string UNCHOSEN ="unchosen";
	public const string SELECTED ="selected";
	public const string PLAY_BUTTON = "play_button";
	public const string QUIT_COMBAT_BUTTON = "quit_combat_button";
	public const string USED ="used";
	public const string PAUSE_BUTTON ="pause_button";
	/// <summary>
	/// PURCHASE_DUR and PURCHASE_CONS keep their shortened forms in the text as well:
	/// "purchase_dur" and "purchase_cons".
	/// </summary>
	public const string PURCHASE_DUR = "purchase_dur";
	public const string PURCHASE_CONS ="purchase_cons";
	public const string LANGUAGE_BUTTON ="language_button";
	public const string MORE_BUTTON ="more_button";
	public const string MIXLAB_BUTTON = "mixlab_button";
	public const string NOTIFICATIONS = "notifications";
	public const string RATE_APP = "rate_app";
	public const string BUTTON = "button";
	public const string CONFIRM_BUTTON = "confirm_button";
	public const string CANCEL_BUTTON = "cancel_button";
	public const string ITEM_SELECT = "item_select";
	public const string POWER ="power";
	public const string HEROES = "heroes";
	public const string ITEMS = "items";
	public const string VALUEPACK = "valuepack";
	public const string TWITTER ="twitter";
	public const string GOOGLE = "google";
	public const string FACEBOOK = "facebook";
	/// <summary>
	/// The value ends in an underscore, so appended text follows it directly: CLICK + "play" gives
	/// "click_play".
	/// </summary>
	public const string CLICK ="click_";
	/// <summary>
	/// LOCK's value is "locked", not "lock".
	/// </summary>
	public const string LOCK ="locked";
	public const string BUY_BUTTON = "buy_button";
	public const string NO_BONUS ="no_bonus";
	public const string NO_BONUS_LOCKED = "no_bonus_locked";
	public const string CONTINUE_BUTTON = "continue_button";
	public const string PURCHASE_BUTTON = "purchase_button";
	public const string MISSION_BUTTON ="mission_button";
	/// <summary>
	/// SHOP_NOW's value ends in "_button" though its name does not.
	/// </summary>
	public const string SHOP_NOW = "shop_now_button";
	/// <summary>
	/// Same text as UNLOCK_NOW in ELVOFENPageViewData, though the two constants have different
	/// names.
	/// </summary>
	public const string UNLOCK_STORY_NOW = "unlock_story_now";
}	

public class ELVOFENPageViewData
{
	public const string PAGE_VIEW ="page_view";
	/// <summary>
	/// LOCATION is the key, and the constants after it are values of the form shown by their names,
	/// with the exceptions noted below.
	/// </summary>
	public const string LOCATION ="location";
	public const string AGE_GATE ="age_gate";
	public const string MIX_LAB ="mix_lab";
	public const string MENU = "menu";
	public const string ACHIEVEMENTS ="achievements";
	/// <summary>
	/// MISSIONS holds the singular "mission".
	/// </summary>
	public const string MISSIONS="mission";
	public const string THEATER = "theater";
	public const string HOW_TO = "how_to";
	public const string WATCH = "watch";
	public const string MIX_LAB_PHOTO = "mix_lab_photo";
	public const string DAILY_REWARD = "daily_reward";
	public const string CHAPTER_SELECT = "chapter_select";
	public const string SMASH_MAP = "smash_map";
	public const string INTERSTITIAL = "interstitial";
	public const string LEVEL = "level";
	public const string ITEM_SELECT = "item_select";
	public const string PAUSE_MENU = "pause_menu";
	public const string COMBAT = "combat";
	public const string WIN = "win";
	public const string LOSS = "loss";
	public const string STORE = "store";
	public const string SETTINGS_GENERAL = "settings_general";
	public const string LANGUAGE_SELECT = "language_select";
	public const string SETTINGS_MORE = "settings_more";
	public const string LEAVING_APP_SCREEN = "leaving_app_screen";
	public const string LOCKED_POPUP = "locked_popup";
	public const string BONUS_REMINDER = "bonus_reminder";
	public const string BONUS_REMINDER_LOCKED = "bonus_reminder_locked";
	/// <summary>
	/// These two values keep upper-case letters, so they only match text with the same casing.
	/// </summary>
	public const string BELRIVEX_SHOW = "BelriVex_interstitial";
	public const string BELRIVEX_LEAVE = "BelriVex_leaving_app_screen";
	public const string UNLOCK_NOW = "unlock_story_now";
	/// <summary>
	/// ITEMS, HEROES and VALUEPACK have the same text as the same-named constants in
	/// ELVOFENNavigationActionData.
	/// </summary>
	public const string ITEMS = "items";
	public const string HEROES = "heroes";
	public const string VALUEPACK = "valuepack";
}	

public class ELVOFENPaymentActionData
{	
	/// <summary>
	/// HERO, VALUE_BUNDLE and DURABLE are static fields, not const, so they are read at runtime and
	/// can be reassigned. ELVOFENPurchaseActionData.DURABLE is a const with the same text
	/// "durable".
	/// </summary>
	public static string HERO = "hero";
	public static string VALUE_BUNDLE = "value_bundle";
	public static string DURABLE = "durable";
	/// <summary>
	/// Same text as PAYMENT_ACTION in ELVOFENPurchaseActionData, so both classes give one identical
	/// string.
	/// </summary>
	public const string PAYMENT_ACTION = "payment_action";
    public const string PLAYER_ID = "player_id";
    public const string CURRENCY = "currency";
    public const string LOCALE = "locale";
    /// <summary>
    /// The name is AMOUNT but the text is "amount_paid", matching AMOUNT in
    /// ELVOFENPurchaseActionData.
    /// </summary>
    public const string AMOUNT = "amount_paid";
    public const string ITEM = "item";
    public const string TYPE = "type";
    public const string SUBTYPE = "subtype";
    public const string CONTEXT = "context";
    public const string LEVEL = "level";
    public const string ITEM_ID = "item_id";
    public const string ITEM_COUNT = "item_count";
    public const string STORE = "store";
    public const string MIX_LAB = "mix_lab";
    /// <summary>
    /// The four UPSELL values share the "upsell_" prefix, followed by item, loss, chapter or ad.
    /// </summary>
    public const string UPSELL_ITEM = "upsell_item";
    public const string UPSELL_LOSS = "upsell_loss";
    public const string UPSELL_CHAPTER = "upsell_chapter";
    public const string UPSELL_AD = "upsell_ad";
}

public class ELVOFENPurchaseActionData
{
	/// <summary>
	/// This class repeats most keys of ELVOFENPaymentActionData with identical text, and adds STARS
	/// and the values below.
	/// </summary>
	public const string PAYMENT_ACTION = "payment_action";
	
	public const string CURRENCY = "currency";
	public const string LOCALE = "locale";
	public const string AMOUNT = "amount_paid";
	
	public const string ITEM ="item";
	public const string TYPE ="type";
	public const string SUBTYPE ="subtype";
	public const string CONTEXT ="context";
	public const string LEVEL ="level";
	public const string ITEM_ID ="item_id";
	public const string ITEM_COUNT ="item_count";
	public const string STARS =  "stars";
	
	/// <summary>
	/// HINT through MIXED are the snake_case forms of their names, e.g. POWER_UP is "power_up".
	/// </summary>
	public const string HINT ="hint";
	public const string POWER_UP = "power_up";
	public const string BUNDLE = "bundle";
	public const string DURABLE = "durable";
	public const string CONSUMABLE = "consumable";
	public const string MIXED = "mixed";

	public const string STORE = "store";
	public const string POPUP = "popup";
}

public class ELVOFENTimingActionData
{
	/// <summary>
	/// TIMING_ACTION's text is just "timing", without the "_action" ending its name carries.
	/// </summary>
	public const string TIMING_ACTION = "timing";

	public const string LOCATION = "location";
	/// <summary>
	/// ELAPSED_TIME is "elapsed_time", and the constants after it are the snake_case forms of their
	/// names.
	/// </summary>
	public const string ELAPSED_TIME ="elapsed_time";
	public const string LOCKED_PAGE = "locked_page";
	public const string GAMEPLAY = "gameplay";
	public const string POWER_UP_MODE = "power_up_mode";
	public const string HINT_MODE = "hint_mode";	
	
}
