/*
 * Exposes the values of one XMP structure node as typed getters and setters. Each accessor builds
 * a key with PdfNamedAction.b and passes it to the inherited ᜇ to get an spr᷁. Getters then return
 * that object's ᜆ or ᜃ result, and setters hand the new value to its ᜀ. Setters reject null before
 * any lookup, so a failed call leaves the node untouched. The constructor forwards every argument
 * to XmpStructure, and the two overrides give the base its value name and namespace.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpLinkStructure : XmpStructure
{
	[global::System.Runtime.CompilerServices.SpecialName]
	public string GetTitle()
	{
		spr᷁ property = ᜇ(PdfNamedAction.b("䶊䔠㥫䦭䚟䘱䌳䄵䔷Ƕ䜹弻၈崾ᅀ穂႘᧳ᐕᳩᴛᷳᓡₓ⒕‗≙⍛♝〟∡㡣を16\u0017郏醙耛闝鑟阡쳀촂혂ꋟ닡용", 0));
		return property.ᜆ();
	}
	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetText(string value)
	{
		// This check runs first so a null string never reaches ᜀ; the exception's parameter name
		// is the same key used for the lookup below.
		if (value == null)
		{
			throw new global::System.ArgumentNullException(PdfNamedAction.b("嶘葚袜椞漠愢堤昦唨氪䬬挮든넰큲턴\ue772\ued54\ueed6\uf078\uf25a\uf45c\uf65e︠ﾢＤГЦТ≌⽎⥐→⅔", 13));
		}
		spr᷁ property = ᜇ(PdfNamedAction.b("嶘葚袜椞漠愢堤昦唨氪䬬挮든넰큲턴\ue772\ued54\ueed6\uf078\uf25a\uf45c\uf65e︠ﾢＤГЦТ≌⽎⥐→⅔", 13));
		property.ᜀ(value);
	}
	[global::System.Runtime.CompilerServices.SpecialName]
	public string GetDescription()
	{
		spr᷁ property = ᜇ(PdfNamedAction.b("宇啉圏冓輕塙栜罞漠禢忤幦돨塪쳬쵮", 16));
		return property.ᜆ();
	}
	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetTitle(string value)
	{
		if (value == null)
		{
			throw new global::System.ArgumentNullException(PdfNamedAction.b("宇啉圏冓輕塙栜罞漠禢忤幦돨塪쳬쵮䧰䃲平", 5));
		}
		spr᷁ property = ᜇ(PdfNamedAction.b("宇啉圏冓輕塙栜罞漠禢忤幦돨塪쳬쵮䧰䃲平", 5));
		property.ᜀ(value);
	}
	[global::System.Runtime.CompilerServices.SpecialName]
	public global::System.Uri GetLink()
	{
		// Unlike the string getters, the result comes from ᜃ, which is why this method can return
		// a Uri directly.
		spr᷁ property = ᜇ(PdfNamedAction.b("崏岑幓岕８倗崛嵝嵟嶡弣岧峩嶫崭삯등릳맵\ue737\uef39\uea3b\uea3d\uea3f\uea41\ue843\ue645\ue847\ue649\ue84b\ue74d\ue94f", 14));
		return property.ᜃ();
	}
	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetLink(global::System.Uri value)
	{
		if (value == null)
		{
			throw new global::System.ArgumentNullException(PdfNamedAction.b("崏岑幓岕８倗崛嵝嵟嶡", 3));
		}
		spr᷁ property = ᜇ(PdfNamedAction.b("崏岑幓岕８倗崛嵝嵟嶡", 3));
		property.ᜀ(value);
	}
	[global::System.Runtime.CompilerServices.SpecialName]
	protected override string ValueName()
	{
		return PdfNamedAction.b("囻ྫ获ࡵ㕷᳹\u082b嘝䕟\u0c21ᔣᐥ\u0a27㵩ᝫ扭ꉯࡱ\u0e33ᱵ紷猹Ⱅ㱽呿⹁⽃㱅≇╉≋㑍⩏", 15);
	}
	[global::System.Runtime.CompilerServices.SpecialName]
	protected override string ValueNamespace()
	{
		return PdfNamedAction.b("嚛呝钟啑", 1);
	}
	/// <summary>
	/// Every argument, including the insert flag, goes straight to XmpStructure; this type declares
	/// no fields of its own.
	/// </summary>
	internal XmpLinkStructure(global::LanvoDex.Xmp.XmpMetadata metadata, XmlNode parent, string prefix, string name, string namespaceUri, bool insert)
		: base(metadata, parent, prefix, name, namespaceUri, insert)
	{
	}
	protected override void InitializeEntities()
	{
	}
}
