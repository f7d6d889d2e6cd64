/// <summary>
/// Turns a stream of style codes and text into cells and images on a PageLayout, carrying the
/// current font and pending text between calls. TryReadValue hands the text to a chain of
/// StateMachineBase objects built in the constructor, each holding a reference back to this writer;
/// currentState selects which one handles the next piece. ParseStyle updates cellStyle, and
/// EmitCell copies it into a new CellItem with the accumulated text. SendPageImage chooses a page
/// picture from the layout's alignment and sends it at a scaled size, using GetImageStream, which
/// keeps re-encoded images in a shared Hashtable.
/// </summary>
internal class SheetPageWriter
{
	public StateMachineBase InitialState;

	public StateMachineBase TextState;

	public StateMachineBase NumberState;

	public StateMachineBase ListState;

	public StateMachineBase ErrorState;

	public StateMachineBase EndState;

	/// <summary>
	/// The state that handles the next piece of text in TryReadValue; it starts as InitialState.
	/// </summary>
	public StateMachineBase currentState;

	/// <summary>
	/// Text collected so far for the next cell; EmitCell sends it and resets it to empty.
	/// </summary>
	public string pendingText;

	public ExcelFont cellStyle;

	public WorkbookContext workbook;

	public int rowIndex;

	public int columnIndex;

	public float pageWidth;

	public float pageHeight;

	public float contentWidth;

	public PageLayout outputSink;

	private System.Collections.Hashtable imageCache;

	private StyleRecord4 pageSettings;

	/// <summary>
	/// The layout's autd array itself, not a copy, so changes made through the layout show up here;
	/// index 0 scales widths and index 1 scales heights and font sizes.
	/// </summary>
	public double[] scaleFactors;

