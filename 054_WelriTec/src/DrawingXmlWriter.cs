/*
 * Converts a binary record stream describing a WordprocessingML drawing into XML text. The two
 * ConvertXmlToBytes methods go the other way: they parse drawing XML and return the bytes
 * ProcessGraphicNodes writes to the same stream. WriteAnchoredDrawing and WriteInlineDrawing load
 * the bytes into the shared stream and pass each top-level record to WriteDrawingRecord, which
 * dispatches by record type to the nested Write methods. All of these append to one shared
 * StringBuilder and advance one shared BinaryStream, so each must consume exactly its own bytes.
 * Many nested elements share one layout: an Int32 length, attribute records each led by a type
 * byte up to UnitConverter.ElementEndMarker, then tagged child records up to the computed end.
 * ShapeKind and IsEnabled are set while records are read and decide afterwards whether the anchor
 * tags become inline.
 */
using WelriTec;
using System.Collections.Generic;
using System.Text;
using System.Xml;

internal partial class DrawingXmlWriter : BaseWriter
{
    #region Fields
    /// <summary>
    /// With 360 degrees in a turn, 36000 units make each unit one hundredth of a degree.
    /// </summary>
    internal const int AngleUnitsPerTurn = 36000;

    /// <summary>
    /// 12700 EMU per point follows from the OOXML 914400 EMU per inch divided by 72 points per
    /// inch.
    /// </summary>
    internal const double EmuPerPoint = 12700d;

    private FormatSchemeReader shapeInfo;

    #endregion

    #region Methods
    /// <summary>
    /// Exposes the shared BinaryStream that every Write method reads from and that the
    /// ConvertXmlToBytes methods write into, so replacing it changes the source for all nested
    /// calls.
    /// </summary>
    internal BinaryStream Reader
	{
		get
		{
			return stream;
		}
		set
		{
			stream = value;
		}
	}

	/// <summary>
	/// Redirects all XML output. WriteAnchoredDrawing and WriteInlineDrawing return the whole
	/// builder text, so anything already in the builder becomes part of their result.
	/// </summary>
	internal void SetOutputBuilder(StringBuilder outputBuilder)
	{
		builder = outputBuilder;
	}

	internal FormatSchemeReader ShapeInfo
	{
		get
		{
			return shapeInfo;
		}
		set
		{
			shapeInfo = value;
		}
	}

	/// <summary>
	/// Parses the XML after StripXmlHeader and passes the first child to ProcessGraphicNodes with
	/// true, which is the only difference from ConvertXmlToBytes. XmlDocument.LoadXml throws
	/// XmlException on malformed input.
	/// </summary>
	internal byte[] ConvertXmlToBytesWithRoot(string xml)
	{
		xmlDocument = new XmlDocument();
		xml = StringUtil.StripXmlHeader(xml);
		xmlDocument.LoadXml(xml);
		XmlNode firstChild = xmlDocument.FirstChild;
		if (firstChild == null)
		{
			return null;
		}
		stream.Reset();
		ProcessGraphicNodes(firstChild, true);
		return stream.ToArray();
	}

	/// <summary>
	/// Same steps as ConvertXmlToBytesWithRoot but with false passed to ProcessGraphicNodes; null
	/// is returned when the parsed document has no first child.
	/// </summary>
	internal override byte[] ConvertXmlToBytes(string xml)
	{
		xmlDocument = new XmlDocument();
		xml = StringUtil.StripXmlHeader(xml);
		xmlDocument.LoadXml(xml);
		XmlNode firstChild = xmlDocument.FirstChild;
		if (firstChild == null)
		{
			return null;
		}
		stream.Reset();
		ProcessGraphicNodes(firstChild, false);
		return stream.ToArray();
	}

