/*
 * Turns length-prefixed binary drawing records, read through class121_0, into DrawingML and
 * WordprocessingDrawing XML appended to stringBuilder_0. The structured readers work out where a
 * record ends, loop over tagged fields until UnitConverter.ElementEndMarker, and call the list
 * writers for nested parts. The methods taking (recordType, long length) handle one field at a
 * time, and several of them recurse through ReadValueRecords for nested elements. Many attribute
 * writers call TrimTrailingBracket and then append an attribute that ends in "\">". Because of
 * this, the order of fields in the stream decides the shape of the XML. Each method returns a
 * ResultCodes value, which is the result of the last nested call where one is made.
 */
using System;
using System.Collections.Generic;
using System.Security;

internal partial class DrawingXmlWriter : BaseWriter
{
	/// <summary>
	/// Reads a line-join record and writes a round, bevel or miter element. Tag 0 picks the kind (1
	/// round, 2 bevel, 3 miter) and tag 1 holds the miter limit. Both are stored with Add, so a
	/// repeated tag throws. A missing tag 0, or a miter without tag 1, throws at the lookup. Any
	/// other kind writes nothing. When NamespacePrefix is "w14:" the element takes the w14 prefix,
	/// and otherwise the a prefix.
	/// </summary>
	internal int WriteLineJoin()
	{
		int result = ResultCodes.int_2;
		// The end is the position before the length value, plus that value, plus 4. method_90 is
		// given this end at the close of the method, so fields the loop does not read are skipped
		// over.
		long endPosition = class121_0.method_116() + class121_0.method_99() + 4;
		// One byte is skipped before the tagged fields start, as in the other tag loops here.
		class121_0.method_92(1L);
		Dictionary<int, int> values = new Dictionary<int, int>();
		byte tag;
		while (true)
		{
			tag = class121_0.method_93();
			if (tag == UnitConverter.ElementEndMarker)
			{
				break;
			}
			switch (tag)
			{
			case 0:
				values.Add(tag, class121_0.method_99());
				break;
			case 1:
				values.Add(tag, class121_0.method_99());
				break;
			}
		}
		// Example: tag 0 = 3 and tag 1 = 800000 give <a:miter lim="800000"/>, or <w14:miter
		// w14:lim="800000"/> under the w14 prefix.
		switch (values[0])
		{
		case 1:
			if (NamespacePrefix == "w14:")
			{
				stringBuilder_0.Append("<w14:round/>");
			}
			else
			{
				stringBuilder_0.Append("<a:round/>");
			}
			break;
		case 2:
			if (NamespacePrefix == "w14:")
			{
				stringBuilder_0.Append("<w14:bevel/>");
			}
			else
			{
				stringBuilder_0.Append("<a:bevel/>");
			}
			break;
		case 3:
			if (NamespacePrefix == "w14:")
			{
				stringBuilder_0.Append("<w14:miter w14:lim=\"" + values[1].ToString() + "\"/>");
			}
			else
			{
				stringBuilder_0.Append("<a:miter lim=\"" + values[1].ToString() + "\"/>");
			}
			break;
		}
		class121_0.method_90(endPosition);
		return result;
	}

	/// <summary>
	/// Writes a val attribute from the byte that follows tag 0, mapped through
	/// UnitConverter.DashStyleName. The attribute carries its own closing '&gt;'. Under the "w14:"
	/// prefix the attribute name takes the w14 prefix too. Each repeated tag 0 appends another
	/// attribute.
	/// </summary>
	internal int WriteValAttribute()
	{
		int result = ResultCodes.int_2;
		long endPosition = class121_0.method_116() + class121_0.method_99() + 4;
		class121_0.method_92(1L);
		byte tag;
		while (true)
		{
			tag = class121_0.method_93();
			if (tag == UnitConverter.ElementEndMarker)
			{
				break;
			}
			if (tag == 0)
			{
				if (NamespacePrefix == "w14:")
				{
					stringBuilder_0.Append(" w14:val=\"" + UnitConverter.DashStyleName(class121_0.method_93()) + "\">");
				}
				else
				{
					stringBuilder_0.Append(" val=\"" + UnitConverter.DashStyleName(class121_0.method_93()) + "\">");
				}
			}
		}
		class121_0.method_90(endPosition);
		return result;
	}

