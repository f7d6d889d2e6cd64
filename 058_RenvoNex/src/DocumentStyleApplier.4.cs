/*
 * Reads the records of one RTF group and decides which destination the group opens, either by
 * switching Properties.ResultType or by calling SaveDepth so the group is skipped. While
 * HasPendingText is set, only the first record without code 1 is treated as the destination
 * keyword. All other records go to ProcessRtfToken. List table entries fill CellRows, and list
 * override entries fill CharWidths. After the loop, FontNameMap's current index and style flags
 * are copied into Properties.
 */
using System;
using RenvoNex.Implementation.IO.Rtf;

internal partial class DocumentStyleApplier : RtfParserBase, System.IDisposable
{
	private void ParseDestination(ByteSegment segment)
	{
		// Nonzero SavedDepth with Depth at or past it means this segment sits inside a group
		// already marked skipped, so none of its records are handled.
		if (Properties.SavedDepth != 0 && Properties.Depth >= Properties.SavedDepth)
		{
			return;
		}
		ByteSegment.NodeInfo nodes = segment.gos().gpj();
		while (nodes.gph())
		{
			RecordView record = nodes.gpg();
			// Without a pending group start, every record is an ordinary token.
			if (!HasPendingText)
			{
				ProcessRtfToken(ref record);
				continue;
			}
			// A code-1 record leaves HasPendingText set, so the following record is still the one
			// that picks the destination. It also sets HasPendingEnd, which makes an unrecognised
			// keyword skip the whole group (see default).
			if (record.Code() == 1)
			{
				HasPendingEnd = true;
				continue;
			}
			HasPendingText = false;
			short code = record.Code();
			switch (code)
			{
			// Each of these keywords marks the group skipped and stops reading the segment at
			// once.
			case 8:
			case 15:
			case 24:
			case 39:
			case 91:
			case 200:
			case 211:
			case 226:
			case 232:
			case 256:
			case 282:
			case 300:
			case 314:
			case 318:
				Properties.SaveDepth();
				return;
			case 9:
				if (Properties.ResultType != RtfResultType.ListTableEntry)
				{
					ProcessRtfToken(ref record);
					break;
				}
				// Pairs holds 9 levels (see case 53), so once Kind reaches 9 further level groups
				// are ignored. Example: with Kind 0, Indent becomes 0, Kind becomes 1 and
				// Pairs[0].Delay is set to 1.
				if (CellRows[LineCount].Kind == 9)
				{
					break;
				}
				Properties.ResultType = RtfResultType.ListLevel;
				Indent = CellRows[LineCount].Kind;
				CellRows[LineCount].Kind++;
				CellRows[LineCount].Pairs[Indent].Delay = 1;
				ProcessRtfToken(ref record);
				break;
			case 29:
				if (Properties.ResultType == RtfResultType.Document || (Properties.ResultType == RtfResultType.FieldResult && !IsClosed))
				{
					Properties.ResultType = RtfResultType.Info;
				}
				return;
			case 49:
				if (Properties.ResultType == RtfResultType.Document || Properties.ResultType == RtfResultType.FieldResult)
				{
					Properties.ResultType = RtfResultType.Footnote;
					fieldResultLevel = 0;
					elementCount = 0;
					break;
				}
				Properties.SaveDepth();
				return;
			case 53:
				// RowCount stops at CellRows.Length. LineCount keeps the new entry's index for the
				// level groups nested inside it.
				if (Properties.ResultType == RtfResultType.ListTable && RowCount < CellRows.Length)
				{
					CellRows[RowCount].Pairs = new CellSpec[9];
					LineCount = RowCount;
					RowCount++;
					Properties.ResultType = RtfResultType.ListTableEntry;
				}
				break;
			case 64:
				Properties.ResultType = RtfResultType.Shape;
				break;
			case 122:
				if (Properties.ResultType != RtfResultType.Picture)
				{
					Properties.SetListId((short)0);
					Properties.SetListLevel((byte)0);
					Properties.ResultType = RtfResultType.Picture;
				}
				ProcessRtfToken(ref record);
				break;
			case 174:
				if (Properties.ResultType == RtfResultType.Document)
				{
					// FontSize -1 marks that no font entry has been read yet, so cases 209 and 267
					// cannot switch the result type before one exists.
					Properties.FontSize = (short)(-1);
					Properties.ResultType = RtfResultType.FontTable;
				}
				break;
			case 192:
				if (Properties.ResultType == RtfResultType.Document || (Properties.ResultType == RtfResultType.FieldResult && !IsClosed))
				{
					Properties.ResultType = RtfResultType.Bookmark;
					break;
				}
				Properties.SaveDepth();
				return;
			case 202:
				if (Properties.ResultType == RtfResultType.ListOverrideTable)
				{
					// The override count grows by one per entry and stops once it reaches
					// CellRows.Length.
					if (CharCount < CellRows.Length)
					{
						CharWidths[CharCount] = 0;
						CharCount++;
					}
					Properties.ResultType = RtfResultType.ListOverride;
				}
				break;
			case 209:
				if (Properties.ResultType == RtfResultType.FontTable && Properties.FontSize >= 0)
				{
					Properties.ResultType = RtfResultType.FontAlternateName;
				}
				break;
			case 245:
				if (Properties.ResultType == RtfResultType.Document && RowCount == 2)
				{
					Properties.ResultType = RtfResultType.RevisionTable;
				}
				break;
			case 251:
				if (Properties.ResultType == RtfResultType.Document)
				{
					Properties.ResultType = RtfResultType.ColorTable;
				}
				break;
			case 267:
				if (Properties.ResultType == RtfResultType.FontTable && Properties.FontSize >= 0)
				{
					Properties.ResultType = RtfResultType.FontTaggedName;
				}
				break;
			case 268:
				if (Properties.ResultType == RtfResultType.Field)
				{
					Properties.ResultType = RtfResultType.FieldInstruction;
					break;
				}
				Properties.SaveDepth();
				return;
			case 305:
				if (Properties.ResultType == RtfResultType.Field)
				{
					Properties.ResultType = RtfResultType.FieldResult;
					break;
				}
				Properties.SaveDepth();
				return;
			case 315:
				if (Properties.ResultType == RtfResultType.Document && CharCount == 1)
				{
					Properties.ResultType = RtfResultType.ListText;
				}
				break;
			default:
				// An unknown keyword after a code-1 record skips the group. Without that record,
				// it is processed as a normal token.
				if (HasPendingEnd)
				{
					Properties.SaveDepth();
					return;
				}
				ProcessRtfToken(ref record);
				break;
			}
		}
		// The index is taken only when it is below fontCount. Otherwise FontSize keeps its earlier
		// value.
		if (FontNameMap.kfk() < fontCount)
		{
			Properties.FontSize = FontNameMap.kfk();
		}
		Properties.IsDirty = FontNameMap.kfm();
		Properties.IsEngrave = FontNameMap.kfn();
		Properties.IsUnderlined = FontNameMap.kfj();
		Properties.IsStrikethrough = FontNameMap.kfl();
		Properties.IsBold = FontNameMap.kfo();
		Properties.IsItalic = FontNameMap.kfp();
	}
}
