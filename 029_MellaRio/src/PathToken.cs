/// <summary>
/// Holds an integer Code and Value, both starting at zero; shape renderers match Code to choose
/// which adjustment Value to apply.
/// </summary>
internal class PathToken
{
    internal int Value
    {
        get
        {
            return value;
        }
        set
        {
            this.value = value;
        }
    }

    internal int Code
    {
        get
        {
            return code;
        }
        set
        {
            code = value;
        }
    }

    private int value = 0;
    private int code = 0;
}
