internal partial class RtfWriter : DocumentWriterBase
{
	private string WriteColumns(WelriTec.Collections.ColumnCollection columns)
	{
		// Every token this method emits is Separator followed by the string that BookmarkStart.b
		// returns for this key.
		int key = 4;
		// A zero or negative count yields an empty string, so nothing is written for the columns,
		// not even the count.
		if (columns.Count <= 0)
		{
			return string.Empty;
		}
		TextBuilder builder = new TextBuilder();
		// The equal-width and line-between settings come from the owning section's page setup, not
		// from the collection itself.
		WelriTec.PageSetup pageSetup = columns.OwnerSection.PageSetup;
		builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		builder.Append(columns.Count);
		// Per-column entries are written only for unequal widths with more than one column;
		// otherwise the count alone describes the layout.
		if (!pageSetup.EqualColumnWidth && columns.Count != 1)
		{
			int count = columns.Count;
			for (int i = 0; i < count; i++)
			{
				WelriTec.Column column = columns[i];
				builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
				// The column index is written 1-based, so the first column is written as 1.
				builder.Append(i + 1);
				builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
				// Width and spacing are multiplied by 20, so a width of 36 is written as 720 and a
				// spacing of 0.5 as 10.
				builder.Append(column.Width * 20f);
				builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
				builder.Append(column.Space * 20f);
			}
		}
		// The lines-between token is appended after all column entries and is independent of
		// whether those entries were written.
		if (pageSetup.DrawLinesBetweenCols)
		{
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		}
		return builder.ToString();
	}

	/// <summary>
	/// Unlike its neighbours, this method writes into the caller's builder instead of returning a
	/// string, and a style value not listed in the switch appends nothing.
	/// </summary>
	private void WriteUnderline(WelriTec.Documents.UnderlineStyle style, TextBuilder builder)
	{
		int key = 15;
		switch (style)
		{
		case WelriTec.Documents.UnderlineStyle.None:
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			break;
		case WelriTec.Documents.UnderlineStyle.Single:
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			break;
		case WelriTec.Documents.UnderlineStyle.Words:
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			break;
		case WelriTec.Documents.UnderlineStyle.Double:
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			break;
		case WelriTec.Documents.UnderlineStyle.Dotted:
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			break;
		case WelriTec.Documents.UnderlineStyle.Thick:
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			break;
		case WelriTec.Documents.UnderlineStyle.Dash:
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			break;
		case WelriTec.Documents.UnderlineStyle.Wavy:
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			break;
		case WelriTec.Documents.UnderlineStyle.WavyHeavy:
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			break;
		case WelriTec.Documents.UnderlineStyle.DashLong:
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			break;
		case WelriTec.Documents.UnderlineStyle.WavyDouble:
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			break;
		}
	}

	private string WriteTabs(WelriTec.Collections.TabCollection tabs)
	{
		int key = 1;
		TextBuilder builder = new TextBuilder();
		// With no tabs the result is an empty string from an empty builder.
		if (tabs.Count <= 0)
		{
			return builder.ToString();
		}
		int count = tabs.Count;
		for (int i = 0; i < count; i++)
		{
			WelriTec.Tab tab = tabs[i];
			// Only Centered, Right and Decimal emit a justification token; any other justification
			// writes nothing here.
			switch (tab.Justification)
			{
			case WelriTec.Documents.TabJustification.Centered:
				builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
				break;
			case WelriTec.Documents.TabJustification.Right:
				builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
				break;
			case WelriTec.Documents.TabJustification.Decimal:
				builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
				break;
			}
			// Leader values outside the four listed cases also write nothing, so NoLeader and
			// unlisted leaders behave the same.
			if (tab.TabLeader != WelriTec.Documents.TabLeader.NoLeader)
			{
				switch (tab.TabLeader)
				{
				case WelriTec.Documents.TabLeader.Dotted:
					builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
					break;
				case WelriTec.Documents.TabLeader.Hyphenated:
					builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
					break;
				case WelriTec.Documents.TabLeader.Single:
					builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
					break;
				case WelriTec.Documents.TabLeader.Heavy:
					builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
					break;
				}
			}
			// Each tab always ends with its position token, so the position is the last entry
			// written for that tab.
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			// Position is multiplied by 20, so a tab at 72 is written as 1440.
			builder.Append(tab.Position * 20f);
		}
		return builder.ToString();
	}

