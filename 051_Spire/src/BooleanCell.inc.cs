/*
 * Represents a cell whose payload holds either a boolean or an error code: byte 7 of the data
 * buffer selects which, and byte 6 holds the value. GetValue reads byte 7 to return a bool or
 * error text, while SetValue writes both bytes, sending bools through SetBoolValue and strings
 * through the error-text conversion.
 */
using Spire.DataExport.Common;
using Spire.DataExport.ResourceMgr;
using MellaRio.File;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

internal class BooleanCell : BiffCell
{
    public BooleanCell(DataSourceSession session, ushort code, ushort options, byte[] data) : base(session, code, options, data)
    {
    }

    protected override BiffCellType GetCellType()
    {
        return BiffCellType.Boolean;
    }

    protected override bool GetBoolValue()
    {
        // Any nonzero byte 6 counts as true.
        if (base.Data()[6] == 0)
        {
            return false;
        }
        return true;
    }

    protected override void SetBoolValue(bool value)
    {
        // Clearing byte 7 marks the payload as a boolean rather than an error.
        base.Data()[7] = 0;
        if (value)
        {
            base.Data()[6] = 1;
        }
        else
        {
            base.Data()[6] = 0;
        }
    }

    protected override object GetValue()
    {
        if (base.Data()[7] == 0)
        {
            return this.GetBoolValue();
        }
        return CellBinaryUtils.ByteToErrorText(base.Data()[6]);
    }

    protected override void SetValue(object value)
    {
        if (!(value is bool))
        {
            if (!(value is string))
            {
                // Null and values that are neither bool nor string both throw; for a non-string
                // value, value as string is null.
                if (value == null)
                {
                    throw new Exception(string.Format(ResManager.GetResourceManager().GetString("cfmt0156.Missing"), string.Empty));
                }
                throw new Exception(string.Format(ResManager.GetResourceManager().GetString("cfmt0156.Missing"), value as string));
            }
            base.Data()[7] = 1;
            base.Data()[6] = CellBinaryUtils.ErrorTextToByte((string) value);
            return;
        }
        this.SetBoolValue((bool) value);
    }
}
