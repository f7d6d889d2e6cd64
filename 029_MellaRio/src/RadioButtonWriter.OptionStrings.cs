// Written from its callers (RadioButtonWriter, the names its other partial leaves out): each is fixed by its one place in
// the option button's VML (ECMA-376 Part 4, 19.1.2.19 v:shape): with no line the shape is written stroked="f", as with
// no fill it is written filled="f" (STRING_SOLID_FILL/STRING_CONST_NO_FILL); the line colour goes to strokecolor and
// the line weight is a length in points ("1pt", strokeweight); the text box's div carries a left text alignment and
// its rich-text font the automatic colour ("auto"), the font's colour attribute being "color".
internal partial class RadioButtonWriter
{
    private const string STRING_CONST_VALUE = "stroked";
    private const string STRING_CONST_NONE = FalseValue;
    private const string STRING_ATTRIBUTE_STROKE_COLOR = "strokecolor";
    private const string STRING_ATTRIBUTE_COLOR = "color";
    private const string STRING_WEIGHT_EMPTY = "pt";
    private const string STRING_CONST_TEXT_ALIGN = "text-align:left";
    private const string STRING_FONT_DEFAULT_COLOR = "auto";
}
