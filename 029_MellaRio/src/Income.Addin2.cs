/*
 * Keeps one coded attribute's amount, a packed flag byte and a handle into the worksheet's
 * Records() format table, and converts the amount to and from integer units through
 * Records().rif(), rie() and rig(). Handles -1 and 15 both resolve to the table's default format,
 * Records().rhx(). CopyFrom and SyncWith take state from another instance and re-register its
 * resolved format whenever the two worksheets use different record tables. SyncWith also caches
 * old-to-new handle pairs in the bag's LocalTable. Apply pushes a format onto the cells of every
 * track at this code, either directly or merged per cell.
 */
using System;
using System.Collections;

internal class AttributeValue
{
    private Worksheet2 worksheet;
    private short code;
    internal double Amount;
    /// <summary>
    /// Bits 0-3 are the flag nibble, 16 is locked, 32 is active and 64 is hidden.
    /// </summary>
    private byte flags;
    /// <summary>
    /// -1 means no entry; it is treated like handle 15.
    /// </summary>
    private int handle = -1;

    internal AttributeValue(int A_0, Worksheet2 A_1, double A_2)
    {
        code = (short)A_0;
        worksheet = A_1;
        Amount = A_2;
    }

    internal AttributeValue(int A_0, Worksheet2 A_1, double A_2, AttributeValue A_3)
    {
        code = (short)A_0;
        worksheet = A_1;
        Amount = A_2;
        // The source's state is copied only when its code is no greater than this new code.
        if (A_3 != null && A_3.GetCode() <= A_0)
        {
            CopyFrom(A_3);
        }
    }

    public int GetCode()
    {
        return code;
    }

    internal void SetCode(int A_0)
    {
        this.code = (short)A_0;
    }

    public double GetAmount()
    {
        return this.Amount;
    }

    public void SetAmount(double A_0)
    {
        // Zero or negative values leave Amount unchanged and set the active bit; positive values
        // are stored and clear it. Either way, hidden is cleared.
        if (A_0 < double.Epsilon)
        {
            SetActive(true);
        }
        else
        {
            this.Amount = A_0;
            this.SetActive(false);
        }
        this.SetHidden(false);
    }

    /// <summary>
    /// For Amount above 1, returns round(Amount*rif) plus round(rif*rie/256); otherwise it scales
    /// Amount by that sum. With rif 100 and rie 128 the offset is 50, so 2.0 gives 250 and 0.5
    /// gives 75.
    /// </summary>
    internal int ComputeUnits()
    {
        double num = this.Amount;
        if (num > 1.0)
        {
            int num2 = (int)(num * this.worksheet.Records().rif() + 0.5);
            int num3 = (int)(this.worksheet.Records().rif() * this.worksheet.Records().rie() / 256.0 + 0.5);
            return num2 + num3;
        }
        return (int)(num * (this.worksheet.Records().rif() + (int)(this.worksheet.Records().rif() * this.worksheet.Records().rie() / 256.0 + 0.5)) + 0.5);
    }

    /// <summary>
    /// Inverse of ComputeUnits. At or above rif+rig, it subtracts the rounded rif*rie/256 offset,
    /// divides by rif and keeps two decimals, so 250 gives 2.00 with rif 100 and rie 128. Below
    /// that threshold it is the plain ratio units/(rif+rig).
    /// </summary>
    internal void DeriveAmount(int A_0)
    {
        int num = this.worksheet.Records().rif();
        int num2 = this.worksheet.Records().rie();
        int num3 = this.worksheet.Records().rig();
        int num4 = A_0;
        if (num4 >= num + num3)
        {
            this.Amount = (int)((num4 - (int)(num * num2 / 256.0 + 0.5)) * 100.0 / num + 0.5) / 100.0;
        }
        else
        {
            this.Amount = 1.0 * num4 / (num + num3);
        }
        this.SetHidden(false);
    }

    internal byte GetFlagNibble()
    {
        return (byte)(this.flags & 15);
    }

    internal void SetFlagNibble(byte A_0)
    {
        // Clears the low nibble, then ORs A_0 in unchanged.
        this.flags &= 240;
        this.flags |= A_0;
    }

    public byte GetFlags()
    {
        return GetFlagNibble();
    }

    internal int GetHandle()
    {
        return handle;
    }