	/// <summary>
	/// Wraps the records in mc:AlternateContent with a wps choice and a wp:anchor element. The
	/// anchor start tag is written complete with its '&gt;' so that attribute records such as
	/// allowOverlap, behindDoc and distB can trim that bracket and extend the tag.
	/// </summary>
	internal override string WriteAnchoredDrawing(byte[] data)
	{
		builder.Append("<mc:AlternateContent><mc:Choice Requires = \"wps\"><w:drawing xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><wp:anchor>");
		stream.Load(data, data.Length);
		stream.Prefix = Prefix;
		ReadValueRecords(data.Length, WriteDrawingRecord);
		builder.Append("</wp:anchor></w:drawing></mc:Choice></mc:AlternateContent>");
		// A chart always becomes inline. A picture becomes inline only while IsEnabled is still
		// true, and cases 18 to 22 of WriteDrawingRecord set it false, so a picture with any wrap
		// element stays anchored. Replace changes every "wp:anchor" in the builder text, including
		// any text the builder held before this call.
		string text = builder.ToString();
		if (ShapeKind == "chart" || (ShapeKind == "picture" && IsEnabled))
		{
			text = text.Replace("wp:anchor", "wp:inline");
		}
		return text;
	}
	/// <summary>
	/// Produces the same output as WriteAnchoredDrawing, except that only charts are switched to
	/// wp:inline; pictures keep wp:anchor whatever IsEnabled holds.
	/// </summary>
	internal string WriteInlineDrawing(byte[] data)
	{
		builder.Append("<mc:AlternateContent><mc:Choice Requires = \"wps\"><w:drawing xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><wp:anchor>");
		stream.Load(data, data.Length);
		stream.Prefix = Prefix;
		ReadValueRecords(data.Length, WriteDrawingRecord);
		builder.Append("</wp:anchor></w:drawing></mc:Choice></mc:AlternateContent>");
		string text = builder.ToString();
		if (ShapeKind == "chart")
		{
			text = text.Replace("wp:anchor", "wp:inline");
		}
		return text;
	}

