/*
 * Declares a sealed partial class that no other type can instantiate.
 */
using System.Resources;

internal sealed partial class Constants {

    /// <summary>
    /// Private, so callers can never create an instance with new.
    /// </summary>
    private Constants() {}
}
