/*
 * Reads XML font and document-setting data into the shared `document`. `ReadVbaData` fills
 * `VbaData` with three-attribute entries. `ReadDocEvents` fills `DocEvents` with element names.
 * `ReadFontTable` opens its own reader over a stream and hands each matching child element to
 * `ReadFontInfo`, which builds one `FontInfo` and updates the font substitution table. Every
 * method follows one pattern: advance to the first element, then repeatedly `Read` and
 * `SkipWhitespace` until a stop local name appears. Only element nodes are acted on along the way.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using WelriTec.Documents;

internal partial class ShapeXmlReader:IDisposable
{
	/// <summary>
	/// Each child element whose local name matches becomes a `NameEntry` filled from three
	/// namespaced attributes; `GetAttribute` yields null for any that are absent, and that null is
	/// passed on unchanged.
	/// </summary>
	private void ReadVbaData(XmlReader xr)
	{
		if(xr==null)
			throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("",18));
		while(xr.NodeType!=XmlNodeType.Element)
			xr.Read();
		if(xr.LocalName!=Spire.CompoundFile.Doc.ClipboardData.b("",18))
			throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b("",18));
		SkipWhitespace(xr);
		while(xr.LocalName!=Spire.CompoundFile.Doc.ClipboardData.b("",18))
		{
			if(xr.NodeType==XmlNodeType.Element)
			{
				string xmlLocalName=xr.LocalName;
				if(xmlLocalName==spr1196.vro(24))
				{
					NameEntry m=new NameEntry();
					m.Alias(xr.GetAttribute(spr1196.vro(16),spr1196.vro(17)));
					m.Tag(xr.GetAttribute(spr1196.vro(29),spr1196.vro(30)));
					m.Label(xr.GetAttribute(spr1196.vro(33),spr1196.vro(34)));
					this.document.VbaData.Add(m);
				}
			}
			// Reading and then skipping whitespace keeps the loop on meaningful nodes, so the stop
			// test sees element and end-element names rather than whitespace text.
			xr.Read();
			SkipWhitespace(xr);
		}
	}

	/// <summary>
	/// Unlike the other readers, the root name is not checked. The local name of every element node
	/// before the stop name is appended in document order, duplicates included.
	/// </summary>
	private void ReadDocEvents(XmlReader xr)
	{
		if(xr==null)
			throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("",12));
		while(xr.NodeType!=XmlNodeType.Element)
			xr.Read();
		SkipWhitespace(xr);
		while(xr.LocalName!=spr1196.vro(18))
		{
			if(xr.NodeType==XmlNodeType.Element)
			{
				this.document.DocEvents.Add(xr.LocalName);
			}
			xr.Read();
			SkipWhitespace(xr);
		}
	}

	private void ReadFontTable(Stream stream)
	{
		XmlReader xr=TextFormatHelpers.OpenXmlReader(stream);
		if(xr==null)
			throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("",9));
		while(xr.NodeType!=XmlNodeType.Element)
			xr.Read();
		if(xr.LocalName!=Spire.CompoundFile.Doc.ClipboardData.b("",9))
			throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b("",9));
		// A self-closing root has no children and no end tag, so returning here stops the loop
		// from reading past the root.
		if(xr.IsEmptyElement)
			return;
		xr.Read();
		SkipWhitespace(xr);
		while(xr.LocalName!=Spire.CompoundFile.Doc.ClipboardData.b("",9))
		{
			if(xr.NodeType==XmlNodeType.Element)
			{
				string name=xr.LocalName;
				if(name==spr1196.vro(34))
				{
					string idIndex=xr.GetAttribute(spr1196.vro(16),spr1196.vro(17));
					// `ReadFontInfo` shares this reader and consumes the font's children. When it
					// returns, the reader sits where that loop stopped, and the `Read` below moves
					// past it.
					ReadFontInfo(xr,idIndex);
				}
			}
			xr.Read();
			SkipWhitespace(xr);
		}
	}

	private void ReadFontInfo(XmlReader xr,string fontName)
	{
		if(xr==null)
			throw new Exception(spr1196.vro(30));
		while(xr.NodeType!=XmlNodeType.Element)
			xr.Read();
		if(xr.LocalName!=Spire.CompoundFile.Doc.ClipboardData.b("",7))
			throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b("",7));
		if(xr.IsEmptyElement)
			return;
		xr.Read();
		SkipWhitespace(xr);
		// `FontInfo` is only created once the element is known to have content, so a self-closing
		// font element registers nothing.
		FontInfo info=new FontInfo(document,fontName);
		while(xr.LocalName!=spr1196.vro(32))
		{
			if(xr.NodeType==XmlNodeType.Element)
			{
				string name=xr.LocalName;
				if(name==spr1196.vro(36))
				{
					string substitute=xr.GetAttribute(spr1196.vro(16),spr1196.vro(17));
					info.AltName(substitute);
					// If the same font name appears again, its substitute replaces the earlier
					// one, so the last one read wins.
					if(!document.FontSubstitutionTable.ContainsKey(fontName)
						)
					{
						document.FontSubstitutionTable.Add(fontName,
							substitute);
					}
					else
						document.FontSubstitutionTable[fontName]=substitute;
				}
				else if(name==spr1196.vro(35))
					ReadEmbeddedFont(xr,info,EmbeddedFontStyle.Bold);
				else if(name==spr1196.vro(27))
					ReadEmbeddedFont(xr,info,EmbeddedFontStyle.BoldItalic);
				else if(name==spr1196.vro(25))
					ReadEmbeddedFont(xr,info,EmbeddedFontStyle.Italic);
				else if(name==spr1196.vro(24))
					ReadEmbeddedFont(xr,info,EmbeddedFontStyle.Regular);
				else if(name==spr1196.vro(23))
				{
					string s=xr.GetAttribute(spr1196.vro(20),spr1196.vro(17));
					info.Charset(ParseHexByte(s));
				}
				else if(name==spr1196.vro(21))
				{
					// The 24-byte buffer holds six attributes of 4 bytes each, decoded at offsets
					// 0, 4, 8, 12, 16 and 20.
					info.Signature(new byte[24]);
					string sig0=xr.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("",7),Spire.CompoundFile.Doc.ClipboardData.b("",7));
					HexDecodeBackward(sig0,info.Signature(),0);
					string sig1=xr.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("",7),Spire.CompoundFile.Doc.ClipboardData.b("",7));
					HexDecodeBackward(sig1,info.Signature(),4);
					string sig2=xr.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("",7),Spire.CompoundFile.Doc.ClipboardData.b("",7));
					HexDecodeBackward(sig2,info.Signature(),8);
					string sig3=xr.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("",7),Spire.CompoundFile.Doc.ClipboardData.b("",7));
					HexDecodeBackward(sig3,info.Signature(),12);
					string sig4=xr.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("",7),Spire.CompoundFile.Doc.ClipboardData.b("",7));
					HexDecodeBackward(sig4,info.Signature(),16);
					string sig5=xr.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("",7),Spire.CompoundFile.Doc.ClipboardData.b("",7));
					HexDecodeBackward(sig5,info.Signature(),20);
				}
				else if(name==spr1196.vro(22))
				{
					string s=xr.GetAttribute(
						spr1196.vro(20),
						spr1196.vro(17));
					// The 10-byte buffer is filled from offset 0 by a single hex attribute.
					info.Panose(new byte[10]);
					HexDecodeForward(s,info.Panose(),0);
				}
				else if(name==spr1196.vro(31))
				{
					string s=xr.GetAttribute(
						spr1196.vro(20),
						spr1196.vro(17));
					info.Family(ParseFontFamily(s));
				}
				else if(name==Spire.CompoundFile.Doc.ClipboardData.b("",7))
				{
					string s=xr.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("",7),Spire.CompoundFile.Doc.ClipboardData.b("",7));
					// The parsed on/off value is negated before it is stored as the `TrueType`
					// flag.
					info.TrueType(!ParseOnOffValue(s));
				}
				else if(name==Spire.CompoundFile.Doc.ClipboardData.b("",7))
				{
					string s=xr.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("",7),Spire.CompoundFile.Doc.ClipboardData.b("",7));
					info.Pitch(ParseFontPitch(s));
				}
			}
			xr.Read();
			SkipWhitespace(xr);
		}
		// The font is handed to `FontInfoList` only after its loop ends, so an exception partway
		// through leaves it out.
		document.FontInfoList.ila(info);
	}
}
