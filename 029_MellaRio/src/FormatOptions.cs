using System.Collections;

/// <summary>
/// Format returns object, so callers must cast the result. Both lists are untyped.
/// </summary>
// The formula calculators' handler of functions they do not know (name, argument values, context list); the name
// FormatOptions belongs to the built number-format options class (FormatOptions.2.cs).
internal interface CustomFunctionHandler
{
    object Format(string text, ArrayList values, ArrayList options);
}
