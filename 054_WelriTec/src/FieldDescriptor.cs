/*
 * Holds the parts of a field as plain read-write properties, each backed by a private field with
 * no checks or side effects. Every string part starts as null, IsLocked starts as false, and Kind
 * and Length start at their type defaults until set. Nothing here ties the parts together: for
 * example, Length is not derived from Result or Code, so callers must keep such values consistent
 * themselves.
 */
using WelriTec;

internal class FieldDescriptor
{
    private string code = null;
    private string prefix = null;
    private string suffix = null;
    private FieldType kind;
    private string result = null;
    private bool isLocked = false;
    private string format = null;
    private string arguments = null;
    private int length;

    internal string Code
    {
        get { return code; }
        set { code = value; }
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

    internal FieldType Kind
    {
        get { return kind; }
        set { kind = value; }
    }

    internal string Result
    {
        get { return result; }
        set { result = value; }
    }

    internal bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; }
    }

    internal string Format
    {
        get { return format; }
        set { format = value; }
    }

    internal string Arguments
    {
        get { return arguments; }
        set { arguments = value; }
    }

    internal int Length
    {
        get { return length; }
        set { length = value; }
    }
}
