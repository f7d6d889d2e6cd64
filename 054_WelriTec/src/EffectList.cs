/*
 * Holds up to eight drawing effects, one per field, and moves them between XML, XML text and a
 * tagged binary form. Reading creates a fresh child object for each effect it finds and lets that
 * child read its own data; writing walks the eight fields in one fixed order. Binary tags 0 to 7
 * pair each field across Serialize and ReadBinary, so a tag number must be changed in both.
 */
using System.Xml;

internal class EffectList : ElementBase
{
	internal BlurEffect Blur;

	internal FillOverlay FillOverlay;

	internal GlowEffect Glow;

	internal OuterShadow InnerShadow;

	internal OuterShadowEffect OuterShadow;

	internal PresetShadowEffect PresetShadow;

	internal Reflection2 Reflection;

	internal SoftEdge SoftEdge;

	internal EffectList()
	{
	}

	internal EffectList(string name)
		: base(name)
	{
	}

	internal override byte[] Serialize()
	{
		// method_138 and method_139 bracket the tagged records; unlike the other elements here, no
		// ElementBeginMarker or ElementEndMarker byte is written.
		class121_0.method_138(1);
		method_10(0, Blur);
		method_10(1, FillOverlay);
		method_10(2, Glow);
		method_10(3, InnerShadow);
		method_10(4, OuterShadow);
		method_10(5, PresetShadow);
		method_10(6, Reflection);
		method_10(7, SoftEdge);
		class121_0.method_139();
		return class121_0.method_121();
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		long end;
		// The lead-in is method_92(4L) plus one method_93 byte, unlike the method_92(1L) used by
		// the other elements here.
		stream.method_92(4L);
		stream.method_93();
		// C# evaluates operands left to right, so method_116 is called before method_99; the loop
		// below stops once method_116 reaches this end.
		end = stream.method_116() + stream.method_99() + 4;
		while (stream.method_116() < end)
		{
			// A tag outside 0 to 7 matches no case and is passed over.
			switch (stream.method_93())
			{
			case 0:
				Blur = new BlurEffect("a:blur");
				Blur.ReadBinary(stream);
				break;
			case 1:
				FillOverlay = new FillOverlay("a:fillOverlay");
				FillOverlay.ReadBinary(stream);
				break;
			case 2:
				Glow = new GlowEffect("a:glow");
				Glow.ReadBinary(stream);
				break;
			case 3:
				InnerShadow = new OuterShadow("a:innerShdw");
				InnerShadow.ReadBinary(stream);
				break;
			case 4:
				OuterShadow = new OuterShadowEffect("a:outerShdw");
				OuterShadow.ReadBinary(stream);
				break;
			case 5:
				PresetShadow = new PresetShadowEffect();
				PresetShadow.ReadBinary(stream);
				break;
			case 6:
				Reflection = new Reflection2("a:reflection");
				Reflection.ReadBinary(stream);
				break;
			case 7:
				SoftEdge = new SoftEdge("a:softEdge");
				SoftEdge.ReadBinary(stream);
				break;
			}
		}
		stream.method_90(end);
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		// Children are matched on LocalName, so the prefix is ignored; unknown children are
		// skipped and a later duplicate replaces the earlier one.
		foreach (XmlNode child in node.ChildNodes)
		{
			switch (child.LocalName)
			{
			case "glow":
				Glow = new GlowEffect("a:glow");
				Glow.ReadXml(child);
				break;
			case "softEdge":
				SoftEdge = new SoftEdge("a:softEdge");
				SoftEdge.ReadXml(child);
				break;
			case "prstShdw":
				PresetShadow = new PresetShadowEffect("a:prstShdw");
				PresetShadow.ReadXml(child);
				break;
			case "blur":
				Blur = new BlurEffect("a:blur");
				Blur.ReadXml(child);
				break;
			case "innerShdw":
				InnerShadow = new OuterShadow("a:innerShdw");
				InnerShadow.ReadXml(child);
				break;
			case "reflection":
				Reflection = new Reflection2("a:reflection");
				Reflection.ReadXml(child);
				break;
			case "outerShdw":
				OuterShadow = new OuterShadowEffect("a:outerShdw");
				OuterShadow.ReadXml(child);
				break;
			case "fillOverlay":
				FillOverlay = new FillOverlay("a:fillOverlay");
				FillOverlay.ReadXml(child);
				break;
			}
		}
	}

	internal override string ToXml(string tagName)
	{
		stringBuilder_0.Append("<").Append(tagName).Append(">");
		vmethod_39(Blur, null);
		vmethod_39(FillOverlay, null);
		vmethod_39(Glow, null);
		vmethod_39(InnerShadow, null);
		vmethod_39(OuterShadow, null);
		vmethod_39(PresetShadow, null);
		vmethod_39(Reflection, null);
		vmethod_39(SoftEdge, null);
		stringBuilder_0.Append("</").Append(tagName).Append(">");
		return stringBuilder_0.ToString();
	}
}
