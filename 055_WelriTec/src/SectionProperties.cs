/*
 * Exposes section settings as typed Get/Set pairs over a keyed property list owned by a
 * DocumentModel, with each accessor bound to one fixed integer key. Every accessor calls
 * GetPropertyList, which fetches the list from the current model each time, so settings live in
 * the model and not in this object; only the enabled flag, the dirty flag and the default tab stop
 * are plain fields. Many setters skip a sentinel value (-1, 0 or false) that equals the fallback
 * their getter passes, so the sentinel can never be stored. Borders travel as 4-byte or 8-byte
 * arrays produced and parsed by BorderSprm. DetachDocumentModel hands the current model to the
 * caller and installs a fresh one, and BuildPropertyList returns a filtered subset of the entries.
 */
using System;

[CLSCompliant(false)]
internal class BinarySectionProperties
{
	/// <summary>
	/// Source of every list-backed setting; it is replaced by DetachDocumentModel, after which all
	/// accessors act on the new model.
	/// </summary>
	private DocumentModel documentModel;

	/// <summary>
	/// Only read and written through GetDirty/SetDirty; nothing in this class sets it on its own.
	/// </summary>
	private bool isDirty;

	/// <summary>
	/// Built once per constructor from the list the model held at that moment and never reassigned,
	/// so after DetachDocumentModel it still holds the earlier list.
	/// </summary>
	private PropertyReader reader;

	/// <summary>
	/// Held as a field starting at 720, not as a list entry, so it is not part of the model's list
	/// and BuildPropertyList does not see it.
	/// </summary>
	private ushort defaultTabStop = (ushort)720;

	/// <summary>
	/// Starts true; the only use within this class is deciding whether DetachDocumentModel carries
	/// entries over to the new model.
	/// </summary>
	private bool isEnabled = true;

	/// <summary>
	/// Creates its own empty model; the model must be assigned before the reader, because
	/// GetPropertyList reads documentModel.
	/// </summary>
	internal BinarySectionProperties()
	{
		documentModel = new DocumentModel();
		reader = new PropertyReader(GetPropertyList());
	}

