/*
 * Holds a reflection effect's alignment, blur, start and end alpha and position, direction, fade
 * direction, distance, skew, scale and rotate-with-shape flag, each optional, and converts them
 * between markup, XML and a binary record. Binary attribute ids run from 0 for alignment to 13 for
 * the flag, in the same order in ToBinary and ReadBinary, so a change to one must be made in the
 * other. Unset values are omitted from every output.
 */
using System.Xml;

/// <summary>
/// Reflection effect class
/// </summary>
class Reflection2 : EffectBase
{
	internal AlignmentPosition Alignment;

	internal int? BlurRadius;

	internal int? StartAlpha;

	internal int? EndAlpha;

	internal int? StartPosition;

	internal int? EndPosition;

	internal int? Direction;

	internal int? FadeDirection;

	internal int? Distance;

	internal int? SkewX;

	internal int? SkewY;

	internal bool? RotateWithShape;

	internal int? ScaleX;

	internal int? ScaleY;

	/// <summary>
	/// Default construction method
	/// </summary>
	internal Reflection2()
	{
	}

	/// <summary>
	/// Constructor
	/// </summary>
	internal Reflection2(string name)
		: base(name)
	{
	}

	/// <summary>
	/// Returns the XML string
	/// </summary>
	internal override string ToMarkup(string elementName)
	{
		stringBuilder_0.Append("<").Append(elementName);
		// Each helper gets the attribute name with its possibly null value. The order here differs
		// from WriteXml, and XML attribute order carries no meaning.
		vmethod_19("algn", Alignment);
		vmethod_23("blurRad", BlurRadius);
		vmethod_23("stA", StartAlpha);
		vmethod_23("endA", EndAlpha);
		vmethod_23("stPos", StartPosition);
		vmethod_23("endPos", EndPosition);
		vmethod_23("dir", Direction);
		vmethod_23("fadeDir", FadeDirection);
		vmethod_23("dist", Distance);
		vmethod_23("kx", SkewX);
		vmethod_23("ky", SkewY);
		vmethod_23("sx", ScaleX);
		vmethod_23("sy", ScaleY);
		vmethod_13("rotWithShape", RotateWithShape);
		stringBuilder_0.Append(" />");
		return stringBuilder_0.ToString();
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		stream.method_92(4L);
		stream.method_93();
		// num marks where this record ends: method_116() plus the int from method_99() plus 4,
		// with method_116() evaluated first. For 200 and 40 the end is 244.
		long num = stream.method_116() + stream.method_99() + 4;
		stream.method_92(1L);
		byte attributeId;
		while ((attributeId = stream.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (attributeId)
			{
			case 0:
				// A fresh AlignmentPosition is built from the code returned by method_94,
				// replacing any earlier one.
				Alignment = new AlignmentPosition();
				Alignment.FromCode(stream.method_94());
				break;
			case 1:
				BlurRadius = new int?(stream.method_99());
				break;
			case 2:
				StartAlpha = new int?(stream.method_99());
				break;
			case 3:
				EndAlpha = new int?(stream.method_99());
				break;
			case 4:
				StartPosition = new int?(stream.method_99());
				break;
			case 5:
				EndPosition = new int?(stream.method_99());
				break;
			case 6:
				Direction = new int?(stream.method_99());
				break;
			case 7:
				FadeDirection = new int?(stream.method_99());
				break;
			case 8:
				Distance = new int?(stream.method_99());
				break;
			case 9:
				SkewX = new int?(stream.method_99());
				break;
			case 10:
				SkewY = new int?(stream.method_99());
				break;
			case 11:
				ScaleX = new int?(stream.method_99());
				break;
			case 12:
				ScaleY = new int?(stream.method_99());
				break;
			case 13:
				// Id 13 is the only one read with method_95, matching the vmethod_12 call used for
				// the flag in ToBinary.
				RotateWithShape = new bool?(stream.method_95());
				break;
			}
		}
		stream.method_90(num);
	}

	internal override void WriteXml(ref XmlWriter writer)
	{
		// The attributes below follow a fixed order of their own, but readers match them by name,
		// so the order has no effect.
		writer.WriteStartElement("a", "reflection", UnitConverter.GetNamespaceUri("a"));
		if (BlurRadius.HasValue)
		{
			writer.WriteAttributeString("blurRad", BlurRadius.Value.ToString());
		}
		if (Distance.HasValue)
		{
			writer.WriteAttributeString("dist", Distance.Value.ToString());
		}
		if (Direction.HasValue)
		{
			writer.WriteAttributeString("dir", Direction.Value.ToString());
		}
		if (SkewX.HasValue)
		{
			writer.WriteAttributeString("kx", SkewX.Value.ToString());
		}
		if (SkewY.HasValue)
		{
			writer.WriteAttributeString("ky", SkewY.Value.ToString());
		}
		if (ScaleX.HasValue)
		{
			writer.WriteAttributeString("sx", ScaleX.Value.ToString());
		}
		if (ScaleY.HasValue)
		{
			writer.WriteAttributeString("sy", ScaleY.Value.ToString());
		}
		if (RotateWithShape.HasValue)
		{
			// XmlConvert.ToString gives "true" or "false", lowercase. ReadXml parses this value
			// through vmethod_0, not bool.Parse.
			writer.WriteAttributeString("rotWithShape", XmlConvert.ToString(RotateWithShape.Value));
		}
		if (FadeDirection.HasValue)
		{
			writer.WriteAttributeString("fadeDir", FadeDirection.Value.ToString());
		}
		// Alignment is written only when present and its string_0 is neither null nor empty, so an
		// alignment without text leaves no algn attribute.
		if (Alignment != null && !string.IsNullOrEmpty(Alignment.string_0))
		{
			writer.WriteAttributeString("algn", Alignment.string_0);
		}
		if (StartAlpha.HasValue)
		{
			writer.WriteAttributeString("stA", StartAlpha.Value.ToString());
		}
		if (StartPosition.HasValue)
		{
			writer.WriteAttributeString("stPos", StartPosition.Value.ToString());
		}
		if (EndAlpha.HasValue)
		{
			writer.WriteAttributeString("endA", EndAlpha.Value.ToString());
		}
		if (EndPosition.HasValue)
		{
			writer.WriteAttributeString("endPos", EndPosition.Value.ToString());
		}
		writer.WriteEndElement();
	}

	internal override byte[] ToBinary()
	{
		// Code 8 tags this record as the reflection among the effect codes used in these classes.
		class121_0.method_138(8);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		// Alignment goes first with id 0, written through vmethod_18 as FillOverlay writes its
		// blend.
		vmethod_18(0, Alignment);
		vmethod_20(1, BlurRadius);
		vmethod_20(2, StartAlpha);
		vmethod_20(3, EndAlpha);
		vmethod_20(4, StartPosition);
		vmethod_20(5, EndPosition);
		vmethod_20(6, Direction);
		vmethod_20(7, FadeDirection);
		vmethod_20(8, Distance);
		vmethod_20(9, SkewX);
		vmethod_20(10, SkewY);
		vmethod_20(11, ScaleX);
		vmethod_20(12, ScaleY);
		// The flag uses vmethod_12, the integers use vmethod_20 and alignment uses vmethod_18.
		// Each id pairs with its read call in ReadBinary.
		vmethod_12(13, RotateWithShape);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		class121_0.method_139();
		return class121_0.method_121();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			string localName;
			// Attributes may come in any order, and names not listed are ignored. int.Parse throws
			// for non-integer text or values outside the int range, leaving fields set before the
			// failure in place.
			switch (localName = attribute.LocalName)
			{
			case "kx":
				SkewX = new int?(int.Parse(attribute.Value));
				break;
			case "dist":
				Distance = new int?(int.Parse(attribute.Value));
				break;
			case "stPos":
				StartPosition = new int?(int.Parse(attribute.Value));
				break;
			case "ky":
				SkewY = new int?(int.Parse(attribute.Value));
				break;
			case "sx":
				ScaleX = new int?(int.Parse(attribute.Value));
				break;
			case "fadeDir":
				FadeDirection = new int?(int.Parse(attribute.Value));
				break;
			case "sy":
				ScaleY = new int?(int.Parse(attribute.Value));
				break;
			case "stA":
				StartAlpha = new int?(int.Parse(attribute.Value));
				break;
			case "algn":
				Alignment = new AlignmentPosition().SetAlignment(attribute.Value);
				break;
			case "rotWithShape":
				RotateWithShape = new bool?(vmethod_0(attribute.Value));
				break;
			case "endPos":
				EndPosition = new int?(int.Parse(attribute.Value));
				break;
			case "endA":
				EndAlpha = new int?(int.Parse(attribute.Value));
				break;
			case "dir":
				Direction = new int?(int.Parse(attribute.Value));
				break;
			case "blurRad":
				BlurRadius = new int?(int.Parse(attribute.Value));
				break;
			}
		}
	}
}
