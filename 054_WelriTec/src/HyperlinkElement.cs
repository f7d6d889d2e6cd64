/*
 * Models a hyperlink: a relationship id, four strings and three flags, plus an optional sound
 * child, converted between XML, XML text and a tagged binary form. In binary, tags 0 to 7 cover
 * the relationship id, the four strings and the three flags, and the sound follows the
 * ElementEndMarker as child tag 0. Strings default to empty and History to true, so an element
 * read without those attributes still writes complete values.
 */
using System.Security;
using System.Xml;

internal class HyperlinkElement : ElementBase
{
	internal HyperlinkSound Sound;

	internal string RelationshipId;

	internal bool HighlightClick;

	internal bool EndSound;

	internal string InvalidUrl = "";

	internal string Action = "";

	internal string TargetFrame = "";

	internal string Tooltip = "";

	internal bool History = true;

	internal HyperlinkElement()
	{
	}

	internal HyperlinkElement(string name)
		: base(name)
	{
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		long end;
		bool hasRelationship;
		string relationship;
		byte tag;
		end = stream.method_116() + stream.method_99() + 4;
		stream.method_92(1L);
		// hasRelationship records whether tag 0 was present; Serialize leaves tag 0 out when
		// RelationshipId is null, and then RelationshipId is not touched here.
		hasRelationship = false;
		relationship = string.Empty;
		while ((tag = stream.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 0:
				relationship = stream.method_108();
				hasRelationship = true;
				break;
			case 1:
				InvalidUrl = stream.method_108();
				break;
			case 2:
				Action = stream.method_108();
				break;
			case 3:
				TargetFrame = stream.method_108();
				break;
			case 4:
				Tooltip = stream.method_108();
				break;
			case 5:
				History = stream.method_95();
				break;
			case 6:
				HighlightClick = stream.method_95();
				break;
			case 7:
				EndSound = stream.method_95();
				break;
			}
		}
		// Child records follow the end marker; only tag 0, the sound, is read, and any other tag
		// byte is consumed and ignored.
		while (stream.method_116() < end)
		{
			if (stream.method_93() == 0)
			{
				Sound = new HyperlinkSound("snd");
				Sound.ReadBinary(stream);
			}
		}
		stream.method_90(end);
		// A relationship read from binary keeps the stored value, or "" when it is empty.
		if (hasRelationship)
		{
			if (relationship == string.Empty)
			{
				RelationshipId = "";
				return;
			}
			RelationshipId = relationship;
		}
	}

	internal override string ToXml(string tagName)
	{
		stringBuilder_0.Append("<").Append(tagName);
		// Every attribute is written even when empty, and each string goes through
		// SecurityElement.Escape so characters such as & and quotes become entities.
		stringBuilder_0.Append(" r:id=\"").Append(SecurityElement.Escape(RelationshipId)).Append("\"");
		stringBuilder_0.Append(" invalidUrl=\"").Append(SecurityElement.Escape(InvalidUrl)).Append("\"");
		stringBuilder_0.Append(" action=\"").Append(SecurityElement.Escape(Action)).Append("\"");
		stringBuilder_0.Append(" tgtFrame=\"").Append(SecurityElement.Escape(TargetFrame)).Append("\"");
		stringBuilder_0.Append(" tooltip=\"").Append(SecurityElement.Escape(Tooltip)).Append("\"");
		// Booleans are written as lower-case "true" or "false".
		stringBuilder_0.Append(" history=\"").Append(History.ToString().ToLowerInvariant()).Append("\"");
		stringBuilder_0.Append(" highlightClick=\"").Append(HighlightClick.ToString().ToLowerInvariant()).Append("\"");
		stringBuilder_0.Append(" endSnd=\"").Append(EndSound.ToString().ToLowerInvariant()).Append("\"");
		stringBuilder_0.Append(">");
		vmethod_39(Sound, null);
		stringBuilder_0.Append("</").Append(tagName).Append(">");
		return stringBuilder_0.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		// Children are read before attributes; they fill separate fields, so this order does not
		// change the result.
		foreach (XmlNode child in node.ChildNodes)
		{
			if (child.LocalName == "snd")
			{
				Sound = new HyperlinkSound("a:snd");
				Sound.ReadXml(child);
			}
		}
		foreach (XmlAttribute attribute in node.Attributes)
		{
			switch (attribute.LocalName)
			{
			case "invalidUrl":
				InvalidUrl = attribute.Value;
				break;
			case "tgtFrame":
				TargetFrame = attribute.Value;
				break;
			// Matching is on local name, so the r:id attribute arrives here as "id".
			case "id":
				RelationshipId = attribute.Value;
				break;
			case "history":
				History = ParseBool(attribute.Value);
				break;
			case "highlightClick":
				HighlightClick = ParseBool(attribute.Value);
				break;
			case "endSnd":
				EndSound = ParseBool(attribute.Value);
				break;
			case "tooltip":
				Tooltip = attribute.Value;
				break;
			case "action":
				Action = attribute.Value;
				break;
			}
		}
	}

	internal override byte[] Serialize()
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		// Tag 0 is skipped only for a null RelationshipId; an empty string is still written.
		if (RelationshipId != null)
		{
			class121_0.method_79(0, RelationshipId);
		}
		class121_0.method_79(1, InvalidUrl);
		class121_0.method_79(2, Action);
		class121_0.method_79(3, TargetFrame);
		class121_0.method_79(4, Tooltip);
		class121_0.method_57(5, History);
		class121_0.method_57(6, HighlightClick);
		class121_0.method_57(7, EndSound);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		method_10(0, Sound);
		return class121_0.method_121();
	}
}
