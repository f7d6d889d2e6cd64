/*
 * Holds two fixed Guid values, which the static constructor builds once before either field is
 * first read.
 */
using System;

internal static class PropertySetIds
{
    public static readonly Guid MessagePropertySetId;

    public static readonly Guid AttachmentPropertySetId;

    /// <summary>
    /// Static constructor.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Guids should never be mangled.")]
    static PropertySetIds()
    {
        // A malformed literal here would surface as a TypeInitializationException on first use of
        // the class.
        MessagePropertySetId = new Guid("00020328-0000-0000-C000-000000000046");
        AttachmentPropertySetId = new Guid("00020329-0000-0000-C000-000000000046");
    }
}
