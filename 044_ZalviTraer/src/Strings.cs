// The strings FormEncryption names (missing from the part). The keys are the encryption settings BaseConverter.Encryption
// reads (owner password, user password, permissions: the restriction bits FormEncryption sums are PDF permission bits); the
// two on/off keys are read by nothing else and take names beside them. The warnings are hidden strings passed to Module.a:
// their literals are held by no folder, so they stay empty.
namespace ZalviTraer
{
    internal static class Strings
    {
        public const string Key_OwnerPassword = "/PDFToolkit/Global/Security/File/OwnerPassword";
        public const string Key_UserPassword = "/PDFToolkit/Global/Security/File/Password";
        public const string Key_Restrictions = "/PDFToolkit/Global/Security/File/Permissions";
        public const string Key_IsEncrypt = "/PDFToolkit/Global/Security/File/IsEncrypt";
        public const string Key_IsPassword = "/PDFToolkit/Global/Security/File/IsPassword";
        public const string WARN_PUTIN_OWNPW = "";
        public const string WARN_NOT_MATCH_OWNPW = "";
        public const string WARN_PUTIN_UPW = "";
        public const string WARN_NOT_MATCH_UPW = "";
    }
}
