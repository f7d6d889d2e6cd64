using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

internal class TableAssembler {
	private const short MaxByteCode = 255;
	private const short PositiveRangeStart = 248;
	private const short NegativeRangeEnd = 247;
	private const short NegativeRangeStart = 239;
	private const short WordCode = 238;

	public static byte[] BuildFontFile(byte[] fontData, byte[] glyphData, byte[] pushData) {
		byte[] result;
		using (MemoryStream stream = new MemoryStream(fontData))
		{
			BinaryFontReader reader = new BinaryFontReader(stream);
			reader.mcz();
			reader.mcz(PdfNamedAction.b("", 15));
			FontHeaderReader header = FontHeaderReader.ahsm(reader.mcv());
			reader.mcz(PdfNamedAction.b("", 15));
			HeadTableData headData = new HeadTableData(reader.mcv());
			reader.mcz(PdfNamedAction.b("", 15));
			HorizontalHeaderData horizontalHeader = new HorizontalHeaderData(reader.mcv());
			reader.mcz(PdfNamedAction.b("", 15));
			CompactTable metrics = new CompactTable(reader.mcv(), horizontalHeader.alks, headData.atia);
			PackageWriter writer = new PackageWriter(reader.mcx().vco);
			foreach (TableEntry entry in reader.mcy().GetValueList())
			{
				string tableName = entry.allp;
				int tableIndex;
				if (tableName != null)
				{
					if (LookupTables.StringIndexTableAvtn == null)
					{
						Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
						dictionary.Add(PdfNamedAction.b("㘑", 15), 0);
						dictionary.Add(PdfNamedAction.b("㘒", 15), 1);
						dictionary.Add(PdfNamedAction.b("㘔", 15), 2);
						dictionary.Add(PdfNamedAction.b("㘕", 15), 3);
						dictionary.Add(PdfNamedAction.b("㘖", 15), 4);
						dictionary.Add(PdfNamedAction.b("㘗", 15), 5);
						LookupTables.StringIndexTableAvtn = dictionary;
					}
					if (LookupTables.StringIndexTableAvtn.TryGetValue(tableName, out tableIndex))
					{
						switch (tableIndex)
						{
							case 0:
								writer.AddEntry(entry.allp, DecodeDeviceMetrics(reader.mcx(entry.allp), headData.atia, header.ahsg, metrics));
								continue;
							case 1:
								writer.AddEntry(entry.allp, DecodeVerticalMetrics(reader.mcx(entry.allp)));
								continue;
							case 2:
								writer.AddEntry(entry.allp, DecodeControlValues(reader.mcx(entry.allp)));
								continue;
							case 3:
							case 5:
								continue;
							case 4:
								PackedStreamWriter.Write(writer, reader.mcx(entry.allp), glyphData, pushData, header);
								continue;
						}
					}
				}
				writer.AddEntry(entry.allp, reader.mcx(entry.allp));
			}
			writer.AddEntry(PdfNamedAction.b("", 15), header.mcr());
			result = writer.ToBytes();
		}
		return result;
	}

	private static byte[] DecodeControlValues(byte[] data) {
		byte[] result;
		using (MemoryStream input = new MemoryStream(data))
		{
			BigEndianReader reader = new BigEndianReader(input);
			ushort count = reader.ReadUInt16();
			using (MemoryStream output = new MemoryStream(count * 2))
			{
				BigEndianWriter writer = new BigEndianWriter(output);
				short previous = 0;
				for (int index = 0; index < count; index++)
				{
					short code = reader.ReadByte();
					int value;
					if (code < WordCode)
					{
						value = previous + code;
					}
					else if (code >= PositiveRangeStart && code <= MaxByteCode)
					{
						short low = reader.ReadByte();
						value = previous + (WordCode * (code - PositiveRangeStart + 1) + low);
					}
					else if (code >= NegativeRangeStart && code <= NegativeRangeEnd)
					{
						short low = reader.ReadByte();
						value = previous + -(WordCode * (code - NegativeRangeStart) + low);
					}
					else
					{
						value = previous + reader.ReadInt16();
					}
					if (value < -32768)
					{
						value += 65536;
					}
					else if (value > 32767)
					{
						value -= 65536;
					}
					writer.WriteInt16(value);
					previous = (short)value;
				}
				result = output.ToArray();
			}
		}
		return result;
	}

