/*
 * Turns sheet records into XML elements inside an XmlDocument and writes that document into an
 * archive entry. The constructor reads five content flags from the SheetPartWriter once, and
 * WriteContent builds and saves the document only when at least one of them is set. For each
 * record, WriteRecord adds a shape element under the document root and then calls ProcessRuns to
 * emit its text frame. ProcessRuns splits the row's text into formatted runs through
 * WriteFormattedText, which escapes each piece with EscapeXml before inserting it.
 */
using System.Collections;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter7
{
	private SheetPartWriter partWriter;
	private XmlDocument document;
	private ArrayList pendingRows;
	private ArrayList pendingItems;
	private string mainNamespace;
	private string attributeNamespace;
	private string applicationCompany;
	private bool hasPrintSettings;
	private bool hasExternalLinks;
	private bool extraFlag1;
	private bool hasEntries;
	private bool extraFlag2;
	private bool hasDrawings;
	private bool extraFlag3;
	private bool hasPendingLinks;
	private int itemCounter;

	/// <summary>
	/// Each flag is read from the part writer here, so changes made to the part writer later are
	/// not seen by WriteContent.
	/// </summary>
	internal SheetXmlWriter7(SheetPartWriter writer)
	{
		mainNamespace = spr3179.atj(18u, 6);
		attributeNamespace = spr3179.atj(20u, 6);
		applicationCompany = spr3179.atj(22u, 6);
		partWriter = writer;
		hasExternalLinks = partWriter.HasExternalLinks();
		hasPrintSettings = partWriter.HasPrintSettings();
		hasEntries = partWriter.HasEntries();
		hasDrawings = partWriter.HasDrawings();
		hasPendingLinks = partWriter.HasPendingLinks();
		pendingRows = new ArrayList();
		pendingItems = new ArrayList();
	}

	internal void WriteContent(ArchiveWriter archive, string entryName)
	{
		// When all five flags are false, nothing is built and the archive gets no entry named
		// entryName.
		if (hasPrintSettings || hasExternalLinks || hasEntries || hasDrawings || hasPendingLinks)
		{
			BuildDocument();
			SaveToStream(archive, entryName);
		}
	}

	private void Finish()
	{
		// WriteHeader runs before BuildSummaryStructure, so the header content is in place first.
		WriteHeader();
		BuildSummaryStructure();
	}

	/// <summary>
	/// Divides by 72 points per inch, multiplies by 2.54 centimetres per inch and then by 10
	/// millimetres per centimetre; for example 72 points gives 25.4 and 36 points gives 12.7.
	/// </summary>
	private double PointsToMillimeters(double points)
	{
		return points / 72.0 * 2.54 * 10.0;
	}

	/// <summary>
	/// Returns null for any record kind other than the five handled below; in that case it returns
	/// before adding any element to parent.
	/// </summary>
	private SheetRow ProcessRuns(XmlElement parent, CellStyle9 record)
	{
		SheetRow row = null;
		RecordKind kind = record.Source();
		if (kind == RecordKind.ObjectProtection)
		{
			row = ((ObjectProtection)record).EnsureStore();
		}
		else if (kind == RecordKind.ExportableGroup)
		{
			row = ((ExportableGroup)record).EnsureStore();
		}
		else if (kind == RecordKind.TableRegion)
		{
			row = ((TableRegion)record).EnsureStore();
		}
		else if (kind == RecordKind.ContentNode)
		{
			row = ((ContentNode2)record).EnsureStore();
		}
		else
		{
			if (kind != RecordKind.SheetGroup)
			{
				return null;
			}
			row = ((SheetGroup)record).EnsureStore();
		}
		ShapeFormat5 layout = record.Layout;
		string bounds = null;
		// The bounds string is built only when the layout is not visible; it joins left, width,
		// top and height, each converted to millimetres, with separator strings between them.
		if (!layout.Visible())
		{
			bounds = PointsToMillimeters(layout.Left()) + spr3179.atj(52u, 6) + PointsToMillimeters(layout.Width()) + spr3179.atj(54u, 6) + PointsToMillimeters(layout.Top()) + spr3179.atj(56u, 6) + PointsToMillimeters(layout.Height()) + spr3179.atj(58u, 6);
		}
		XmlElement frameElement = AddQualifiedChildElement(parent, spr3179.atj(44u, 6), spr3179.atj(46u, 6), mainNamespace);
		string style = spr3179.atj(48u, 6);
		if (record.Layout.Locked())
		{
			style += RecordTableEnumerator.b("", 18);
		}
		AddAttribute(frameElement, RecordTableEnumerator.b("", 18), style);
		if (bounds != null)
		{
			AddAttribute(frameElement, spr3179.atj(60u, 6), bounds);
		}
		AddQualifiedAttribute(frameElement, spr3179.atj(28u, 6), spr3179.atj(30u, 6), attributeNamespace, spr3179.atj(32u, 6));
		XmlElement textElement = AddChildElement(frameElement, spr3179.atj(34u, 6));
		AddAttribute(textElement, spr3179.atj(36u, 6), spr3179.atj(38u, 6));
		AddQualifiedAttribute(textElement, spr3179.atj(40u, 6), spr3179.atj(42u, 6), attributeNamespace, spr3179.atj(16u, 6));
		// The table's format is the fallback for text outside any run and for runs whose own
		// format is null.
		FontFormat defaultFormat = row.BuildTable();
		// Runs are read as start offset (ajsc) and length (ajsb) into row.Name. For example, with
		// "Hello World" and one run at 6 with length 5, "Hello " is written with the default
		// format, "World" with the run's format, and nothing follows because start 11 leaves
		// length 0.
		if (row.Runs != null && row.Runs.Count > 0)
		{
			int count = row.Runs.Count;
			for (int i = 0; i < count; i++)
			{
				Segment segment = (Segment)row.Runs[i];
				FontFormat format = segment.ajse();
				if (format == null)
				{
					format = defaultFormat;
				}
				if (i == 0 && segment.ajsc() != 0)
				{
					WriteFormattedText(textElement, defaultFormat, row.Name.Substring(0, segment.ajsc()));
				}
				WriteFormattedText(textElement, format, row.Name.Substring(segment.ajsc(), segment.ajsb()));
				if (i == count - 1)
				{
					int start = segment.ajsc() + segment.ajsb();
					int length = row.Name.Length - start;
					if (length > 0)
					{
						WriteFormattedText(textElement, defaultFormat, row.Name.Substring(start, length));
					}
				}
			}
		}
		else if (row.Name != null)
		{
			WriteFormattedText(textElement, defaultFormat, row.Name);
		}
		// The built text element is turned into markup, detached from the frame, and the frame's
		// inner XML is then set from that string.
		string content = textElement.OuterXml;
		frameElement.RemoveChild(textElement);
		XmlHelper2.SetInnerXml(frameElement, content);
		return row;
	}

	private void WriteFormattedText(XmlElement parent, FontFormat format, string text)
	{
		XmlElement xmlElement = AddChildElement(parent, spr3179.atj(62u, 6));
		AddAttribute(xmlElement, spr3179.atj(64u, 6), format.FontName());
		// The point size is multiplied by 20, so 11 points is written as 220.
		AddAttribute(xmlElement, spr3179.atj(66u, 6), CellTokenMapper.ToInvariantString(format.FontSizePoints() * 20));
		string color = RecordTableEnumerator.b("", 6);
		// The color attribute keeps its default string unless ColorData.fnq() is false, in which
		// case the effective color index is written instead.
		if (!format.ColorData.fnq())
		{
			color = CellTokenMapper.ToInvariantString(format.EffectiveColorIndex());
		}
		AddAttribute(xmlElement, spr3179.atj(68u, 6), color);
		// The text is escaped first because it is handed to SetInnerXml as markup rather than
		// added as a text node.
		text = EscapeXml(text);
		XmlHelper2.SetInnerXml(xmlElement, text);
	}

	/// <summary>
	/// Null input returns null and empty input returns an empty string. Otherwise each character is
	/// either replaced by EscapeXmlChar's string or, when that returns null, copied unchanged.
	/// </summary>
	internal static string EscapeXml(string text)
	{
		if (text == null)
		{
			return null;
		}
		if (text.Length == 0)
		{
			return "";
		}
		StringBuilder stringBuilder = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			string escaped = EscapeXmlChar(c);
			if (escaped == null)
			{
				stringBuilder.Append(c);
				continue;
			}
			stringBuilder.Append(escaped);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Only carriage return, line feed, double quote, less-than, greater-than and ampersand map to
	/// replacement strings; every other character, including '=', returns null.
	/// </summary>
	private static string EscapeXmlChar(char value)
	{
		if (value == '\r')
		{
			return spr3179.atj(70u, 6);
		}
		if (value > '\r')
		{
			if (value != '"')
			{
				if (value != '<')
				{
					switch (value)
					{
					case '=':
						return null;
					case '>':
						return RecordTableEnumerator.b("", 18);
					case '&':
						return spr3179.atj(88u, 6);
					}
				}
				else
				{
					return spr3179.atj(78u, 6);
				}
			}
			else
			{
				return spr3179.atj(82u, 6);
			}
		}
		else
		{
			if (value != '\n')
			{
				return null;
			}
			return spr3179.atj(74u, 6);
		}
		return null;
	}

	private void WriteRecord(CellStyle9 record)
	{
		RecordKind kind = record.Source();
		// The document must already have a root element, since the shape is appended directly
		// under DocumentElement.
		XmlElement shapeElement = AddQualifiedChildElement(document.DocumentElement, spr3179.atj(92u, 1), spr3179.atj(94u, 1), mainNamespace);
		WriteWorksheet(shapeElement, record);
		WriteValue(shapeElement, record);
		if (record.Appearance.aaqy())
		{
			XmlElement fillElement = AddQualifiedChildElement(shapeElement, spr3179.atj(104u, 1), spr3179.atj(106u, 1), mainNamespace);
			AddAttribute(fillElement, spr3179.atj(108u, 1), CellTokenMapper.FillPatternToName(record.Appearance.aare()));
			AddAttribute(fillElement, spr3179.atj(96u, 1), CellTokenMapper.Lookup(record.Appearance.aara()));
		}
		// The properties element is added only for ObjectProtection and ContentNode records.
		if (kind == RecordKind.ObjectProtection || kind == RecordKind.ContentNode)
		{
			XmlElement propertiesElement = AddQualifiedChildElement(shapeElement, spr3179.atj(110u, 1), spr3179.atj(112u, 1), mainNamespace);
			AddAttribute(propertiesElement, spr3179.atj(98u, 1), spr3179.atj(100u, 1));
			AddAttribute(propertiesElement, spr3179.atj(114u, 1), spr3179.atj(116u, 1));
			AddAttribute(propertiesElement, spr3179.atj(102u, 1), spr3179.atj(118u, 1));
		}
		XmlElement frameElement = AddQualifiedChildElement(shapeElement, spr3179.atj(126u, 1), spr3179.atj(128u, 1), attributeNamespace);
		AddQualifiedAttribute(frameElement, spr3179.atj(130u, 1), spr3179.atj(132u, 1), mainNamespace, spr3179.atj(12u, 1));
		AddAttribute(frameElement, spr3179.atj(136u, 1), spr3179.atj(138u, 1));
		// Only table regions, connectors, buttons, lines and labels get this extra frame
		// attribute.
		if (kind == RecordKind.TableRegion || kind == RecordKind.Connector || kind == RecordKind.Button || kind == RecordKind.Line || kind == RecordKind.Label)
		{
			AddAttribute(frameElement, spr3179.atj(144u, 1), spr3179.atj(146u, 1));
		}
		// For kinds that ProcessRuns does not handle, row is null when it is passed to
		// WriteRecordText.
		SheetRow row = ProcessRuns(shapeElement, record);
		WriteRecordText(shapeElement, record, row);
	}
}
