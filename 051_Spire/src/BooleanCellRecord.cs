/*
 * Holds a BIFF cell that stores either a boolean or an error code in the record's data bytes. Byte
 * 7 acts as the type flag: zero means byte 6 holds a boolean, and non-zero means byte 6 holds an
 * error code. The untyped getter and setter read and write both bytes through this flag, using
 * BiffUtility to translate error codes to and from their text.
 */
using System;
using Spire.DataExport.ResourceMgr;
using MellaRio.File;

internal class BooleanCellRecord : CellValue
{
    public BooleanCellRecord(ExportSessionBase session, ushort type, ushort size, byte[] buffer)
        : base(session, type, size, buffer)
    {
    }

    protected override BiffCellType GetCellType()
    {
        return BiffCellType.Boolean;
    }

    protected override bool ExpectBoolean()
    {
        // Any non-zero byte 6 reads as true, not only 1.
        if (this.Data()[6] != 0)
        {
            return true;
        }
        return false;
    }

    protected override void SetBoolean(bool value)
    {
        // Clearing the flag first makes later untyped reads treat byte 6 as a boolean, even if the
        // cell held an error before.
        this.Data()[7] = 0;
        if (value)
        {
            this.Data()[6] = 1;
        }
        else
        {
            this.Data()[6] = 0;
        }
    }

    protected override object __n5feceb66ffc86f38d952786c()
    {
        if (this.Data()[7] == 0)
        {
            return this.ExpectBoolean();
        }
        // With the flag set, byte 6 is an error code, so the getter returns its text rather than a
        // bool.
        return BiffUtility.ErrorCodeToString(this.Data()[6]);
    }

    protected override void __n5feceb66ffc86f38d952786c(object value)
    {
        if (value == null)
        {
            throw new Exception(string.Format(ResManager.GetResourceManager().GetString("SBBooleanOrString"), string.Empty));
        }
        // A string is taken as error text: the flag is set to 1 and byte 6 gets the matching code.
        // Any other type besides bool throws.
        if (value is string)
        {
            this.Data()[7] = 1;
            this.Data()[6] = BiffUtility.ErrorTextToCode(value as string);
        }
        else
        {
            if (!(value is bool))
            {
                throw new Exception(string.Format(ResManager.GetResourceManager().GetString("SBBooleanOrString"), (value as string)));
            }
            this.SetBoolean((bool)value);
        }
    }
}
