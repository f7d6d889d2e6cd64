/*
 * Holds one set of cell style settings in private fields, each read and written through a
 * get_/set_ method pair that returns or stores the field with no checks, conversion or side
 * effects. The one exception is get_Theme, which builds an ExcelFont from the stored Workbook2 the
 * first time it is read while unset, so set_Sheet must run before that read. No setter here
 * changes any other field, so flags such as IsDirty are kept in step only by callers. The class is
 * partial, so any other declaration of CellStyle4 shares these fields.
 */
using System;
using System.Drawing;

partial class CellStyle4
{
    /// <summary>
    /// Fields without an initializer start at the language default: null for the strings, false for
    /// the bools and 0 for level, indent and scale.
    /// </summary>
    private string caption;
    private string comment;
    private CellChar font;
    private string formula;
    /// <summary>
    /// new Color() is the same value as Color.Empty: IsEmpty is true, so an unset color can be told
    /// apart from one set explicitly, even from transparent black made with Color.FromArgb(0),
    /// whose IsEmpty is false.
    /// </summary>
    private Color backColor = new Color();
    /// <summary>
    /// Same empty default as backColor; Color is a struct, so set_ForeColor keeps its own copy of
    /// the value passed in.
    /// </summary>
    private Color foreColor = new Color();
    private bool isLocked;
    private bool isHidden;
    private bool isWrapped;
    private string tag;
    /// <summary>
    /// alignment, orientation and border start at the named values given here rather than at their
    /// type's default, so code that compares against default must account for that.
    /// </summary>
    private CellAttribute alignment = CellAttribute.TopDown;
    private double indent;
    private string prefix;
    private string suffix;
    private FormatFlag orientation = FormatFlag.none;
    private string alias;
    /// <summary>
    /// Nothing in this part gives sheet a value; get_Theme reads it, so it must be set before Theme
    /// is first read unless a theme was stored directly.
    /// </summary>
    private Workbook2 sheet;
    private ExcelFont theme;
    private bool isVisible;
    /// <summary>
    /// isEnabled is the only bool that starts true; every other flag, isVisible included, starts
    /// false.
    /// </summary>
    private bool isEnabled = true;
    private ValueKind9 format;
    private int level;
    private bool isDirty;
    private double scale;
    private string key;
    private BorderStyle4 border = BorderStyle4.NoHeadColor;
    private bool isReadOnly;
    private bool isSelected;
    private CellProtection protection;
    private BorderKind2 pattern;

    /// <summary>
    /// SpecialName only sets a metadata flag; in this code these stay ordinary methods, so callers
    /// write get_Caption() and set_Caption(x) rather than property syntax.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal string get_Caption()
    {
        return this.caption;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Caption(String value)
    {
        // Stores the reference as given; null and empty strings are accepted and returned
        // unchanged by get_Caption.
        this.caption = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal String get_Comment()
    {
        return this.comment;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Comment(String value)
    {
        this.comment = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CellChar get_Font()
    {
        return this.font;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Font(CellChar value)
    {
        this.font = value;
    }

    #region Color
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.Color get_BackColor()
    {
        return this.backColor;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_BackColor(System.Drawing.Color value)
    {
        this.backColor = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.Color get_ForeColor()
    {
        return this.foreColor;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void set_ForeColor(System.Drawing.Color value)
    {
        this.foreColor = value;
    }
    #endregion

    [System.Runtime.CompilerServices.SpecialName]
    internal bool get_IsLocked()
    {
        return this.isLocked;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_IsLocked(bool value)
    {
        // Setting IsLocked leaves isReadOnly, isHidden and protection untouched; no rule here
        // links these fields.
        this.isLocked = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool get_IsHidden()
    {
        return this.isHidden;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_IsHidden(bool value)
    {
        this.isHidden = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool get_IsWrapped()
    {
        return this.isWrapped;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_IsWrapped(bool value)
    {
        this.isWrapped = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string get_Tag()
    {
        return this.tag;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Tag(String value)
    {
        this.tag = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CellAttribute get_Alignment()
    {
        return this.alignment;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Alignment(CellAttribute value)
    {
        this.alignment = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal String get_Prefix()
    {
        return this.prefix;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Prefix(String value)
    {
        // Prefix and suffix are stored apart from caption, and no code here joins them into one
        // string.
        this.prefix = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string get_Suffix()
    {
        return this.suffix;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Suffix(String value)
    {
        this.suffix = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal String get_Formula()
    {
        return this.formula;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Formula(String value)
    {
        // The formula text is kept verbatim; no parsing or validation happens when it is set.
        this.formula = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal FormatFlag get_Orientation()
    {
        return this.orientation;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Orientation(FormatFlag value)
    {
        this.orientation = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string get_Alias()
    {
        return this.alias;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Alias(String value)
    {
        this.alias = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Workbook2 get_Sheet()
    {
        return this.sheet;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Sheet(Workbook2 value)
    {
        // Replacing the sheet does not reset theme: a theme already built from the previous sheet
        // stays until set_Theme(null) clears it.
        this.sheet = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ExcelFont get_Theme()
    {
        // First read while theme is null builds a new ExcelFont from sheet.Sheets() and the
        // constant 1 and caches it, so later reads return that same instance. If sheet is still
        // null at this point, the call on it throws NullReferenceException.
        if (this.theme == null)
        {
            this.theme = new ExcelFont(this.sheet.Sheets(), 1);
        }
        return this.theme;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Theme(ExcelFont value)
    {
        // Passing null makes the next get_Theme build a fresh ExcelFont from the current sheet; a
        // non-null value is returned as is from then on.
        this.theme = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool get_IsVisible()
    {
        return this.isVisible;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_IsVisible(bool value)
    {
        this.isVisible = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool get_IsEnabled()
    {
        return this.isEnabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_IsEnabled(bool value)
    {
        this.isEnabled = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ValueKind9 get_Format()
    {
        return this.format;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Format(ValueKind9 value)
    {
        this.format = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int get_Level()
    {
        return this.level;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Level(int value)
    {
        // Any int is accepted, negatives included; no range is enforced.
        this.level = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool get_IsDirty()
    {
        return this.isDirty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_IsDirty(bool value)
    {
        // Plain flag: no setter here raises it, so code that changes a style has to set it itself.
        this.isDirty = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal double get_Indent()
    {
        return this.indent;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Indent(double value)
    {
        // Indent and scale take any double without a range check; scale starts at 0, so a caller
        // dividing by it must handle the unset case.
        this.indent = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal double get_Scale()
    {
        return this.scale;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Scale(double value)
    {
        this.scale = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal BorderStyle4 get_Border()
    {
        return this.border;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Border(BorderStyle4 value)
    {
        // Border and pattern are separate fields; setting one leaves the other as it was.
        this.border = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal String get_Key()
    {
        return this.key;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Key(String value)
    {
        this.key = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool get_IsReadOnly()
    {
        return this.isReadOnly;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_IsReadOnly(bool value)
    {
        this.isReadOnly = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool get_IsSelected()
    {
        return this.isSelected;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_IsSelected(bool value)
    {
        // Selection state lives on this style object, so every holder of the same instance sees
        // the same IsSelected value.
        this.isSelected = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CellProtection get_Protection()
    {
        return this.protection;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Protection(CellProtection value)
    {
        // Protection is stored beside isLocked, isHidden and isReadOnly without being derived from
        // them or updating them.
        this.protection = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal BorderKind2 get_Pattern()
    {
        return this.pattern;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Pattern(BorderKind2 value)
    {
        // Like every other setter, this one overwrites the field and raises no notification.
        this.pattern = value;
    }
}