	private static byte[] DecodeDeviceMetrics(byte[] data, ushort glyphCount, ushort unitsPerEm, CompactTable metrics) {
		using (MemoryStream input = new MemoryStream(data))
		{
			BigEndianReader reader = new BigEndianReader(input);
			ushort version = reader.ReadUInt16();
			if (version == 65535)
			{
				using (MemoryStream output = new MemoryStream())
				{
					BigEndianWriter writer = new BigEndianWriter(output);
					writer.WriteUInt16(65535 - version);
					writer.WriteBytes(data, 2, data.Length - 2);
					return output.ToArray();
				}
			}
			GlyphSet glyphSet = new GlyphSet();
			glyphSet.ajji = version;
			glyphSet.ajjh = glyphCount;
			ushort recordCount = reader.ReadUInt16();
			glyphSet.ajjf = reader.ReadInt32();
			glyphSet.ajjg = new GlyphRecord[recordCount];
			for (int index = 0; index < recordCount; index++)
			{
				BytePair pair = BytePair.Read(reader);
				GlyphRecord record = new GlyphRecord();
				record.abic = pair.Low;
				record.abid = pair.High;
				record.abie = new byte[glyphCount];
				glyphSet.ajjg[index] = record;
			}
			VariableLengthReader valueReader = new VariableLengthReader(input);
			for (int recordIndex = 0; recordIndex < recordCount; recordIndex++)
			{
				for (int glyph = 0; glyph < glyphCount; glyph++)
				{
					int width = ((64 * glyphSet.ajjg[recordIndex].abid * metrics.GetEntry(glyph).anjq + unitsPerEm / 2) / unitsPerEm + 32) / 64;
					short delta = valueReader.ReadShort();
					glyphSet.ajjg[recordIndex].abie[glyph] = (byte)(width + delta);
				}
			}
			glyphSet.ajjj();
			return glyphSet.mcr();
		}
	}

	private static byte[] DecodeVerticalMetrics(byte[] data) {
		byte[] result;
		using (MemoryStream input = new MemoryStream(data))
		{
			BigEndianReader reader = new BigEndianReader(input);
			using (MemoryStream output = new MemoryStream())
			{
				BigEndianWriter writer = new BigEndianWriter(output);
				ushort version = reader.ReadUInt16();
				if (version == 65535 || version == 65534)
				{
					writer.WriteUInt16(65535 - version);
					writer.WriteBytes(data, 2, data.Length - 2);
					result = output.ToArray();
				}
				else
				{
					ushort groupCount = reader.ReadUInt16();
					ushort ratioCount = reader.ReadUInt16();
					writer.WriteUInt16((int)version);
					writer.WriteUInt16((int)groupCount);
					writer.WriteUInt16((int)ratioCount);
					writer.WriteBytes(reader.ReadBytes(ratioCount * 6));
					for (int group = 0; group < groupCount; group++)
					{
						ushort height = 8;
						ushort recordCount = reader.ReadUInt16();
						short maxScale = reader.ReadInt16();
						short minScale = reader.ReadInt16();
						ContourSet contourSet = new ContourSet();
						contourSet.anjo = new ContourPoint[recordCount];
						VariableLengthReader valueReader = new VariableLengthReader(input);
						for (int index = 0; index < recordCount; index++)
						{
							contourSet.anjo[index] = new ContourPoint();
							short heightDelta = valueReader.ReadShort();
							short maxDelta = valueReader.ReadShort();
							short minDelta = valueReader.ReadShort();
							contourSet.anjo[index].rww = (ushort)(height + heightDelta);
							int maxValue = (contourSet.anjo[index].rww * maxScale + 1024) / 2048;
							int minValue = -(contourSet.anjo[index].rww * minScale + 1024) / 2048;
							contourSet.anjo[index].rwu = (short)(maxValue + maxDelta);
							contourSet.anjo[index].rwv = (short)(minValue + minDelta);
							height++;
						}
						contourSet.anjp(writer);
					}
					result = output.ToArray();
				}
			}
		}
		return result;
	}
}

#if LANVODEX_024_JCC_DOMIMPLEMENTATION_COPY
internal class ContentNode2 : NamespaceResolverBase {
	private XmlNameTable nameTable;
	private XmlNamespaceManager namespaceManager;
	private ResourceResolver resolver;
	private string featureName;

	public ContentNode2(ResourceResolver resolver, string featureName) : this(new NameTable(), resolver, featureName)
	{
	}

	internal ContentNode2(XmlNameTable nameTable, ResourceResolver resolver, string featureName)
	{
		namespaceManager = new XmlNamespaceManager(nameTable);
		this.nameTable = nameTable;
		this.resolver = resolver;
		this.featureName = featureName;
	}

	public bool HasFeature(string feature, string version)
	{
		return featureName.Equals(feature, StringComparison.OrdinalIgnoreCase);
	}

	public DocumentTypeNode CreateDocumentType(string qualifiedName, string publicId, string systemId)
	{
		return new DocumentTypeNode(qualifiedName, publicId, systemId, null, null);
	}

	public Document2 CreateDocument(string namespaceUri, string qualifiedName, DocumentTypeNode documentType)
	{
		Document2 document;
		if (resolver != null)
		{
			document = resolver.__n5feceb66ffc86f38d952786c(this);
		}
		else
		{
			document = new Document2(this);
		}
		document.ajlu().AddNamespace("", namespaceUri);
		document.jna((Node3)documentType);
		return document;
	}

