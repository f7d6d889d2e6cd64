/// <summary>
/// Holds the text-body settings of a shape and converts them between the bodyPr XML element, a
/// tagged binary form and XML text again. Scalar settings live in nullable fields or small wrapper
/// objects, and null means the setting was absent. Nested parts are handed to their own classes:
/// the preset warp, auto-fit, 3D scene and 3D shape. LoadFromXml and ReadBinary fill the same
/// fields that ToBytes and ToXmlString write out. The tag numbers ToBytes writes are the ones
/// ReadBinary switches on, so the two lists must change together.
/// </summary>
internal class BodyProperties : ElementBase
{
	internal override void LoadFromXml(System.Xml.XmlNode node)
	{
		base.LoadFromXml(node);
		// Each known attribute creates or overwrites one field, and unknown attribute names fall
		// through the switch and are ignored. Enumerated values go into a fresh wrapper object
		// that takes the raw string through its Set...Name method. Boolean values go through
		// vmethod_0.
		foreach (object obj in node.Attributes)
		{
			System.Xml.XmlAttribute xmlAttribute = (System.Xml.XmlAttribute)obj;
			string localName = xmlAttribute.LocalName;
			switch (localName)
			{
			case "vertOverflow":
				this.VerticalOverflow = new TextOverflowMode();
				this.VerticalOverflow.SetOverflowName(xmlAttribute.Value);
				break;
			case "rtlCol":
				this.RightToLeftColumns = new bool?(this.vmethod_0(xmlAttribute.Value));
				break;
			case "anchor":
				this.Anchor = new TextAnchorValue();
				this.Anchor.method_0(xmlAttribute.Value);
				break;
			case "forceAA":
				this.ForceAntiAlias = new bool?(this.vmethod_0(xmlAttribute.Value));
				break;
			case "numCol":
				// int.Parse throws FormatException or OverflowException on a value that is not a
				// plain 32-bit integer, and the exception leaves LoadFromXml partway through. The
				// same holds for every other numeric attribute.
				this.ColumnCount = new int?(int.Parse(xmlAttribute.Value));
				break;
			case "rot":
				this.Rotation = new int?(int.Parse(xmlAttribute.Value));
				break;
			case "lIns":
				this.LeftInset = new int?(int.Parse(xmlAttribute.Value));
				break;
			case "bIns":
				this.BottomInset = new int?(int.Parse(xmlAttribute.Value));
				break;
			case "horzOverflow":
				this.HorizontalOverflow = new TextHorizontalOverflow();
				this.HorizontalOverflow.SetHorizontalOverflowName(xmlAttribute.Value);
				break;
			case "spcCol":
				this.ColumnSpacing = new int?(int.Parse(xmlAttribute.Value));
				break;
			case "rIns":
				this.RightInset = new int?(int.Parse(xmlAttribute.Value));
				break;
			case "wrap":
				this.Wrap = new TextWrapping();
				this.Wrap.SetWrapName(xmlAttribute.Value);
				break;
			case "upright":
				this.Upright = new bool?(this.vmethod_0(xmlAttribute.Value));
				break;
			case "compatLnSpc":
				this.CompatLineSpacing = new bool?(this.vmethod_0(xmlAttribute.Value));
				break;
			case "spcFirstLastPara":
				this.SpacingFirstLastPara = new bool?(this.vmethod_0(xmlAttribute.Value));
				break;
			case "fromWordArt":
				this.FromWordArt = new bool?(this.vmethod_0(xmlAttribute.Value));
				break;
			case "tIns":
				this.TopInset = new int?(int.Parse(xmlAttribute.Value));
				break;
			case "vert":
				this.Vertical = new TextVerticalType();
				this.Vertical.SetVerticalName(xmlAttribute.Value);
				break;
			case "anchorCtr":
				this.AnchorCenter = new bool?(this.vmethod_0(xmlAttribute.Value));
				break;
			}
		}
		// Children are matched by local name only, so the namespace prefix plays no part. A later
		// child of the same kind replaces an earlier one.
		foreach (object obj2 in node.ChildNodes)
		{
			System.Xml.XmlNode xmlNode = (System.Xml.XmlNode)obj2;
			string localName = xmlNode.LocalName;
			switch (localName)
			{
			case "sp3d":
				this.Shape3D = new Shape3D("a:sp3d");
				this.Shape3D.ReadXml(xmlNode);
				break;
			case "noAutofit":
			// The three auto-fit variants share the AutoFit field, so if several appear only the
			// last is kept. ShapeAutoFit is given the child node itself.
			case "normAutofit":
			case "spAutoFit":
				this.AutoFit = new ShapeAutoFit();
				this.AutoFit.vmethod_7(xmlNode);
				break;
			case "scene3d":
				this.Scene = new Scene3D("a:scene3d");
				this.Scene.ReadXml(xmlNode);
				break;
			case "flatTx":
			{
				// GetAttribute returns an empty string when z is missing, so a flatTx without z
				// leaves FlatTextZ as it was. FlatTextZ is the only thing kept from flatTx, so
				// such an element is not written back by ToXmlString.
				string attribute = ((System.Xml.XmlElement)xmlNode).GetAttribute("z");
				if (!string.IsNullOrEmpty(attribute))
				{
					this.FlatTextZ = new int?(int.Parse(attribute));
				}
				break;
			}
			case "prstTxWarp":
				this.PresetWarp = new PresetTextWarp();
				this.PresetWarp.vmethod_7(xmlNode);
				break;
			}
		}
	}

