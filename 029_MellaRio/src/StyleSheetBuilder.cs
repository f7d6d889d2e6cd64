/*
 * Builds indexed style tables from a Workbook4's cell records. Create seeds Fonts and Borders with
 * defaults, then passes each record to WriteCell, which packs it into a FormatSettings and shares
 * equal font and border entries through GetFontIndex and GetBorderIndex. Auto-sized records go
 * into Cells and the others into CellFormats. RecordIndexes lets later auto-sized records find the
 * CellFormats position of their parent.
 */
#region Using
using System;
using System.Collections;
using System.Web;
using System.Windows.Forms;
using MellaRio.Core.Spreadsheet.Collections;
#endregion

internal class StyleSheetBuilder
{
    private Workbook4 win;

	#region Static and constructors

	internal static StyleSheetBuilder Create(Workbook4 win)
	{
		StyleSheetBuilder info = new StyleSheetBuilder();
		info.win = win;
		info.AddDefaultRecords();
		info.AddDefaultStyle();

		// At least 16 records are needed, because index 15 is read directly.
		CellRecordCollection xfs = win.zik.acym().rff();
		SheetShape xf = xfs[0];
        xf.IsAutoSized(false);
		info.WriteCell(xf, 0);

        // Written second, record 15 takes position 0 in Cells, and record 0 takes position 0 in
        // CellFormats.
        xf = xfs[15];
        xf.IsAutoSized(true);
        info.WriteCell(xf, 15);

		for(int index = 1; index < xfs.Count; index++)
		{
			// Record 15 was already written above; adding its key to ValueIndexes a second time
			// would make Hashtable.Add throw.
			if(index == 15)
				continue;
			xf = xfs[index];
			info.WriteCell(xf, index);
		}

		return info;
	}
	#endregion

	/// <summary>
	/// Two identical placeholder entries fill Fonts positions 0 and 1, so entries that GetFontIndex
	/// appends start at 2.
	/// </summary>
	internal void AddDefaultRecords()
	{
        StyleEntry xfExt = new StyleEntry();
		xfExt.Payload = new RecordPayload();
        xfExt.Payload.acjj = RecordTableEnumerator.b("", 0x0f);
		xfExt.Index = this.Fonts.Add(xfExt);

		xfExt = new StyleEntry();
		xfExt.Payload = new RecordPayload();
        xfExt.Payload.acjj = RecordTableEnumerator.b("", 0x0f);
		xfExt.Index = this.Fonts.Add(xfExt);
	}

	/// <summary>
	/// One border with five empty edges takes Borders position 0, the value GetBorderIndex returns
	/// for records without a text body.
	/// </summary>
	internal void AddDefaultStyle()
	{
		BorderFormat fill = new BorderFormat();
		fill.TopEdge = new TextStyle2();
		fill.BottomEdge = new TextStyle2();
		fill.LeftEdge = new TextStyle2();
		fill.RightEdge = new TextStyle2();
		fill.DiagonalEdge = new TextStyle2();
		fill.Index = this.Borders.Add(fill);
	}

