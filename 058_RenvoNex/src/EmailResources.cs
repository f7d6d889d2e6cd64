/*
 * Serves localized message strings looked up by key from one resource set in this assembly. Each
 * static property passes its key to ResourceLookup.GetString, which reads the string for the
 * current UI culture. The params overload then fills format placeholders with the given arguments.
 */
using System.Globalization;
using System.Resources;

/// <summary>
/// Localized message strings.
/// </summary>
internal class EmailResources
{
    internal static string UpdateDataSetRowFailureMessage
    {
        get { return ResourceLookup.GetString("ErrorMessageUpdateDataSetRowFailure"); }
    }

    internal static string ParameterMatchFailureMessage
    {
        get { return ResourceLookup.GetString("ErrorMessageParameterMatchFailure"); }
    }

    internal static string UninitializedStringMessage
    {
        get { return ResourceLookup.GetString("UninitializedString"); }
    }

    internal class ResourceLookup
    {
        internal const string ErrorMessageUpdateDataSetRowFailure = "ErrorMessageUpdateDataSetRowFailure";
        internal const string ErrorMessageParameterMatchFailure = "ErrorMessageParameterMatchFailure";
        internal const string UninitializedString = "UninitializedString";
        internal const string IntrinsicPropertyError = "IntrinsicPropertyError";
        internal const string UnknownError = "UnknownError";
        internal const string ExceptionLogLevelNotDefined = "ExceptionLogLevelNotDefined";

        private static ResourceManager resourceManager;

        static ResourceLookup()
        {
            // Built once in the static constructor, so every lookup shares one manager bound to
            // the assembly that defines EmailResources.
            resourceManager = new ResourceManager("RenvoNex.ResourceProvider", typeof(EmailResources).Module.Assembly);
        }

        internal static string GetString(string name)
        {
            return resourceManager.GetString(name, CultureInfo.CurrentUICulture);
        }

        internal static string GetString(string name, params object[] args)
        {
            string format = resourceManager.GetString(name, CultureInfo.CurrentUICulture);
            // An unknown key makes ResourceManager.GetString return null, and string.Format then
            // throws ArgumentNullException; a format "{0} failed" with args ["Save"] yields "Save
            // failed".
            format = string.Format(format, args);
            return format;
        }
    }
}