	public void ParseStyle(string style)
	{
		// With no comma, the whole string is the font name and the bold and strikeout flags stay
		// as they were.
		int comma = style.IndexOf(',');
		if (comma == -1)
		{
			cellStyle.SetFontName(style);
			return;
		}
		cellStyle.SetFontName(style.Substring(0, comma));
		// A font name that starts with the string from CellsColor.b is replaced by the workbook's
		// default font name.
		if (cellStyle.GetFontName().StartsWith(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16)))
		{
			cellStyle.SetFontName(workbook.ards().ahhc().apbl().GetFontName());
		}
		style = style.Substring(comma + 1);
		// Tokens are processed in order, so a later token overrides an earlier one, and tokens
		// that match no string, including empty ones from repeated spaces, are ignored.
		string[] tokens = style.Split(' ');
		foreach (string token in tokens)
		{
			if (token == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16) || token == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16))
			{
				cellStyle.SetBold(true);
			}
			else if (token == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16) || token == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16))
			{
				cellStyle.SetStrikeout(true);
			}
			else if (token == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16) || token == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16))
			{
				cellStyle.SetStrikeout(false);
				cellStyle.SetBold(false);
			}
		}
	}

	public StepResult TryReadValue(ref string text)
	{
		StepResult result = StepResult.Continue;
		try
		{
			// The loop ends only when a state returns something other than Continue or the states
			// have consumed all of text through the ref parameter.
			while (text.Length > 0 && result == StepResult.Continue)
			{
				result = currentState.ProcessStyleCodes(ref text);
			}
		}
		catch
		{
			// If a state throws, the result from before that call is returned and any pending text
			// stays unsent.
			return result;
		}
		if (pendingText.Length > 0)
		{
			EmitCell();
		}
		return result;
	}

	public void ResetState()
	{
	}

	public void Flush()
	{
		outputSink.InitializeElements();
	}

	public void SendPageImage()
	{
		ColorItem picture = GetPagePicture();
		// The picture's wgm() value minus one picks the image stream; with fox() of 200 and
		// scaleFactors[0] of 0.5, the width sent is 100.
		outputSink.AddImage(GetImageStream(picture.wgm() - 1), new System.Drawing.SizeF((float)(picture.fox() * scaleFactors[0]), (float)(picture.fpc() * scaleFactors[1])));
	}

	public void EmitCell()
	{
		CellItem cell = new CellItem();
		cell.anjm = new ExcelFont(workbook.ardr(), null);
		cell.anjm.CopyFrom(cellStyle);
		// The size is scaled and truncated, with 1 as the minimum: size 10 with a factor of 0.05
		// gives 0.5, which truncates to 0 and is raised to 1.
		cell.anjm.SetWholeSize(System.Math.Max(1, (int)(cell.anjm.GetWholeSize() * scaleFactors[1])));
		cell.anjl = pendingText;
		// If the font lacks glyphs for the text, the fallbacks are tried in this order: the
		// workbook default font, then the non-empty ahhm().luu name, then
		// DefaultLabels.PrimaryLabel.
		if (!SpreadsheetStyleLoader.ContainsGlyphs(cell.anjm.GetFontName(), cell.anjm.GetFontStyle(), cell.anjl))
		{
			ExcelFont defaultFont = workbook.ards().ahhc().apbl();
			if (SpreadsheetStyleLoader.ContainsGlyphs(defaultFont.GetFontName(), cell.anjm.GetFontStyle(), cell.anjl))
			{
				cell.anjm.SetFontName(defaultFont.GetFontName());
			}
			else if (workbook.ards().ahhm().luu == null || workbook.ards().ahhm().luu.Length <= 0)
			{
				cell.anjm.SetFontName(DefaultLabels.PrimaryLabel);
			}
			else
			{
				cell.anjm.SetFontName(workbook.ards().ahhm().luu);
			}
		}
		outputSink.AddCell(cell);
		pendingText = "";
	}

	public SheetPageWriter(PageLayout layout, WorkbookContext context, System.Collections.Hashtable images, int row, int column)
	{
		InitialState = new spr924(this);
		TextState = new spr1675(this);
		NumberState = new StyleCodeStepper(this);
		ListState = new spr4194(this);
		EndState = new spr828(this);
		ErrorState = new spr1091(this);
		workbook = context;
		cellStyle = new ExcelFont(context.ardr(), null);
		cellStyle.CopyFrom(workbook.ards().ahhc().apbl());
		currentState = InitialState;
		imageCache = images;
		outputSink = layout;
		rowIndex = row;
		columnIndex = column;
		scaleFactors = outputSink.autd;
		pageSettings = workbook.arfk();
		pendingText = "";
		double width;
		double height;
		PageMetrics.aayn(context.arfk(), out width, out height);
		// Both sizes from aayn are scaled by 72, so a width of 8.5 becomes 612.
		pageWidth = (float)width * 72f;
		pageHeight = (float)height * 72f;
		Alignment2 alignment = outputSink.aute;
		// contentWidth is set only for these three alignments, for example 612 * 0.8 = 489.6; any
		// other alignment leaves it at 0.
		if (alignment == Alignment2.Center || alignment == Alignment2.Left || alignment == Alignment2.Right)
		{
			contentWidth = pageWidth * 0.8f;
		}
		if (workbook.areb() == ChannelMode.Single)
		{
			// GetPagePicture reloads pageSettings from arfk() on every call, so this value is
			// replaced there.
			pageSettings = workbook.arfa().ofg(0).apjk();
		}
		ResetState();
	}

	private System.IO.MemoryStream GetImageStream(int index)
	{
		// A cached stream is rewound before reuse, because the previous reader may have left its
		// position at the end.
		if (imageCache[index] != null)
		{
			System.IO.MemoryStream cached = (System.IO.MemoryStream)imageCache[index];
			cached.Seek(0L, System.IO.SeekOrigin.Begin);
			return cached;
		}
		// An index past the picture list, or a picture with no data, yields a new empty stream
		// that is not cached.
		if (index >= workbook.ards().ahgx().fhd().nbe().Count)
		{
			return new System.IO.MemoryStream();
		}
		spr4598 picture = spr91.aeyu(workbook.ards().ahgx().fhd().nbe().ahla(index));
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		if (picture.aodq() == null)
		{
			return new System.IO.MemoryStream();
		}
		memoryStream.Write(picture.aodq(), 0, picture.aodq().Length);
		memoryStream.Seek(0L, System.IO.SeekOrigin.Begin);
		System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream);
		if (image is System.Drawing.Imaging.Metafile)
		{
			// Metafiles are returned as loaded and are not stored in the cache, so each request
			// decodes them again.
			return memoryStream;
		}
		memoryStream = new System.IO.MemoryStream();
		// Images narrower or shorter than 8 pixels are written by aopr; larger ones go through
		// aopt and are then written by aopp with the argument 90.
		if (image.Width < 8 || image.Height < 8)
		{
			DpiSettings.aopr(image, memoryStream);
		}
		else
		{
			image = DpiSettings.aopt(image);
			DpiSettings.aopp(image, memoryStream, 90L);
			memoryStream.Seek(0L, System.IO.SeekOrigin.Begin);
		}
		imageCache[index] = memoryStream;
		memoryStream.Seek(0L, System.IO.SeekOrigin.Begin);
		return memoryStream;
	}

	private ColorItem GetPagePicture()
	{
		pageSettings = workbook.arfk();
		CellBuffer pictures = pageSettings.nhf();
		int section = 0;
		Alignment2 alignment = outputSink.aute;
		// Center maps to section 1, Left to 0 and Right to 2; any other alignment keeps section 0.
		if (alignment == Alignment2.Center)
		{
			section = 1;
		}
		else if (alignment == Alignment2.Left)
		{
			section = 0;
		}
		else if (alignment == Alignment2.Right)
		{
			section = 2;
		}
		bool primary = outputSink.autf != 0;
		// Returns null when there is no picture buffer, when nff gives a negative index, or when
		// no picture exists at that index.
		if (pictures == null)
		{
			return null;
		}
		int pictureIndex = pageSettings.nff(primary, section);
		if (pictureIndex < 0)
		{
			return null;
		}
		BorderSettings picture = pictures.atey(pictureIndex);
		if (picture == null)
		{
			return null;
		}
		return (ColorItem)(object)picture;
	}
}
