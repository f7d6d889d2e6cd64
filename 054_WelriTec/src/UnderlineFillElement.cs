/*
 * Wraps one ColorElementWriter fill for underlined text, laid out like the highlight element: an
 * empty attribute block, then the fill as child tag 0 in binary.
 */
using System.Xml;

internal class UnderlineFillElement : ElementBase
{
	internal ColorElementWriter Fill;

	private UnderlineFillElement()
	{
		string_1 = "a";
		string_0 = "uFillTx";
		Fill = new ColorElementWriter();
	}

	internal UnderlineFillElement(string name)
		: base(name)
	{
		// Both constructors create Fill because ReadBinary fills the existing object rather than
		// making one.
		Fill = new ColorElementWriter();
	}

	internal override string ToXml(string tagName)
	{
		stringBuilder_0.Append("<").Append(tagName).Append(">");
		vmethod_39(Fill, null);
		stringBuilder_0.Append("</").Append(tagName).Append(">");
		return stringBuilder_0.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		Fill = new ColorElementWriter();
		Fill.method_15(node);
	}

	internal override byte[] Serialize()
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		method_8(0, Fill);
		return class121_0.method_121();
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		long end = stream.method_116() + stream.method_99() + 4;
		stream.method_92(1L);
		// No attributes are kept, so bytes are skipped up to the ElementEndMarker before the fill
		// record is looked for.
		do
		{
		}
		while (stream.method_93() != UnitConverter.ElementEndMarker);
		while (stream.method_116() < end)
		{
			if (stream.method_93() == 0)
			{
				Fill.ReadBinary(stream);
			}
		}
		stream.method_90(end);
	}
}
