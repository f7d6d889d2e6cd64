/*
 * Parses a font program out of an ActionDescriptor into a TrueTypeFont. Parse picks one item from
 * the descriptor. ReadTables then reads the directory header and one record per table, and creates
 * a table object for each tag it recognises. Afterwards each table reads its own data through
 * ReadTable in a fixed order, with four tables required and the rest optional. Name fields are
 * copied onto the font only when a Stroke table (NameTable4) exists. Failures are wrapped in
 * ParseException or ParseException2, except end-of-stream errors in Tolerant mode, which are
 * swallowed so the partly built result is returned.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;


internal class PageParser : ContentReaderBase
{
    private static Dictionary<string, int> tableIndices;

    private ActionItem entry;
    private ActionDescriptor descriptor;
    private TrueTypeFont font;

	public PageParser() : base()
	{
	}

	/// <summary>
	/// Reads through a ByteReader that it opens over the chosen item's abei() and disposes. In
	/// Tolerant mode an end-of-stream error returns whatever the font field holds, which may not
	/// come from this call. PassThroughException is caught ahead of the general handler so it
	/// escapes unwrapped.
	/// </summary>
	public IFontDefinition Parse(ActionDescriptor source)
	{
		try
		{
			descriptor = source;
			SelectEntry();
			ReadFont();
		}
		catch (System.IO.EndOfStreamException exception)
		{
			if (ParserOptions.kif().kih() != ParserOptions.ParsingStrictness.Tolerant)
			{
				throw new ParseException(PdfNamedAction.b("", 6), (Exception) exception);
			}
		}
		catch (PassThroughException)
		{
			throw;
		}
		catch (Exception exception)
		{
			throw new ParseException(PdfNamedAction.b("", 6), exception);
		}
		return font;
	}

	/// <summary>
	/// Works like the other overload but reads from the caller's reader, which is left open.
	/// </summary>
	public IFontDefinition Parse(ActionDescriptor source, ByteReader reader)
	{
		try
		{
			descriptor = source;
			SelectEntry();
			ReadFont(reader);
		}
		catch (System.IO.EndOfStreamException exception)
		{
			if (ParserOptions.kif().kih() != ParserOptions.ParsingStrictness.Tolerant)
			{
				throw new ParseException(PdfNamedAction.b("", 12), (Exception) exception);
			}
		}
		catch (PassThroughException)
		{
			throw;
		}
		catch (Exception exception)
		{
			throw new ParseException(PdfNamedAction.b("", 12), exception);
		}
		return font;
	}

	private void SelectEntry()
	{
		int i = default;

		if (descriptor == null)
		{
			throw new InvalidOperatorException(PdfNamedAction.b("", 16));
		}

		// A single item with no abeh() value is taken as is; otherwise an item is chosen by
		// matching abeh() against three DefaultPolicy values.
		if (descriptor.tst().Length == 1 && descriptor.tst()[0].abeh() == null)
		{
			entry = descriptor.tst()[0];
		}
		else
		{
			// The scan runs from the last item down to index 0 and overwrites entry at each match,
			// so the lowest-index match wins: for items A (no match), B and C (both matching) it
			// ends on B.
			for (i = descriptor.tst().Length - 1; i >= 0; i--)
			{
				if (descriptor.tst()[i].abeh() == DefaultPolicy.mug().akzq()
					|| descriptor.tst()[i].abeh() == DefaultPolicy.mug().akzs()
					|| descriptor.tst()[i].abeh() == DefaultPolicy.mug().akzr())
				{
					entry = descriptor.tst()[i];
				}
			}
		}

		if (entry == null)
		{
			throw new MissingOperandException(PdfNamedAction.b("", 16));
		}
	}

	private void ReadFont()
	{
		using (ByteReader reader = new ByteReader(entry.abei()))
		{
			ReadTables(reader);
		}
	}

	private void ReadFont(ByteReader reader)
	{
		ReadTables(reader);
	}

	private void ReadTables(ByteReader reader)
	{
		GraphicsState2 tables;
		DocumentStream stream;
		string tag;
		string name;
		uint checksum;
		uint offset;
		uint length;
		int index;
		int tableIndex;

		tables = GraphicsState2.Create();
		stream = new DocumentStream(entry, tables);

		//Header of the tables
		reader.hsq(entry.abej());
		tables.Font(new FontDescriptor(reader.htd(), reader.htc(), reader.htc(), reader.htc(), reader.htc()));

		// All four fields of a record are read before any skip, so an unrecognised tag still
		// leaves the reader at the start of the next record.
		for (index = 0; index < tables.Font().tqy(); index++)
		{
			//Read the tables list
			tag = reader.hsq(4);
			//Each table checksum
			checksum = reader.htd();
			//Each table offset
			offset = reader.htd();
			//Each table length
			length = reader.htd();

			//Convert the table name to lower case and trim. 
			name = tag.ToLower().Trim();
			if (name == null)
			{
				continue;
			}

			// The tag-to-case map is static, filled on the first parse and reused by every later
			// instance.
			if (tableIndices == null)
			{
				Dictionary<string, int> indices = new Dictionary<string, int>(15);
				indices.Add(PdfNamedAction.b("", 6), 0);
				indices.Add(PdfNamedAction.b("", 6), 1);
				indices.Add(PdfNamedAction.b("", 6), 2);
				indices.Add(PdfNamedAction.b("", 6), 3);
				indices.Add(PdfNamedAction.b("", 6), 4);
				indices.Add(PdfNamedAction.b("", 6), 5);
				indices.Add(PdfNamedAction.b("", 6), 6);
				indices.Add(PdfNamedAction.b("", 6), 7);
				indices.Add(PdfNamedAction.b("", 6), 8);
				indices.Add(PdfNamedAction.b("", 6), 9);
				indices.Add(PdfNamedAction.b("", 6), 10);
				indices.Add(PdfNamedAction.b("", 6), 11);
				indices.Add(PdfNamedAction.b("", 6), 12);
				indices.Add(PdfNamedAction.b("", 6), 13);
				indices.Add(PdfNamedAction.b("", 6), 14);
				tableIndices = indices;
			}

			// Tags not in the map create no table, leaving that slot of tables null so ReadTable
			// later treats it as absent.
			if (!tableIndices.TryGetValue(name, out tableIndex))
			{
				continue;
			}

			//Create the specified tables.
			switch (tableIndex)
			{
				case 0:
					{
						tables.Stroke(new NameTable4(stream, checksum, offset, length));
						break;
					}
				case 1:
					{
						tables.LineWidth(new FillOperator(stream, checksum, offset, length));
						break;
					}
				case 2:
					{
						tables.Fill(new CurveOperator(stream, checksum, offset, length));
						break;
					}
				case 3:
					{
						tables.Matrix(new MatrixValue(stream, checksum, offset, length));
						break;
					}
				case 4:
					{
						tables.Clip(new ClipPath(stream, checksum, offset, length));
						break;
					}
				case 5:
					{
						tables.Shading(new CMapTable(stream, checksum, offset, length));
						break;
					}
				case 6:
					{
						tables.Dash(new DashPattern2(stream, checksum, offset, length));
						break;
					}
				case 7:
					{
						tables.Opacity(new HmtxTable(stream, checksum, offset, length));
						break;
					}
				case 8:
					{
						tables.Cap(new NameTable3(stream, checksum, offset, length));
						break;
					}
				case 9:
					{
						tables.Join(new JoinStyle(stream, checksum, offset, length));
						break;
					}
				case 10:
					{
						tables.Miter(new CffTable(stream, checksum, offset, length));
						break;
					}
				case 11:
					{
						tables.Rendering(new ColorOperator(stream, checksum, offset, length));
						break;
					}
				case 12:
					{
						tables.Text(new MatrixOperator(stream, checksum, offset, length));
						break;
					}
				case 13:
					{
						tables.Alpha(new AlphaValue(stream, checksum, offset, length));
						break;
					}
				case 14:
					{
						tables.Resource(new CmapTable(stream, checksum, offset, length));
						break;
					}
			}
		}

		//Read the tables
		ReadTable(PdfNamedAction.b("", 6), (FontTable2)tables.Fill(), reader);
		// Tables are read in this fixed order, not in directory order. The three-argument calls
		// (Fill, LineWidth, Dash, Opacity) are required and throw when their table is missing; the
		// others pass false and are skipped instead.
		ReadTable(PdfNamedAction.b("", 6), (FontTable2)tables.Stroke(), reader, false);
		ReadTable(PdfNamedAction.b("", 6), (FontTable2)tables.LineWidth(), reader);
		ReadTable(PdfNamedAction.b("", 6), (FontTable2)tables.Clip(), reader, false);
		ReadTable(PdfNamedAction.b("", 6), (FontTable2)tables.Shading(), reader, false);
		ReadTable(PdfNamedAction.b("", 6), (FontTable2)tables.Dash(), reader);
		ReadTable(PdfNamedAction.b("", 6), (FontTable2)tables.Opacity(), reader);
		ReadTable(PdfNamedAction.b("", 6), (FontTable2)tables.Cap(), reader, false);
		ReadTable(PdfNamedAction.b("", 6), (FontTable2)tables.Matrix(), reader, false);
		ReadTable(PdfNamedAction.b("", 6), (FontTable2)tables.Join(), reader, false);
		ReadTable(PdfNamedAction.b("", 6), (FontTable2)tables.Miter(), reader, false);
		ReadTable(PdfNamedAction.b("", 6), (FontTable2)tables.Rendering(), reader, false);
		ReadTable(PdfNamedAction.b("", 6), (FontTable2)tables.Text(), reader, false);
		ReadTable(PdfNamedAction.b("", 6), (FontTable2)tables.Alpha(), reader, false);
		ReadTable(PdfNamedAction.b("", 6), (FontTable2)tables.Resource(), reader, false);

		font = new TrueTypeFont(descriptor, tables);

		// Without a Stroke table the font is returned with none of the name fields below set.
		if (font.GetTables().Stroke() == null)
		{
			return;
		}

		font.SetFullName(font.GetTables().Stroke().GetName(NameTable4.NameID.FullName));

		// Localized full names go to the regular font slot and localized PostScript names to the
		// alternate slot.
		font.SetRegularFont(font.GetTables().Stroke().GetLocalizedNames(NameTable4.NameID.FullName));
		font.SetAlternateFont(font.GetTables().Stroke().GetLocalizedNames(NameTable4.NameID.PostScriptName));

		font.SetFamilyName(font.GetTables().Stroke().GetName(NameTable4.NameID.FamilyName));
		font.SetSubfamilyName(font.GetTables().Stroke().GetName(NameTable4.NameID.SubfamilyName));
	}

	private void ReadTable(string name, FontTable2 table, ByteReader reader)
	{
		ReadTable(name, table, reader, true);
	}

	private void ReadTable(string name, FontTable2 table, ByteReader reader, bool required)
	{
		long position;

		// A table is skipped when it was never created or when its hse() value is not below
		// reader.hso(); only a required table turns that into an error naming it.
		if (table == null || (long)table.hse() >= reader.hso())
		{
			if (required)
			{
				throw new ParseException2(string.Format(PdfNamedAction.b("", 17), name));
			}
			return;
		}

		try
		{
			// The position is saved and restored so each table reads from its own location without
			// moving the reader for the next ReadTable call. An end-of-stream error skips the
			// restore.
			position = reader.hsn();

			table.hsd(reader);

			reader.hsq(position);
		}
		catch (System.IO.EndOfStreamException exception)
		{
			// In Tolerant mode the error is dropped and parsing continues with this table only
			// partly read.
			if (ParserOptions.kif().kih() != ParserOptions.ParsingStrictness.Tolerant)
			{
				throw new ParseException(PdfNamedAction.b("", 17), (Exception) exception);
			}
		}
		catch (Exception exception)
		{
			throw new ParseException2(string.Format(PdfNamedAction.b("", 17), name), exception);
		}

        return;
    }
}
