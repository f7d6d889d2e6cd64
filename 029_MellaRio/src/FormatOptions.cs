using System.Collections;

/// <summary>
/// Format returns object, so callers must cast the result. Both lists are untyped.
/// </summary>
internal interface FormatOptions
{
    object Format(string text, ArrayList values, ArrayList options);
}