	private string WriteParagraphBorders(WelriTec.Formatting.ParagraphFormat format)
	{
		int key = 8;
		WelriTec.Documents.Borders borders = format.Borders;
		TextBuilder builder = new TextBuilder();
		// Each side is written when either of its two format keys has a value, so a side set
		// through only one of them is still emitted; sides are written in the order top, left,
		// bottom, right.
		if (format.HasValue(59) || format.HasValue(63))
		{
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			builder.Append(WriteBorder(borders.Top, false));
		}
		if (format.HasValue(57) || format.HasValue(61))
		{
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			builder.Append(WriteBorder(borders.Left, false));
		}
		if (format.HasValue(60) || format.HasValue(64))
		{
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			builder.Append(WriteBorder(borders.Bottom, false));
		}
		if (format.HasValue(58) || format.HasValue(62))
		{
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			builder.Append(WriteBorder(borders.Right, false));
		}
		return builder.ToString();
	}

	private string WriteBorders(WelriTec.Documents.Borders borders)
	{
		int key = 1;
		// A borders object that reports no border produces an empty string before any token is
		// written.
		if (borders.NoBorder)
		{
			return string.Empty;
		}
		TextBuilder builder = new TextBuilder();
		// This method writes the sides in the order top, bottom, left, right, which differs from
		// the order used for paragraph borders.
		builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		builder.Append(WriteBorder(borders.Top, false));
		builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		builder.Append(WriteBorder(borders.Bottom, false));
		builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		builder.Append(WriteBorder(borders.Left, false));
		builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		builder.Append(WriteBorder(borders.Right, false));
		return builder.ToString();
	}

	/// <summary>
	/// The flag parameter is not read by this method.
	/// </summary>
	private string WriteBorder(WelriTec.Formatting.Border border, bool flag)
	{
		int key = 13;
		WelriTec.Documents.BorderStyle borderStyle = border.BorderType;
		int factor = 20;
		// The cast truncates toward zero, so a line width of 0.75 becomes 15 and 0.79 becomes 15
		// as well.
		int lineWidth = (int)(border.LineWidth * factor);
		float space = border.Space * 20f;
		// A border whose type is None but that is defined and not marked as a None style is
		// written as three tokens with black passed to FormatColorReference, in place of the
		// style, width and colour sequence below.
		if (borderStyle == WelriTec.Documents.BorderStyle.None && !border.HasNoneStyle && border.IsBorderDefined)
		{
			System.Drawing.Color color = System.Drawing.Color.Black;
			string[] parts = new string[6];
			parts[0] = Separator;
			parts[1] = WelriTec.BookmarkStart.b("", key);
			parts[2] = Separator;
			parts[3] = WelriTec.BookmarkStart.b("", key);
			parts[4] = Separator;
			parts[5] = WelriTec.BookmarkStart.b("", key);
			return FormatColorReference(color, string.Concat(parts));
		}
		TextBuilder builder = new TextBuilder();
		// The style token comes first, then the width token and its value, then the colour through
		// FormatColorReference.
		builder.Append(WriteBorderStyle(borderStyle));
		builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
		builder.Append(lineWidth);
		builder.Append(FormatColorReference(border.Color, Separator + WelriTec.BookmarkStart.b("", key)));
		// Spacing is appended only when positive, so a zero spacing adds no token.
		if (space > 0f)
		{
			builder.Append(Separator + WelriTec.BookmarkStart.b("", key));
			builder.Append(space);
		}
		return builder.ToString();
	}

	private string WriteBorderStyle(WelriTec.Documents.BorderStyle style)
	{
		int key = 12;
		// Every listed style returns a single token, and any value not listed falls to the default
		// case, so the method always returns a non-empty token.
		switch (style)
		{
		case WelriTec.Documents.BorderStyle.None:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.Double:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.Hairline:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.Dot:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.DashLargeGap:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.DotDash:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.DotDotDash:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.Triple:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.ThinThickSmallGap:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.ThinThickLargeGap:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.ThickThinLargeGap:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.Wave:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.DoubleWave:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.DashSmallGap:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.DashDotStroker:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.Emboss3D:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.Engrave3D:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.Outset:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.Inset:
			return Separator + WelriTec.BookmarkStart.b("", key);
		case WelriTec.Documents.BorderStyle.Single:
		case WelriTec.Documents.BorderStyle.Thick:
		case WelriTec.Documents.BorderStyle.ThinThinSmallGap:
		case WelriTec.Documents.BorderStyle.ThickThickThinMediumGap:
		default:
			return Separator + WelriTec.BookmarkStart.b("", key);
		}
	}

	private void RegisterStyles()
	{
		// Alias numbers start at 1 and grow only when a new name is added.
		int i = 1;
		foreach (WelriTec.Documents.Style style in document.Styles)
		{
			// A repeated style name keeps the number of its first occurrence and does not use up a
			// number, so names A, B, A, C map to 1, 2 and 3.
			if (!Aliases().ContainsKey(style.Name))
			{
				Aliases().Add(style.Name, i.ToString());
				i++;
			}
		}
		// Numbering is finished for all styles before the first WriteStyle call, and this second
		// pass writes every style, duplicates included.
		foreach (WelriTec.Documents.Style style in document.Styles)
		{
			WriteStyle(style);
		}
	}
}