	public object CopyFrom(string feature, string version)
	{
		return this;
	}

	internal XmlNameTable GetNameTable()
	{
		return nameTable;
	}

	internal XmlNamespaceManager GetNamespaceManager()
	{
		return namespaceManager;
	}

	internal ResourceResolver GetResolver()
	{
		return resolver;
	}
}

#endif
internal class StructValueReader<T0> : ParserBase<T0> where T0 : struct {
	public override bool TryReadValue(CssToken A_0, out T0 A_1)
	{
		CssUnitHolder<T0> holder = EnumParser.xgk<T0>();
		return holder.__n3fdba35f04dc8c462986c992(A_0, out A_1);
	}

	public override T0 ReadValue(CssToken A_0)
	{
		T0 value;
		if (!TryReadValue(A_0, out value))
		{
			throw new ParseException2(A_0);
		}
		return value;
	}
}

#if LANVODEX_024_JCC_ADJACENTSELECTOR_COPY
internal class AdjacentSelector : CssSelector {
	public AdjacentSelector(CssToken token) : base(token)
	{
	}

	internal override bool Matches(ContextScope A_0)
	{
		DomNode node = A_0.GetScope();
		if (!CssSelector.HasAttribute(node, PdfNamedAction.b("㗬", 9)))
		{
			return false;
		}
		return CssSelector.HasAttributeValue(node, PdfNamedAction.b("㗬", 9), TokenValue());
	}
}

#endif
internal class PseudoElementKey {
	private readonly PseudoElementType elementType;
	private PseudoElementKey nextSibling;
	private PseudoElementKey previousSibling;

	public PseudoElementKey(PseudoElementType elementType)
	{
		this.elementType = elementType;
	}

	public PseudoElementKey GetNextSibling()
	{
		return nextSibling;
	}

	internal PseudoElementKey GetFirstSibling()
	{
		PseudoElementKey current = this;
		while (AreDifferent(current.previousSibling, null))
		{
			current = current.previousSibling;
		}
		return current;
	}

	internal PseudoElementKey GetLastSibling()
	{
		PseudoElementKey current = this;
		while (AreDifferent(current.nextSibling, null))
		{
			current = current.nextSibling;
		}
		return current;
	}

	public bool HasNextSibling()
	{
		return AreDifferent(nextSibling, null);
	}

	public PseudoElementType GetElementType()
	{
		return elementType;
	}

	internal PseudoElementKey SetNextSibling(PseudoElementKey sibling)
	{
		nextSibling = sibling;
		sibling.previousSibling = this;
		return nextSibling;
	}

	internal bool IsEquivalentTo(PseudoElementKey other)
	{
		if (GetElementType() != other.GetElementType())
		{
			return false;
		}
		if (HasNextSibling() != other.HasNextSibling())
		{
			if (other.HasNextSibling())
			{
				return false;
			}
			return true;
		}
		if (!HasNextSibling())
		{
			return true;
		}
		return GetNextSibling().IsEquivalentTo(other.GetNextSibling());
	}

	public static bool AreEqual(PseudoElementKey left, PseudoElementKey right)
	{
		if (object.ReferenceEquals(left, right))
		{
			return true;
		}
		if (object.ReferenceEquals(null, left))
		{
			return false;
		}
		if (object.ReferenceEquals(null, right))
		{
			return false;
		}
		return AreEquivalent(left, right);
	}

	public static bool AreDifferent(PseudoElementKey left, PseudoElementKey right)
	{
		return !AreEqual(left, right);
	}

	public override bool Equals(object obj)
	{
		if (object.ReferenceEquals(null, obj))
		{
			return false;
		}
		PseudoElementKey other = obj as PseudoElementKey;
		if (AreEqual(other, null))
		{
			return false;
		}
		return AreEquivalent(other, this);
	}

	internal PseudoElementKey Clone()
	{
		PseudoElementKey copy = new PseudoElementKey(GetElementType());
		if (HasNextSibling())
		{
			copy.SetNextSibling(GetNextSibling().Clone());
		}
		return copy;
	}

	private static bool AreEquivalent(PseudoElementKey left, PseudoElementKey right)
	{
		if (left.GetElementType() != right.GetElementType())
		{
			return false;
		}
		if (left.HasNextSibling() != right.HasNextSibling())
		{
			return false;
		}
		if (!left.HasNextSibling())
		{
			return true;
		}
		return AreEquivalent(left.GetNextSibling(), right.GetNextSibling());
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public override string ToString()
	{
		string text = string.Concat(PdfNamedAction.b("", 4), EnumParser.xgk<PseudoElementType>().__n6b51d431df5d7f141cbececc(GetElementType()));
		if (HasNextSibling())
		{
			text += nextSibling.ToString();
		}
		return text;
	}
}