	/// <summary>
	/// Writes a shape's geometry. Type byte 1 gives a preset geometry and 2 a custom one. Any other
	/// type byte writes nothing. The method returns the result of the last list writer it called,
	/// or int_2 when none ran.
	/// </summary>
	internal int WriteShapeGeometry()
	{
		int result = ResultCodes.int_2;
		long endPosition = class121_0.method_116() + class121_0.method_99() + 4;
		if (class121_0.method_116() < endPosition)
		{
			byte geometryType = class121_0.method_93();
			if (1 == geometryType)
			{
				stringBuilder_0.Append("<a:prstGeom>");
				// The preset end is the position after its length value plus the length, with no
				// extra 4 as in the outer record.
				long presetLength = class121_0.method_99();
				long presetEnd = class121_0.method_116() + presetLength;
				class121_0.method_92(1L);
				byte tag;
				while (true)
				{
					tag = class121_0.method_93();
					if (tag == UnitConverter.ElementEndMarker)
					{
						break;
					}
					if (tag == 0)
					{
						// The preset name is escaped for XML. TrimTrailingBracket runs before the
						// attribute, which then brings its own closing '>'.
						string text = class121_0.method_108();
						TrimTrailingBracket();
						stringBuilder_0.Append(" prst=\"" + SecurityElement.Escape(text) + "\">");
					}
				}
				// Sub-records up to presetEnd are read one type byte at a time. Only type 0, the
				// adjust-value list, produces output.
				while (class121_0.method_116() < presetEnd)
				{
					if (class121_0.method_93() == 0)
					{
						stringBuilder_0.Append("<a:avLst>");
						result = WriteGuideList();
						stringBuilder_0.Append("</a:avLst>");
					}
				}
				stringBuilder_0.Append("</a:prstGeom>");
			}
			else if (2 == geometryType)
			{
				stringBuilder_0.Append("<a:custGeom>");
				long customLength = class121_0.method_99();
				long customEnd = class121_0.method_116() + customLength;
				// Sub-record types 0 to 5 map to avLst, gdLst, ahLst, cxnLst, pathLst and rect.
				// The list writers seek to their own end before returning, and WriteTextRect stops
				// after its end marker, so the loop picks up at the next type byte.
				while (class121_0.method_116() < customEnd)
				{
					switch (class121_0.method_93())
					{
					case 0:
						stringBuilder_0.Append("<a:avLst>");
						result = WriteGuideList();
						stringBuilder_0.Append("</a:avLst>");
						break;
					case 1:
						stringBuilder_0.Append("<a:gdLst>");
						result = WriteGuideList();
						stringBuilder_0.Append("</a:gdLst>");
						break;
					case 2:
						stringBuilder_0.Append("<a:ahLst>");
						result = WriteAdjustHandleList();
						stringBuilder_0.Append("</a:ahLst>");
						break;
					case 3:
						stringBuilder_0.Append("<a:cxnLst>");
						result = WriteConnectionList();
						stringBuilder_0.Append("</a:cxnLst>");
						break;
					case 4:
						stringBuilder_0.Append("<a:pathLst>");
						result = WritePathList();
						stringBuilder_0.Append("</a:pathLst>");
						break;
					case 5:
						// The rect element is left open so WriteTextRect can add its four
						// attributes before "/>" closes it.
						stringBuilder_0.Append("<a:rect ");
						result = WriteTextRect();
						stringBuilder_0.Append("/>");
						break;
					}
				}
				stringBuilder_0.Append("</a:custGeom>");
			}
		}
		return result;
	}

	/// <summary>
	/// Reads escaped strings keyed 0 to 3 and writes them as l, t, b and r, in that order. All four
	/// keys must be present or the lookup throws, and a repeated key makes Add throw. The position
	/// and length read at the start are consumed without being kept, and reading stops at the end
	/// marker.
	/// </summary>
	internal int WriteTextRect()
	{
		int result = ResultCodes.int_2;
		class121_0.method_116();
		class121_0.method_99();
		class121_0.method_92(1L);
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		byte tag;
		while (true)
		{
			tag = class121_0.method_93();
			if (tag == UnitConverter.ElementEndMarker)
			{
				break;
			}
			dictionary.Add(tag, SecurityElement.Escape(class121_0.method_108()));
		}
		stringBuilder_0.Append(" l=\"" + dictionary[0] + "\" t=\"" + dictionary[1] + "\" b=\"" + dictionary[2] + "\" r=\"" + dictionary[3] + "\" ");
		return result;
	}