	/// <summary>
	/// Callback given to ReadValueRecords for each top-level drawing record; it reads the record's
	/// value and appends the matching XML. Attribute cases must come before any child element is
	/// written, because TrimTrailingBracket acts on whatever tag the builder ends with. Unknown
	/// types return ResultCodes.Unknown without reading anything.
	/// </summary>
	internal int WriteDrawingRecord(byte recordType, long length)
	{
		int result = ResultCodes.Success;
		switch (recordType)
		{
		case 0:
			// Type 0 carries one byte, which is consumed and discarded so the stream stays
			// aligned.
			stream.ReadByte();
			break;
		case 1:
			// Writes the wordprocessingShape graphic wrapper; WriteGraphicData decides whether
			// shape, picture or group content goes inside it.
			builder.Append("<a:graphic xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\"><a:graphicData uri=\"http://schemas.microsoft.com/office/word/2010/wordprocessingShape\">");
			result = WriteGraphicData(length);
			builder.Append("</a:graphicData></a:graphic>");
			break;
		case 2:
		{
			bool allowOverlap = stream.ReadBoolean();
			TrimTrailingBracket();
			if (allowOverlap)
			{
				builder.Append(" allowOverlap=\"1\">");
			}
			else
			{
				builder.Append(" allowOverlap=\"0\">");
			}
			break;
		}
		case 3:
		{
			bool behindDoc = stream.ReadBoolean();
			TrimTrailingBracket();
			if (behindDoc)
			{
				builder.Append(" behindDoc= \"1\">");
			}
			else
			{
				builder.Append(" behindDoc=\"0\">");
			}
			break;
		}
		case 9:
		{
			bool layoutInCell = stream.ReadBoolean();
			TrimTrailingBracket();
			if (layoutInCell)
			{
				builder.Append(" layoutInCell=\"1\">");
			}
			else
			{
				builder.Append(" layoutInCell=\"0\">");
			}
			break;
		}
		case 10:
		{
			bool locked = stream.ReadBoolean();
			TrimTrailingBracket();
			if (locked)
			{
				builder.Append(" locked=\"1\">");
			}
			else
			{
				builder.Append(" locked=\"0\">");
			}
			break;
		}
		case 11:
		{
			int relativeHeight = stream.ReadInt32();
			TrimTrailingBracket();
			builder.Append(" relativeHeight=\"" + relativeHeight.ToString() + "\">");
			break;
		}
		case 12:
		{
			bool simplePos = stream.ReadBoolean();
			TrimTrailingBracket();
			if (simplePos)
			{
				builder.Append(" simplePos=\"1\">");
			}
			else
			{
				builder.Append(" simplePos=\"0\">");
			}
			break;
		}
		case 13:
			// The start tag is left without '>' so the nested value records can append attributes
			// before the self-closing "/>" is written.
			builder.Append("<wp:effectExtent");
			result = ReadValueRecords(length, WriteEffectExtent);
			builder.Append("/>");
			break;
		case 14:
			builder.Append("<wp:extent");
			result = ReadValueRecords(length, WriteExtent);
			builder.Append("/>");
			break;
		case 15:
			// The start tag stays open for attributes from the nested records, and a full end tag
			// follows instead of "/>".
			builder.Append("<wp:positionH");
			result = ReadValueRecords(length, WriteHorizontalPosition);
			builder.Append("</wp:positionH>");
			break;
		case 16:
			builder.Append("<wp:positionV");
			result = ReadValueRecords(length, WriteVerticalPosition);
			builder.Append("</wp:positionV>");
			break;
		case 17:
			builder.Append("<wp:simplePos ");
			result = ReadValueRecords(length, WriteOffsetAttribute);
			builder.Append("/>");
			break;
		case 18:
			// Each wrap record clears IsEnabled, which keeps a picture as wp:anchor in
			// WriteAnchoredDrawing.
			IsEnabled = false;
			builder.Append("<wp:wrapNone/>");
			break;
		case 19:
			IsEnabled = false;
			builder.Append("<wp:wrapSquare>");
			result = ReadValueRecords(length, WriteAnchorDistances);
			builder.Append("</wp:wrapSquare>");
			break;
		case 20:
			IsEnabled = false;
			builder.Append("<wp:wrapThrough>");
			result = ReadValueRecords(length, WriteWrapDistances);
			builder.Append("</wp:wrapThrough>");
			break;
		case 21:
			IsEnabled = false;
			builder.Append("<wp:wrapTight>");
			result = ReadValueRecords(length, WriteWrapDistances);
			builder.Append("</wp:wrapTight>");
			break;
		case 22:
			IsEnabled = false;
			builder.Append("<wp:wrapTopAndBottom>");
			result = ReadValueRecords(length, WriteInlineDistances);
			builder.Append("</wp:wrapTopAndBottom>");
			break;
		case 25:
		{
			// A chart record writes the fixed relationship id rId3 and passes the record length to
			// ChartWriter, which reads its own bytes from the shared stream.
			builder.Append("<a:graphic xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\"><a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/chart\"><c:chart xmlns:c=\"http://schemas.openxmlformats.org/drawingml/2006/chart\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" r:id=\"rId3\">");
			ChartWriter chart = new ChartWriter();
			chart.RecordLength = length;
			chart.ReadFrom(stream);
			builder.Append(chart.ToXml());
			builder.Append("</c:chart></a:graphicData></a:graphic>");
			// Marking the kind as chart makes both WriteAnchoredDrawing and WriteInlineDrawing
			// turn the anchor into wp:inline.
			ShapeKind = "chart";
			break;
		}
		case 27:
			builder.Append("<wp14:sizeRelH>");
			result = ReadValueRecords(length, WriteRelativeWidth);
			builder.Append("</wp14:sizeRelH>");
			break;
		case 28:
			builder.Append("<wp14:sizeRelV>");
			result = ReadValueRecords(length, WriteRelativeHeight);
			builder.Append("</wp14:sizeRelV>");
			break;
		case 30:
			builder.Append("<wp:cNvGraphicFramePr><a:graphicFrameLocks>");
			result = ReadValueRecords(length, WriteLocks);
			builder.Append("</a:graphicFrameLocks></wp:cNvGraphicFramePr>");
			break;
		case 31:
			builder.Append("<wp:docPr ");
			// docPr is read with ReadRecords rather than ReadValueRecords; its attributes follow
			// the trailing space, and the tag is self-closed afterwards.
			result = ReadRecords(length, WriteDrawingProperties);
			builder.Append("/>");
			break;
		case 32:
		{
			// distB, distL, distR and distT each replace the closing bracket of the current tag
			// with one more Int32 attribute, so their order in the stream sets their order in the
			// tag.
			int distB = stream.ReadInt32();
			TrimTrailingBracket();
			builder.Append(" distB=\"" + distB.ToString() + "\">");
			break;
		}
		case 33:
		{
			int distL = stream.ReadInt32();
			TrimTrailingBracket();
			builder.Append(" distL=\"" + distL.ToString() + "\">");
			break;
		}
		case 34:
		{
			int distR = stream.ReadInt32();
			TrimTrailingBracket();
			builder.Append(" distR=\"" + distR.ToString() + "\">");
			break;
		}
		case 35:
		{
			int distT = stream.ReadInt32();
			TrimTrailingBracket();
			builder.Append(" distT=\"" + distT.ToString() + "\">");
			break;
		}
		default:
			result = ResultCodes.Unknown;
			break;
		}
		return result;
	}
	/// <summary>
	/// Record 0 turns the last '&gt;' into a relativeFrom attribute, so it must precede record 1.
	/// Record 1 reads a double fraction and writes it times 1000, rounded with Math.Round's default
	/// to-even rule: 0.25 gives 250 and 1.0 gives 1000. Other record types read nothing and still
	/// report success.
	/// </summary>
	internal int WriteRelativeWidth(byte recordType, long length)
	{
		int result = ResultCodes.Success;
		if (recordType != 0)
		{
			if (recordType == 1)
			{
				builder.Append("<wp14:pctWidth>" + ((int)System.Math.Round(stream.ReadDouble() * 1000.0)).ToString(System.Globalization.CultureInfo.InvariantCulture) + "</wp14:pctWidth>");
			}
		}
		else
		{
			TrimTrailingBracket();
			builder.Append(" relativeFrom=\"" + UnitConverter.HorizontalRelativeToName(stream.ReadByte()) + "\">");
		}
		return result;
	}

