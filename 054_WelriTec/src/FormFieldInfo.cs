/*
 * Carries the settings of one form field as plain values behind paired getter and setter methods,
 * plus a few fields left open to direct access. Setters store their argument with no checks, so
 * any range or null rule lies with callers. TextType is the one getter that derives its result,
 * overriding the stored value when either of two flags is set.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using System.Drawing;


internal class FormFieldInfo
{
    #region Fields

    private string name;
    private string label;
    private string result;
    private FormFieldType fieldType;
    private bool calculated;
    private string format;
    private string helpText;
    /// <summary>
    /// Fields start enabled; every other bool starts false, every number at 0 and every string at
    /// null.
    /// </summary>
    private bool isEnabled = true;
    private int size;
    private CheckBoxSizeType checkBoxSize;
    private string exitMacro;
    private string entryMacro;
    private int maxLength;
    /// <summary>
    /// Exposed as a field rather than through accessors, and stays null until code outside this
    /// class assigns it.
    /// </summary>
    internal DropDownCollection DropDowns;
    private bool isRequired;
    internal int DefaultIndex;
    internal int SelectedIndex;
    /// <summary>
    /// Backing field read and written by the IsDefault methods, yet also reachable directly within
    /// the assembly.
    /// </summary>
    internal bool IsDefault2 = false;
    private TextFormFieldType textType;

    #endregion

    #region Properties
    internal bool IsDefault()
    {
        return IsDefault2;
    }

    internal void IsDefault(bool A_0)
    {
        IsDefault2 = A_0;
    }

    internal bool IsRequired()
    {
        return isRequired;
    }

    internal void IsRequired(bool A_0)
    {
        isRequired = A_0;
    }

    internal int MaxLength()
    {
        return maxLength;
    }

    internal void MaxLength(int A_0)
    {
        maxLength = A_0;
    }

    internal string EntryMacro()
    {
        return entryMacro;
    }

    internal void EntryMacro(string A_0)
    {
        entryMacro = A_0;
    }

    internal string ExitMacro()
    {
        return exitMacro;
    }

    internal void ExitMacro(string A_0)
    {
        exitMacro = A_0;
    }

    /// <summary>
    /// Returns RegularText whenever IsDefault or IsRequired is true, whatever the setter stored;
    /// after storing another kind and calling IsRequired(true) this still reports RegularText, and
    /// clearing both flags brings back the stored kind.
    /// </summary>
    internal TextFormFieldType TextType()
    {
        if (IsDefault() || IsRequired())
        {
            return TextFormFieldType.RegularText;
        }

        return textType;
    }

    internal void TextType(TextFormFieldType A_0)
    {
        textType = A_0;
    }

    internal CheckBoxSizeType CheckBoxSize()
    {
        return checkBoxSize;
    }

    internal void CheckBoxSize(CheckBoxSizeType A_0)
    {
        checkBoxSize = A_0;
    }

    internal int Size()
    {
        return size;
    }

    internal void Size(int A_0)
    {
        size = A_0;
    }

    internal bool IsEnabled2()
    {
        return isEnabled;
    }

    internal void IsEnabled2(bool A_0)
    {
        isEnabled = A_0;
    }

    internal string HelpText()
    {
        return helpText;
    }

    internal void HelpText(string A_0)
    {
        helpText = A_0;
    }

    internal string Format()
    {
        return format;
    }

    internal void Format(string A_0)
    {
        format = A_0;
    }

    internal string Name()
    {
        return name;
    }

    internal void Name(string A_0)
    {
        name = A_0;
    }

    internal string Label()
    {
        return label;
    }

    internal void Label(string A_0)
    {
        label = A_0;
    }

    internal bool Calculated()
    {
        return calculated;
    }

    internal void Calculated(bool A_0)
    {
        calculated = A_0;
    }

    internal string Result()
    {
        return result;
    }

    internal void Result(string A_0)
    {
        result = A_0;
    }

    internal FormFieldType FieldType()
    {
        return fieldType;
    }

    internal void FieldType(FormFieldType A_0)
    {
        fieldType = A_0;
    }
    #endregion
}
