internal partial class SpreadsheetXmlReader
{
	/// <summary>
	/// Reader handed to the most recent ReadElement call. ReadDrawing, ReadRuns and ReadFontRun
	/// read from this field rather than taking a reader argument, so ReadElement must run before
	/// any of them.
	/// </summary>
	private System.Xml.XmlTextReader reader;

	/// <summary>
	/// Shared read state used here for the default size, style, name, fill and comment lookups, the
	/// workbook fonts and the package archive.
	/// </summary>
	private ReadContext context;

	/// <summary>
	/// Attributes of the element being read, keyed by recognised name. ReadShapeText and
	/// ReadDrawing read them back by key, and several are unboxed with (int) casts.
	/// </summary>
	private System.Collections.Hashtable attributes;

	/// <summary>
	/// Starts true. ReadDrawing sets it to false on meeting either of two element names, and from
	/// then on this instance no longer takes the picture-from-archive path.
	/// </summary>
	private bool firstPicture;

	/// <summary>
	/// Three values captured by ReadDrawing from an earlier element, used and cleared later when a
	/// matching element builds a binary image. Because Hashtable.Add throws on a duplicate key, a
	/// second capturing element before the clear would throw.
	/// </summary>
	private System.Collections.Hashtable pendingImage;

	/// <summary>
	/// The reader field stays unset here and is first assigned by ReadElement.
	/// </summary>
	internal SpreadsheetXmlReader(ReadContext A_0)
	{
		context = A_0;
		attributes = new System.Collections.Hashtable();
		firstPicture = true;
		pendingImage = new System.Collections.Hashtable();
	}