	/// <summary>
	/// Writes each path of a path list. A path starts with a type byte, a length and one skipped
	/// byte. Tagged attributes come next, then sub-records holding the drawing commands. After each
	/// path the reader moves to pathEnd, and after the whole list to endPosition.
	/// </summary>
	internal int WritePathList()
	{
		int result = ResultCodes.int_2;
		long endPosition = class121_0.method_116() + class121_0.method_99() + 4;
		// The path count follows the list length. A count of 0 or less writes no paths.
		long pathCount = class121_0.method_99();
		for (int i = 0; i < pathCount; i++)
		{
			class121_0.method_93();
			long pathLength = class121_0.method_99();
			long pathEnd = class121_0.method_116() + pathLength;
			class121_0.method_92(1L);
			stringBuilder_0.Append("<a:path");
			byte tag;
			while (true)
			{
				tag = class121_0.method_93();
				if (tag == UnitConverter.ElementEndMarker)
				{
					break;
				}
				switch (tag)
				{
				case 0:
					TrimTrailingBracket();
					stringBuilder_0.Append(" extrusionOk=\"" + (class121_0.method_95() ? "1" : "0") + "\">");
					break;
				case 1:
					TrimTrailingBracket();
					// A fill byte of 4 writes "none", and every other value writes "norm".
					stringBuilder_0.Append(" fill=\"" + ((class121_0.method_93() == 4) ? "none" : "norm") + "\">");
					break;
				case 2:
					TrimTrailingBracket();
					stringBuilder_0.Append(" h=\"" + class121_0.method_99().ToString() + "\">");
					break;
				case 3:
					TrimTrailingBracket();
					stringBuilder_0.Append(" stroke=\"" + (class121_0.method_95() ? "1" : "0") + "\">");
					break;
				case 4:
					TrimTrailingBracket();
					stringBuilder_0.Append(" w=\"" + class121_0.method_99().ToString() + "\">");
					break;
				}
			}
			while (class121_0.method_116() < pathEnd)
			{
				// Sub-record type 0 holds the command list. After 4 skipped bytes, the command
				// count is read with method_98.
				if (class121_0.method_93() == 0)
				{
					class121_0.method_92(4L);
					long commandCount = class121_0.method_98();
					for (int j = 0; j < commandCount; j++)
					{
						// For each command, 5 bytes are skipped before the command-type byte.
						// commandEnd again covers the length value plus 4.
						class121_0.method_92(5L);
						byte commandType = class121_0.method_93();
						long commandEnd = class121_0.method_116() + class121_0.method_99() + 4;
						// Command type 3 is skipped whole without output. Types 1, 2, 4 and 6 are
						// written. Any other type reads its fields but writes nothing before the
						// seek to commandEnd.
						if (commandType == 3)
						{
							class121_0.method_90(commandEnd);
						}
						else
						{
							class121_0.method_92(1L);
							Dictionary<byte, string> dictionary = new Dictionary<byte, string>();
							byte pointTag;
							while (true)
							{
								pointTag = class121_0.method_93();
								if (pointTag == UnitConverter.ElementEndMarker)
								{
									break;
								}
								// Indexer assignment is used here, not Add, so a repeated point
								// tag keeps its last value instead of throwing.
								dictionary[pointTag] = SecurityElement.Escape(class121_0.method_108());
							}
							// Point tags come in pairs, even for x and odd for y. moveTo and lnTo
							// use tags 0 to 1, quadBezTo 0 to 3 and cubicBezTo 0 to 5. A missing
							// tag throws at the lookup.
							switch (commandType)
							{
							case 1:
								stringBuilder_0.Append("<a:moveTo >");
								stringBuilder_0.Append("<a:pt x =\"" + dictionary[0] + "\" y=\"" + dictionary[1] + "\"/>");
								stringBuilder_0.Append("</a:moveTo >");
								break;
							case 2:
								stringBuilder_0.Append("<a:lnTo >");
								stringBuilder_0.Append("<a:pt x =\"" + dictionary[0] + "\" y=\"" + dictionary[1] + "\"/>");
								stringBuilder_0.Append("</a:lnTo >");
								break;
							case 4:
								stringBuilder_0.Append("<a:cubicBezTo >");
								stringBuilder_0.Append("<a:pt x =\"" + dictionary[0] + "\" y=\"" + dictionary[1] + "\"/>");
								stringBuilder_0.Append("<a:pt x =\"" + dictionary[2] + "\" y=\"" + dictionary[3] + "\"/>");
								stringBuilder_0.Append("<a:pt x =\"" + dictionary[4] + "\" y=\"" + dictionary[5] + "\"/>");
								stringBuilder_0.Append("</a:cubicBezTo >");
								break;
							case 6:
								stringBuilder_0.Append("<a:quadBezTo >");
								stringBuilder_0.Append("<a:pt x =\"" + dictionary[0] + "\" y=\"" + dictionary[1] + "\"/>");
								stringBuilder_0.Append("<a:pt x =\"" + dictionary[2] + "\" y=\"" + dictionary[3] + "\"/>");
								stringBuilder_0.Append("</a:quadBezTo >");
								break;
							}
							// Seeking to commandEnd keeps the next command aligned, however many
							// bytes the tag loop read.
							class121_0.method_90(commandEnd);
						}
					}
				}
			}
			stringBuilder_0.Append("</a:path>");
			class121_0.method_90(pathEnd);
		}
		class121_0.method_90(endPosition);
		return result;
	}

	/// <summary>
	/// Writes each connection site as &lt;a:cxn&gt;, with tag 2 as the angle and tags 0 and 1 as
	/// the position. For each connection, one byte and then 5 more are skipped before the tags.
	/// Tags 0 to 2 must all be present and unique, because Add throws on duplicates and the lookup
	/// throws on missing keys.
	/// </summary>
	internal int WriteConnectionList()
	{
		int result = ResultCodes.int_2;
		long endPosition = class121_0.method_116() + class121_0.method_99() + 4;
		long connectionCount = class121_0.method_99();
		for (int i = 0; i < connectionCount; i++)
		{
			class121_0.method_93();
			class121_0.method_92(5L);
			Dictionary<int, string> dictionary = new Dictionary<int, string>();
			byte tag;
			while (true)
			{
				tag = class121_0.method_93();
				if (tag == UnitConverter.ElementEndMarker)
				{
					break;
				}
				dictionary.Add(tag, SecurityElement.Escape(class121_0.method_108()));
			}
			stringBuilder_0.Append("<a:cxn ang=\"" + dictionary[2] + "\"><a:pos x =\"" + dictionary[0] + "\" y = \"" + dictionary[1] + "\"/></a:cxn>");
		}
		class121_0.method_90(endPosition);
		return result;
	}

