/// <summary>
/// Converts section formatting in both directions between a DocumentState's list of coded property
/// entries and a Section with its PageSetup. WriteSection walks the entries in order and copies
/// each recognised code into the section, then fills in columns, page numbering and, optionally, a
/// raw byte block. WriteSectionSettings does the reverse: it replays a stored byte block and pushes
/// the section's values back into the state. Lengths are stored at twenty times the model's value,
/// and border widths at eight times. ResetOrientation must run before the entry loop, so an
/// explicit orientation entry in the list can override its reset.
/// </summary>
internal class SectionPropertiesConverter
{
	public static void WriteSection(DocumentState state, WelriTec.Section section, bool readData)
	{
		WelriTec.Documents.Borders borders = null;
		WelriTec.PageSetup pageSetup = section.PageSetup;
		// Stored lengths are divided by 20 here and in the switch below, so 720 becomes 36.
		pageSetup.DefaultTabWidth = state.gni() / 20f;
		System.Collections.Generic.List<spr᪱> properties = state.ᜬ().ᜃ();
		int count = properties.Count;
		// Orientation is forced to Portrait only when the list has no orientation entry (12317),
		// which keeps the value from an earlier section from leaking into this one.
		ResetOrientation(state.ᜬ(), pageSetup);
		for (int i = 0; i < count; i++)
		{
			spr᪱ property = properties[i];
			int code = property.ᜈ();
			// Entries are applied in list order, so if a code appears twice the later value wins;
			// codes not listed here are ignored.
			switch (code)
			{
				case 12294:
					// ProtectForm is set to the inverse of the value read.
					section.ProtectForm = !state.ᜂ();
					break;
				case 12297:
					section.BreakCode = (WelriTec.Documents.SectionBreakType)state.ᜱ();
					break;
				case 12298:
					pageSetup.DifferentFirstPageHeaderFooter = state.ᜇ();
					break;
				case 12306:
					if (state.ᜩ())
					{
						section.EndnoteOptions.Position = WelriTec.FootnotePosition.PrintAsEndOfDocument;
					}
					else
					{
						section.EndnoteOptions.Position = WelriTec.FootnotePosition.PrintAsEndOfSection;
					}
					break;
				case 12307:
					// Line numbering is applied only when all three of these codes are present;
					// otherwise the existing settings stay as they are.
					if (state.ᜁ(20501) && state.ᜁ(20507) && state.ᜁ(36886))
					{
						pageSetup.LineNumberingRestartMode = state.gnp();
						pageSetup.LineNumberingStep = state.ᜑ();
						pageSetup.LineNumberingStartValue = state.ᜠ();
						pageSetup.LineNumberingDistanceFromText = state.ᜌ() / 20f;
					}
					break;
				case 12313:
					pageSetup.DrawLinesBetweenCols = state.gno();
					break;
				case 12314:
					pageSetup.VerticalAlignment = (WelriTec.Documents.PageAlignment)state.ᜫ();
					break;
				case 12317:
					pageSetup.Orientation = (WelriTec.Documents.PageOrientation)state.ᜢ();
					break;
				case 12347:
					section.FootnoteOptions.Position = (WelriTec.FootnotePosition)state.gnw();
					break;
				case 12348:
					section.FootnoteOptions.RestartRule = (WelriTec.FootnoteRestartRule)state.ᜈ();
					break;
				case 12350:
					section.EndnoteOptions.RestartRule = (WelriTec.FootnoteRestartRule)state.gnu();
					break;
				case 12840:
					pageSetup.Bidi = state.ᜧ();
					break;
				case 20530:
					pageSetup.PitchType = (WelriTec.Documents.GridPitchType)state.ᜨ();
					break;
				case 20531:
				{
					// Maps 1 to RightToLeft and 4 to TopToBottomRotated; any other value becomes
					// LeftToRight. WriteSectionSettings writes the same numbers back.
					int direction = state.ᜀ();
					if (direction == 1)
					{
						section.TextDirection = WelriTec.Documents.TextDirection.RightToLeft;
					}
					else if (direction == 4)
					{
						section.TextDirection = WelriTec.Documents.TextDirection.TopToBottomRotated;
					}
					else
					{
						section.TextDirection = WelriTec.Documents.TextDirection.LeftToRight;
					}
					break;
				}
				case 20543:
					section.FootnoteOptions.StartNumber = state.gnx();
					break;
				case 20544:
					section.FootnoteOptions.NumberFormat = (WelriTec.FootEndnoteNumberFormat)state.ᜡ();
					break;
				case 20545:
					section.EndnoteOptions.StartNumber = state.gnv();
					break;
				case 20546:
					section.EndnoteOptions.NumberFormat = (WelriTec.FootEndnoteNumberFormat)state.ᜏ();
					break;
				case 21039:
					pageSetup.PageBordersApplyType = state.ᜊ();
					pageSetup.IsFrontPageBorder = state.gns();
					pageSetup.PageBorderOffsetFrom = state.ᜯ();
					break;
				// Two codes lead to each edge. GetBorders fetches pageSetup.Borders on first use
				// and reuses it for the rest of the loop.
				case 28715:
				case 53812:
					borders = GetBorders(borders, pageSetup);
					ReadBorder(state.ᜀ(property), borders.Top);
					break;
				case 28716:
				case 53813:
					borders = GetBorders(borders, pageSetup);
					ReadBorder(state.ᜀ(property), borders.Left);
					break;
				case 28717:
				case 53814:
					borders = GetBorders(borders, pageSetup);
					ReadBorder(state.ᜀ(property), borders.Bottom);
					break;
				case 28718:
				case 53815:
					borders = GetBorders(borders, pageSetup);
					ReadBorder(state.ᜀ(property), borders.Right);
					break;
				case 36899:
					pageSetup.Margins.Top = state.gnk() / 20f;
					break;
				case 36900:
					pageSetup.Margins.Bottom = state.gnj() / 20f;
					break;
				case 36913:
					pageSetup.LinePitch = state.ᜅ() / 20f;
					break;
				case 45079:
					pageSetup.HeaderDistance = state.ᜍ() / 20f;
					break;
				case 45080:
					pageSetup.FooterDistance = state.ᜭ() / 20f;
					break;
				// Width and height arrive as separate entries, so each case keeps the other
				// dimension of the current PageSize; for example, 12240 sets the width to 612 and
				// leaves the height unchanged.
				case 45087:
				{
					float width = state.ᜁ() / 20f;
					System.Drawing.SizeF size = pageSetup.PageSize;
					pageSetup.PageSize = new System.Drawing.SizeF(width, size.Height);
					break;
				}
				case 45088:
				{
					System.Drawing.SizeF size = pageSetup.PageSize;
					pageSetup.PageSize = new System.Drawing.SizeF(size.Width, state.gnm() / 20f);
					break;
				}
				case 45089:
					pageSetup.Margins.Left = state.gnl() / 20f;
					break;
				case 45090:
					pageSetup.Margins.Right = state.ᜐ() / 20f;
					break;
				case 45093:
					pageSetup.Margins.Gutter = state.ᜮ() / 20f;
					break;
			}
		}
		section.PageSetup.EqualColumnWidth = state.ᜦ().ᜀ();
		section.PageSetup.PageNumberStyle = (WelriTec.Documents.PageNumberStyle)state.ᜋ();
		section.PageSetup.RestartPageNumbering = state.ᜄ();
		// PageStartingNumber is set only when the restart flag read through the same call is true.
		if (state.ᜄ())
		{
			section.PageSetup.PageStartingNumber = state.gnn();
		}
		int columnCount = state.ᜦ().Count;
		for (int i = 0; i < columnCount; i++)
		{
			ColumnWriter columnData = state.ᜦ().ᜀ(i);
			// Column entries with a zero width are skipped, so the section can end up with fewer
			// columns than there are entries.
			if (columnData.ᜁ() != 0)
			{
				WelriTec.Column column = section.AddColumn(0f, 0f);
				column.Width = columnData.ᜁ() / 20f;
				column.Space = columnData.ᜀ() / 20f;
			}
		}
		if (readData)
		{
			ByteReader reader = state.ᜰ();
			// The array is sized from the reader's length before the bytes are copied into it
			// starting at offset 0.
			section.DataArray = new byte[reader.ᜇ()];
			reader.ᜀ(section.DataArray, 0);
		}
	}