	/// <summary>
	/// Vertical counterpart of WriteRelativeWidth, using VerticalRelativeToName and pctHeight; a
	/// fraction of 0.5 becomes 500.
	/// </summary>
	internal int WriteRelativeHeight(byte recordType, long length)
	{
		int result = ResultCodes.Success;
		if (recordType != 0)
		{
			if (recordType == 1)
			{
				builder.Append("<wp14:pctHeight>" + ((int)System.Math.Round(stream.ReadDouble() * 1000.0)).ToString(System.Globalization.CultureInfo.InvariantCulture) + "</wp14:pctHeight>");
			}
		}
		else
		{
			TrimTrailingBracket();
			builder.Append(" relativeFrom=\"" + UnitConverter.VerticalRelativeToName(stream.ReadByte()) + "\">");
		}
		return result;
	}

	/// <summary>
	/// Reads a type byte and the Int32 length of the graphic data, then dispatches on the content
	/// type found 5 bytes later. It always seeks to the computed end afterwards, so unread or
	/// unknown content is skipped.
	/// </summary>
	internal int WriteGraphicData(long length)
	{
		int result = ResultCodes.Success;
		stream.ReadTypeByte();
		// GetPosition is evaluated before ReadInt32, so end counts the 4-byte length field itself:
		// at position 100 with a length of 20, end is 124.
		long end = stream.GetPosition() + stream.ReadInt32() + 4;
		if (stream.GetPosition() < end)
		{
			stream.Skip(5L);
			// Types 2 and 8 both go to Picture2; type 9 and any other value write nothing and
			// leave ShapeKind as it was.
			switch (stream.ReadTypeByte())
			{
			case 1:
			{
				builder.Append("<wps:wsp>");
				WriteWordprocessingShape();
				builder.Append("</wps:wsp>");
				ShapeKind = "shape";
				break;
			}
			case 2:
			case 8:
			{
				Picture2 picture = new Picture2();
				picture.ReadFrom(stream);
				builder.Append(picture.ToXml());
				ShapeKind = "picture";
				break;
			}
			case 4:
			{
				builder.Append("<wpg:wgp xmlns:wpg=\"http://schemas.microsoft.com/office/word/2010/wordprocessingGroup\">");
				WriteGroupShape();
				builder.Append("</wpg:wgp>");
				ShapeKind = "groupShape";
				break;
			}
			case 9:
				break;
			}
		}
		stream.Seek(end);
		return result;
	}

	/// <summary>
	/// Reads an Int32-length group and sends each tag byte to the children, non-visual or
	/// shape-property writer until end is reached. An unknown tag consumes only its byte, and the
	/// returned status is that of the last sub-writer. Nested groups come back here through
	/// WriteGroupChildren, so the recursion depth follows the nesting in the data.
	/// </summary>
	internal int WriteGroupShape()
	{
		int result = ResultCodes.Success;
		long end = stream.GetPosition() + stream.ReadInt32() + 4;
		while (stream.GetPosition() < end)
		{
			switch (stream.ReadByte())
			{
			case 2:
				result = WriteGroupChildren();
				break;
			case 0:
				builder.Append("<wpg:nvGrpSpPr>");
				result = WriteGroupNonVisualProps();
				builder.Append("</wpg:nvGrpSpPr>");
				break;
			case 1:
				builder.Append("<wpg:grpSpPr>");
				result = WriteGroupShapeProps();
				builder.Append("</wpg:grpSpPr>");
				break;
			}
		}
		return result;
	}

	internal int WriteGroupNonVisualProps()
	{
		int result = ResultCodes.Success;
		DataSerializer serializer = new DataSerializer();
		serializer.ReadFrom(stream);
		builder.Append(serializer.ToXml());
		return result;
	}

	internal int WriteGroupChildren()
	{
		int result = ResultCodes.Success;
		// After 4 skipped bytes comes the Int32 child count; a count of zero or less writes
		// nothing.
		stream.Skip(4L);
		long count = stream.ReadInt32();
		for (long index = 0L; index < count; index += 1L)
		{
			stream.Skip(1L);
			// For an entry whose Int32 is zero nothing further is read; a non-zero entry is
			// followed by a kind byte.
			if (stream.ReadInt32() != 0)
			{
				switch (stream.ReadByte())
				{
				case 1:
					builder.Append("<wps:wsp>");
					WriteWordprocessingShape();
					builder.Append("</wps:wsp>");
					continue;
				case 2:
				{
					builder.Append("<pic:pic>");
					Picture2 picture = new Picture2();
					picture.ReadFrom(stream);
					builder.Append(picture.ToXml());
					builder.Append("</pic:pic>");
					continue;
				}
				// Kind 4 breaks out of the switch to the group code below, while shapes, pictures
				// and unknown kinds continue with the next entry. A nested group is written as
				// wpg:grpSp through a recursive call to WriteGroupShape.
				case 4:
					break;
				default:
					continue;
				}
				builder.Append("<wpg:grpSp>");
				WriteGroupShape();
				builder.Append("</wpg:grpSp>");
			}
		}
		return result;
	}