	/// <summary>
	/// Writes adjust handles. After one byte and 4 skipped bytes, a handle-type byte picks the
	/// element: 2 writes ahXY, and any other value writes ahPolar. Both read tags 0 to 7 the same
	/// way: 0 and 1 are the position, 2 and 3 the guide references, 4 and 5 the maxima, and 6 and 7
	/// the minima. All eight tags must be present.
	/// </summary>
	internal int WriteAdjustHandleList()
	{
		int result = ResultCodes.int_2;
		long endPosition = class121_0.method_116() + class121_0.method_99() + 4;
		long handleCount = class121_0.method_99();
		for (int i = 0; i < handleCount; i++)
		{
			class121_0.method_93();
			class121_0.method_92(4L);
			byte handleType = class121_0.method_93();
			class121_0.method_92(5L);
			Dictionary<int, string> dictionary = new Dictionary<int, string>();
			byte tag;
			while (true)
			{
				tag = class121_0.method_93();
				if (tag == UnitConverter.ElementEndMarker)
				{
					break;
				}
				dictionary.Add(tag, SecurityElement.Escape(class121_0.method_108()));
			}
			if (handleType == 2)
			{
				stringBuilder_0.Append("<a:ahXY gdRefX=\"" + dictionary[2] + "\" gdRefY=\"" + dictionary[3] + "\" maxX=\"" + dictionary[4] + "\" maxY=\"" + dictionary[5] + "\" minX=\"" + dictionary[6] + "\" minY=\"" + dictionary[7] + "\" ><a:pos x=\"" + dictionary[0] + "\" y=\"" + dictionary[1] + "\"/></a:ahXY>");
			}
			else
			{
				stringBuilder_0.Append("<a:ahPolar gdRefAng=\"" + dictionary[2] + "\" gdRefR=\"" + dictionary[3] + "\" maxAng=\"" + dictionary[4] + "\" maxR=\"" + dictionary[5] + "\" minAng=\"" + dictionary[6] + "\" minR=\"" + dictionary[7] + "\" ><a:pos x=\"" + dictionary[0] + "\" y=\"" + dictionary[1] + "\"/></a:ahPolar>");
			}
		}
		class121_0.method_90(endPosition);
		return result;
	}

	/// <summary>
	/// Writes each guide as an a:gd element with name and fmla attributes. 6 bytes are skipped
	/// before each guide's tags.
	/// </summary>
	internal int WriteGuideList()
	{
		int result = ResultCodes.int_2;
		long endPosition = class121_0.method_116() + class121_0.method_99() + 4;
		long guideCount = class121_0.method_99();
		if (guideCount > 0)
		{
			for (int i = 0; i < guideCount; i++)
			{
				stringBuilder_0.Append("<a:gd ");
				class121_0.method_92(6L);
				// The formula is built separately from the builder, so the name attribute always
				// comes before fmla in the output, whatever the tag order.
				string text = "";
				byte tag;
				while (true)
				{
					tag = class121_0.method_93();
					if (tag == UnitConverter.ElementEndMarker)
					{
						break;
					}
					if (tag == 0)
					{
						stringBuilder_0.Append(" name=\"" + SecurityElement.Escape(class121_0.method_108()) + "\"");
						continue;
					}
					if (tag == 1)
					{
						// The tag 1 value is cast to byte before UnitConverter.FormulaOperatorName
						// turns it into the operator word. The cast keeps only the low 8 bits, so
						// 257 maps like 1.
						long formulaOperator = class121_0.method_99();
						text += UnitConverter.FormulaOperatorName((byte)formulaOperator);
						continue;
					}
					if (tag > 1)
					{
						// At this point the tag is always above 1, so each operand gets a leading
						// space. For example, operator "op" followed by operands "w" and "2" gives
						// "op w 2". If no tag 1 came first, the formula starts with a space.
						text += " ";
					}
					text += class121_0.method_108();
				}
				// The whole formula is escaped once, when it is written, not operand by operand.
				stringBuilder_0.Append(" fmla=\"" + SecurityElement.Escape(text) + "\"/>");
			}
		}
		class121_0.method_90(endPosition);
		return result;
	}