	/// <summary>
	/// Reads one element at the reader's position. With A_1 set, the element itself becomes a
	/// shape. Otherwise its children are dispatched to shape, cell or drawing readers. A_2 and A_3
	/// are passed through as positional arguments alongside four attribute values.
	/// </summary>
	internal void ReadElement(SheetContext A_0, string A_1, int A_2, int A_3, System.Xml.XmlTextReader A_4)
	{
		// Clearing first keeps keys from the previous element from leaking in, and keeps Add from
		// throwing on a repeated name.
		attributes.Clear();
		reader = A_4;
		if (A_4.HasAttributes)
		{
			// Only recognised attribute names are stored and others are ignored. Four of them are
			// converted through zmy with context.DefaultSize, and the rest are kept as raw
			// strings.
			while (A_4.MoveToNextAttribute())
			{
				string a5 = A_4.LocalName;
				if (a5 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
				{
					attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), A_4.Value);
				}
				else if (a5 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
				{
					attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), A_4.Value);
				}
				else if (a5 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
				{
					attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), A_4.Value);
				}
				else if (a5 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
				{
					attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), A_4.Value);
				}
				else if (a5 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
				{
					// The converted value must be stored boxed as an int for the later (int) casts
					// on this key to succeed.
					attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), FormulaReferenceHelper.zmy(context.DefaultSize, A_4.Value));
				}
				else if (a5 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
				{
					attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), FormulaReferenceHelper.zmy(context.DefaultSize, A_4.Value));
				}
				else if (a5 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
				{
					attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), FormulaReferenceHelper.zmy(context.DefaultSize, A_4.Value));
				}
				else if (a5 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
				{
					attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), FormulaReferenceHelper.zmy(context.DefaultSize, A_4.Value));
				}
				else if (a5 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
				{
					attributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), A_4.Value);
				}
			}
			// Returns the reader from the last attribute to the element node, so IsEmptyElement
			// and Read act on the element itself.
			A_4.MoveToElement();
		}
		// With a kind name given, EnumTextConverter.Parse turns it into the shape kind, and the
		// element's content is read as the shape's text. No child dispatch happens and the method
		// returns.
		if (A_1 != null)
		{
			// The four keyed attributes must be present: a missing key yields null and the (int)
			// cast throws.
			CellStyle9 shape = A_0.juv().tow(EnumTextConverter.Parse(A_1), A_2, (int)attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)], A_3, (int)attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)], (int)attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)], (int)attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)]);
			ReadShapeText(shape, attributes, A_4);
			return;
		}
		// An empty element has no children, so Skip simply moves past it.
		if (A_4.IsEmptyElement)
		{
			A_4.Skip();
			return;
		}
		// Once a cell child has been read, any later drawing child is skipped instead of drawn.
		bool cellRead = false;
		A_4.Read();
		// Each branch either hands the child to a reader method or skips it, so the loop keeps
		// advancing until CheckReader stops it.
		while (XmlHelper.CheckReader(A_4))
		{
			// Child names are lower-cased before comparison, so this dispatch ignores case.
			string a6 = A_4.LocalName.ToLower();
			if (a6 != null && a6 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
			{
				PageNode node = A_0.juv().tpa(A_2, (int)attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)], A_3, (int)attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)], (int)attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)], (int)attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)]);
				ReadShapeText((CellStyle9)node, attributes, A_4);
			}
			else if (a6 != null && a6 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
			{
				cellRead = true;
				XmlSheetReader obj = new XmlSheetReader(context);
				try
				{
					// Any failure in ReadCell is swallowed and the rest of that child is skipped,
					// so one bad cell does not abort the element.
					obj.ReadCell(A_0, A_2, A_3, attributes, reader);
				}
				catch (System.Exception)
				{
					A_4.Skip();
				}
			}
			else if (a6 != null && (a6 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) || a6 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
			{
				if (!cellRead)
				{
					// Receives the lower-cased child name, which ReadDrawing compares against its
					// own constants.
					ReadDrawing(A_0, A_4.LocalName.ToLower(), A_2, A_3, attributes);
				}
				else
				{
					A_4.Skip();
				}
			}
			else
			{
				A_4.Skip();
			}
		}
	}

	/// <summary>
	/// Reads one drawing child, gathering its attributes into a StringValueHolder. It then takes
	/// one of three paths: two names record pending image data, the firstPicture path loads a
	/// picture from an archive entry and reads its text, and another name uses the pending data to
	/// build a binary image.
	/// </summary>
	internal void ReadDrawing(SheetContext A_0, string A_1, int A_2, int A_3, System.Collections.Hashtable A_4)
	{
		// Stays null unless the firstPicture path creates a picture; text runs are applied only
		// when it is non-null.
		Picture2 val = null;
		StringValueHolder val2 = new StringValueHolder();
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				// Unlike ReadElement, attribute names are lower-cased here before matching.
				string a5 = reader.LocalName.ToLower();
				if (a5 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
				{
					val2.aktt(reader.Value);
				}
				else if (a5 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
				{
					val2.aktv(FormulaReferenceHelper.StripLeadingPrefix(reader.Value));
				}
				else if (a5 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
				{
					val2.aktv(EnumTextConverter.ParseBorderStyle(reader.Value));
				}
				else if (a5 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
				{
					val2.aktv(EnumTextConverter.ParseAlignment(reader.Value));
				}
			}
			reader.MoveToElement();
		}
		// On either name, firstPicture is cleared and pendingImage receives akts, qfo of aktu, and
		// aktu itself. The children are then skipped, and control falls through to the later
		// checks.
		if (A_1 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) || A_1 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
		{
			firstPicture = false;
			pendingImage.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), val2.akts());
			pendingImage.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), qfo(val2.aktu()));
			pendingImage.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), val2.aktu());
			// An empty capturing element returns here, before the firstPicture and pending checks.
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (XmlHelper.CheckReader(reader))
			{
				reader.LocalName.ToLower();
				reader.Skip();
			}
		}
		// Reached with firstPicture still true only while no capturing element has been seen on
		// this instance.
		if (firstPicture)
		{
			// A null or blank path skips picture creation, but the element's text is still read
			// below.
			if (val2.aktu() != null && val2.aktu().Trim() != "")
			{
				try
				{
					// OpenEntry returns null when the archive has no such entry, and that null is
					// passed straight to tow.
					System.IO.Stream stream = OpenEntry(val2.aktu());
					val = A_0.juv().tow(A_2, A_3, stream, 100, 100);
					if (val != null)
					{
						// The picture moves and sizes with cells, and its region uses the same six
						// values that anchor shapes in ReadElement.
						val.Mode(Alignment5.MoveAndSize);
						val.SetRegion(A_2, (int)A_4[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)], A_3, (int)A_4[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)], (int)A_4[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)], (int)A_4[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)]);
					}
				}
				catch (System.Exception)
				{
					// Any failure while opening or placing the picture skips the whole element and
					// returns without reading its text.
					reader.Skip();
					return;
				}
			}
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			// The font at record index 0 is the fallback for runs that carry no font of their own.
			FontFormat font = context.Book.acym().FontAtRecordIndex(0);
			System.Collections.ArrayList runs = new System.Collections.ArrayList();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				// MoveToContent steps over whitespace and comments, so only elements and text
				// reach the checks below.
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					string a6 = reader.LocalName.ToLower();
					if (a6 != null && a6 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
					{
						ReadRuns(runs);
					}
					else
					{
						reader.Skip();
					}
				}
				else
				{
					if (reader.NodeType == System.Xml.XmlNodeType.Text)
					{
						// Text directly under the element becomes a run with no font, which
						// ApplyRuns later replaces with the fallback.
						NameLink run = new NameLink();
						run.Label = reader.Value;
						runs.Add(run);
					}
					reader.Skip();
				}
			}
			reader.ReadEndElement();
			if (val != null && runs.Count != 0)
			{
				ApplyRuns(runs, val.EnsureStore(), font);
			}
			return;
		}
		// Uses the pending data only for this name and only while the pending entry under this key
		// is non-null.
		if (A_1 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) && pendingImage[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)] != null)
		{
			try
			{
				byte[] data = qfo(val2.aktu());
				// Null data or data carrying the fixed signature is replaced with the bytes from
				// BinaryHelper.pbd.
				if (IsPlaceholderImage(data))
				{
					data = BinaryHelper.pbd();
				}
				BinaryImageSource image = A_0.juv().tow(A_2, (int)A_4[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)], A_3, (int)A_4[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)], (int)A_4[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)], (int)A_4[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)], data);
				if (image != null)
				{
					if (pendingImage[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)] != null)
					{
						// The Guid constructor throws on a malformed string; the catch below then
						// skips the element.
						image.ahhy(new System.Guid((string)pendingImage[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)]));
					}
					image.ahie((byte[])pendingImage[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)]);
					image.ahib(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
					// Clearing happens only after an image was created, which lets the next
					// capturing element Add its keys again.
					pendingImage.Clear();
				}
			}
			catch (System.Exception)
			{
				reader.Skip();
				return;
			}
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		// Any children left on this element are skipped without being read.
		while (XmlHelper.CheckReader(reader))
		{
			reader.LocalName.ToLower();
			reader.Skip();
		}
	}

	/// <summary>
	/// Fills shape A_0 from the current element. It applies the linked style, chooses a font, sets
	/// Summary and egl from attributes, and then collects text runs and hands them to ApplyRuns.
	/// </summary>
	internal void ReadShapeText(CellStyle9 A_0, System.Collections.Hashtable A_1, System.Xml.XmlTextReader A_2)
	{
		if (A_2.IsEmptyElement)
		{
			A_2.Skip();
			return;
		}
		// Read moves onto the first child before styling, so the run loop below starts from there.
		A_2.Read();
		if (A_1[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)] != null)
		{
			CellStyleRecord style = (CellStyleRecord)context.Links[A_1[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)]];
			if (A_0 != null && style != null)
			{
				ApplyStyle(A_0, style);
			}
		}
		// The font is the named holder's settings when that lookup succeeds, otherwise the
		// workbook font at record index 0.
		FontFormat font;
		if (A_1[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)] != null)
		{
			ContextHolder holder = (ContextHolder)context.Names[A_1[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)]];
			if (holder != null && holder.settings != null)
			{
				font = holder.settings;
			}
			else
			{
				font = context.Book.acym().FontAtRecordIndex(0);
			}
		}
		else
		{
			font = context.Book.acym().FontAtRecordIndex(0);
		}
		if (A_1[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)] != null)
		{
			A_0.Summary = (string)A_1[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)];
		}
		if (A_1[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)] != null)
		{
			// int.Parse throws FormatException on a non-numeric value, and nothing here catches
			// it.
			A_0.egl(int.Parse((string)A_1[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)]));
		}
		System.Collections.ArrayList runs = new System.Collections.ArrayList();
		while (A_2.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			A_2.MoveToContent();
			if (A_2.NodeType == System.Xml.XmlNodeType.Element)
			{
				string a6 = A_2.LocalName.ToLower();
				if (a6 != null && a6 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
				{
					ReadRuns(runs);
				}
				else
				{
					A_2.Skip();
				}
			}
			else
			{
				if (A_2.NodeType == System.Xml.XmlNodeType.Text)
				{
					NameLink run = new NameLink();
					run.Label = A_2.Value;
					runs.Add(run);
				}
				A_2.Skip();
			}
		}
		A_2.ReadEndElement();
		// With no runs collected, the shape's text store is left untouched.
		if (runs.Count != 0)
		{
			ApplyRuns(runs, A_0.EnsureStore(), font);
		}
	}

	/// <summary>
	/// Reads one grouping element into the run list, tagging its text with the font of the style
	/// named by an attribute. Nested font elements are read by ReadFontRun.
	/// </summary>
	internal void ReadRuns(System.Collections.ArrayList A_0)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		string styleName = null;
		// A fixed suffix is appended to the last run already collected, so it falls between the
		// earlier text and this element's text when ApplyRuns joins the labels.
		if (A_0.Count != 0)
		{
			NameLink last = (NameLink)A_0[A_0.Count - 1];
			last.Label = last.Label + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
			A_0[A_0.Count - 1] = last;
		}
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				string a5 = reader.LocalName;
				if (a5 != null && a5 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
				{
					styleName = reader.Value;
				}
			}
		}
		reader.Read();
		// Stays null when there is no style attribute or the name is unknown; those runs then fall
		// back to the default font in ApplyRuns.
		FontFormat font = null;
		if (styleName != null)
		{
			ContextHolder holder = (ContextHolder)context.Names[styleName];
			if (holder != null)
			{
				font = holder.settings;
			}
		}
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				string a6 = reader.LocalName.ToLower();
				if (a6 != null && a6 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
				{
					ReadFontRun(A_0, font);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				if (reader.NodeType == System.Xml.XmlNodeType.Text)
				{
					NameLink run = new NameLink();
					run.Label = reader.Value;
					run.Peer = font;
					A_0.Add(run);
				}
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Builds a single run from one element, whose font comes from context.Fills keyed by an
	/// attribute value. All descendant text is gathered as the label.
	/// </summary>
	internal void ReadFontRun(System.Collections.ArrayList A_0, FontFormat A_1)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		NameLink val = new NameLink();
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				string a6 = reader.LocalName;
				if (a6 != null && a6 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
				{
					// Peer stays null when the attribute is absent, so the run later takes the
					// default font.
					val.Peer = (FontFormat)context.Fills[reader.Value];
				}
			}
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		System.Text.StringBuilder val2 = new System.Text.StringBuilder();
		// AppendText consumes the element through its end tag, so the caller's loop resumes after
		// it.
		AppendText(val2, reader);
		val.Label = val2.ToString();
		A_0.Add(val);
	}

	/// <summary>
	/// Recursively concatenates every text node under the current element in document order and
	/// consumes its end tag. For example, &lt;a&gt;x&lt;b&gt;y&lt;/b&gt;z&lt;/a&gt; yields "xyz".
	/// Empty child elements contribute nothing and are skipped.
	/// </summary>
	private void AppendText(System.Text.StringBuilder A_0, System.Xml.XmlTextReader A_1)
	{
		if (A_1.IsEmptyElement)
		{
			A_1.Skip();
			return;
		}
		A_1.Read();
		while (A_1.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			A_1.MoveToContent();
			if (A_1.NodeType == System.Xml.XmlNodeType.Text)
			{
				A_0.Append(A_1.Value);
				A_1.Skip();
			}
			else if (A_1.NodeType == System.Xml.XmlNodeType.Element && !A_1.IsEmptyElement)
			{
				AppendText(A_0, A_1);
			}
			else
			{
				A_1.Skip();
			}
		}
		A_1.ReadEndElement();
	}

	/// <summary>
	/// Copies the style's formatting onto the shape. This covers visibility, locking, layout size
	/// and offset, text kinds, a fill image when comment data exists, and line appearance.
	/// </summary>
	private void ApplyStyle(CellStyle9 A_0, CellStyleRecord A_1)
	{
		CellFormatting format = A_1.stz;
		if (format.amzc != null)
		{
			A_0.IsVisible(FormulaReferenceHelper.IsNotDefaultLiteral(format.amzc));
		}
		if (format.amzl != null && format.amzl == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
		{
			A_0.isLocked = false;
		}
		// Any one of the four values triggers all four setters, each converted through zmy with
		// DefaultSize.
		if (format.amzd != null || format.amze != null || format.amzf != null || format.amzg != null)
		{
			ShapeFormat5 val2 = A_0.Layout;
			val2.WidthEmu(FormulaReferenceHelper.zmy(context.DefaultSize, format.amzd));
			val2.HeightEmu(FormulaReferenceHelper.zmy(context.DefaultSize, format.amze));
			val2.LeftEmu(FormulaReferenceHelper.zmy(context.DefaultSize, format.amzf));
			val2.TopEmu(FormulaReferenceHelper.zmy(context.DefaultSize, format.amzg));
			val2.Visible(false);
		}
		// Both text kinds must be present, or neither is applied.
		if (format.amzh != null && format.amzi != null)
		{
			SheetRow val3 = A_0.EnsureStore();
			val3.EndKind(FormulaReferenceHelper.ParseErrorType(format.amzh));
			val3.StartKind(FormulaReferenceHelper.ParseErrorLabel(format.amzi));
		}
		// Fill colour and fill image are applied only when the comments table has entries; the
		// image is looked up by amzk.
		if (context.Comments != null && context.Comments.Count > 0)
		{
			if (format.amzj != null && format.amzj == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
			{
				A_0.Cell.ayep(ColorKind.Automatic);
			}
			if (format.amzk != null)
			{
				StringValueHolder val = (StringValueHolder)context.Comments[format.amzk];
				if (val != null)
				{
					LoadImage(A_0, val);
				}
			}
		}
		// aaqz and aaqy are each called twice here; the final aaqz call passes true whatever the
		// parsed flag was.
		if (format.amzm != null && format.amzm != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
		{
			A_0.Appearance.aaqz(EnumTextConverter.ParseFlag(format.amzm));
			A_0.Appearance.aaqy((double)FormulaReferenceHelper.zmy(context.DefaultSize, format.amzn));
			A_0.Appearance.aaqy(format.amzo);
			if (format.amzp != null)
			{
				A_0.Appearance.aarh(FormulaReferenceHelper.ParsePercentage(format.amzp));
			}
			A_0.Appearance.aaqz(true);
		}
		else
		{
			A_0.Appearance.aaqz(false);
		}
	}

	/// <summary>
	/// Reads the whole archive entry named by aktu into an array sized from fgn. The shading then
	/// receives the bytes, the Image kind and the entry name.
	/// </summary>
	private void LoadImage(CellStyle9 A_0, StringValueHolder A_1)
	{
		PackageArchive archive = context.avud;
		ZipEntry entry = archive.fcw(A_1.aktu());
		System.IO.Stream stream = archive.fcd(entry);
		byte[] array = new byte[entry.fgn()];
		stream.Read(array, 0, (int)entry.fgn());
		A_0.Shading.mer(array);
		A_0.Shading.mer(ContentKind2.Image);
		A_0.Shading.mer(A_1.aktu());
	}

	/// <summary>
	/// Returns null when the archive has no entry of that name; otherwise returns the entry's
	/// stream.
	/// </summary>
	private System.IO.Stream OpenEntry(string A_0)
	{
		PackageArchive archive = context.avud;
		ZipEntry entry = archive.fcw(A_0);
		if (entry == null)
		{
			return null;
		}
		return archive.fcd(entry);
	}

	/// <summary>
	/// Returns true for null data or for data longer than six bytes that begins with a fixed
	/// six-byte signature. Data of exactly six bytes returns false.
	/// </summary>
	private bool IsPlaceholderImage(byte[] A_0)
	{
		if (A_0 == null)
		{
			return true;
		}
		if (A_0.Length > 6 && A_0[0] == 86 && A_0[1] == 67 && A_0[2] == 76 && A_0[3] == 77 && A_0[4] == 84 && A_0[5] == 70)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Copies one entry into A_2 under the fgz string with its first A_3 characters removed,
	/// stamped with the current time. For example, "abc/d" with A_3 of 4 becomes "d". The entry is
	/// created before its bytes are written.
	/// </summary>
	private void CopyEntry(ZipEntry A_0, PackageArchive A_1, ArchiveWriter A_2, int A_3)
	{
		System.IO.Stream stream = A_1.fcd(A_0);
		byte[] array = new byte[A_0.fgn()];
		stream.Read(array, 0, (int)A_0.fgn());
		stream.Close();
		ZipEntry obj = A_2.aupw(A_0.fgz().Substring(A_3));
		obj.fgm(System.DateTime.Now);
		A_2.Write(array, 0, array.Length);
		A_2.Flush();
	}

	/// <summary>
	/// Writes an XML document with one root element carrying a single attribute, then one child per
	/// ContentEntry. Each child holds aclb and aclc as two attributes, and each is closed before
	/// the next starts.
	/// </summary>
	private void WriteEntries(System.Collections.ArrayList A_0, ArchiveWriter A_1)
	{
		System.Xml.XmlTextWriter xmlTextWriter = PackageWriter2.CreateXmlWriter(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), A_1);
		xmlTextWriter.WriteStartDocument();
		xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		for (int num = 0; num < A_0.Count; num++)
		{
			ContentEntry obj = (ContentEntry)A_0[num];
			xmlTextWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null, obj.aclb());
			xmlTextWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null, obj.aclc());
			xmlTextWriter.WriteEndElement();
		}
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndDocument();
		xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
		xmlTextWriter.Flush();
	}

	/// <summary>
	/// Joins run labels into the row's text. With other than one run, each run gets a Segment at
	/// its offset, so "ab" and "cde" give "abcde" with segments (0,2) and (2,3). Each segment's
	/// font is copied from the run's Peer, or from A_2 when Peer is null.
	/// </summary>
	private void ApplyRuns(System.Collections.ArrayList A_0, SheetRow A_1, FontFormat A_2)
	{
		if (A_0.Count != 1)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			for (int j = 0; j < A_0.Count; j++)
			{
				NameLink val = (NameLink)A_0[j];
				Segment val2 = new Segment(stringBuilder.Length, val.Label.Length, context.Book.acym(), true);
				stringBuilder.Append(val.Label);
				if (val.Peer != null)
				{
					val2.ajsd().CopyFrom(val.Peer);
				}
				else
				{
					val2.ajsd().CopyFrom(A_2);
				}
				arrayList.Add(val2);
			}
			A_1.Name(stringBuilder.ToString());
			// A_2 is set as the base font, and the per-run fonts live only in the segments.
			A_1.Table(A_2);
			A_1.Runs(arrayList);
		}
		else
		{
			// A single run needs no segments: its label becomes the text, and its own font or A_2
			// becomes the font.
			NameLink val = (NameLink)A_0[0];
			A_1.Name(val.Label);
			FontFormat val3 = ((val.Peer != null) ? val.Peer : A_2);
			A_1.Table(val3);
		}
	}
}
