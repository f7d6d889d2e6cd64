// Written from its callers (RadioButtonWriter's VML writer of an option button; the out twin
// TextBoxShapeXmlWriter has a placeholder in place of every one of these names): the VML element, attribute and value
// names each of them stands for by its one use (ECMA-376 Part 4: 19.1.2.19 v:shape fillcolor/filled/strokeweight/alt,
// 19.1.2.21 v:stroke joinstyle, 19.1.2.14 v:path shadowok/strokeok/fillok and o:extrusionok/o:connecttype,
// 19.1.2.22 v:textbox and its div/font rich text (HTML 4.01 div style, font face/size), o:lock v:ext/shapetype and
// o:insetmode, x:ClientData of ObjectType Radio with AutoFill/AutoLine/LockText/Checked/NoThreeD/FirstButton and
// their ST_TrueFalseBlank "False"; VML booleans as the base's FalseValue/TrueValue; the vml, office and excel
// namespaces). Not here:
// SPIRE_ARGUMENTNULLEXCEPTON_VALUE and STRING_ATTRIBUTE_COLOR (each stands for several names: the writer and shape
// parameters; the shape's strokecolor and the font's color), STRING_CONST_VALUE/STRING_CONST_NONE (the stroked
// attribute and its false value: the names fix neither), STRING_WEIGHT_EMPTY, STRING_CONST_TEXT_ALIGN and
// STRING_FONT_DEFAULT_COLOR (nothing fixes their values).
internal partial class RadioButtonWriter
{
    private const string STRING_VML_NAMESPACE = "urn:schemas-microsoft-com:vml";
    private const string STRING_OFFICE_NAMESPACE = XmlOfficeNamespaceURI;
    private const string STRING_EXCEL_NAMESPACE = "urn:schemas-microsoft-com:office:excel";

    private const string STRING_RADIO_BUTTON_SHAPE_NAME = "Radio";
    private const string STRING_ELEMENT_AUTO_FILL = "AutoFill";
    private const string STRING_ELEMENT_AUTO_LINE = "AutoLine";
    private const string STRING_ELEMENT_LOCK_TEXT = "LockText";
    private const string STRING_ELEMENT_CHECKED = "Checked";
    private const string STRING_ELEMENT_NO_THREE_D = "NoThreeD";
    private const string STRING_ELEMENT_FIRST_BUTTON = "FirstButton";
    private const string STRING_CONST_FALSE = "False";

    private const string STRING_FONT = "font";
    private const string STRING_ATTRIBUTE_FACE = "face";
    private const string STRING_ATTRIBUTE_SIZE = "size";

    private const string STRING_ELEMENT_STROKE = "stroke";
    private const string STRING_ATTRIBUTE_JOIN_STYLE = "joinstyle";
    private const string STRING_CONST_MITER = "miter";
    private const string STRING_ELEMENT_PATH = "path";
    private const string STRING_ATTRIBUTE_SHADOW_OK = "shadowok";
    private const string STRING_ATTRIBUTE_EXTRUSION_OK = "extrusionok";
    private const string STRING_ATTRIBUTE_STROKE_OK = "strokeok";
    private const string STRING_ATTRIBUTE_FILL_OK = "fillok";
    private const string STRING_ATTRIBUTE_CONNECT_TYPE = "connecttype";
    private const string STRING_CONST_RECT = "rect";
    private const string STRING_ELEMENT_LOCK = "lock";
    private const string STRING_ATTRIBUTE_EXT = "ext";
    private const string STRING_CONST_EDIT = "edit";
    private const string STRING_ATTRIBUTE_SHAPE_TYPE = "shapetype";
    private const string STRING_CONST_FALSE_SHORT = FalseValue;
    private const string STRING_CONST_TRUE_SHORT = TrueValue;

    private const string STRING_CONST_SHAPE_PROPERTIES = "shape";
    private const string STRING_ATTRIBUTE_FILL_COLOR = "fillcolor";
    private const string STRING_SOLID_FILL = "filled";
    private const string STRING_CONST_NO_FILL = FalseValue;
    private const string STRING_WEIGHT_WEIGHT = "strokeweight";
    private const string STRING_ALTERMATIVE_TEXT = "alt";
    private const string STRING_ATTRIBUTE_INSET_MODE = "insetmode";
    private const string STRING_CONST_AUTO = "auto";
    private const string STRING_ELEMENT_TEXTBOX = "textbox";
    private const string STRING_ELEMENT_DIV = "div";
    private const string STRING_ATTRIBUTE_STYLE = "style";
}