	/// <summary>
	/// Writes the off, ext, chOff and chExt elements, plus flip and rotation attributes. Each
	/// element is split over two tags: the even tag opens it with the first value, and the odd tag
	/// adds the second value and "/&gt;". Tags 0/1, 2/3, 4/5 and 6/7 must therefore arrive as
	/// adjacent pairs for the output to be well formed.
	/// </summary>
	internal int WriteTransform()
	{
		int result = ResultCodes.int_2;
		long endPosition = class121_0.method_116() + class121_0.method_99() + 4;
		class121_0.method_92(1L);
		byte tag;
		while (true)
		{
			tag = class121_0.method_93();
			if (tag == UnitConverter.ElementEndMarker)
			{
				break;
			}
			switch (tag)
			{
			case 0:
			{
				long offsetX = class121_0.method_99();
				stringBuilder_0.Append("<a:off x=\"" + offsetX.ToString() + "\"");
				break;
			}
			case 1:
			{
				long offsetY = class121_0.method_99();
				stringBuilder_0.Append(" y=\"" + offsetY.ToString() + "\"/>");
				break;
			}
			case 2:
			{
				long extentX = class121_0.method_99();
				stringBuilder_0.Append("<a:ext cx=\"" + extentX.ToString() + "\"");
				break;
			}
			case 3:
			{
				long extentY = class121_0.method_99();
				stringBuilder_0.Append(" cy=\"" + extentY.ToString() + "\"/>");
				break;
			}
			case 4:
			{
				long childOffsetX = class121_0.method_99();
				stringBuilder_0.Append("<a:chOff x=\"" + childOffsetX.ToString() + "\"");
				break;
			}
			case 5:
			{
				long childOffsetY = class121_0.method_99();
				stringBuilder_0.Append(" y=\"" + childOffsetY.ToString() + "\"/>");
				break;
			}
			case 6:
			{
				long childExtentX = class121_0.method_99();
				stringBuilder_0.Append("<a:chExt cx=\"" + childExtentX.ToString() + "\"");
				break;
			}
			case 7:
			{
				long childExtentY = class121_0.method_99();
				stringBuilder_0.Append(" cy=\"" + childExtentY.ToString() + "\"/>");
				break;
			}
			// A flip attribute is written only when its flag is true; false writes nothing. The
			// flips and rot are attached through TrimTrailingBracket to the tag that ends the
			// builder. They rely on being read before any child element is appended.
			case 8:
				if (class121_0.method_95())
				{
					TrimTrailingBracket();
					stringBuilder_0.Append(" flipH=\"" + 1 + "\">");
				}
				break;
			case 9:
				if (class121_0.method_95())
				{
					TrimTrailingBracket();
					stringBuilder_0.Append(" flipV=\"" + 1 + "\">");
				}
				break;
			case 10:
			{
				// Convert.ToInt32 turns the read value into the integer written as rot.
				int rotation = Convert.ToInt32(class121_0.method_99());
				TrimTrailingBracket();
				stringBuilder_0.Append(" rot=\"" + rotation.ToString() + "\">");
				break;
			}
			}
		}
		class121_0.method_90(endPosition);
		return result;
	}