	internal override byte[] ToBytes()
	{
		// The layout is ElementBeginMarker, then attribute tags 0 to 19, then ElementEndMarker,
		// then child tags 0 to 3. ReadBinary uses the same numbers: for example, Rotation is tag
		// 11 and Wrap is tag 19 on both sides. FlatTextZ is a child element in XML but attribute
		// tag 0 here.
		this.class121_0.method_54(UnitConverter.ElementBeginMarker);
		this.class121_0.method_50(0, this.FlatTextZ);
		this.vmethod_17(1, this.Anchor);
		this.class121_0.method_58(2, this.AnchorCenter);
		this.class121_0.method_50(3, this.BottomInset);
		this.class121_0.method_58(4, this.CompatLineSpacing);
		this.class121_0.method_58(5, this.ForceAntiAlias);
		this.class121_0.method_58(6, this.FromWordArt);
		this.vmethod_17(7, this.HorizontalOverflow);
		this.class121_0.method_50(8, this.LeftInset);
		this.class121_0.method_50(9, this.ColumnCount);
		this.class121_0.method_50(10, this.RightInset);
		this.class121_0.method_50(11, this.Rotation);
		this.class121_0.method_58(12, this.RightToLeftColumns);
		this.class121_0.method_50(13, this.ColumnSpacing);
		this.class121_0.method_58(14, this.SpacingFirstLastPara);
		this.class121_0.method_50(15, this.TopInset);
		this.class121_0.method_58(16, this.Upright);
		this.vmethod_17(17, this.Vertical);
		this.vmethod_17(18, this.VerticalOverflow);
		this.vmethod_17(19, this.Wrap);
		this.class121_0.method_54(UnitConverter.ElementEndMarker);
		// These child tags must match the second loop of ReadBinary: 0 is the preset warp, 1
		// auto-fit, 2 the scene and 3 the 3D shape.
		this.method_10(0, this.PresetWarp);
		this.method_8(1, this.AutoFit);
		this.method_10(2, this.Scene);
		this.method_10(3, this.Shape3D);
		return this.class121_0.method_121();
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		// end is fixed before anything else is read, as method_116() plus the int from method_99()
		// plus 4. Both read loops compare method_116() against it, and the method finishes by
		// passing it to method_90.
		long end = stream.method_116() + (long)stream.method_99() + 4L;
		// One byte is stepped over before the attribute tags are read; ToBytes writes
		// ElementBeginMarker ahead of its attribute tags.
		stream.method_92(1L);
		for (;;)
		{
			// Attribute tags are read until ElementEndMarker. Fields that ToBytes writes with
			// method_50 are read back with method_99, and those written with method_58 are read
			// with method_95. The enumeration wrappers take a single byte from method_93.
			byte b = stream.method_93();
			if (b == UnitConverter.ElementEndMarker)
			{
				break;
			}
			switch (b)
			{
			case 0:
				this.FlatTextZ = new int?(stream.method_99());
				break;
			case 1:
				this.Anchor = new TextAnchorValue();
				this.Anchor.vmethod_1(stream.method_93());
				break;
			case 2:
				this.AnchorCenter = new bool?(stream.method_95());
				break;
			case 3:
				this.BottomInset = new int?(stream.method_99());
				break;
			case 4:
				this.CompatLineSpacing = new bool?(stream.method_95());
				break;
			case 5:
				this.ForceAntiAlias = new bool?(stream.method_95());
				break;
			case 6:
				this.FromWordArt = new bool?(stream.method_95());
				break;
			case 7:
				this.HorizontalOverflow = new TextHorizontalOverflow();
				this.HorizontalOverflow.ApplyHorizontalOverflowCode(stream.method_93());
				break;
			case 8:
				this.LeftInset = new int?(stream.method_99());
				break;
			case 9:
				this.ColumnCount = new int?(stream.method_99());
				break;
			case 10:
				this.RightInset = new int?(stream.method_99());
				break;
			case 11:
				this.Rotation = new int?(stream.method_99());
				break;
			case 12:
				this.RightToLeftColumns = new bool?(stream.method_95());
				break;
			case 13:
				this.ColumnSpacing = new int?(stream.method_99());
				break;
			case 14:
				this.SpacingFirstLastPara = new bool?(stream.method_95());
				break;
			case 15:
				this.TopInset = new int?(stream.method_99());
				break;
			case 16:
				this.Upright = new bool?(stream.method_95());
				break;
			case 17:
				this.Vertical = new TextVerticalType();
				this.Vertical.ApplyVerticalCode(stream.method_93());
				break;
			case 18:
				this.VerticalOverflow = new TextOverflowMode();
				this.VerticalOverflow.ApplyOverflowCode(stream.method_93());
				break;
			case 19:
				this.Wrap = new TextWrapping();
				this.Wrap.ApplyWrapCode(stream.method_93());
				break;
			}
		}
		// Child tags are read up to end. An unknown tag goes to method_115 and the loop continues.
		// Each known tag creates a fresh object, so a repeated tag keeps only the last one.
		while (stream.method_116() < end)
		{
			byte b3 = stream.method_93();
			switch (b3)
			{
			case 0:
				this.PresetWarp = new PresetTextWarp();
				this.PresetWarp.vmethod_10(stream);
				break;
			case 1:
				this.AutoFit = new ShapeAutoFit();
				this.AutoFit.vmethod_10(stream);
				break;
			case 2:
				this.Scene = new Scene3D("a:scene3d");
				this.Scene.ReadBinary(stream);
				break;
			case 3:
				this.Shape3D = new Shape3D("a:sp3d");
				this.Shape3D.ReadBinary(stream);
				break;
			default:
				stream.method_115();
				break;
			}
		}
		stream.method_90(end);
	}

