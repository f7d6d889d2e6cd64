/*
 * Declares uint-backed enums that hold Windows URL security constants. ProcessUrlActionFlags is a
 * set of single-bit options. URLACTION gives action codes in numbered blocks, and URLPOLICY gives
 * the policy values an action can resolve to. A message struct with private fields is also
 * declared. The enum values are fixed numbers, so they must stay exactly as written.
 */
using System;

namespace LanvoDex.HtmlConverter.Natives
{
    /// <summary>
    /// Process URL Action Flags
    /// </summary>
    internal enum ProcessUrlActionFlags : uint
    {
        /// <summary> default </summary>
        PUAF_DEFAULT                   = 0x00000000,
        /// <summary> no UI </summary>
        PUAF_NOUI                      = 0x00000001,
        /// <summary> is file </summary>
        PUAF_ISFILE                    = 0x00000002,
        /// <summary> warn if denied </summary>
        PUAF_WARN_IF_DENIED            = 0x00000004,
        /// <summary> force ui foreground </summary>
        PUAF_FORCEUI_FOREGROUND        = 0x00000008,
        /// <summary> check tif image files </summary>
        PUAF_CHECK_TIFS                = 0x00000010,

        /// <summary> don't show the 'open or save' checkbox </summary>
        PUAF_DONTCHECKBOXINDIALOG      = 0x00000020,
        /// <summary> the host will never allow this action, no ui needed </summary>
        PUAF_TRUSTED                   = 0x00000040,
        /// <summary> accept wildcard scheme matching (*:*) </summary>
        PUAF_ACCEPT_WILDCARD_SCHEME    = 0x00000080,
        /// <summary> zonemgr should enforce the Restricted sites list also </summary>
        PUAF_ENFORCERESTRICTED          = 0x00000100
    }

    /// <summary> URL action values </summary>
    internal enum URLACTION : uint
    {
        /// <summary>
        /// Each group has a MIN, its members, a CURR_MAX equal to the highest member defined and a
        /// MAX that reserves the rest of the block; downloads span 0x1000 to 0x11FF, which is 512
        /// codes.
        /// </summary>
        DOWNLOAD_MIN = 0x00001000,
        DOWNLOAD_SIGNED_ACTIVEX = 0x00001001,
        DOWNLOAD_UNSIGNED_ACTIVEX = 0x00001004,
        /// <summary>
        /// DOWNLOAD_CURR_MAX has the same value, 0x1004, as DOWNLOAD_UNSIGNED_ACTIVEX; C# allows
        /// duplicate values, but ToString or Enum.GetName on such a value may return either name.
        /// </summary>
        DOWNLOAD_CURR_MAX = 0x00001004,
        DOWNLOAD_MAX = 0x000011FF,
        /// <summary>
        /// ACTIVEX_MIN and ACTIVEX_RUN are both 0x1200, the first code after DOWNLOAD_MAX (0x11FF),
        /// so the blocks follow each other without a gap.
        /// </summary>
        ACTIVEX_MIN = 0x00001200,
        ACTIVEX_RUN = 0x00001200,
        ACTIVEX_OVERRIDE_OBJECT_SAFETY = 0x00001201,
        ACTIVEX_OVERRIDE_DATA_SAFETY = 0x00001202,
        ACTIVEX_OVERRIDE_SCRIPT_SAFETY = 0x00001203,
        ACTIVEX_CONFIRM_NOOBJECTSAFETY = 0x00001204,
        ACTIVEX_TREATASUNTRUSTED = 0x00001205,
        ACTIVEX_NO_WEBOC_SCRIPT = 0x00001206,
        ACTIVEX_CURR_MAX = 0x00001206,
        ACTIVEX_MAX = 0x000013ff,
        /// <summary>
        /// SCRIPT_OVERRIDE_SAFETY (0x1401) is declared after higher codes; each value is given
        /// explicitly, so declaration order does not change any value.
        /// </summary>
        SCRIPT_MIN = 0x00001400,
        SCRIPT_RUN = 0x00001400,
        SCRIPT_JAVA_USE = 0x00001402,
        SCRIPT_SAFE_ACTIVEX = 0x00001405,
        CROSS_DOMAIN_DATA = 0x00001406,
        SCRIPT_PASTE = 0x00001407,
        SCRIPT_OVERRIDE_SAFETY = 0x00001401,
        SCRIPT_CURR_MAX = 0x00001407,
        SCRIPT_MAX = 0x000015ff,
        HTML_MIN = 0x00001600,
        HTML_SUBMIT_FORMS = 0x00001601,
        HTML_SUBMIT_FORMS_FROM = 0x00001602,
        HTML_SUBMIT_FORMS_TO = 0x00001603,
        HTML_FONT_DOWNLOAD = 0x00001604,
        HTML_JAVA_RUN = 0x00001605,
        HTML_USERDATA_SAVE = 0x00001606,
        HTML_SUBFRAME_NAVIGATE = 0x00001607,
        HTML_META_REFRESH = 0x00001608,
        HTML_MIXED_CONTENT = 0x00001609,
        HTML_MAX = 0x000017ff,
        SHELL_MIN = 0x00001800,
        SHELL_INSTALL_DTITEMS = 0x00001800,
        SHELL_MOVE_OR_COPY = 0x00001802,
        SHELL_FILE_DOWNLOAD = 0x00001803,
        SHELL_VERB = 0x00001804,
        SHELL_WEBVIEW_VERB = 0x00001805,
        SHELL_SHELLEXECUTE = 0x00001806,
        SHELL_CURR_MAX = 0x00001806,
        SHELL_MAX = 0x000019ff,
        /// <summary>
        /// NETWORK_MIN and NETWORK_MAX come before their members, and NETWORK_MIN shares 0x1A00
        /// with CREDENTIALS_USE; COOKIES_ENABLED at 0x1A10 leaves 0x1A07 to 0x1A0F unnamed.
        /// </summary>
        NETWORK_MIN = 0x00001a00,
        NETWORK_MAX = 0x00001bff,
        CREDENTIALS_USE = 0x00001A00,
        AUTHENTICATE_CLIENT = 0x00001A01,
        COOKIES = 0x00001A02,
        COOKIES_SESSION = 0x00001A03,
        CLIENT_CERT_PROMPT = 0x00001A04,
        COOKIES_THIRD_PARTY = 0x00001A05,
        COOKIES_SESSION_THIRD_PARTY = 0x00001A06,
        COOKIES_ENABLED = 0x00001A10,
        NETWORK_CURR_MAX = 0x00001A10,