	/// <summary>
	/// Writes one lock attribute for each record type 0 to 5: 1 for true and 0 for false. Each
	/// attribute re-closes the tag with '&gt;'. Unknown record types write nothing and still return
	/// int_2.
	/// </summary>
	internal int WriteLocks(byte recordType, long length)
	{
		int result = ResultCodes.int_2;
		switch (recordType)
		{
		case 0:
			TrimTrailingBracket();
			if (class121_0.method_95())
			{
				stringBuilder_0.Append(" noChangeAspect=\"" + 1.ToString() + "\">");
			}
			else
			{
				stringBuilder_0.Append(" noChangeAspect=\"" + 0.ToString() + "\">");
			}
			break;
		case 1:
			TrimTrailingBracket();
			if (class121_0.method_95())
			{
				stringBuilder_0.Append(" noDrilldown=\"" + 1.ToString() + "\">");
			}
			else
			{
				stringBuilder_0.Append(" noDrilldown=\"" + 0.ToString() + "\">");
			}
			break;
		case 2:
			TrimTrailingBracket();
			if (class121_0.method_95())
			{
				stringBuilder_0.Append(" noGrp=\"" + 1.ToString() + "\">");
			}
			else
			{
				stringBuilder_0.Append(" noGrp=\"" + 0.ToString() + "\">");
			}
			break;
		case 3:
			TrimTrailingBracket();
			if (class121_0.method_95())
			{
				stringBuilder_0.Append(" noMove=\"" + 1.ToString() + "\">");
			}
			else
			{
				stringBuilder_0.Append(" noMove=\"" + 0.ToString() + "\">");
			}
			break;
		case 4:
			TrimTrailingBracket();
			if (class121_0.method_95())
			{
				stringBuilder_0.Append(" noResize=\"" + 1.ToString() + "\">");
			}
			else
			{
				stringBuilder_0.Append(" noResize=\"" + 0.ToString() + "\">");
			}
			break;
		case 5:
			TrimTrailingBracket();
			if (class121_0.method_95())
			{
				stringBuilder_0.Append(" noSelect=\"" + 1.ToString() + "\">");
			}
			else
			{
				stringBuilder_0.Append(" noSelect=\"" + 0.ToString() + "\">");
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Writes the id, name, hidden, title and descr attributes by record type. Strings are read
	/// using the record length. None of these attributes appends '&gt;', so the element stays open
	/// for later output. Unknown types return int_2.
	/// </summary>
	internal int WriteDrawingProperties(byte recordType, long length)
	{
		int result = ResultCodes.int_2;
		switch (recordType)
		{
		case 0:
		{
			int id = class121_0.method_99();
			stringBuilder_0.Append(" id=\"" + id.ToString() + "\"");
			break;
		}
		case 1:
		{
			string name = class121_0.method_109(Convert.ToInt32(length));
			stringBuilder_0.Append(" name=\"" + SecurityElement.Escape(name) + "\"");
			break;
		}
		case 2:
			if (class121_0.method_95())
			{
				stringBuilder_0.Append(" hidden=\"" + 1.ToString() + "\"");
			}
			else
			{
				stringBuilder_0.Append(" hidden=\"" + 0.ToString() + "\"");
			}
			break;
		case 3:
		{
			string title = class121_0.method_109(Convert.ToInt32(length));
			stringBuilder_0.Append(" title=\"" + SecurityElement.Escape(title) + "\"");
			break;
		}
		case 4:
		{
			string description = class121_0.method_109(Convert.ToInt32(length));
			// '<' and '>' are removed from the description before escaping. So "a<b>c" is written
			// as "abc", while '&' and quotes are still escaped.
			stringBuilder_0.Append(" descr=\"" + SecurityElement.Escape(description.Replace("<", "").Replace(">", "")) + "\"");
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// Writes the inline distT and distB attributes and the effect extent. Types 0 and 1 truncate a
	/// value from method_100. Types 3 and 4 scale a method_99 value by
	/// UnitConverter.RevolutionPerAngleUnit before truncating, so two encodings produce the same
	/// attributes. Unknown types return int_2.
	/// </summary>
	internal int WriteInlineDistances(byte recordType, long length)
	{
		int result = ResultCodes.int_2;
		switch (recordType)
		{
		case 0:
		{
			long distance = (long)class121_0.method_100();
			TrimTrailingBracket();
			stringBuilder_0.Append(" distT=\"" + distance.ToString() + "\">");
			break;
		}
		case 1:
		{
			long distance = (long)class121_0.method_100();
			TrimTrailingBracket();
			stringBuilder_0.Append(" distB=\"" + distance.ToString() + "\">");
			break;
		}
		case 2:
			stringBuilder_0.Append("<wp:effectExtent ");
			// The effect extent is a nested record set. ReadValueRecords hands its fields to
			// WriteEffectExtent, and "/> " then closes the element.
			result = ReadValueRecords(length, WriteEffectExtent);
			stringBuilder_0.Append("/> ");
			break;
		case 3:
		{
			// The cast to long truncates toward zero: a product of 12.9 writes 12, and -12.9
			// writes -12.
			long distance = (long)((double)class121_0.method_99() * UnitConverter.RevolutionPerAngleUnit);
			TrimTrailingBracket();
			stringBuilder_0.Append(" distT=\"" + distance.ToString() + "\">");
			break;
		}
		case 4:
		{
			long distance = (long)((double)class121_0.method_99() * UnitConverter.RevolutionPerAngleUnit);
			TrimTrailingBracket();
			stringBuilder_0.Append(" distB=\"" + distance.ToString() + "\">");
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// Writes the wrap distL and distR attributes, the wrapText attribute named through
	/// UnitConverter.WrapTextName, and a nested wrap polygon. Distances follow the same two
	/// encodings as WriteInlineDistances. Unknown types return int_2.
	/// </summary>
	internal int WriteWrapDistances(byte recordType, long length)
	{
		int result = ResultCodes.int_2;
		switch (recordType)
		{
		case 0:
		{
			long distance = (long)class121_0.method_100();
			TrimTrailingBracket();
			stringBuilder_0.Append(" distL=\"" + distance.ToString() + "\">");
			break;
		}
		case 1:
		{
			long distance = (long)class121_0.method_100();
			TrimTrailingBracket();
			stringBuilder_0.Append(" distR=\"" + distance.ToString() + "\">");
			break;
		}
		case 2:
		{
			byte wrapText = class121_0.method_93();
			TrimTrailingBracket();
			stringBuilder_0.Append(" wrapText=\"" + UnitConverter.WrapTextName(wrapText) + "\">");
			break;
		}
		case 3:
			stringBuilder_0.Append("<wp:wrapPolygon>");
			// The polygon body is another nested record set, handled field by field by
			// WriteWrapPolygon between the opening and closing tags.
			result = ReadValueRecords(length, WriteWrapPolygon);
			stringBuilder_0.Append("</wp:wrapPolygon>");
			break;
		case 4:
		{
			long distance = (long)((double)class121_0.method_99() * UnitConverter.RevolutionPerAngleUnit);
			TrimTrailingBracket();
			stringBuilder_0.Append(" distL=\"" + distance.ToString() + "\">");
			break;
		}
		case 5:
		{
			long distance = (long)((double)class121_0.method_99() * UnitConverter.RevolutionPerAngleUnit);
			TrimTrailingBracket();
			stringBuilder_0.Append(" distR=\"" + distance.ToString() + "\">");
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// Handles one polygon field. Type 0 sets edited. Type 1 opens wp:start and fills its x and y
	/// through WriteStartPoint. Type 2 passes its nested records to WriteLineTo, which writes one
	/// lineTo element per point.
	/// </summary>
	internal int WriteWrapPolygon(byte recordType, long length)
	{
		int result = ResultCodes.int_2;
		switch (recordType)
		{
		case 0:
			TrimTrailingBracket();
			if (class121_0.method_95())
			{
				stringBuilder_0.Append(" edited=\"" + 1.ToString() + "\">");
			}
			else
			{
				stringBuilder_0.Append(" edited=\"" + 0.ToString() + "\">");
			}
			break;
		case 1:
			stringBuilder_0.Append("<wp:start ");
			result = ReadValueRecords(length, WriteStartPoint);
			stringBuilder_0.Append("/>");
			break;
		case 2:
			result = ReadValueRecords(length, WriteLineTo);
			break;
		}
		return result;
	}

	/// <summary>
	/// Only a nested type 3 record makes a lineTo element, whose coordinates come from
	/// WriteStartPoint. Any other type returns int_3 without reading.
	/// </summary>
	internal int WriteLineTo(byte recordType, long length)
	{
		int result = ResultCodes.int_2;
		if (recordType == 3)
		{
			stringBuilder_0.Append("<wp:lineTo ");
			result = ReadValueRecords(length, WriteStartPoint);
			stringBuilder_0.Append("/>");
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	/// <summary>
	/// Serves both wp:start and wp:lineTo. Type 2 gives x and type 3 gives y, each scaled by
	/// RevolutionPerAngleUnit and truncated to int. Attributes appear in stream order, so y can
	/// come before x. Any other type returns int_3.
	/// </summary>
	internal int WriteStartPoint(byte recordType, long length)
	{
		int result = ResultCodes.int_2;
		switch (recordType)
		{
		case 3:
		{
			int y = (int)((double)class121_0.method_99() * UnitConverter.RevolutionPerAngleUnit);
			stringBuilder_0.Append(" y=\"" + y.ToString() + "\"");
			break;
		}
		case 2:
		{
			int x = (int)((double)class121_0.method_99() * UnitConverter.RevolutionPerAngleUnit);
			stringBuilder_0.Append(" x=\"" + x.ToString() + "\"");
			break;
		}
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Writes anchor distances. Types 0 to 3 give distL, distT, distR and distB from method_100.
	/// Types 6 to 9 give the same attributes from method_99, scaled by RevolutionPerAngleUnit. Type
	/// 4 gives wrapText and type 5 a nested effect extent. Any other type returns int_3.
	/// </summary>
	internal int WriteAnchorDistances(byte recordType, long length)
	{
		int result = ResultCodes.int_2;
		switch (recordType)
		{
		case 0:
		{
			long distance = (long)class121_0.method_100();
			TrimTrailingBracket();
			stringBuilder_0.Append(" distL=\"" + distance.ToString() + "\">");
			break;
		}
		case 1:
		{
			long distance = (long)class121_0.method_100();
			TrimTrailingBracket();
			stringBuilder_0.Append(" distT=\"" + distance.ToString() + "\">");
			break;
		}
		case 2:
		{
			long distance = (long)class121_0.method_100();
			TrimTrailingBracket();
			stringBuilder_0.Append(" distR=\"" + distance.ToString() + "\">");
			break;
		}
		case 3:
		{
			long distance = (long)class121_0.method_100();
			TrimTrailingBracket();
			stringBuilder_0.Append(" distB=\"" + distance.ToString() + "\">");
			break;
		}
		case 4:
		{
			byte wrapText = class121_0.method_93();
			TrimTrailingBracket();
			stringBuilder_0.Append(" wrapText=\"" + UnitConverter.WrapTextName(wrapText) + "\">");
			break;
		}
		case 5:
			stringBuilder_0.Append("<wp:effectExtent ");
			result = ReadValueRecords(length, WriteEffectExtent);
			stringBuilder_0.Append("/> ");
			break;
		case 6:
		{
			long distance = (long)((double)class121_0.method_99() * UnitConverter.RevolutionPerAngleUnit);
			TrimTrailingBracket();
			stringBuilder_0.Append(" distL=\"" + distance.ToString() + "\">");
			break;
		}
		case 7:
		{
			long distance = (long)((double)class121_0.method_99() * UnitConverter.RevolutionPerAngleUnit);
			TrimTrailingBracket();
			stringBuilder_0.Append(" distT=\"" + distance.ToString() + "\">");
			break;
		}
		case 8:
		{
			long distance = (long)((double)class121_0.method_99() * UnitConverter.RevolutionPerAngleUnit);
			TrimTrailingBracket();
			stringBuilder_0.Append(" distR=\"" + distance.ToString() + "\">");
			break;
		}
		case 9:
		{
			long distance = (long)((double)class121_0.method_99() * UnitConverter.RevolutionPerAngleUnit);
			TrimTrailingBracket();
			stringBuilder_0.Append(" distB=\"" + distance.ToString() + "\">");
			break;
		}
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Appends the l, t, r and b attributes. Types 0 to 3 multiply a method_100 value by
	/// HundredthsOfDegreePerRevolution and truncate it. Types 4 to 7 write the method_99 value
	/// unscaled. Any other type returns int_3.
	/// </summary>
	internal int WriteEffectExtent(byte recordType, long length)
	{
		int result = ResultCodes.int_2;
		switch (recordType)
		{
		case 0:
		{
			long left = (long)((double)class121_0.method_100() * UnitConverter.HundredthsOfDegreePerRevolution);
			stringBuilder_0.Append(" l=\"" + left.ToString() + "\"");
			break;
		}
		case 1:
		{
			long top = (long)((double)class121_0.method_100() * UnitConverter.HundredthsOfDegreePerRevolution);
			stringBuilder_0.Append(" t=\"" + top.ToString() + "\"");
			break;
		}
		case 2:
		{
			long right = (long)((double)class121_0.method_100() * UnitConverter.HundredthsOfDegreePerRevolution);
			stringBuilder_0.Append(" r=\"" + right.ToString() + "\"");
			break;
		}
		case 3:
		{
			long bottom = (long)((double)class121_0.method_100() * UnitConverter.HundredthsOfDegreePerRevolution);
			stringBuilder_0.Append(" b=\"" + bottom.ToString() + "\"");
			break;
		}
		case 4:
		{
			long left = class121_0.method_99();
			stringBuilder_0.Append(" l=\"" + left.ToString() + "\"");
			break;
		}
		case 5:
		{
			long top = class121_0.method_99();
			stringBuilder_0.Append(" t=\"" + top.ToString() + "\"");
			break;
		}
		case 6:
		{
			long right = class121_0.method_99();
			stringBuilder_0.Append(" r=\"" + right.ToString() + "\"");
			break;
		}
		case 7:
		{
			long bottom = class121_0.method_99();
			stringBuilder_0.Append(" b=\"" + bottom.ToString() + "\"");
			break;
		}
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Appends cx and cy. Types 0 and 1 are scaled by HundredthsOfDegreePerRevolution and
	/// truncated, while types 2 and 3 are written as read. Any other type returns int_3.
	/// </summary>
	internal int WriteExtent(byte recordType, long length)
	{
		int result = ResultCodes.int_2;
		switch (recordType)
		{
		case 0:
		{
			long width = (long)((double)class121_0.method_100() * UnitConverter.HundredthsOfDegreePerRevolution);
			stringBuilder_0.Append(" cx=\"" + width.ToString() + "\"");
			break;
		}
		case 1:
		{
			long height = (long)((double)class121_0.method_100() * UnitConverter.HundredthsOfDegreePerRevolution);
			stringBuilder_0.Append(" cy=\"" + height.ToString() + "\"");
			break;
		}
		case 2:
		{
			long width = class121_0.method_99();
			stringBuilder_0.Append(" cx=\"" + width.ToString() + "\"");
			break;
		}
		case 3:
		{
			long height = class121_0.method_99();
			stringBuilder_0.Append(" cy=\"" + height.ToString() + "\"");
			break;
		}
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Type 0 writes relativeFrom, named through UnitConverter, and closes the tag with '&gt;'.
	/// Type 1 writes wp:align text. Type 2 writes wp:posOffsetEmu from a method_99 value scaled by
	/// HundredthsOfDegreePerRevolution. Type 3 writes a method_100 value truncated without scaling.
	/// Type 4 writes wp:posOffset as read. Any other type returns int_3.
	/// </summary>
	internal int WriteVerticalPosition(byte recordType, long length)
	{
		int result = ResultCodes.int_2;
		switch (recordType)
		{
		case 0:
		{
			string relativeFrom = UnitConverter.VerticalRelativeFromName(class121_0.method_93());
			stringBuilder_0.Append(" relativeFrom = \"" + relativeFrom + "\">");
			break;
		}
		case 1:
		{
			string alignment = UnitConverter.VerticalAlignmentName(class121_0.method_93());
			stringBuilder_0.Append("<wp:align>");
			stringBuilder_0.Append(alignment);
			stringBuilder_0.Append("</wp:align>");
			break;
		}
		case 2:
		{
			long offset = class121_0.method_99();
			stringBuilder_0.Append("<wp:posOffsetEmu>");
			stringBuilder_0.Append(((long)((double)offset * UnitConverter.HundredthsOfDegreePerRevolution)).ToString());
			stringBuilder_0.Append("</wp:posOffsetEmu>");
			break;
		}
		case 3:
			stringBuilder_0.Append("<wp:pctPosVOffset>");
			stringBuilder_0.Append(((long)class121_0.method_100()).ToString());
			stringBuilder_0.Append("</wp:pctPosVOffset>");
			break;
		case 4:
		{
			long offset = class121_0.method_99();
			stringBuilder_0.Append("<wp:posOffset>");
			stringBuilder_0.Append(offset);
			stringBuilder_0.Append("</wp:posOffset>");
			break;
		}
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Horizontal layout of WriteVerticalPosition, using the horizontal name lookups and
	/// wp:pctPosHOffset. Any other type returns int_3.
	/// </summary>
	internal int WriteHorizontalPosition(byte recordType, long length)
	{
		int result = ResultCodes.int_2;
		switch (recordType)
		{
		case 0:
		{
			string relativeFrom = UnitConverter.HorizontalRelativeFromName(class121_0.method_93());
			stringBuilder_0.Append(" relativeFrom=\"" + relativeFrom + "\">");
			break;
		}
		case 1:
		{
			string alignment = UnitConverter.HorizontalAlignmentName(class121_0.method_93());
			stringBuilder_0.Append("<wp:align>");
			stringBuilder_0.Append(alignment);
			stringBuilder_0.Append("</wp:align>");
			break;
		}
		case 2:
		{
			long offset = class121_0.method_99();
			stringBuilder_0.Append("<wp:posOffsetEmu>");
			stringBuilder_0.Append(((long)((double)offset * UnitConverter.HundredthsOfDegreePerRevolution)).ToString());
			stringBuilder_0.Append("</wp:posOffsetEmu>");
			break;
		}
		case 3:
			stringBuilder_0.Append("<wp:pctPosHOffset>");
			// The method_100 value is multiplied by HundredthsOfDegreePerRevolution before
			// truncation to long.
			stringBuilder_0.Append(((long)(class121_0.method_100() * UnitConverter.HundredthsOfDegreePerRevolution)).ToString());
			stringBuilder_0.Append("</wp:pctPosHOffset>");
			break;
		case 4:
		{
			long offset = class121_0.method_99();
			stringBuilder_0.Append("<wp:posOffset>");
			stringBuilder_0.Append(offset);
			stringBuilder_0.Append("</wp:posOffset>");
			break;
		}
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}
}
