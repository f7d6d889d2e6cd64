using System;

internal class FormatToken
{
    #region Fields

    public object Value;
    public CellKind6 Kind;

    #endregion


    public override string ToString()
    {
        string ret = string.Empty;

        switch (Kind)
        {
            case CellKind6.Empty:
                break;
            case CellKind6.Boolean:
                ret = ((bool)Value).ToString();
                break;
            case CellKind6.Byte:
                ret = ((byte)Value).ToString();
                break;
            case CellKind6.Double:
                ret = ((double)Value).ToString();
                break;
            case CellKind6.Int16:
                ret = ((short)Value).ToString();
                break;
            case CellKind6.Int32:
                ret = ((int)Value).ToString();
                break;
            case CellKind6.Object:
                ret = Value.ToString();
                break;
            case CellKind6.String:
                ret = (string)Value;
                break;
        }

        return ret;
    }
}
