/// <summary>
/// Holds the settings of one document form field, such as name, title, help and description text,
/// placeholder, format, macro, field type, checkbox size and checked state, maximum length, index
/// and the enabled, calculated and locked flags. Each private setting has a get and a set method
/// with the same name, and the pair differ only in their parameter. None of these methods validates
/// or converts its value, so anything assigned is read back unchanged. Position, Length and
/// DropDownItems have no accessors and are used directly as fields.
/// </summary>
internal class FormFieldData
{
    private string name;
    private string title;
    private string helpText;
    private WelriTec.Documents.FormFieldType fieldType;
    private bool enabled;
    private string description;
    private string placeholder;
    /// <summary>
    /// Checked defaults to true, while enabled, calculated and locked all default to false.
    /// </summary>
    private bool isChecked = true;
    /// <summary>
    /// Zero until set; nothing here reads zero as unlimited or enforces the limit on text.
    /// </summary>
    private int maxLength;
    private WelriTec.Documents.CheckBoxSizeType checkBoxSize;
    private string format;
    private string macro;
    private int index;
    /// <summary>
    /// Never created in this class, so it stays null until a caller assigns a collection.
    /// </summary>
    internal WelriTec.Collections.DropDownCollection DropDownItems;
    private bool calculated;
    /// <summary>
    /// Position and Length have no accessors and no checks, so callers must keep them consistent
    /// themselves.
    /// </summary>
    internal int Position;
    internal int Length;
    /// <summary>
    /// Internal like Position, so code can change it directly without going through Locked.
    /// </summary>
    internal bool locked;

    [System.Runtime.CompilerServices.SpecialName]
    internal bool Locked()
    {
        return this.locked;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Locked(bool value)
    {
        this.locked = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool Calculated()
    {
        return this.calculated;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Calculated(bool value)
    {
        this.calculated = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Index()
    {
        return this.index;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Index(int value)
    {
        this.index = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Macro()
    {
        return this.macro;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Macro(string value)
    {
        this.macro = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Format()
    {
        return this.format;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Format(string value)
    {
        this.format = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal WelriTec.Documents.CheckBoxSizeType CheckBoxSize()
    {
        return this.checkBoxSize;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void CheckBoxSize(WelriTec.Documents.CheckBoxSizeType value)
    {
        this.checkBoxSize = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int MaxLength()
    {
        return this.maxLength;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void MaxLength(int value)
    {
        this.maxLength = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool Checked()
    {
        return this.isChecked;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Checked(bool value)
    {
        this.isChecked = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Placeholder()
    {
        return this.placeholder;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Placeholder(string value)
    {
        this.placeholder = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Description()
    {
        return this.description;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Description(string value)
    {
        this.description = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Name()
    {
        return this.name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Name(string value)
    {
        this.name = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Title()
    {
        return this.title;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Title(string value)
    {
        this.title = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool Enabled()
    {
        return this.enabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Enabled(bool value)
    {
        this.enabled = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string HelpText()
    {
        return this.helpText;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void HelpText(string value)
    {
        this.helpText = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal WelriTec.Documents.FormFieldType FieldType()
    {
        return this.fieldType;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void FieldType(WelriTec.Documents.FormFieldType value)
    {
        this.fieldType = value;
    }

}
