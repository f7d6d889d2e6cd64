/*
 * Holds the data of one field as plain mutable state: nine private fields, each exposed by an
 * internal property whose getter and setter read and write it directly, with no validation,
 * conversion or change tracking.
 */
using WelriTec;

internal class FieldData2
{
    private string fieldCode;
    private string fieldResult;
    private string fieldSwitches;
    private FieldType fieldKind;
    private string fieldName;
    private bool isLocked;
    private string prefix;
    private string suffix;
    private int position;

    internal string FieldCode
    {
        get { return fieldCode; }
        set { fieldCode = value; }
    }

    internal string FieldResult
    {
        get { return fieldResult; }
        set { fieldResult = value; }
    }

    internal string FieldSwitches
    {
        get { return fieldSwitches; }
        set { fieldSwitches = value; }
    }

    internal FieldType FieldKind
    {
        get { return fieldKind; }
        set { fieldKind = value; }
    }

    internal string FieldName
    {
        get { return fieldName; }
        set { fieldName = value; }
    }

    internal bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; }
    }

    internal string Prefix
    {
        get { return prefix; }
        set { prefix = value; }
    }

    internal string Suffix
    {
        get { return suffix; }
        set { suffix = value; }
    }

    internal int Position
    {
        get { return position; }
        set { position = value; }
    }

    /// <summary>
    /// Assigns nothing, so the strings start null, IsLocked false, Position 0 and FieldKind its
    /// enum default until a caller sets them.
    /// </summary>
    public FieldData2()
    {
    }
}