	private static void ResetOrientation(ByteReader reader, WelriTec.PageSetup pageSetup)
	{
		// Returns early when there is no reader or when the reader already holds an orientation
		// entry.
		if (reader == null || reader.ᜂ(12317))
		{
			return;
		}
		if (pageSetup.Orientation != WelriTec.Documents.PageOrientation.Portrait)
		{
			pageSetup.Orientation = WelriTec.Documents.PageOrientation.Portrait;
		}
	}

	public static void WriteSectionSettings(DocumentState state, WelriTec.Section section)
	{
		// Scales by 20 and rounds before the cast, so a tab width of 36.0 is written as 720.
		state.ᜁ((ushort)System.Math.Round((double)(section.PageSetup.DefaultTabWidth * 20f)));
		// Only byte blocks of 1 to 299 bytes are replayed. An entry is copied unless the state
		// already holds its code, but every entry is copied when code 21039 or 53799 is present.
		if (section.DataArray != null && section.DataArray.Length < 300 && section.DataArray.Length > 0)
		{
			ByteReader reader = new ByteReader(section.DataArray, 0);
			int count = reader.ᜈ();
			for (int i = 0; i < count; i++)
			{
				spr᪱ property = reader.ᜁ(i);
				if (!state.ᜁ(property.ᜈ()) || state.ᜁ(21039) || state.ᜁ(53799))
				{
					state.ᜬ().ᜃ().Add(property);
				}
			}
		}
		// A default TextDirection writes nothing. Otherwise RightToLeft is written as 1,
		// TopToBottomRotated as 4, and anything else as 0.
		if (section.TextDirection != default(WelriTec.Documents.TextDirection))
		{
			if (section.TextDirection == WelriTec.Documents.TextDirection.RightToLeft)
			{
				state.ᜀ(1);
			}
			else if (section.TextDirection == WelriTec.Documents.TextDirection.TopToBottomRotated)
			{
				state.ᜀ(4);
			}
			else
			{
				state.ᜀ(0);
			}
		}
		if (!section.EndnoteOptions.IsDefault)
		{
			// Each HasValue check means only the option values that have been set are written. End
			// of document writes true, the default position writes false, and any other position
			// writes nothing.
			if (section.EndnoteOptions.HasValue(2))
			{
				if (section.EndnoteOptions.Position == WelriTec.FootnotePosition.PrintAsEndOfDocument)
				{
					state.ᜂ(true);
				}
				else if (section.EndnoteOptions.Position == default(WelriTec.FootnotePosition))
				{
					state.ᜂ(false);
				}
			}
			if (section.EndnoteOptions.HasValue(1))
			{
				state.ᜇ((ushort)section.EndnoteOptions.NumberFormat);
			}
			if (section.EndnoteOptions.HasValue(3))
			{
				state.ᜀ((byte)section.EndnoteOptions.RestartRule);
			}
			if (section.EndnoteOptions.HasValue(4))
			{
				state.ᜃ((ushort)section.EndnoteOptions.StartNumber);
			}
		}
		if (!section.FootnoteOptions.IsDefault)
		{
			if (section.FootnoteOptions.HasValue(2))
			{
				state.ᜂ((byte)section.FootnoteOptions.Position);
			}
			if (section.FootnoteOptions.HasValue(1))
			{
				state.ᜉ((ushort)section.FootnoteOptions.NumberFormat);
			}
			if (section.FootnoteOptions.HasValue(3))
			{
				state.ᜅ((byte)section.FootnoteOptions.RestartRule);
			}
			if (section.FootnoteOptions.HasValue(4))
			{
				state.ᜅ((ushort)section.FootnoteOptions.StartNumber);
			}
		}
		// A zero page dimension is not written.
		if (section.PageSetup.PageSize.Width != 0f)
		{
			state.ᜈ((ushort)System.Math.Round((double)(section.PageSetup.PageSize.Width * 20f)));
		}
		if (section.PageSetup.PageSize.Height != 0f)
		{
			state.ᜋ((ushort)System.Math.Round((double)(section.PageSetup.PageSize.Height * 20f)));
		}
		if (section.PageSetup.VerticalAlignment != default(WelriTec.Documents.PageAlignment))
		{
			state.ᜄ((byte)section.PageSetup.VerticalAlignment);
		}
		// Portrait is not written, which matches ResetOrientation treating a missing entry as
		// Portrait when the section is read.
		if (section.PageSetup.Orientation != WelriTec.Documents.PageOrientation.Portrait)
		{
			state.ᜆ((byte)section.PageSetup.Orientation);
		}
		// Margins and header and footer distances are always written, scaled by 20 and rounded; a
		// margin of 72.5 becomes 1450.
		state.ᜂ((short)System.Math.Round((double)(section.PageSetup.Margins.Left * 20f)));
		state.ᜅ((short)System.Math.Round((double)(section.PageSetup.Margins.Right * 20f)));
		state.ᜆ((short)System.Math.Round((double)(section.PageSetup.Margins.Top * 20f)));
		state.ᜈ((short)System.Math.Round((double)(section.PageSetup.Margins.Bottom * 20f)));
		state.ᜁ((short)System.Math.Round((double)(section.PageSetup.Margins.Gutter * 20f)));
		state.ᜄ((short)System.Math.Round((double)(section.PageSetup.HeaderDistance * 20f)));
		state.ᜀ((short)System.Math.Round((double)(section.PageSetup.FooterDistance * 20f)));
		if (section.PageSetup.DifferentFirstPageHeaderFooter)
		{
			state.ᜇ(section.PageSetup.DifferentFirstPageHeaderFooter);
		}
		// Line numbering is written only when the restart mode is not None. A zero step or a zero
		// distance is skipped, but the start value is always written.
		if (section.PageSetup.LineNumberingRestartMode != WelriTec.LineNumberingRestartMode.None)
		{
			state.ᜀ(section.PageSetup.LineNumberingRestartMode);
			if (section.PageSetup.LineNumberingStep != 0)
			{
				state.ᜆ((ushort)section.PageSetup.LineNumberingStep);
			}
			state.ᜇ((short)section.PageSetup.LineNumberingStartValue);
			if (section.PageSetup.LineNumberingDistanceFromText != 0f)
			{
				state.ᜃ((short)System.Math.Round((double)(section.PageSetup.LineNumberingDistanceFromText * 20f)));
			}
		}
		if (section.PageSetup.Bidi)
		{
			state.ᜃ(section.PageSetup.Bidi);
		}
		if (!section.PageSetup.Borders.IsDefault)
		{
			WelriTec.Documents.Borders borders = section.PageSetup.Borders;
			// One record is reused for all four edges. Each WriteBorder call overwrites every
			// field before the two state calls that take the record, so the fill-then-pass order
			// must be kept.
			BorderRecord record = new BorderRecord();
			WriteBorder(record, borders.Top);
			state.ᜇ(record);
			state.ᜂ(record);
			WriteBorder(record, borders.Left);
			state.ᜀ(record);
			state.ᜄ(record);
			WriteBorder(record, borders.Bottom);
			state.ᜅ(record);
			state.ᜁ(record);
			WriteBorder(record, borders.Right);
			state.ᜃ(record);
			state.ᜆ(record);
		}
		state.ᜀ(section.PageSetup.PageBordersApplyType);
		state.ᜅ(section.PageSetup.IsFrontPageBorder);
		state.ᜀ(section.PageSetup.PageBorderOffsetFrom);
		state.ᜁ((byte)section.PageSetup.PageNumberStyle);
		if (section.PageSetup.RestartPageNumbering)
		{
			state.ᜄ(section.PageSetup.RestartPageNumbering);
			state.ᜊ((ushort)section.PageSetup.PageStartingNumber);
		}
		else
		{
			// When numbering does not restart, these two codes are passed to ᜆ on the property
			// list in place of the restart values.
			state.ᜬ().ᜆ(12305);
			state.ᜬ().ᜆ(20508);
		}
		// The column collection is cleared and rebuilt from section.Columns, with each width and
		// space scaled by 20.
		state.ᜦ().Clear();
		if (section.Columns.Count > 0)
		{
			int columnCount = section.Columns.Count;
			for (int i = 0; i < columnCount; i++)
			{
				WelriTec.Column column = section.Columns[i];
				ColumnWriter columnData = state.ᜦ().ᜁ();
				columnData.ᜁ((ushort)System.Math.Round((double)(column.Width * 20f)));
				columnData.ᜀ((ushort)System.Math.Round((double)(column.Space * 20f)));
			}
			// The unequal-width flag is written as false only when there are at least two columns
			// and the widths are not equal.
			if (section.Columns.Count > 1 && !section.PageSetup.EqualColumnWidth)
			{
				state.ᜦ().ᜀ(false);
			}
		}
		else
		{
			// A section with no columns gets code 36876 with the value 720.
			state.ᜬ().ᜀ(36876, (short)720);
		}
		state.ᜆ(section.PageSetup.DrawLinesBetweenCols);
		state.ᜃ((byte)section.BreakCode);
		state.ᜁ(section.ProtectForm);
		// Line pitch is scaled by 20 and rounded to a whole number, so 18.0 becomes 360.
		state.ᜄ((ushort)System.Math.Round((double)(section.PageSetup.LinePitch * 20f), 0));
		state.ᜂ((ushort)section.PageSetup.PitchType);
	}

