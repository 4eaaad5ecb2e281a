/*
 * Holds the exact strings the analytics taggers receive, as user property keys and as event names.
 * AnalyticsManager uses the property keys in its dictionaries alongside the keys from its
 * userPropertyKeys object. The event names follow a "Category - Action" pattern, grouped under the
 * comments below. The fields are public static and not readonly, so any code can reassign one, and
 * every later read then sees the new string.
 */
namespace Game.Metrics
{
    /// <summary>
    /// Only static members are used; editing a value renames that property or event for every later
    /// send.
    /// </summary>
    public class MetricEvents
    {
        // USER PROPERTIES
        public static string USER_PROPERTY_AVATARID = "avatar_id";
        /// <summary>
        /// Platform and build_version are set once in SetInitialProperties, before any user ID
        /// exists.
        /// </summary>
        public static string USER_PROPERTY_PLATFORM = "platform";
        /// <summary>
        /// user_id is also passed to SetUserId, so the same ID is both the tagger's user and a
        /// property value.
        /// </summary>
        public static string USER_PROPERTY_ID = "user_id";
        /// <summary>
        /// xp is always sent together with the level key, in OnXPChanged and in the snapshot.
        /// </summary>
        public static string USER_PROPERTY_XP = "xp";
        /// <summary>
        /// Filled from InventoryFacade.GetHypercubeModels on every hypercube item change.
        /// </summary>
        public static string USER_PROPERTY_MODELS_IN_INVENTORY = "models_in_inventory";
        /// <summary>
        /// stages_completed and max_island_reached are sent together by OnMapChanged.
        /// </summary>
        public static string USER_PROPERTY_STAGES_COMPLETED = "stages_completed";
        public static string USER_PROPERTY_VERSION = "build_version";
        /// <summary>
        /// Used as a user property key even though it lacks the USER_PROPERTY_ prefix; the same max
        /// island value also goes into the out-of-resources payload.
        /// </summary>
        public static string MAX_ISLAND_REACHED = "max_island_reached";
        /// <summary>
        /// Login days and pending ads are sent only in the snapshot in OnPlayerInitialized, because
        /// no change handler updates them.
        /// </summary>
        public static string USER_PROPERTY_CUMULATIVE_LOGIN_DAYS = "cumulative_days";
        public static string USER_PROPERTY_CUMULATIVE_PENDENT_ADS = "cumulative_pendet_ads";
        /// <summary>
        /// These four counters are sent as one batch by OnPlayedRandomChanged and in the snapshot.
        /// </summary>
        public static string USER_PROPERTY_RANDOMS_PLAYED = "randoms_played";
        public static string USER_PROPERTY_RANDOMS_WON = "randoms_won";
        public static string USER_PROPERTY_RANDOMS_LOST = "randoms_lost";
        public static string USER_PROPERTY_RANDOMS_QUIT = "randoms_quit";
        /// <summary>
        /// personal_models is refreshed on inventory changes, not on stats changes.
        /// </summary>
        public static string USER_PROPERTY_PERSONAL_MODELS = "personal_models";
        /// <summary>
        /// placed_models follows BaseFacade placed-model changes, and extra_patches_bought follows
        /// patch activation.
        /// </summary>
        public static string USER_PROPERTY_PLACED_MODELS = "placed_models";
        public static string USER_PROPERTY_EXTRA_PATCHES_BOUGHT = "extra_patches_bought";
        /// <summary>
        /// is_legacy and social_network are sent only in the snapshot; social_network carries the
        /// network alias, or "no" when there is none.
        /// </summary>
        public static string USER_PROPERTY_IS_LEGACY = "is_legacy";
        public static string USER_PROPERTY_SOCIAL_NETWORK = "social_network";

        // Navigation
        public static string EVENT_NAV_ETER_SPLASH = "Navigation - Eter Splash";
        /// <summary>
        /// The Navigation names and all later event names are not sent by AnalyticsManager itself;
        /// they reach the taggers only when callers pass them to SendEvent.
        /// </summary>
        public static string EVENT_NAV_GAME_SPLASH = "Navigation - Game Splash";
        public static string EVENT_NAV_VIEW_MAP = "Navigation - View Map";
        public static string EVENT_NAV_VIEW_BASE = "Navigation - View Base";
        public static string EVENT_NAV_VIEW_INVENTORY = "Navigation - View Models Inventory";
        public static string EVENT_NAV_VIEW_SHOP_INVENTORY = "Navigation - View Shop Inventory";
        public static string EVENT_NAV_VIEW_SHOP = "Navigation - View Shop";
        public static string EVENT_NAV_VIEW_NEWSFEEDS = "Navigation - View Newsfeeds";
        public static string EVENT_NAV_LOCAL_NOTI_SHOWN = "Navigation - Local Notification Shown";
        public static string EVENT_NAV_OPEN_GAME = "Navigation - Open Game";
        public static string EVENT_NAV_TIME_TO_START_APPLICATION = "Navigation - Main Loading Time";
        public static string EVENT_NAV_PAGINATION_ERROR = "Navigation - Pagination Error";

