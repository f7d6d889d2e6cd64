/// <summary>
/// Holds CSS and HTML text templates plus option label strings. The class is abstract and has a
/// protected constructor, so it serves only for its constants or as a base class.
/// </summary>
internal abstract class HtmlStyleConstants {
 /// <summary>
 /// Each {0} template is filled by string.Format, and the result ends in a semicolon so
 /// declarations can be joined.
 /// </summary>
 public const string ColorStyleFormat = "color: {0};";
 public const string BackgroundColorStyleFormat = "background-color: {0};";
 public const string NormalValue = "normal";
 public const string BoldValue = "bold";
 public const string ItalicValue = "italic";
 public const string FontWeightStyleFormat = "font-weight: {0};";
 public const string FontStyleStyleFormat = "font-style: {0};";
 public const string NoneValue = "none";
 public const string UnderlineValue = "underline";
 public const string TextDecorationStyleFormat = "text-decoration: {0};";
 /// <summary>
 /// The pt unit is already in the template, so the argument is a bare number.
 /// </summary>
 public const string FontSizeStyleFormat = "font-size: {0}pt;";
 public const string FontFamilyStyleFormat = "font-family: {0};";
 /// <summary>
 /// An HTML attribute rather than a CSS declaration, and the template quotes the value itself.
 /// </summary>
 public const string AlignAttributeFormat = "align=\"{0}\"";
 /// <summary>
 /// disabled stops the box from being toggled; the only difference from the next constant is
 /// checked.
 /// </summary>
 public const string CheckedCheckboxHtml = "<input type=\"checkbox\" checked disabled>";
 public const string UncheckedCheckboxHtml = "<input type=\"checkbox\" disabled>";
 public const string HtmlOptionsLabel = "HTML options";
 public const string BackgroundColorLabel = "Background-color";
 public const string FontColorLabel = "Font-color";
 public const string FontFamilyLabel = "Font-family";
 public const string LinkColorLabel = "LinkColor";
 public const string VisitedLinkColorLabel = "VLinkColor";
 public const string ActiveLinkColorLabel = "ALinkColor";
 public const string TableOptionsLabel = "Table options";
 public const string HeaderBackgroundColorLabel = "Header-bgcolor";
 public const string HeaderColorLabel = "Header-color";
 public const string TableColorLabel = "Table-color";
 public const string EvenRowBackgroundColorLabel = "Even_row-bgcolor";
 public const string OddRowBackgroundColorLabel = "Odd_row-bgcolor";
 public const string BorderColorLabel = "Border-color";
 protected HtmlStyleConstants() {
 }
}