	/// <summary>
	/// Uses the caller's model as is and, unlike the parameterless constructor, also calls ᜃ on the
	/// reader after building it.
	/// </summary>
	internal BinarySectionProperties(DocumentModel model)
	{
		documentModel = model;
		reader = new PropertyReader(GetPropertyList());
		reader.ᜃ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetEnabled()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetEnabled(bool value)
	{
		isEnabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ushort GetDefaultTabStop()
	{
		return defaultTabStop;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetDefaultTabStop(ushort value)
	{
		defaultTabStop = value;
	}

	/// <summary>
	/// Not cached: each call goes back to documentModel, so any model swap is seen immediately by
	/// every accessor.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal ByteSource GetPropertyList()
	{
		return documentModel.ᜄ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short GetDistanceFromTop()
	{
		return GetPropertyList().ᜁ(45079, (short)(-1));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetDistanceFromTop(short value)
	{
		// -1 is the getter's fallback and is turned into 720 here, so calling
		// SetDistanceFromTop(-1) stores 720 and a later get returns 720, not -1.
		if (value != -1)
		{
			GetPropertyList().ᜀ(45079, value);
			return;
		}
		GetPropertyList().ᜀ(45079, (short)720);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short GetDistanceFromBottom()
	{
		return GetPropertyList().ᜁ(45080, (short)(-1));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetDistanceFromBottom(short value)
	{
		if (value != -1)
		{
			GetPropertyList().ᜀ(45080, value);
			return;
		}
		GetPropertyList().ᜀ(45080, (short)720);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetHasTitlePage()
	{
		return GetPropertyList().ᜀ(12298, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetHasTitlePage(bool value)
	{
		// Only true is written; passing false leaves any stored entry unchanged.
		if (value)
		{
			GetPropertyList().ᜁ(12298, value);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte GetBreakCode()
	{
		return GetPropertyList().ᜀ(12297, (byte)2);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetBreakCode(byte value)
	{
		GetPropertyList().ᜁ(12297, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PropertyReader GetReader()
	{
		return reader;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short GetPageWidth()
	{
		return GetPropertyList().ᜁ(36900, (short)(-1));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPageWidth(short value)
	{
		// -1 matches the getter's fallback, so passing it leaves the stored width untouched rather
		// than storing -1; height and the two line-number settings below follow the same rule.
		if (value != -1)
		{
			GetPropertyList().ᜀ(36900, value);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short GetPageHeight()
	{
		return GetPropertyList().ᜁ(36899, (short)(-1));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPageHeight(short value)
	{
		if (value != -1)
		{
			GetPropertyList().ᜀ(36899, value);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short GetLineNumberStep()
	{
		return GetPropertyList().ᜁ(45089, (short)(-1));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLineNumberStep(short value)
	{
		if (value != -1)
		{
			GetPropertyList().ᜀ(45089, value);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short GetLineNumberDistance()
	{
		return GetPropertyList().ᜁ(45090, (short)(-1));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLineNumberDistance(short value)
	{
		if (value != -1)
		{
			GetPropertyList().ᜀ(45090, value);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte GetVerticalPosition()
	{
		return GetPropertyList().ᜀ(12317, (byte)0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetVerticalPosition(byte value)
	{
		GetPropertyList().ᜁ(12317, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ushort GetTextDirection()
	{
		return GetPropertyList().ᜁ(45088, (ushort)0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTextDirection(ushort value)
	{
		// 0 equals the getter's fallback and is ignored, as are all non-positive values of this
		// unsigned type.
		if (value > 0)
		{
			GetPropertyList().ᜀ(45088, value);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ushort GetColumnSpacing()
	{
		return GetPropertyList().ᜁ(45087, (ushort)0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetColumnSpacing(ushort value)
	{
		if (value > 0)
		{
			GetPropertyList().ᜀ(45087, value);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte GetGutterPosition()
	{
		return GetPropertyList().ᜀ(12314, (byte)0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetGutterPosition(byte value)
	{
		GetPropertyList().ᜁ(12314, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetColumnWidth()
	{
		// The fallback is passed as a byte and the result widens to int.
		return GetPropertyList().ᜀ(20531, (byte)0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetColumnWidth(int value)
	{
		// Negative widths are dropped; zero and above are stored.
		if (value >= 0)
		{
			GetPropertyList().ᜁ(20531, value);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short GetFooterDistance()
	{
		return GetPropertyList().ᜁ(45093, (short)0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFooterDistance(short value)
	{
		GetPropertyList().ᜀ(45093, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetDirty()
	{
		return isDirty;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetDirty(bool value)
	{
		isDirty = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetSuppressAutoHyphens()
	{
		return GetPropertyList().ᜀ(12840, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSuppressAutoHyphens(bool value)
	{
		GetPropertyList().ᜁ(12840, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte GetVerticalPageAlignment()
	{
		return GetPropertyList().ᜀ(12302, (byte)0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetVerticalPageAlignment(byte value)
	{
		GetPropertyList().ᜁ(12302, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ushort GetLeftMargin()
	{
		return GetPropertyList().ᜁ(20508, (ushort)0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLeftMargin(ushort value)
	{
		GetPropertyList().ᜀ(20508, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetRightToLeftFlow()
	{
		return GetPropertyList().ᜀ(12305, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetRightToLeftFlow(bool value)
	{
		GetPropertyList().ᜁ(12305, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ushort GetTopMargin()
	{
		return GetPropertyList().ᜁ(36913, (ushort)0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTopMargin(ushort value)
	{
		GetPropertyList().ᜀ(36913, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ushort GetBottomMargin()
	{
		return GetPropertyList().ᜁ(20530, (ushort)0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetBottomMargin(ushort value)
	{
		if (value > 0 && value < 4)
		{
			GetPropertyList().ᜀ(20530, value);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetDrawBorderLines()
	{
		return GetPropertyList().ᜀ(12313, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetDrawBorderLines(bool value)
	{
		if (value)
		{
			GetPropertyList().ᜁ(12313, value);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetHideFootnotes()
	{
		return GetPropertyList().ᜀ(12294, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetHideFootnotes(bool value)
	{
		if (value)
		{
			GetPropertyList().ᜁ(12294, false);
			return;
		}
		GetPropertyList().ᜁ(12294, true);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WelriTec.LineNumberingRestartMode GetLineNumberingRestart()
	{
		return (WelriTec.LineNumberingRestartMode)GetPropertyList().ᜀ(12307, (byte)0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLineNumberingRestart(WelriTec.LineNumberingRestartMode value)
	{
		GetPropertyList().ᜁ(12307, (byte)(int)value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ushort GetGutter()
	{
		return GetPropertyList().ᜁ(20501, (ushort)0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetGutter(ushort value)
	{
		GetPropertyList().ᜀ(20501, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short GetFirstPageNumber()
	{
		// The list holds the value one lower than the visible page number: a stored 4 reads back
		// as 5, and with no entry the fallback 0 reads as 1.
		return (short)(GetPropertyList().ᜁ(20507, (short)0) + 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFirstPageNumber(short value)
	{
		// Inverse of the getter: SetFirstPageNumber(5) stores 4; short.MinValue wraps to
		// short.MaxValue in the unchecked cast.
		short storedValue = (short)(value - 1);
		GetPropertyList().ᜀ(20507, storedValue);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short GetChapterSeparator()
	{
		return GetPropertyList().ᜁ(36886, (short)0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetChapterSeparator(short value)
	{
		GetPropertyList().ᜀ(36886, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderSprm GetTopBorder()
	{
		// A missing entry gives a default BorderSprm instead of null.
		byte[] data = GetPropertyList().ᜅ(28716);
		if (data != null)
		{
			return new BorderSprm(data, 0);
		}
		return new BorderSprm();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTopBorder(BorderSprm value)
	{
		// The four border sides each use a 4-byte buffer filled by WriteTo and stored under that
		// side's key; the getters read the same bytes back through the BorderSprm(byte[], int)
		// constructor.
		byte[] array = new byte[4];
		value.WriteTo(array, 0);
		GetPropertyList().ᜀ(28716, array);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderSprm GetLeftBorder()
	{
		byte[] data = GetPropertyList().ᜅ(28715);
		if (data != null)
		{
			return new BorderSprm(data, 0);
		}
		return new BorderSprm();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLeftBorder(BorderSprm value)
	{
		byte[] array = new byte[4];
		value.WriteTo(array, 0);
		GetPropertyList().ᜀ(28715, array);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderSprm GetBottomBorder()
	{
		byte[] data = GetPropertyList().ᜅ(28718);
		if (data != null)
		{
			return new BorderSprm(data, 0);
		}
		return new BorderSprm();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetBottomBorder(BorderSprm value)
	{
		byte[] array = new byte[4];
		value.WriteTo(array, 0);
		GetPropertyList().ᜀ(28718, array);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderSprm GetRightBorder()
	{
		byte[] data = GetPropertyList().ᜅ(28717);
		if (data != null)
		{
			return new BorderSprm(data, 0);
		}
		return new BorderSprm();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetRightBorder(BorderSprm value)
	{
		byte[] array = new byte[4];
		value.WriteTo(array, 0);
		GetPropertyList().ᜀ(28717, array);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderSprm GetTopBorderExtended()
	{
		// The extended form is read with the default constructor followed by ᜃ, not with the array
		// constructor, and a missing entry again yields a default BorderSprm rather than null.
		byte[] array = GetPropertyList().ᜅ(53813);
		if (array != null)
		{
			BorderSprm border = new BorderSprm();
			border.ᜃ(array, 0);
			return border;
		}
		return new BorderSprm();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTopBorderExtended(BorderSprm value)
	{
		// Extended borders are written into an 8-byte buffer by ᜂ, twice the size of the plain
		// border form.
		byte[] array = new byte[8];
		value.ᜂ(array, 0);
		GetPropertyList().ᜀ(53813, array);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderSprm GetLeftBorderExtended()
	{
		byte[] array = GetPropertyList().ᜅ(53812);
		if (array != null)
		{
			BorderSprm border = new BorderSprm();
			border.ᜃ(array, 0);
			return border;
		}
		return new BorderSprm();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLeftBorderExtended(BorderSprm value)
	{
		byte[] array = new byte[8];
		value.ᜂ(array, 0);
		GetPropertyList().ᜀ(53812, array);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderSprm GetBottomBorderExtended()
	{
		byte[] array = GetPropertyList().ᜅ(53815);
		if (array != null)
		{
			BorderSprm border = new BorderSprm();
			border.ᜃ(array, 0);
			return border;
		}
		return new BorderSprm();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetBottomBorderExtended(BorderSprm value)
	{
		byte[] array = new byte[8];
		value.ᜂ(array, 0);
		GetPropertyList().ᜀ(53815, array);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderSprm GetRightBorderExtended()
	{
		byte[] array = GetPropertyList().ᜅ(53814);
		if (array != null)
		{
			BorderSprm result = new BorderSprm();
			result.ᜃ(array, 0);
			return result;
		}
		return new BorderSprm();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetRightBorderExtended(BorderSprm value)
	{
		byte[] array = new byte[8];
		value.ᜂ(array, 0);
		GetPropertyList().ᜀ(53814, array);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WelriTec.PageBordersApplyType GetPageBordersApplyTo()
	{
		// Key 21039 packs three fields into one short: bits 0–2 hold this value, bits 3–4 the
		// display flag and bits 5–7 the offset origin; the following get/set pairs share it.
		short flags = GetPropertyList().ᜁ(21039, (short)0);
		return (WelriTec.PageBordersApplyType)(flags & 7);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPageBordersApplyTo(WelriTec.PageBordersApplyType value)
	{
		short flags = GetPropertyList().ᜁ(21039, (short)0);
		short applyTo = (short)(int)value;
		// Clears bits 0–2 and adds the new value, keeping the other fields; the value is not
		// masked, so 9 would add 1 to bits 0–2 and 1 to bit 3.
		flags = (short)((flags & 0xFFF8) + applyTo);
		// A combined word of zero is not written, so any earlier entry under 21039 stays as it
		// was.
		if (flags != 0)
		{
			GetPropertyList().ᜀ(21039, flags);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetPageBordersDisplayAll()
	{
		short flags = GetPropertyList().ᜁ(21039, (short)0);
		// Only a 1 in bits 3–4 means false: for flags 0x2B, (0x2B & 0x18) >> 3 is 1, so this
		// returns false, while 0 or 2 or 3 there returns true.
		return !(((flags & 0x18) >> 3) == 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPageBordersDisplayAll(bool value)
	{
		short flags = GetPropertyList().ᜁ(21039, (short)0);
		// Encodes the inverse of the getter: true stores 0 and false stores 1 in bits 3–4.
		int bit = value ? 0 : 1;
		short shifted = (short)(bit << 3);
		// 0xFFE7 clears only bits 3 and 4, so apply-to and offset fields keep their values; as
		// above, a zero result is not stored.
		flags = (short)((flags & 0xFFE7) + shifted);
		if (flags != 0)
		{
			GetPropertyList().ᜀ(21039, flags);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WelriTec.PageBorderOffsetFrom GetPageBordersOffsetFrom()
	{
		short flags = GetPropertyList().ᜁ(21039, (short)0);
		// For flags 0x2B, (0x2B & 0xE0) >> 5 gives 1.
		return (WelriTec.PageBorderOffsetFrom)((flags & 0xE0) >> 5);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPageBordersOffsetFrom(WelriTec.PageBorderOffsetFrom value)
	{
		short flags = GetPropertyList().ᜁ(21039, (short)0);
		short shifted = (short)((short)(int)value << 5);
		// 0xFF1F clears bits 5–7 before the shifted value is added; values above 7 shift past bit
		// 7 into the upper byte.
		flags = (short)((flags & 0xFF1F) + shifted);
		if (flags != 0)
		{
			GetPropertyList().ᜀ(21039, flags);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ushort GetPageNumberOffset()
	{
		// Same off-by-one storage as the first page number: stored 0 or a missing entry reads as
		// 1, and ushort arithmetic wraps at 65535.
		return (ushort)(GetPropertyList().ᜁ(20491, (ushort)0) + 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPageNumberOffset(ushort value)
	{
		GetPropertyList().ᜀ(20491, (ushort)(value - 1));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetTitlePageFooters()
	{
		// The fallback here is true, so with no entry present this reports true.
		return GetPropertyList().ᜀ(12306, true);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTitlePageFooters(bool value)
	{
		GetPropertyList().ᜁ(12306, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte GetVerticalAlignment()
	{
		return GetPropertyList().ᜀ(12350, (byte)0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetVerticalAlignment(byte value)
	{
		GetPropertyList().ᜁ(12350, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ushort GetGridLinePitch()
	{
		// The grid getters fall back to non-zero defaults (1, 2, 1) in some cases, so an absent
		// entry does not read as zero.
		return GetPropertyList().ᜁ(20545, (ushort)1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetGridLinePitch(ushort value)
	{
		GetPropertyList().ᜀ(20545, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ushort GetGridCharSpace()
	{
		return GetPropertyList().ᜁ(20546, (ushort)2);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetGridCharSpace(ushort value)
	{
		GetPropertyList().ᜀ(20546, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte GetGridType()
	{
		return GetPropertyList().ᜀ(12347, (byte)1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetGridType(byte value)
	{
		GetPropertyList().ᜁ(12347, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte GetGridSnapTo()
	{
		return GetPropertyList().ᜀ(12348, (byte)0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetGridSnapTo(byte value)
	{
		GetPropertyList().ᜁ(12348, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ushort GetGridCharWidth()
	{
		return GetPropertyList().ᜁ(20543, (ushort)1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetGridCharWidth(ushort value)
	{
		GetPropertyList().ᜀ(20543, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ushort GetGridTextOffset()
	{
		return GetPropertyList().ᜁ(20544, (ushort)0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetGridTextOffset(ushort value)
	{
		GetPropertyList().ᜀ(20544, value);
	}

	internal DocumentModel DetachDocumentModel()
	{
		// The caller receives the live model; this object keeps nothing of it except through the
		// reader built earlier.
		DocumentModel result = documentModel;
		documentModel = new DocumentModel();
		// When disabled, the new model starts with an empty list and every getter returns its
		// fallback.
		if (GetEnabled())
		{
			int count = result.ᜄ().ᜈ();
			for (int i = 0; i < count; i++)
			{
				// Entries are walked by index up to the count given by ᜈ; an entry whose ᜊ result
				// is null is skipped rather than added.
				spr᪻ copy = result.ᜄ().ᜁ(i).ᜊ();
				if (copy != null)
				{
					documentModel.ᜄ().ᜆ(copy);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// A key counts as present when ᜇ on the current list returns non-null; getters return
	/// fallbacks for absent keys, so this is how a stored value is told apart from its default.
	/// </summary>
	internal bool HasProperty(int key)
	{
		return GetPropertyList().ᜇ(key) != null;
	}

	internal ByteSource BuildPropertyList()
	{
		ByteSource result = new ByteSource();
		// The count is taken once before the loop, so the list must not change size while this
		// runs.
		int count = GetPropertyList().ᜃ().Count;
		for (int i = 0; i < count; i++)
		{
			spr᪻ entry = GetPropertyList().ᜁ(i);
			int key = entry.ᜈ();
			// The skipped keys include those of the page offset, column spacing, line numbering,
			// distances, gutter and vertical positions and page size accessors above, plus 61955
			// and 0; every other entry is added to the result.
			switch (key)
			{
			case 20491:
			case 45087:
			case 45089:
			case 45090:
			case 61955:
			case 45079:
			case 45080:
			case 12314:
			case 12317:
			case 36900:
			case 36899:
			case 0:
				break;
			default:
				result.ᜃ().Add(entry);
				break;
			}
		}
		return result;
	}

	internal BorderSprm ReadEntryData(spr᪻ entry)
	{
		byte[] data = entry.ᜅ();
		// The 4-byte length picks the same parse path as the plain border getters, and any other
		// length uses the extended path; a null array from ᜅ throws NullReferenceException at the
		// Length check.
		if (data.Length != 4)
		{
			BorderSprm border = new BorderSprm();
			border.ᜃ(data, 0);
			return border;
		}
		// ᜅ is called a second time here rather than reusing data.
		return new BorderSprm(entry.ᜅ(), 0);
	}
}
