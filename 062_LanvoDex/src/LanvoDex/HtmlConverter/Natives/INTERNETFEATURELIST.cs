/*
 * Feature keys for the Windows URL moniker feature-control API, such as
 * CoInternetSetFeatureEnabled; that API fixes each value, so declaration order does not matter and
 * the explicit numbers must stay.
 */
namespace LanvoDex.HtmlConverter.Natives
{
    internal enum INTERNETFEATURELIST
    {
        FEATURE_ADDON_MANAGEMENT = 13,
        FEATURE_BEHAVIORS = 6,
        FEATURE_BLOCK_INPUT_PROMPTS = 27,
        FEATURE_DISABLE_LEGACY_COMPRESSION = 22,
        FEATURE_DISABLE_MK_PROTOCOL = 7,
        FEATURE_DISABLE_NAVIGATION_SOUNDS = 21,
        FEATURE_DISABLE_TELNET_PROTOCOL = 25,
        /// <summary>
        /// Not a feature itself: at 28 it is one past the highest listed key, 27, and gives the
        /// number of entries.
        /// </summary>
        FEATURE_ENTRY_COUNT = 28,
        FEATURE_FEEDS = 26,
        FEATURE_FORCE_ADDR_AND_STATUS = 23,
        FEATURE_GET_URL_DOM_FILEPATH_UNENCODED = 18,
        FEATURE_HTTP_USERNAME_PASSWORD_DISABLE = 15,
        FEATURE_LOCALMACHINE_LOCKDOWN = 8,
        FEATURE_MIME_HANDLING = 2,
        FEATURE_MIME_SNIFFING = 3,
        FEATURE_PROTOCOL_LOCKDOWN = 14,
        FEATURE_RESTRICT_ACTIVEXINSTALL = 10,
        FEATURE_RESTRICT_FILEDOWNLOAD = 12,
        FEATURE_SAFE_BINDTOOBJECT = 16,
        FEATURE_SECURITYBAND = 9,
        FEATURE_SSLUX = 20,
        FEATURE_TABBED_BROWSING = 19,
        FEATURE_UNC_SAVEDFILECHECK = 17,
        FEATURE_VALIDATE_NAVIGATE_URL = 11,
        FEATURE_WEBOC_POPUPMANAGEMENT = 5,
        FEATURE_WINDOW_RESTRICTIONS = 4,
        FEATURE_XMLHTTP = 24,
        FEATURE_ZONE_ELEVATION = 1
    }
}