        INFODELIVERY_MIN = 0x00001D00,
        INFODELIVERY_NO_ADDING_CHANNELS = 0x00001D00,
        INFODELIVERY_NO_EDITING_CHANNELS = 0x00001D01,
        INFODELIVERY_NO_REMOVING_CHANNELS = 0x00001D02,
        INFODELIVERY_NO_ADDING_SUBSCRIPTIONS = 0x00001D03,
        INFODELIVERY_NO_EDITING_SUBSCRIPTIONS = 0x00001D04,
        INFODELIVERY_NO_REMOVING_SUBSCRIPTIONS = 0x00001D05,
        INFODELIVERY_NO_CHANNEL_LOGGING = 0x00001D06,
        INFODELIVERY_CURR_MAX = 0x00001D06,
        INFODELIVERY_MAX = 0x00001Dff,

        /// <summary>
        /// This block, 0x1E00 to 0x1EFF, names only one action, 0x1E05, and has no CURR_MAX.
        /// </summary>
        CHANNEL_SOFTDIST_MIN = 0x00001E00,
        CHANNEL_SOFTDIST_PERMISSIONS = 0x00001E05,
        CHANNEL_SOFTDIST_MAX = 0x00001EFF,

        /// <summary>
        /// MIN is an alias of DOWNLOAD_MIN (0x1000), the lowest code. The JAVA block, 0x1C00 to
        /// 0x1CFF, is declared last but lies numerically between NETWORK_MAX (0x1BFF) and
        /// INFODELIVERY_MIN (0x1D00).
        /// </summary>
        MIN = DOWNLOAD_MIN,
        JAVA_MIN = 0x00001C00,
        JAVA_PERMISSIONS = 0x00001C00,
        JAVA_CURR_MAX = 0x00001C00,
        JAVA_MAX = 0x00001CFF,
    }

    /// <summary> policy values </summary>
    internal enum URLPOLICY : uint
    {
        /// <summary>
        /// The low bits hold the basic permission. Value 2 has no name, so a raw value of 2 casts
        /// to an unnamed URLPOLICY.
        /// </summary>
        ALLOW = 0x00,
        QUERY = 0x01,
        DISALLOW = 0x03,

        /// <summary>
        /// These are separate bits that are OR'ed onto a permission; for example, DISALLOW |
        /// LOG_ON_DISALLOW gives 0x83. The enum has no [Flags] attribute, so such combinations
        /// print as numbers.
        /// </summary>
        NOTIFY_ON_ALLOW = 0x10,
        NOTIFY_ON_DISALLOW = 0x20,
        LOG_ON_ALLOW = 0x40,
        LOG_ON_DISALLOW = 0x80,
        DONTCHECKDLGBOX = 0x100,

        /// <summary>
        /// Values from 0x10000 up depend on the action and reuse the same numbers. For example,
        /// 0x10000 is ACTIVEX_CHECK_LIST, CHANNEL_SOFTDIST_PROHIBIT, CREDENTIALS_MUST_PROMPT_USER,
        /// AUTHENTICATE_CHALLENGE_RESPONSE and JAVA_HIGH, so the URLACTION queried decides which
        /// meaning applies.
        /// </summary>
        ACTIVEX_CHECK_LIST = 0x010000,

        CHANNEL_SOFTDIST_AUTOINSTALL = 0x030000,
        CHANNEL_SOFTDIST_PRECACHE = 0x020000,
        CHANNEL_SOFTDIST_PROHIBIT = 0x010000,

        /// <summary>
        /// CREDENTIALS_SILENT_LOGON_OK, AUTHENTICATE_CLEARTEXT_OK and JAVA_PROHIBIT are all 0, the
        /// same value as ALLOW, so a zero result cannot be told apart by type alone.
        /// </summary>
        CREDENTIALS_SILENT_LOGON_OK = 0x00000000,
        CREDENTIALS_MUST_PROMPT_USER = 0x00010000,
        CREDENTIALS_CONDITIONAL_PROMPT = 0x00020000,
        CREDENTIALS_ANONYMOUS_ONLY = 0x00030000,

        AUTHENTICATE_CLEARTEXT_OK = 0x00000000,
        AUTHENTICATE_CHALLENGE_RESPONSE = 0x00010000,
        AUTHENTICATE_MUTUAL_ONLY = 0x00030000,
        /// <summary>
        /// JAVA_CUSTOM (0x800000) lies above the 0x10000 to 0x30000 range used by the other Java
        /// levels.
        /// </summary>
        JAVA_CUSTOM = 0x00800000,
        JAVA_HIGH = 0x00010000,
        JAVA_LOW = 0x00030000,
        JAVA_MEDIUM = 0x00020000,
        JAVA_PROHIBIT = 0x00000000
    }


    public struct tagMSG
    {
        private IntPtr hwnd;
        private float[] values;
        private int message;
        private bool handled;
        private uint wParam;
        private System.Drawing.Point pt;
        private uint time;
        private uint lPrivate;
    }
}