	internal override string ToXmlString(string tagName)
	{
		// The opening tag uses the caller's tagName, and an end tag is always written separately,
		// even when no child part is set.
		this.stringBuilder_0.Append("<").Append(tagName);
		this.vmethod_19("vertOverflow", this.VerticalOverflow);
		this.vmethod_19("horzOverflow", this.HorizontalOverflow);
		this.vmethod_19("vert", this.Vertical);
		this.vmethod_19("wrap", this.Wrap);
		this.vmethod_19("anchor", this.Anchor);
		this.vmethod_23("rot", this.Rotation);
		this.vmethod_23("lIns", this.LeftInset);
		this.vmethod_23("tIns", this.TopInset);
		this.vmethod_23("bIns", this.BottomInset);
		this.vmethod_23("numCol", this.ColumnCount);
		this.vmethod_23("spcCol", this.ColumnSpacing);
		this.vmethod_13("spcFirstLastPara", this.SpacingFirstLastPara);
		this.vmethod_13("rtlCol", this.RightToLeftColumns);
		this.vmethod_13("fromWordArt", this.FromWordArt);
		this.vmethod_13("anchorCtr", this.AnchorCenter);
		this.vmethod_13("forceAA", this.ForceAntiAlias);
		this.vmethod_13("upright", this.Upright);
		this.vmethod_13("compatLnSpc", this.CompatLineSpacing);
		this.stringBuilder_0.Append(" >");
		if (this.PresetWarp != null)
		{
			this.stringBuilder_0.Append(this.PresetWarp.vmethod_5());
		}
		if (this.AutoFit != null)
		{
			this.stringBuilder_0.Append(this.AutoFit.vmethod_5());
		}
		if (this.Scene != null)
		{
			this.stringBuilder_0.Append(this.Scene.WriteXml());
		}
		if (this.Shape3D != null)
		{
			this.stringBuilder_0.Append(this.Shape3D.WriteXml());
		}
		if (this.FlatTextZ != null)
		{
			this.stringBuilder_0.Append("<a:flatTx");
			// FlatTextZ is written as a flatTx child after the 3D parts; for example, 5 gives
			// <a:flatTx z="5" ></a:flatTx>.
			this.stringBuilder_0.Append(" z=\"").Append(this.FlatTextZ).Append("\" >");
			this.stringBuilder_0.Append("</a:flatTx>");
		}
		// The closing tag is fixed to </a:bodyPr> and does not follow tagName.
		this.stringBuilder_0.Append("</a:bodyPr>");
		return this.stringBuilder_0.ToString();
	}

	internal PresetTextWarp PresetWarp;

	internal ShapeAutoFit AutoFit;

	internal Scene3D Scene;

	/// <summary>
	/// Null means no flatTx child was read or set, and ToXmlString then writes none.
	/// </summary>
	internal int? FlatTextZ;

	internal Shape3D Shape3D;

	internal TextAnchorValue Anchor;

	internal bool? AnchorCenter;

	internal int? BottomInset;

	internal bool? CompatLineSpacing;

	internal bool? ForceAntiAlias;

	internal bool? FromWordArt;

	internal TextHorizontalOverflow HorizontalOverflow;

	internal int? LeftInset;

	internal int? ColumnCount;

	internal int? RightInset;

	internal int? Rotation;

	internal bool? RightToLeftColumns;

	internal int? ColumnSpacing;

	internal bool? SpacingFirstLastPara;

	internal int? TopInset;

	internal bool? Upright;

	internal TextVerticalType Vertical;

	internal TextOverflowMode VerticalOverflow;

	internal TextWrapping Wrap;
}
