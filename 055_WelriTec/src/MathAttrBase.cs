/*
 * Holds format attributes for one math element on top of AttrCollection, gives a default for every
 * known numeric key, and decides which document objects the element accepts. MatchesObject takes
 * the ShouldHandle path to accept only math argument elements, or else defers to
 * IsSkippableObject, which lets text-like marks through and math elements only when they are
 * enabled. Subclasses fix ObjectKind and may override ShouldHandle and IsEnabled to change that
 * filtering.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Caculation;
using WelriTec.Formatting;

/// <summary>
/// Represents raw data to save all format settings on a single math element.
/// Filters out the objects a math element does not accept.
/// </summary>
internal abstract class MathAttrBase : AttrCollection
{
    internal const char NullChar = '\0';

    internal abstract MathObjectType ObjectKind
    {
        get;
    }

    /// <summary>
    /// With the default ShouldHandle of true, a text range returns false and a math element passes
    /// only if its MathBase kind is Argument; the type check comes first so the cast never meets
    /// another object type.
    /// </summary>
    internal virtual bool MatchesObject(DocumentObject obj)
    {
        if (ShouldHandle)
        {
            if (obj.DocumentObjectType != DocumentObjectType.OfficeMath)
                return false;
            return ((MathElement)obj).MathBase.ObjectKind == MathObjectType.Argument;
        }
        return IsSkippableObject(obj);
    }

    /// <summary>
    /// Returns true for field marks, text ranges, bookmark starts and ends, comments and smart tags
    /// whatever their content; a math element counts only when its MathBase reports IsEnabled, so a
    /// disabled one returns false like any unlisted type.
    /// </summary>
    internal static bool IsSkippableObject(DocumentObject obj)
    {
        switch (obj.DocumentObjectType)
        {
            case DocumentObjectType.FieldMark:
            case DocumentObjectType.TextRange:
            case DocumentObjectType.BookmarkStart:
            case DocumentObjectType.BookmarkEnd:
            case DocumentObjectType.Comment:
            case DocumentObjectType.SmartTag:
                return true;
            case DocumentObjectType.OfficeMath:
                return ((MathElement)obj).MathBase.IsEnabled;
            default:
                return false;
        }
    }

    /// <summary>
    /// Subclasses return false to route MatchesObject to IsSkippableObject instead of the argument
    /// check.
    /// </summary>
    internal virtual bool ShouldHandle
    {
        get { return true; }
    }

    internal virtual bool IsEnabled
    {
        get { return true; }
    }

    /// <summary>
    /// Gives the boxed default for each attribute key; its type must match the cast in the matching
    /// getter, for example key 15210 yields a bool read by DelimiterAttr.IsGrowable and 15220 a
    /// MathDelimiterShape read by Shape.
    /// </summary>
    protected override object GetDefValue(int key)
    {
        switch (key)
        {
            case 15010:
                return MathJustification.CenterGroup;
            case 15030:
                return MathPosition.Bottom;
            case 15040:
                return '\u0302';
            case 15045:
                return '∫';
            case 15050:
                return false;
            case 15060:
                return false;
            case 15070:
                return false;
            case 15080:
                return false;
            case 15090:
                return false;
            case 15100:
                return false;
            case 15110:
                return false;
            case 15120:
                return false;
            case 15130:
                return false;
            case 15140:
                return false;
            case 15160:
                return true;
            case 15170:
                return false;
            case 15180:
                return '(';
            case 15190:
                return ')';
            case 15200:
                return '│';
            case 15210:
                return false;
            case 15220:
                return MathDelimiterShape.Centered;
            case 15230:
                return MathBaseJustification.Center;
            case 15240:
                return false;
            case 15250:
                return false;
            case 15260:
                return 0;
            case 15270:
                return MathSpacingRule.Single;
            case 15280:
                return '⏟';
            case 15290:
                return MathPosition.Bottom;
            case 15300:
                return MathVerticalJustification.Top;
            case 15310:
                return true;
            case 15320:
                return false;
            case 15330:
                return false;
            case 15340:
                return false;
            case 15450:
                return false;
            case 15460:
                return MathFractionType.Bar;
            case 15470:
                return false;
            case 15480:
                return 0;
            case 15490:
                return MathSpacingRule.Single;
            case 15500:
                return 0;
            case 15510:
                return MathLimitLocation.Undefined;
            case 15520:
                return false;
            case 15530:
                return false;
            case 15540:
                return false;
            case 15550:
                return false;
            default:
                // Any key absent from the list, such as 15020 or 15150, throws instead of falling
                // back to a default.
                throw new ArgumentException("Invalid attribute key : ");
        }
    }
}
