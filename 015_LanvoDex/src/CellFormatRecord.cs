/// <summary>
/// Stores cell formatting as separate fields and packs them into one 32-bit integer for a binary
/// record. Read splits the integer into bit fields and Write rebuilds it with shifts and ORs. Both
/// use the same layout: bits 0–1 merge flags, 2–4 text flow, 5–6 vertical merge, 7–8 vertical
/// alignment, and 9–11 width type. Single bits 12, 13 and 14 hold fit text, no wrap and hide mark.
/// </summary>
internal class CellFormatRecord : BinaryRecord
{
	internal enum VerticalMergeFlag
	{
		fvmClear,
		fvmMerge = 1,
		fvmRestart = 3
	}
	internal enum TextFlow
	{
		grpfTFlrtb,
		grpfTFtbrl = 1,
		grpfTFbtlr = 3,
		grpfTFlrtbv,
		grpfTFtbrlv
	}
	internal enum VerticalAlign
	{
		vaTop,
		vaCenter,
		vaBottom
	}
	internal enum Fts
	{
		ftsNil,
		ftsAuto,
		ftsPercent,
		ftsDxa,
		ftsDxaSys = 19
	}
	private byte mergeFlags;
	private CellFormatRecord.TextFlow textFlow;
	private CellFormatRecord.VerticalMergeFlag verticalMerge;
	private CellFormatRecord.VerticalAlign verticalAlign;
	private CellFormatRecord.Fts widthType;
	private bool fitText;
	private bool noWrap;
	private bool hideMark;
	internal CellFormatRecord()
	{
	}
	internal CellFormatRecord(byte mergeFlags, CellFormatRecord.TextFlow textFlow, CellFormatRecord.VerticalMergeFlag verticalMerge, CellFormatRecord.VerticalAlign verticalAlign, CellFormatRecord.Fts widthType, bool fitText, bool noWrap, bool hideMark)
	{
		this.mergeFlags = mergeFlags;
		this.textFlow = textFlow;
		this.verticalMerge = verticalMerge;
		this.verticalAlign = verticalAlign;
		this.widthType = widthType;
		this.fitText = fitText;
		this.noWrap = noWrap;
		this.hideMark = hideMark;
	}
	internal byte MergeFlags
	{
		get { return this.mergeFlags; }
		set { this.mergeFlags = value; }
	}
	internal CellFormatRecord.TextFlow CellTextFlow
	{
		get { return this.textFlow; }
		set { this.textFlow = value; }
	}
	internal CellFormatRecord.VerticalMergeFlag VerticalMerge
	{
		get { return this.verticalMerge; }
		set { this.verticalMerge = value; }
	}
	internal CellFormatRecord.VerticalAlign CellVerticalAlign
	{
		get { return this.verticalAlign; }
		set { this.verticalAlign = value; }
	}
	internal CellFormatRecord.Fts WidthType
	{
		get { return this.widthType; }
		set { this.widthType = value; }
	}
	internal bool FitText
	{
		get { return this.fitText; }
		set { this.fitText = value; }
	}
	internal bool NoWrap
	{
		get { return this.noWrap; }
		set { this.noWrap = value; }
	}
	internal bool HideMark
	{
		get { return this.hideMark; }
		set { this.hideMark = value; }
	}
	protected override void Read(System.IO.BinaryReader reader)
	{
		int num = BinaryHelper.ReadInt32(reader);
		// Each field is shifted down and masked to its width, and bits above 14 are ignored. For
		// example, 8332 gives text flow 3 (12 >> 2), vertical alignment 1 (128 >> 7) and NoWrap
		// from bit 13 (8192).
		this.MergeFlags = (byte)(num & 3);
		this.CellTextFlow = (CellFormatRecord.TextFlow)(num >> 2 & 7);
		this.VerticalMerge = (CellFormatRecord.VerticalMergeFlag)(num >> 5 & 3);
		this.CellVerticalAlign = (CellFormatRecord.VerticalAlign)(num >> 7 & 3);
		this.WidthType = (CellFormatRecord.Fts)(num >> 9 & 7);
		this.FitText = (num >> 12 & 1) == 1;
		this.NoWrap = (num >> 13 & 1) == 1;
		this.HideMark = (num >> 14 & 1) == 1;
	}
	protected override void Write(System.IO.BinaryWriter writer)
	{
		// Values are ORed in without masking, so each one must fit its field width for Read to
		// give it back; 4096, 8192 and 16384 are bits 12, 13 and 14.
		int num = (int)this.MergeFlags | (int)this.CellTextFlow << 2 | (int)this.VerticalMerge << 5 | (int)this.CellVerticalAlign << 7 | (int)this.WidthType << 9 | ((!this.FitText) ? 0 : 4096) | ((!this.NoWrap) ? 0 : 8192) | ((!this.HideMark) ? 0 : 16384);
		BinaryHelper.Write(writer, num);
	}
}