	/// <summary>
	/// After the length and one skipped byte, attribute records run up to ElementEndMarker, and
	/// only type 0 (bwMode) reads a value; tagged children then follow up to end. There is no final
	/// seek, so the stream is left wherever the last child writer stopped.
	/// </summary>
	internal int WriteGroupShapeProps()
	{
		int result = ResultCodes.Success;
		long end = stream.GetPosition() + stream.ReadInt32() + 4;
		stream.Skip(1L);
		byte b;
		while ((b = stream.ReadTypeByte()) != UnitConverter.ElementEndMarker)
		{
			if (b == 0)
			{
				TrimTrailingBracket();
				builder.Append(" bwMode=\"" + UnitConverter.ColorModeName(stream.ReadByte()) + "\">");
			}
		}
		while (stream.GetPosition() < end)
		{
			switch (stream.ReadByte())
			{
			case 0:
				builder.Append("<a:xfrm>");
				result = WriteTransform();
				builder.Append("</a:xfrm>");
				break;
			case 1:
			{
				ColorElementWriter colorWriter = new ColorElementWriter();
				colorWriter.ReadFrom(stream);
				// When NamespacePrefix is "w14:", the fill color is written with the w14 prefix.
				if (NamespacePrefix == "w14:")
				{
					colorWriter.SetPrefix("w14");
				}
				builder.Append(colorWriter.ToXml());
				break;
			}
			case 2:
				result = ReadEffectContainer();
				break;
			case 3:
				builder.Append("<a:scene3d>");
				result = ReadScene3D();
				builder.Append("</a:scene3d>");
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Writes a wps:wsp body: first the useBgFill attribute, then children by tag. Tag 0 is skipped
	/// by its own Int32 length, and tags 3 and 7 consume only the tag byte. A non-zero attribute
	/// type sets Unknown without reading a value. result keeps only the last step's status, so a
	/// later child's success can replace an earlier Unknown.
	/// </summary>
	internal int WriteWordprocessingShape()
	{
		int result = ResultCodes.Success;
		long end = stream.GetPosition() + stream.ReadInt32() + 4;
		stream.Skip(1L);
		byte b;
		while ((b = stream.ReadTypeByte()) != UnitConverter.ElementEndMarker)
		{
			if (b == 0)
			{
				bool useBgFill = stream.ReadBoolean();
				TrimTrailingBracket();
				if (useBgFill)
				{
					builder.Append(" useBgFill=\"" + 1.ToString() + "\">");
				}
				else
				{
					builder.Append(" useBgFill=\"" + 0.ToString() + "\">");
				}
			}
			else
			{
				result = ResultCodes.Unknown;
			}
		}
		while (stream.GetPosition() < end)
		{
			switch (stream.ReadTypeByte())
			{
			case 0:
			{
				int skipLength = stream.ReadInt32();
				stream.Skip(skipLength);
				break;
			}
			case 1:
				builder.Append("<wps:spPr >");
				result = WriteShapeProperties();
				builder.Append("</wps:spPr>");
				break;
			case 2:
				builder.Append("<wps:style >");
				result = WriteShapeStyle();
				builder.Append("</wps:style >");
				break;
			case 3:
			case 7:
				break;
			case 4:
				builder.Append("<wps:txbx>");
				result = WriteTextBox();
				builder.Append("</wps:txbx>");
				break;
			case 5:
				builder.Append("<wps:bodyPr>");
				result = WriteBodyProperties();
				builder.Append("</wps:bodyPr>");
				break;
			case 6:
				builder.Append("<a:xfrm>");
				result = WriteTransform();
				builder.Append("</a:xfrm>");
				break;
			default:
				result = ResultCodes.Unknown;
				break;
			}
		}
		return result;
	}
	/// <summary>
	/// Returns ResultCodes.Success without reading the stream or writing to the builder.
	/// </summary>
	internal int NoOpResult()
	{
		return ResultCodes.Success;
	}

	/// <summary>
	/// Builds a temporary Document with one section and fills its body from the text box records
	/// through a BodyTableReader on the same stream. It then serializes that body into
	/// w:txbxContent. Style ids and styles from StyleRegistry are copied in before any record is
	/// read, and ids already in the document are kept.
	/// </summary>
	internal int WriteTextBox()
	{
		Document document = new Document();
		document.AddSection();
		Dictionary<string, string> dictionary = StyleRegistry.GetStyleNameIds();
		if (dictionary != null && dictionary.Count > 0)
		{
			foreach (KeyValuePair<string, string> item in dictionary)
			{
				if (!document.StyleNameIds.ContainsKey(item.Key))
				{
					document.StyleNameIds.Add(item.Key, item.Value);
				}
			}
		}
		foreach (WelriTec.Documents.Style style in StyleRegistry.GetStyles())
		{
			document.Styles.Add(style);
		}
		DocReader docReader = new DocReader(stream, document, true);
		BodyTableReader bodyReader = docReader.GetReader<BodyTableReader>();
		// 4 bytes are skipped before the Int32 length that bounds ReadRecords.
		stream.Skip(4L);
		long length = stream.ReadInt32();
		int result = ReadRecords(length, bodyReader.ApplyElement);
		// The global InTextBox flag is true only around SerializeBody and is reset right after it.
		ConfigSettings.GetInstance().InTextBox = true;
		string bodyXml = DocumentSerializer.SerializeBody(document.Sections[0].Body, true);
		ConfigSettings.GetInstance().InTextBox = false;
		builder.Append("<w:txbxContent>");
		builder.Append(bodyXml);
		builder.Append("</w:txbxContent>");
		return result;
	}

	/// <summary>
	/// After the length and one advanced byte, attributes 1 to 19 each map to one bodyPr attribute,
	/// and type 0 reads an Int32 that is discarded. Flags print as 1 or 0, insets and rot as the
	/// raw Int32. Tags 0 to 3 then give prstTxWarp, autofit, scene3d and sp3d, and SetPosition(end)
	/// drops anything left unread.
	/// </summary>
	internal int WriteBodyProperties()
	{
		int result = ResultCodes.Success;
		long end = stream.GetPosition() + stream.ReadInt32() + 4;
		stream.Advance(1L);
		byte b;
		while ((b = stream.ReadByte()) != UnitConverter.ElementEndMarker)
		{
			switch (b)
			{
			case 0:
				stream.ReadInt32();
				break;
			case 1:
				TrimTrailingBracket();
				builder.Append(" anchor=\"" + UnitConverter.TextAnchorName(stream.ReadByte()) + "\">");
				break;
			case 2:
				TrimTrailingBracket();
				builder.Append(" anchorCtr=\"" + (stream.ReadBoolean() ? 1 : 0).ToString() + "\">");
				break;
			case 3:
				TrimTrailingBracket();
				builder.Append(" bIns=\"" + stream.ReadInt32() + "\">");
				break;
			case 4:
				TrimTrailingBracket();
				builder.Append(" compatLnSpc=\"" + (stream.ReadBoolean() ? 1 : 0).ToString() + "\">");
				break;
			case 5:
				TrimTrailingBracket();
				builder.Append(" forceAA=\"" + (stream.ReadBoolean() ? 1 : 0).ToString() + "\">");
				break;
			case 6:
				TrimTrailingBracket();
				builder.Append(" fromWordArt=\"" + (stream.ReadBoolean() ? 1 : 0).ToString() + "\">");
				break;
			case 7:
				TrimTrailingBracket();
				// horzOverflow is clip for 0 and overflow for any other byte; wrap below likewise
				// gives none for 0 and square otherwise.
				builder.Append(" horzOverflow=\"" + ((stream.ReadByte() == 0) ? "clip" : "overflow") + "\">");
				break;
			case 8:
				TrimTrailingBracket();
				builder.Append(" lIns=\"" + stream.ReadInt32() + "\">");
				break;
			case 9:
				TrimTrailingBracket();
				builder.Append(" numCol=\"" + stream.ReadInt32() + "\">");
				break;
			case 10:
				TrimTrailingBracket();
				builder.Append(" rIns=\"" + stream.ReadInt32() + "\">");
				break;
			case 11:
				TrimTrailingBracket();
				builder.Append(" rot=\"" + stream.ReadInt32() + "\">");
				break;
			case 12:
				TrimTrailingBracket();
				builder.Append(" rtlCol=\"" + (stream.ReadBoolean() ? 1 : 0).ToString() + "\">");
				break;
			case 13:
				TrimTrailingBracket();
				builder.Append(" spcCol=\"" + stream.ReadInt32() + "\">");
				break;
			case 14:
				TrimTrailingBracket();
				builder.Append(" spcFirstLastPara=\"" + (stream.ReadBoolean() ? 1 : 0).ToString() + "\">");
				break;
			case 15:
				TrimTrailingBracket();
				builder.Append(" tIns=\"" + stream.ReadInt32() + "\">");
				break;
			case 16:
				TrimTrailingBracket();
				builder.Append(" upright=\"" + (stream.ReadBoolean() ? 1 : 0).ToString() + "\">");
				break;
			case 17:
				TrimTrailingBracket();
				builder.Append(" vert=\"" + UnitConverter.TextVerticalName(stream.ReadByte()) + "\">");
				break;
			case 18:
				TrimTrailingBracket();
				builder.Append(" vertOverflow=\"" + UnitConverter.TextOverflowName(stream.ReadByte()) + "\">");
				break;
			case 19:
				TrimTrailingBracket();
				builder.Append(" wrap=\"" + ((stream.ReadByte() == 0) ? "none" : "square") + "\">");
				break;
			}
		}
		while (stream.GetPosition() < end)
		{
			switch (stream.ReadByte())
			{
			case 0:
				builder.Append("<a:prstTxWarp>");
				result = WritePresetTextWarp();
				builder.Append("</a:prstTxWarp>");
				break;
			case 1:
				result = WriteAutoFit();
				break;
			case 2:
				builder.Append("<a:scene3d>");
				result = ReadScene3D();
				builder.Append("</a:scene3d>");
				break;
			case 3:
				builder.Append("<a:sp3d>");
				result = ReadShape3D();
				builder.Append("</a:sp3d>");
				break;
			}
		}
		stream.SetPosition(end);
		return result;
	}

	/// <summary>
	/// Collects Int32 attributes 0, 1 and 2 into a dictionary and writes one autofit element from
	/// them. Attribute 0 picks the kind: 1 is noAutofit, 2 is spAutoFit, 3 is normAutoFit, and any
	/// other value writes nothing. Example: {0:3, 1:62500, 2:20000} gives normAutoFit with
	/// fontScale="62500" and lnSpcReduction="20000". Unlike the other readers, no byte is skipped
	/// after the length.
	/// </summary>
	internal int WriteAutoFit()
	{
		int result = ResultCodes.Success;
		long end = stream.GetPosition() + stream.ReadInt32() + 4;
		Dictionary<int, long> dictionary = new Dictionary<int, long>();
		byte b;
		while ((b = stream.ReadByte()) != UnitConverter.ElementEndMarker)
		{
			switch (b)
			{
			case 0:
				// Dictionary.Add throws ArgumentException if an attribute type repeats.
				dictionary.Add(b, stream.ReadInt32());
				break;
			case 1:
				dictionary.Add(b, stream.ReadInt32());
				break;
			case 2:
				dictionary.Add(b, stream.ReadInt32());
				break;
			}
		}
		// The indexer throws KeyNotFoundException when attribute 0 is missing, and for kind 3 also
		// when attribute 1 or 2 is missing.
		if (dictionary[0] == 1L)
		{
			builder.Append("<a:noAutofit />");
		}
		else if (dictionary[0] == 2L)
		{
			builder.Append("<a:spAutoFit />");
		}
		else if (dictionary[0] == 3L)
		{
			builder.Append("<a:normAutoFit fontScale=\"" + dictionary[1] + "\" lnSpcReduction=\"" + dictionary[2] + "\" />");
		}
		stream.SetPosition(end);
		return result;
	}
	/// <summary>
	/// Reads the prst attribute, then any avLst children through WriteGuideList. Unlike the other
	/// readers, any attribute type other than 0 stops the attribute loop. Only tag 0 is handled
	/// among the children, and SetPosition(end) skips the rest.
	/// </summary>
	internal int WritePresetTextWarp()
	{
		int result = ResultCodes.Success;
		long end = stream.GetPosition() + stream.ReadInt32() + 4;
		stream.Skip(1L);
		byte b;
		while ((b = stream.ReadByte()) != UnitConverter.ElementEndMarker)
		{
			if (b == 0)
			{
				TrimTrailingBracket();
				builder.Append(" prst=\"" + UnitConverter.TextWarpName(stream.ReadByte()) + "\">");
			}
			else
			{
				break;
			}
		}
		while (stream.GetPosition() < end)
		{
			if (stream.ReadByte() == 0)
			{
				builder.Append("<a:avLst>");
				result = WriteGuideList();
				builder.Append("</a:avLst>");
			}
		}
		stream.SetPosition(end);
		return result;
	}

	/// <summary>
	/// Writes the style references in stream order: 0 is lnRef, 1 fillRef and 2 effectRef (each
	/// through WriteStyleReference), and 3 is fontRef. An unknown tag consumes only its byte, and
	/// SetPosition(end) realigns the stream at the end.
	/// </summary>
	internal int WriteShapeStyle()
	{
		int result = ResultCodes.Success;
		long end = stream.GetPosition() + stream.ReadInt32() + 4;
		while (stream.GetPosition() < end)
		{
			switch (stream.ReadByte())
			{
			case 0:
				builder.Append("<a:lnRef>");
				result = WriteStyleReference();
				builder.Append("</a:lnRef>");
				break;
			case 1:
				builder.Append("<a:fillRef>");
				result = WriteStyleReference();
				builder.Append("</a:fillRef>");
				break;
			case 2:
				builder.Append("<a:effectRef>");
				result = WriteStyleReference();
				builder.Append("</a:effectRef> ");
				break;
			case 3:
				builder.Append("<a:fontRef>");
				result = WriteFontReference();
				builder.Append("</a:fontRef> ");
				break;
			}
		}
		stream.SetPosition(end);
		return result;
	}

	/// <summary>
	/// Adds an idx from MajorMinorNoneName to the fontRef start tag, then writes each tag-0 child
	/// as a parsed ColorChoice; a null result from Parse writes nothing. Seek(end) realigns the
	/// stream afterwards.
	/// </summary>
	internal int WriteFontReference()
	{
		int result = ResultCodes.Success;
		long end = stream.GetPosition() + stream.ReadInt32() + 4;
		stream.Advance(1L);
		byte b;
		while ((b = stream.ReadByte()) != UnitConverter.ElementEndMarker)
		{
			if (b == 0)
			{
				byte index = stream.ReadByte();
				TrimTrailingBracket();
				builder.Append(" idx=\"" + UnitConverter.MajorMinorNoneName(index) + "\">");
			}
		}
		while (stream.GetPosition() < end)
		{
			if (stream.ReadByte() == 0)
			{
				ColorChoice color = ColorChoice.Parse(stream);
				if (color != null)
				{
					builder.Append(color.ToXml());
				}
			}
		}
		stream.Seek(end);
		return result;
	}

	/// <summary>
	/// Same layout as WriteFontReference, but idx is written as a plain Int32, so 2 gives idx="2".
	/// </summary>
	internal int WriteStyleReference()
	{
		int result = ResultCodes.Success;
		long end = stream.GetPosition() + stream.ReadInt32() + 4;
		stream.Advance(1L);
		byte b;
		while ((b = stream.ReadByte()) != UnitConverter.ElementEndMarker)
		{
			if (b == 0)
			{
				long index = stream.ReadInt32();
				TrimTrailingBracket();
				builder.Append(" idx=\"" + index.ToString() + "\">");
			}
		}
		while (stream.GetPosition() < end)
		{
			if (stream.ReadByte() == 0)
			{
				ColorChoice color = ColorChoice.Parse(stream);
				if (color != null)
				{
					builder.Append(color.ToXml());
				}
			}
		}
		stream.Seek(end);
		return result;
	}

	/// <summary>
	/// Shape properties for wps:spPr: bwMode first, then children 0 to 6 (transform, geometry,
	/// fill, line, effects, scene3d, sp3d) in stream order, then Seek(end).
	/// </summary>
	internal int WriteShapeProperties()
	{
		int result = ResultCodes.Success;
		long end = stream.GetPosition() + stream.ReadInt32() + 4;
		stream.Advance(1L);
		byte b;
		while ((b = stream.ReadByte()) != UnitConverter.ElementEndMarker)
		{
			if (b == 0)
			{
				byte mode = stream.ReadByte();
				TrimTrailingBracket();
				// bwMode maps the byte to a name, as in the group shape form.
				builder.Append(" bwMode=\"" + UnitConverter.ColorModeName(mode) + "\">");
			}
		}
		while (stream.GetPosition() < end)
		{
			switch (stream.ReadByte())
			{
			case 0:
				builder.Append("<a:xfrm>");
				result = WriteTransform();
				builder.Append("</a:xfrm>");
				break;
			case 1:
				result = WriteShapeGeometry();
				break;
			case 2:
			{
				ColorElementWriter colorWriter = new ColorElementWriter();
				colorWriter.ReadFrom(stream);
				if (NamespacePrefix == "w14:")
				{
					colorWriter.SetPrefix("w14");
				}
				builder.Append(colorWriter.ToXml());
				break;
			}
			case 3:
				// The line start tag is written with a trailing space and no '>', and a full end
				// tag follows.
				builder.Append("<a:ln ");
				result = ReadLineProperties();
				builder.Append("</a:ln>");
				break;
			case 4:
				result = ReadEffectContainer();
				break;
			case 5:
				builder.Append("<a:scene3d>");
				result = ReadScene3D();
				builder.Append("</a:scene3d>");
				break;
			case 6:
				builder.Append("<a:sp3d>");
				result = ReadShape3D();
				builder.Append("</a:sp3d>");
				break;
			}
		}
		stream.Seek(end);
		return result;
	}
        #endregion
}