    internal void SetHandle(int A_0)
    {
        handle = A_0;
    }

    public bool IsEnabled()
    {
        return IsActive();
    }

    public void SetEnabled(bool A_0)
    {
        SetActive(A_0);
        SetHidden(false);
        // Disabling while Amount is exactly 0 resets it to the format table's Scale.
        if (!A_0 && Amount == 0.0)
        {
            Amount = worksheet.Context().FormatTable().Scale;
        }
    }

    internal bool IsActive()
    {
        return (flags & 32) != 0;
    }

    internal void SetActive(bool A_0)
    {
        if (A_0)
        {
            flags |= 32;
            return;
        }
        flags &= 223;
    }

    internal void CopyFrom(AttributeValue A_0)
    {
        Amount = A_0.Amount;
        handle = A_0.handle;
        flags = A_0.flags;
        // A handle only has meaning in its own Records() table, so across tables the source's
        // resolved format is registered here instead.
        if (!ReferenceEquals(A_0.worksheet.Records(), worksheet.Records()))
        {
            handle = worksheet.Records().rfl(A_0.ResolveToken());
        }
    }

    internal void SyncWith(AttributeValue A_0, PropertyBag A_1)
    {
        code = A_0.code;
        Amount = A_0.Amount;
        // With a null or unlocked bag, the amount goes through the source table's units and back
        // through this table, so the width in units stays the same even if the tables' parameters
        // differ.
        if (A_1 == null || !A_1.IsLocked)
        {
            DeriveAmount(A_0.ComputeUnits());
        }
        handle = A_0.handle;
        flags = A_0.flags;
        // Code -1 ends the sync early, leaving handle and flags as raw copies.
        if (A_0.code == -1)
        {
            code = -1;
            return;
        }
        worksheet.Document().aday();
        if (A_1.IsDetached || ReferenceEquals(worksheet.Records(), A_0.worksheet.Records()))
        {
            handle = A_0.handle;
            return;
        }
        // LocalTable maps a source handle to the one already registered here, so each source
        // handle is registered once per bag.
        if (A_1.LocalTable[A_0.handle] != null)
        {
            handle = (int)A_1.LocalTable[A_0.handle];
            return;
        }
        int originalHandle = A_0.handle;
        CellFormat7 format = A_0.ResolveToken();
        if (format != null)
        {
            handle = worksheet.Records().rfl(format);
        }
        else
        {
            handle = -1;
        }
        // The mapping is cached even when it is -1.
        A_1.LocalTable.Add(originalHandle, handle);
    }

    /// <summary>
    /// Code and worksheet are not compared; Amount only has to agree within double.Epsilon.
    /// </summary>
    internal bool IsSameAs(AttributeValue A_0)
    {
        if (handle != A_0.handle)
        {
            return false;
        }
        if (flags != A_0.flags)
        {
            return false;
        }
        if (!(Math.Abs(Amount - A_0.Amount) <= double.Epsilon))
        {
            return false;
        }
        return true;
    }

    internal bool IsHandleValid()
    {
        if (handle == -1)
        {
            return false;
        }
        return handle != 15;
    }

    /// <summary>
    /// A null argument counts as a match only when this handle is a default one, -1 or 15.
    /// </summary>
    internal bool MatchesValue(AttributeValue A_0)
    {
        if (A_0 != null)
        {
            return ResolveToken().Equals(A_0.ResolveToken());
        }
        if (handle == -1)
        {
            return true;
        }
        return handle == 15;
    }

    internal void LoadFromBytes(byte[] A_0)
    {
        // Width is read from bytes 4-5. Amount = round((width - rie)/2.56)/100; with rie 128,
        // width 640 gives 2.00.
        ushort width = BitConverter.ToUInt16(A_0, 4);
        Amount = Math.Floor((width - worksheet.Records().rie()) / 2.56 + 0.5) / 100.0;
        // Below 1 the second formula is used: width 192 first gives 0.25, then 192*100/384 = 0.50.
        if (Amount < 1.0)
        {
            Amount = (int)(width * 100.0 / (256 + worksheet.Records().rie()) + 0.5) / 100.0;
        }
        handle = BitConverter.ToUInt16(A_0, 6);
        // 65535 is the stored form of the -1 "no handle" value.
        if (handle == 65535)
        {
            handle = -1;
        }
        // Byte 9 bits 0-2 become the nibble; byte 8 bit 0 sets active, byte 8 bit 2 sets hidden,
        // and byte 9 bit 4 sets locked.
        SetFlagNibble((byte)(A_0[9] & 7));
        if ((A_0[8] & 1) != 0)
        {
            SetActive(true);
        }
        if ((A_0[8] & 4) != 0)
        {
            SetHidden(true);
        }
        if ((A_0[9] & 16) != 0)
        {
            SetLocked(true);
        }
    }

