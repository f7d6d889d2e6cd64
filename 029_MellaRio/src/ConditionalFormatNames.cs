/*
 * Collects the XML element, attribute and value names used for conditional formatting rules, along
 * with a few integer defaults and two string arrays. Everything is static or constant and is read
 * through the type name, because the private constructor stops instances being made. Several
 * constants share one string value under different names, so code that compares against any one of
 * them also matches the others.
 */
using MellaRio.Core.Spreadsheet.Charts;

#region Constants
internal sealed partial class ConditionalFormatNames
{
    #region Schema

    #region Common Elements/attrs
    public const string CONDITION_NF_RULE = "conditionalFormatting";
    public const string RULE = "cfRule";
    public const string TYPE = "type";
    /// <summary>
    /// Sits with the element and attribute names although it holds an operator value.
    /// </summary>
    public const string GteOperator = "gte";
    public const string DXF_ID = "dxfId";
    public const string OPERATOR = "operator";
    #endregion 
    

    #region Condition type constants
    /// <summary>
    /// Same value as BeginsWithText, and TYPE_ENDS_WITH matches EndsWithText, so either name can be
    /// used in comparisons.
    /// </summary>
    public const string TYPE_BEGINS_WITH= "beginsWith";
    public const string BetweenOperator = "between";
    public const string TYPE_CONTAINS_TEXT = "containsText";
    public const string TYPE_ENDS_WITH = "endsWith";
    public const string TYPE_EQUAL = "equal";
    public const string TYPE_GREATER_THAN = "greaterThan";
    public const string TYPE_GREATER_THAN_OR_EQUAL = "greaterThanOrEqual";
    public const string TYPE_LESS_THAN = "lessThan";
    public const string LessThanOrEqualOperator = "lessThanOrEqual";
    public const string TYPE_NOT_BETWEEN = "notBetween";
    public const string TYPE_NOT_CONTAINS = "notContains";
    public const string TYPE_NOT_EQUAL = "notEqual";
    public const string TYPE_PRIORITY = "priority";
    public const string FormulaElement = "formula";
    public const string TYPE_CELLIS = "cellIs";
    public const string TYPE_EXPRESSION = "expression";
    /// <summary>
    /// Equal to DataBarElement, just as IconSetType equals IconSetElement and IconSetTag, and
    /// ColorScaleType equals ColorScaleElement.
    /// </summary>
    public const string TYPE_DATABAR = "dataBar";
    public const string IconSetType = "iconSet";
    public const string ColorScaleType = "colorScale";
    #endregion

    public const string DataBarElement = "dataBar";

    #region Conditional types
    public const string BeginsWithText = "beginsWith";
    public const string EndsWithText = "endsWith";
    public const string ContainsTextRule = "containsText";
    public const string TextAttribute = "text";
    public const string StopIfTrueAttribute = "stopIfTrue";
    /// <summary>
    /// This value differs from TYPE_NOT_CONTAINS ("notContains"), so a comparison against one of
    /// them does not match the other.
    /// </summary>
    public const string NotContainsTextRule = "notContainsText";
    public const string Top10Type = "top10";
    public const string AboveAverageType = "aboveAverage";
    public const string ContainsBlanksType = "containsBlanks";
    public const string ContainsErrorsType = "containsErrors";
    public const string DuplicateValuesType = "duplicateValues";
    public const string NotContainsBlanksType = "notContainsBlanks";
    public const string NotContainsErrorsType = "notContainsErrors";
    public const string TimePeriodType = "timePeriod";
    public const string UniqueValuesType = "uniqueValues";
    #endregion

    public const string CfvoElement = "cfvo";
    /// <summary>
    /// These are const values, so assemblies that use them compile the numbers in and must be
    /// rebuilt to pick up a change.
    /// </summary>
    public const int DefaultRank = 10;
    public const int DefaultPercent = 90;

    #region DataBar Format Consts
    public const string MAXLENGTH = "maxLength";
    public const string MinLengthAttribute = "minLength";
    public const string ShowValueAttribute = "showValue";
    #endregion

    #region IconSet
    public const string IconSetElement = "iconSet";
    public const string IconSetTag = "iconSet";
    #endregion

    #region ColorScale
    public const string ColorScaleElement = "colorScale";

    #endregion

    #region threaColorscale
    public const string PERCENT = "percent";
    public const string REVERSE = "reverse";

    /// <summary>
    /// Readonly guards only the array reference, and its six elements can still be assigned.
    /// </summary>
    public static readonly string[] ArrowValues = { "NONE", "DOWN", "RIGHT", "UP", "SYMBOL_X", "SYMBOL_CHECK" };
    /// <summary>
    /// Seventeen entries in all, many of them empty strings, looked up by position.
    /// </summary>
    public static string[] TrafficValues = { "NONE", "", "", "", "SYMBOL_CIRCLE_X", "SYMBOL_RECT", "SYMBOL_CIRCLE_CHECK", "", "", "", "", "", "", "", "", "", "" };
    #endregion

    #endregion

    /// <summary>
    /// Private, so the class cannot be created and serves only as a container for its constants.
    /// </summary>
    private ConditionalFormatNames()
    {
    }
} 
#endregion