	/// <summary>
	/// Each is* flag marks that its matching field was filled. Auto-sized records end in Cells and
	/// ValueIndexes; the others go to CellFormats and RecordIndexes and may add a SharedStrings
	/// label.
	/// </summary>
	internal void WriteCell(SheetShape xf, int index)
	{
		FormatSettings xfInfo = new FormatSettings();

		xfInfo.alignment = xf;
		xfInfo.isLocked = xf.IsAutoSized();

		// Level values -1 and 0 both leave isShrink false.
		if(xf.Level() != -1 && xf.Level() != 0)
		{
			xfInfo.isShrink = true;
		}
		xfInfo.numFormat = (short)xf.Level;

		if(xf.ExistingChildShapes != null)
		{
			xfInfo.fontId = (short)xf.ChildShapes.vhf();
			xfInfo.isHidden = true;
		}

		if(xf.Placement() != 0 || xf.IsMirrored)
		{
            xfInfo.fillId = GetFontIndex(xf);
			xfInfo.isLinked = true;
		}

		if(xf.ExistingTextFrame != null)
		{
            xfInfo.borderId = this.GetBorderIndex(xf);
			xfInfo.isQuotePrefix = true;
		}

        xfInfo.fontInfo = RecordState.ReadFrom(xf);
		if(xfInfo.fontInfo != null)
        {
            xfInfo.isRotated = true;
        }

        xfInfo.borderInfo = FlagPair.Read(xf);
		if(xfInfo.borderInfo != null)
		{
			xfInfo.isIndented = true;
		}

        xfInfo.parentIndex = (short)index;

		if(xf.IsAutoSized())
		{
			// A parent is found only if it was written earlier as a non-auto-sized record;
			// otherwise xfIndex keeps its default.
			if(xf.ShapeIndex() != 0 && this.RecordIndexes.ContainsKey(xf.ShapeIndex()))
			{
                xfInfo.xfIndex = ValueConverter2.ToShort((int)this.RecordIndexes[xf.ShapeIndex()]);
			}

			int cellIndex = this.Cells.Add(xfInfo);
			xfInfo.sortIndex = cellIndex;

			// zjb decides whether the stored Cells position is an invariant-culture string or an
			// int.
			if (this.win.zjb)
			{
				this.ValueIndexes.Add(index, CellTokenMapper.ToInvariantString(cellIndex));
			}
			else
			{
				this.ValueIndexes.Add(index, cellIndex);
			}
			return;
		}

		int found = this.CellFormats.Add(xfInfo);
		xfInfo.sortIndex = found;
		this.RecordIndexes.Add(index, found);

		// Record 0 gets a fixed label instead of its own name.
		if(index == 0)
		{
			this.AddStringEntry(xf, RecordTableEnumerator.b("", 0x05), xfInfo.sortIndex);
			return;
		}

		if(xf.Name() != null)
		{
			this.AddStringEntry(xf, xf.Name(), xfInfo.sortIndex);
		}
	}

	/// <summary>
	/// Add a string to save to array
	/// </summary>
	internal void AddStringEntry(SheetShape xf, string key, int val)   
	{
		IndexRange2 ssVal = new IndexRange2();
		ssVal.label = key;
		ssVal.firstIndex = val;

		this.SharedStrings.Add(ssVal);
	}

	/// <summary>
	/// Searches Fonts in order for an equal entry and reuses its Index; if none matches, it appends
	/// the entry and returns the new position cast to short.
	/// </summary>
	private short GetFontIndex(SheetShape xf)
	{
		StyleEntry cfExt = default(StyleEntry);

		if(xf.Placement() == 0 && !xf.IsMirrored())
			return 0;

		cfExt = StyleEntry.FromCell(xf);

        for (int index = 0; index < this.Fonts.Count; index++)
		{
			StyleEntry cfExt2 = (StyleEntry)this.Fonts[index];
			if (!StyleEntry.IsSameEntry(cfExt, cfExt2))
				continue;
			return (short) cfExt2.Index;
		}

        int result = this.Fonts.Add(cfExt);
        cfExt.Index = result;

        return (short)result;
	}

	/// <summary>
	/// Works like GetFontIndex, but over Borders using BorderFormat.AreEqual.
	/// </summary>
	private short GetBorderIndex(SheetShape xf)
	{
		BorderFormat patternInfo = default(BorderFormat);

		if(!xf.HasTextBody())
			return 0;

		patternInfo = BorderFormat.FromContext(xf);
		
		for(int index = 0; index < this.Borders.Count; index++)
		{
			BorderFormat info2 = (BorderFormat)this.Borders[index];
			if(!BorderFormat.AreEqual(patternInfo, info2))
				continue;
			return (short) info2.Index;
		}

		int found = this.Borders.Add(patternInfo);
		patternInfo.Index = found;

		return (short) found;
	}

	#region fields
    /// <summary>
    /// Fonts holds StyleEntry items, Borders holds BorderFormat items, CellFormats and Cells hold
    /// FormatSettings items, and SharedStrings holds IndexRange2 items.
    /// </summary>
    internal ArrayList Fonts = new ArrayList();
    internal ArrayList Borders = new ArrayList();
    internal ArrayList CellFormats = new ArrayList();
    internal ArrayList Cells = new ArrayList();
    internal ArrayList SharedStrings = new ArrayList();

    /// <summary>
    /// ValueIndexes maps a record index to its Cells position, and RecordIndexes maps a record
    /// index to its CellFormats position.
    /// </summary>
    internal Hashtable ValueIndexes = new Hashtable();
    internal Hashtable RecordIndexes = new Hashtable();

	#endregion
}
