/*
 * Collects boolean formatting flags from a ChartFormat reader. ApplyFormat sorts the reader's
 * shape type with SegmentCollection2 predicates, and each case sets one flag of a pair depending
 * on whether the reader reports itself visible. Flags are only ever set to true and never cleared,
 * so repeated calls on one instance add up the results from several readers.
 */
#region Using
using System.Web;
using System.Windows.Forms;
using MellaRio.Core.Spreadsheet.Collections;
#endregion

internal class CellFormatApplier
{
    internal bool IsLocked;
    internal bool IsHidden;
    internal bool IsWrapped;
    internal bool IsShrunk;
    internal bool IsItalic;
    internal bool IsUnderlined;
    internal bool IsMerged;
    internal bool IsStrikethrough;
    internal bool HasBorder;
    internal bool HasFill;

    #region Methods

    /// <summary>
    /// Border and format kinds leave every flag untouched; any other kind sets HasBorder and then
    /// exactly one of IsLocked or IsHidden.
    /// </summary>
    internal void ApplyFormat(ChartFormat reader)
    {
        TokenKind3 rec = reader.GetShapeType();
        if(SegmentCollection2.IsBorderKind(rec))
            return;
        if(SegmentCollection2.IsFormatKind(rec))
            return;

        HasBorder = true;
        bool notVisible = reader.GetVisible() == false;
        string name = null;

        if(SegmentCollection2.IsSpacingKind(rec) || SegmentCollection2.IsHiddenKind(rec))
        {
            string fontname = null;
            CellTokenMapper.ExpandTokenText(reader.GetShapeType(), out fontname, out name);
            // The same fixed comparison string is used again for name below.
            if(fontname == RecordTableEnumerator.b("", 0x02))
            {
                if(notVisible)
                {
                    IsWrapped = true;
                }
                else
                {
                    IsShrunk = true;
                }
            }
        }
        else if(SegmentCollection2.IsFilterKind(rec))
        {
            name = CellTokenMapper.GetSymbolText(reader.GetShapeType());
        }
        else if(SegmentCollection2.IsPrintKind(rec) || SegmentCollection2.IsLinkKind(rec))
        {
            if(notVisible)
            {
                IsItalic = true;
            }
            else
            {
                IsUnderlined = true;
            }
        }

        // name is assigned only in the spacing, hidden and filter branches; after the print or
        // link branch it is still null here.
        if(name == RecordTableEnumerator.b("", 0x02))
        {
            if(notVisible)
            {
                IsMerged = true;
            }
            else
            {
                IsStrikethrough = true;
            }
        }

        if(notVisible)
        {
            IsLocked = true;
        }
        else
        {
            IsHidden = true;
        }

        // This check is separate from the branches above, so a fixed kind keeps whatever flags
        // they already set.
        if(SegmentCollection2.IsFixedKind(rec))
        {
            HasFill = true;
        }
    }
	#endregion
}