	private static void ReadBorder(BorderRecord record, WelriTec.Formatting.Border border)
	{
		// When this check on the record is true, the border is left unchanged.
		if (record.ᜀ())
		{
			return;
		}
		border.Color = record.ᜅ();
		border.BorderType = (WelriTec.Documents.BorderStyle)record.ᜄ();
		// Width is stored in eighths, so 12 becomes 1.5; WriteBorder multiplies by 8 and rounds.
		border.LineWidth = record.ᜊ() / 8f;
		border.Space = record.ᜆ();
		border.Shadow = record.ᜋ();
	}

	private static void WriteBorder(BorderRecord record, WelriTec.Formatting.Border border)
	{
		// A default border writes zeros, Color.Empty and no shadow, so every field of the shared
		// record is overwritten either way.
		if (!border.IsDefault)
		{
			record.ᜁ((byte)ColorConverter.ᜁ(border.Color));
			record.ᜀ(border.Color);
			record.ᜃ((byte)border.BorderType);
			record.ᜀ((byte)System.Math.Round((double)(border.LineWidth * 8f)));
			// Space is rounded to a whole byte, so 3.6 becomes 4.
			record.ᜂ((byte)System.Math.Round((double)border.Space));
			record.ᜀ(border.Shadow);
			return;
		}
		record.ᜁ((byte)0);
		record.ᜀ(System.Drawing.Color.Empty);
		record.ᜃ((byte)0);
		record.ᜀ((byte)0);
		record.ᜂ((byte)0);
		record.ᜀ(false);
	}

	private static WelriTec.Documents.Borders GetBorders(WelriTec.Documents.Borders borders, WelriTec.PageSetup pageSetup)
	{
		// The borders are fetched from the page setup only on the first call; after that the same
		// instance is returned.
		if (borders == null)
		{
			borders = pageSetup.Borders;
		}
		return borders;
	}
}