        //Gameplay
        public static string EVENT_GP_BUY_LEVEL = "Gameplay - Buy Level";
        public static string EVENT_GP_START_BUILD = "Gameplay - Start Building";
        public static string EVENT_GP_FAILED_BUILD = "Gameplay - Failed Building";
        public static string EVENT_GP_EXTEND_TIME = "Gameplay - Extend Time";
        public static string EVENT_GP_FINISH_BUILD = "Gameplay - Finish Building";
        public static string EVENT_GP_SHOW_DIALOG = "Gameplay - Show Dialog";
        public static string EVENT_GP_ISLAND_COMPLETED = "Gameplay - Island completed";

        //Base
        public static string EVENT_BB_PLACE_MODEL = "Base - Place Model";
        public static string EVENT_BB_REPLACE_MODEL = "Base - Replace Model";
        public static string EVENT_BB_REMOVE_MODEL = "Base - Remove Model";
        public static string EVENT_BB_COLLECT_SPOT = "Base - Collect";
        public static string EVENT_BB_BUY_EXTRA_PATCH = "Base - Buy Extra Patch";
        public static string EVENT_BB_TIME_SKIPPER_REQUEST = "Base - Time Skipper Request";
        public static string EVENT_BB_TIME_SKIPPER_WATCHED = "Base - Time Skipper Watched";
        public static string EVENT_BB_ALL_SPOTS_COLLECTED = "Base - Collect All";

        //Conversion
        public static string EVENT_CONV_SHOW_REG = "Conversion - Show Registration";
        public static string EVENT_CONV_USER_REG = "Conversion - User Registered";

        // Model
        public static string EVENT_FIRST_HYPERCUBE = "Gameplay - First Hypercube";
        /// <summary>
        /// The names in this group carry the "Gameplay - " prefix, so by name they fall in with the
        /// gameplay events above rather than under their own heading.
        /// </summary>
        public static string EVENT_ADD_MISSPLACED_VOXEL = "Gameplay - Missplaced Voxel";
        public static string EVENT_ERASED_VOXEL = "Gameplay - Erased Voxel";
        public static string EVENT_MODEL_LIKENESS = "Gameplay - Model Likeness";

        // Models inventory
        public static string EVENT_INV_SELECT_MODEL = "Models Inventory - Select Model";
        public static string EVENT_INV_SELL_MODEL = "Models Inventory - Sell Model";
        public static string EVENT_INV_PERSONAL_MODEL_REMOVED = "Models Inventory - Delete Model";
        public static string EVENT_FIRST_MODEL_SOLD = "Models Inventory - First Model Sold";

        //Shop
        public static string EVENT_SH_BUY_ITEM_INTENT = "Shop - Buy Item Intent";
        public static string EVENT_SH_BUY_ITEM = "Shop - Buy Item";
        public static string EVENT_SH_FIRST_PURCHASE = "Shop - First Purchase";

        //Monetization
        public static string EVENT_MONT_COIN_SPENT = "Monetization - Coin Spent";
        /// <summary>
        /// The only event name AnalyticsManager sends on its own, with type "coin" or "gem" when
        /// that balance reaches 0.
        /// </summary>
        public static string EVENT_MONT_OUT_OF_RESOURCES = "Monetization - Out of Resources";

        //Ads
        public static string EVENT_OFFERED_VIDEO_REWARD = "Ads - Offered Video Ad";
        public static string EVENT_ACCEPTED_VIDEO_REWARD = "Ads - Accepted Video Ad";
        public static string EVENT_WATCHED_VIDEO_REWARD = "Ads - Watched Video Ad";
        public static string EVENT_PENDING_VIDEO_REWARD = "Ads - Pending Video Ad";
        public static string EVENT_FAILED_PENDING_AD = "Ads - Failed Pending Ad";

        //Free Mode
        public static string EVENT_FREEMODE_START = "Free Mode - Start FreeMode";
        public static string EVENT_FREEMODE_FINISH = "Free Mode - Finish FreeMode";
        public static string EVENT_FREEMODE_CANT_SAVE = "Free Mode - Fail Save";

        //Promo
        public static string EVENT_PROMO_POPUP_REJECT = "Promo - Popup Reject";

        //Store Pages
        public static string EVENT_LOCAL_SOFT = "Local - Coins";
        /// <summary>
        /// The names in this group start with "Local - " instead of repeating the wording of their
        /// heading.
        /// </summary>
        public static string EVENT_LOCAL_HARD = "Local - Gems";
        public static string EVENT_LOCAL_PLACE = "Local - Place";
        public static string EVENT_LOCAL_HYPERCUBE = "Local - Hypercube";

        //Bug Reporting
        public static string EVENT_RELOAD_ERROR = "Reload Error";

        //Ranking
        public static string EVENT_GP_RANKING = "Gameplay - Ranking";

        //Hypercube Rank
        public static string EVENT_GP_HYPERCUBE = "Gameplay - Hypercube";
    }
}