    public void Apply(CellFormat7 A_0, FlagSet2 A_1)
    {
        Allocator context = worksheet.Context();
        CellRunList cells = worksheet.Context().Cells();
        cells.ResetCursor();
        // With Flag1, A_0 is registered as this attribute's own format and its handle is stamped
        // onto every track's cell for this code.
        if (A_1.Flag1)
        {
            SetToken(A_0);
            for (int index = 0; index < context.Cells().Count; index++)
            {
                Track track = context.Cells().BlockAt(index);
                Cell cell = track.FindEventAtOrAfter(code);
                if (cell != null)
                {
                    cell.SetState(handle);
                }
                else if (track.HasSelection())
                {
                    cell = track.FindEvent(code);
                    cell.SetState(handle);
                }
            }
            return;
        }
        // Caches each computed cell index to its resulting state, so cells that share an index
        // reuse the first merge instead of registering again.
        Hashtable states = new Hashtable();
        for (int index = 0; index < context.Cells().Count; index++)
        {
            Track track = context.Cells().BlockAt(index);
            Cell cell = track.FindEventAtOrAfter(code);
            if (cell == null && track.HasSelection())
            {
                cell = track.FindEvent(code);
            }
            if (cell == null)
            {
                continue;
            }
            int key = cell.ComputeIndex();
            if (states[key] != null)
            {
                cell.SetState((int)states[key]);
            }
            else
            {
                CellFormat7 cellFormat = cell.CreateCellRange();
                SpreadsheetUtilities.CopyStyleFlags(A_0, cellFormat, A_1);
                cell.CompareKey(cellFormat);
                states.Add(key, cell.GetState());
            }
        }
        // This attribute's own format gets the same selective merge last.
        CellFormat7 ownFormat = CreateToken();
        SpreadsheetUtilities.CopyStyleFlags(A_0, ownFormat, A_1);
        SetToken(ownFormat);
    }

    public CellFormat7 CreateToken()
    {
        CellFormat7 spr = new CellFormat7(this.worksheet.Records());
        // Both default handles attach to entry 15.
        if (this.handle == -1 || this.handle == 15)
        {
            spr.AttachTo(this.worksheet.Records(), 15);
        }
        else
        {
            spr.AttachTo(this.worksheet.Records(), this.handle);
        }
        return spr;
    }

    internal void SetToken(CellFormat7 A_0)
    {
        this.handle = this.worksheet.Records().rfl(A_0);
    }

    internal CellFormat7 ResolveToken()
    {
        if (this.handle == -1 || this.handle == 15)
        {
            return this.worksheet.Records().rhx();
        }
        return this.worksheet.Records().rhv().yqz(this.handle);
    }

    internal bool IsLocked()
    {
        return (this.flags & 16) != 0;
    }

    internal void SetLocked(bool A_0)
    {
        if (A_0)
        {
            this.flags |= 16;
            return;
        }
        this.flags &= 239;
    }

    internal bool IsHidden()
    {
        return (this.flags & 64) != 0;
    }

    internal void SetHidden(bool A_0)
    {
        if (A_0)
        {
            this.flags |= 64;
            return;
        }
        this.flags &= 191;
    }

    /// <summary>
    /// True when anything differs from the defaults: a real handle, the active bit, a nonzero
    /// nibble, or an Amount other than Scale. Locked and hidden are not checked.
    /// </summary>
    internal bool NeedsRefresh()
    {
        if (this.IsHandleValid())
        {
            return true;
        }
        if (this.IsEnabled())
        {
            return true;
        }
        if (this.GetFlags() != 0)
        {
            return true;
        }
        return this.Amount != this.worksheet.Context().FormatTable().Scale;
    }
}
