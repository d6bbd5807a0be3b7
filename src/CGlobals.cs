/*
 * Central static store of game-wide settings: server request codes, layer bits, gameplay limits
 * and prices, timing values, tile, tag, animation, prefab and scene names, and ad and purchase
 * identifiers. Most entries are const, so their values are fixed at compile time. A few are plain
 * static fields that can be changed at run time, such as DEBUG_ONSCREEN, which CDebug reads on
 * every log call.
 */
using UnityEngine;

/// <summary>
/// This class holds all magic constants and constants
/// </summary>
public static class CGlobals {
    public const string GAME_CRC_SALT = "YOUR_GAME_CRC_SALT";
    public const string SERVER_ADDRESS = "http://www.game-server.example/mobilegames/f.php";
    public const string GAME_ID = "4646";

    public const string SERVER_VERSION = "v004c94164";
    public const string GAME_SERVER_SALT = "YOUR_GAME_SERVER_SALT";

    public const bool NETWORK_MANAGER_DEBUG = true;

    public const string REQUEST_AUTHERROR_METHOD = "OnLoggedOut";
    public const string REQUEST_ANSWER_METHOD = "OnAnswerIntern";
    public const string REQUEST_ERROR_METHOD = "OnAnswerErrorIntern";
    
    public const string REQUEST_LOGGAME = "lg";
    public const string REQUEST_CHECKCOUPON = "cc";
    public const string REQUEST_DAILYREWARD = "dr";
    public const string REQUEST_INVITE_FRIEND = "if";
    public const string REQUEST_LOG_DATA = "ld";

    public const int SOUND_CHANNEL = 16;

    // LayerBits
    public const int LAYER_GROUND = 2;
    /// <summary>
    /// Together with LAYER_GROUND these are the distinct single bits 1, 2 and 4, so they combine by
    /// bitwise OR into a mask, e.g. LAYER_GROUND | LAYER_TRAPS = 6.
    /// </summary>
    public const int LAYER_TRAPS = 4;
    public const int LAYER_COLLISION = 1;

    public static bool ControlsAllowDiagonal = false;

	/// <summary>
	/// At 10 ticks per second one tick lasts 0.1 seconds.
	/// </summary>
	public const int TICKS_PER_SECOND = 10;

    public static bool SWITCHING_EFFECT = true;

    /// <summary>
    /// Typed as byte, so any value assigned here must fit 0 to 255.
    /// </summary>
    public const byte MAX_LEVEL = 9;
	public const short MAX_FRUITS = 27;
    public const short MAX_TIMEPOINTS = 27;
    /// <summary>
    /// Six nines, the largest six-digit number.
    /// </summary>
    public const int MAX_HIGHSCORE = 999999;
    public const byte MAX_CHARACTER = 2;    //just 2 others re the other player type is not yet implemented

    public const int PRICE_PER_FRUIT = 30;
    public const int PRICE_PER_TIMEPOINT = 50;
    /// <summary>
    /// A float rate rather than an int price, so 1000 points at 0.05 come to 50, the same as one
    /// time point.
    /// </summary>
    public const float PRICE_PER_HIGHSCOREPOINT = 0.05f;

    public const float FADING_TIME = 1.5f;
    public const float WAIT_BEFORE_RESPONSE = 3.0f;

    public const float HEART_OFFSET = 0.75f;

    public const float EFFECT_ROOMNAME_X = -8.5f;
    public const float EFFECT_ROOMNAME_Y = -5f;

    // Links
    public const string LINK_EULA = "http://www.game-server.example/ff_pp/eula.html";
    public const string LINK_PRIVACYPOLICY = "http://www.game-server.example/ff_pp/";

	// Tiles:
	public const string TILE_SWITCH = "trap_switch0";
	public const string TILE_BLUELEVEL = "bluelevel";
	public const string TILE_ENTRANCE = "entrance";
    public const string TILE_DOOR = "door0";
    public const string TILE_SYMBOL = "symbol";
	
	// Tags
	public const string TAG_FINISH = "Finish";
	public const string TAG_ROOM = "Room";
	public const string TAG_PLAYER = "Player";
    public const string TAG_LOCKEDDOOR = "LockedDoor";
    public const string TAG_COLLECTABLE = "Collectable";
	
	// Anims
	public const string ANIM_TORCH_NORMAL = "Torch";
	public const string ANIM_TORCH_WHITE = "TorchWhite";
	public const string ANIM_SWITCH_OFF = "SwitchOff";
	public const string ANIM_SPIKE_WAIT = "SpikeWait";
    public const string ANIM_SPIKE_WAIT2 = "SpikeWait2";
	public const string ANIM_SPIKE_TRIGGER = "SpikeTrigger";
	public const string ANIM_SPIKE_UP = "SpikeUp";
	public const string ANIM_SPIKE_DOWN = "SpikeDown";
    public const string ANIM_BUMPER = "_bump";
    public const string ANIM_DARTEYE = "_attack";
	
	//Sprites
    public const string SPRITE_SYMBOL = "symbol";

    // prefab
    public const string PREFAB_CAMERA = "Camera";
    public const string PREFAB_PLAYER = "Player";

    // Scenes
    public const string SCENE_WINSCREEN = "WinScreen";
    public const string SCENE_GAMEOVER = "GameOver";

    //Ads
    public const int ADS_NBOFLEVEL = 2;
    public const float ADS_MAXTIME = 60.0f;

    public const bool UNITY_ADS_TESTMODE = false;
    public const string UNITY_ADS_ID = "YOUR_UNITY_ADS_ID";

    public const string ADMOB_ID = "YOUR_ADMOB_BANNER_ID";
    public const string ADMOB_ID_INTERSTITIAL = "YOUR_ADMOB_BANNER_ID";

    public static string GetIAPK()
    {
        string iapk = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
        return iapk;
    }
    //Bundle Identifikator für iOS und Android
    public static string BUNDLE_IDENTIFIER = "de.BelvaLioGames.FloorlessFortress";
    /// <summary>
    /// Product codes sit in one consecutive range starting at 1000, so a new one needs a number not
    /// already used here.
    /// </summary>
    public const int BUNDLE_STARTERPACKAGE = 1000;
    public const int BUNDLE_REMOVE_ADS = 1001;
    public const int BUNDLE_APP_RATED = 1002;

    public const string APP_TRACKING_ID = "YOUR_ANALYTICS_TRACKING_ID";

    public static bool IsMobile = true;
    public static bool SendTrackingEventToGoogle = true;

    /// <summary>
    /// Defaults to NOTHING, the last enum value, so CDebug's on-screen mirror is off for every
    /// level until this field is lowered.
    /// </summary>
    public static CDebug.DebugLevel DEBUG_ONSCREEN = CDebug.DebugLevel.NOTHING;

    public const int INAPP_NB_OF_COINPACKAGES_START = 0;
    /// <summary>
    /// A start of 0 and a length of 6 cover coin-package indices 0 through 5.
    /// </summary>
    public const int INAPP_NB_OF_COINPACKAGES_LENGTH = 6;

    public const string INAPP_CHECKSUM1 = "38FF0D72179BF11AF46B1200ACA30ED4";
    public const string INAPP_CHECKSUM2 = "BADB6F8347AADE5D240FD68C153609C8";

    /// <summary>
    /// Reads SystemInfo.deviceUniqueIdentifier on each call rather than caching it.
    /// </summary>
    public static string GetDeviceID() {
        return SystemInfo.deviceUniqueIdentifier;
    }
}
