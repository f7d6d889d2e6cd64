/*
 * Holds the formatting of one cell for an OutlineFormat owner: a background color, a height, a
 * width kept as an integer scaled by SpreadsheetConstants.EmusPerPoint, display text and a
 * property store created on first use. Indent is kept in that store multiplied by 1000, so Indent
 * and SetIndent must go through the same scaling. CopyFrom makes an independent copy of another
 * instance's color and store rather than sharing them.
 */
using System;
using Spire.License;
using MellaRio.Base;
using MellaRio.Base.Drawing;
using MellaRio.Core;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using Enums = MellaRio.Core.ExEnums;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellFormat3
{
    /// <summary>
    /// Owner whose GetOwner result becomes the owner of any background color created in CopyFrom.
    /// </summary>
    private OutlineFormat format;
    private MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor backColor;
    /// <summary>
    /// Stays null until PropertyStore or CopyFrom creates it; GetPropertyStore returns it as is and
    /// can return null.
    /// </summary>
    private EntryCollection5 properties;

    internal string displayText;
    internal int height;
    internal int widthRaw;
    internal CellFormat3(OutlineFormat A_0)
    {
        this.format = A_0;
    }

    internal MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor GetBackColor()
    {
        return this.backColor;
    }

    internal void SetBackColor(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor A_0)
    {
        this.backColor = A_0;
    }

    internal EntryCollection5 GetPropertyStore()
    {
        return this.properties;
    }

    internal EntryCollection5 PropertyStore()
    {
        if (this.properties == null)
        {
            this.properties = new EntryCollection5();
        }

        return this.properties;
    }

    internal int Indent()
    {
        // Reading the indent creates the store if it is absent, and unboxing expects the stored
        // value to be an int.
        object a = this.PropertyStore().GetValue(LookupKey.Indent);
        if (a != null)
        {
            // Integer division drops the scaling, for example a stored 3000 gives 3 and a stored
            // 3500 also gives 3; with no entry the result is 100.
            return ((int)(a)) / 1000;
        }
        return 100;
    }

    internal void SetIndent(int A_0)
    {
        this.PropertyStore().Put(LookupKey.Indent, A_0 * 1000);

    }

    internal int Height()
    {
        return this.height;
    }

    internal void SetHeight(int A_0)
    {
        this.height = A_0;
    }

    internal double Width()
    {
        return this.widthRaw / SpreadsheetConstants.EmusPerPoint;
    }

    internal void SetWidth(double A_0)
    {
        // The cast truncates toward zero, so a width read back from Width can be slightly smaller
        // than the one set.
        this.widthRaw = (int)(A_0 * SpreadsheetConstants.EmusPerPoint);
    }

    internal void CopyFrom(CellFormat3 A_0)
    {
        // With no source color this instance's current color is kept, not cleared.
        if (A_0.backColor != null)
        {
            this.backColor = new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(this.format.GetOwner());
            this.backColor.ColorObject.CopyFrom(A_0.backColor.ColorObject);
        }

        this.height = A_0.height;
        this.widthRaw = A_0.widthRaw;
        this.displayText = A_0.displayText;

        if (A_0.properties != null)
        {
            this.properties = new EntryCollection5();
            // A new store is filled from the source so later edits to either instance do not
            // affect the other.
            this.properties.CopyFrom(A_0.properties);
        }
        else
        {
            this.properties = null;
        }
    }
}
