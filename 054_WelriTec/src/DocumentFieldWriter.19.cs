/*
 * Writes document fields as nested XML elements through the shared writer, using namespaceMap to
 * resolve each namespace. For picture fields, WriteField2 splits the field code into a path and
 * switches and writes the opening and instruction runs. It then takes a DocPicture from the field
 * range, or builds one from LoadImage, which fetches a URI over the web or reads a local file.
 * GetBookmarkName files a generated name under the header or footer that owns the field.
 * SkipFieldItems uses NextParagraphBase, which crosses paragraph boundaries, to set SkipDocxItem
 * on the separator, picture and end marks.
 */
using System;
using System.Collections.Generic;
using WelriTec.Fields;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec;
using System.IO;
using System.Net;

internal partial class DocumentFieldWriter:IDisposable
{
	private void WriteField2(Field field)
	{
		string code=field.pi();
		code=code.Trim();
		// Splitting on double quotes puts a quoted path at index 1, so INCLUDEPICTURE "a.png" \d
		// gives ["INCLUDEPICTURE ", "a.png", " \d"], with path a.png and switches " \d".
		string[] parts=code.Split(new char[]{'"'});
		string path=string.Empty;
		string switches=string.Empty;
		// In code-only mode no parsing happens, so path and switches both stay empty.
		bool writeCodeOnly=field.ph();
		if(!writeCodeOnly)
		{
			if(parts.Length>1)
			{
				path=parts[1];
			}
			else
			{
				// Without quotes the second space-separated token becomes the path, and later
				// tokens are joined without separators, so "X a.png \d \x" gives switches "\d\x".
				parts=code.Split(new char[]{' '});
				path=parts.Length>1?parts[1]:string.Empty;
			}
			for(int p=2;p<parts.Length;p++)
			{
				switches+=parts[p];
			}
			// A field with no path writes nothing, not even the opening run.
			if(string.IsNullOrEmpty(path))
			{
				return;
			}
		}
		if(switches.Contains(spr10.kj))
		{
			pendingBreak=false;
		}
		WriteEmptyField();
		writer.StartElementInNamespace(spr10.kj, namespaceMap[spr10.kj]);
		WriteCharacterProperties(field.CharacterFormat);
		writer.StartElementInNamespace(spr10.kj, namespaceMap[spr10.kj]);
		writer.WriteFullAttribute(spr10.kj, spr10.kj, spr10.kj, spr10.kj);
		// Code-only output writes the raw code and returns before any picture or bookmark output,
		// leaving currentObject unchanged.
		if(writeCodeOnly)
		{
			writer.AddText(field.Code);
			writer.EndElement();
			writer.EndElement();
			return;
		}
		writer.AddText(spr10.kj +path+ spr10.kj + switches);
		writer.EndElement();
		writer.EndElement();
		WriteEndTags();
		// From here on currentObject points at the field end, even when no image loads and the
		// method returns early.
		currentObject = field.End;
		bool found=false;
		DocPicture picture=null;
		string html=string.Empty;
		// A picture already in the field range is used first, and only the first one found; the
		// path is loaded only when the range has none.
		foreach(DocumentObject item in field.Range)
		{
			if(item is DocPicture)
			{
				picture=item as DocPicture;
				picture.aou(field.Owner);
				found=true;
				break;
			}
		}
		if(!found)
		{
			System.Drawing.Image image=LoadImage(path);
			if(image==null)
			{
				// When no image loads, the instruction runs and end tags are already written, but
				// no picture element follows.
				return;
			}
			picture=new DocPicture(field.Document);
			picture.LoadImage(image);
			picture.aou(field.Owner);
		}
		if(pendingBreak)
		{
			// The markup is built only while pendingBreak is still set, and the switch check above
			// can clear it.
			html=GetPictureMarkup(picture,false,null);
		}
		string id=GetBookmarkName(path,field);
		// Width and height sit between constant pieces, and Replace then swaps every occurrence of
		// one constant for another across the whole string.
		string style=spr10.ka +spr10.kb+ picture.Width + spr10.ka+spr10.kb+ picture.Height + spr10.ka+spr10.kc;
		style=style.Replace(spr10.ka,spr10.kd);
		writer.StartElementInNamespace(spr10.kj, namespaceMap[spr10.kj]);
		writer.StartElementInNamespace(spr10.kj, namespaceMap[spr10.kj]);
		writer.StartElementInNamespace(spr10.kj, namespaceMap[spr10.kj]);
		writer.WriteQualifiedAttribute(spr10.kj, style);
		writer.StartElementInNamespace(spr10.kj, namespaceMap[spr10.kj]);
		if(pendingBreak)
		{
			writer.WriteEncodedAttribute(spr10.kj,namespaceMap[spr10.kj],html);
			writer.WriteEncodedAttribute(spr10.kj,namespaceMap[spr10.kj],id);
		}
		else
		{
			writer.WriteEncodedAttribute(spr10.kj, namespaceMap[spr10.kj], id);
		}
		writer.EndElement();
		writer.EndElement();
		writer.EndElement();
		writer.EndElement();
	}

	public System.Drawing.Image LoadImage(string path)
	{
		// Strings that parse as relative or absolute URIs take the web path, where any exception,
		// including a 5000 ms timeout or undecodable data, becomes null.
		if(Uri.IsWellFormedUriString(path,UriKind.RelativeOrAbsolute))
		{
			try
			{
				HttpWebRequest request=(HttpWebRequest)WebRequest.Create(path);
				request.Timeout=5000;
				request.AllowWriteStreamBuffering=true;
				WebResponse response=request.GetResponse();
				Stream responseStream=response.GetResponseStream();
				// The response is copied into a MemoryStream and rewound, so Image.FromStream
				// decodes a seekable buffer from position 0.
				MemoryStream buffer=new MemoryStream();
				responseStream.CopyTo(buffer);
				buffer.Position=0;
				System.Drawing.Image image=System.Drawing.Image.FromStream(buffer);
				response.Close();
				return image;
			}
			catch(Exception)
			{
				return null;
			}
		}
		else if(File.Exists(path))
		{
			// Exceptions from Image.FromFile propagate only in this local-file branch.
			return System.Drawing.Image.FromFile(path);
		}
		else
		{
			return null;
		}
	}

	private void SkipFieldItems(Field field)
	{
		ParagraphBase separator=NextParagraphBase(field);
		ParagraphBase end=null;
		// The item straight after the field must be a separator mark, or nothing is flagged.
		if(separator==null || !(separator is FieldMark) || (separator as FieldMark).Type!=FieldMarkType.FieldSeparator)
		{
			return;
		}
		ParagraphBase picture=NextParagraphBase(separator);
		while(picture!=null && !(picture is DocPicture))
		{
			picture=NextParagraphBase(picture);
		}
		if(picture==null)
		{
			return;
		}
		end=NextParagraphBase(picture);
		while(end!=null && !(end is FieldMark && (end as FieldMark).Type==FieldMarkType.FieldEnd))
		{
			end=NextParagraphBase(end);
		}
		if(end==null)
		{
			return;
		}
		// Flags are set only after the separator, a picture and an end mark are all found, so a
		// partial match leaves every item unflagged.
		separator.SkipDocxItem=true;
		picture.SkipDocxItem=true;
		end.SkipDocxItem=true;
	}

	private string GetBookmarkName(string source,Field field)
	{
		source = spr10.kl + source;
		string name = NextGeneratedName();
		HeaderFooter owner=field.OwnerParagraph.aov();
		// Names for fields outside any header or footer go into the collection kls() returns.
		if(owner==null)
		{
			kls().Add(name,source);
			return name;
		}
		string key=string.Empty;
		// Every header and footer dictionary is scanned, and the last matching key is kept; with
		// no match, key stays string.Empty.
		foreach(HeaderFooterType type in headerFooters.Keys)
		{
			Dictionary<string, HeaderFooter> items=headerFooters[type];
			foreach(string itemKey in items.Keys)
			{
				if(items[itemKey]==owner)
				{
					key=itemKey;
				}
			}
		}
		if(klq().ContainsKey(key))
		{
			Dictionary<string,string> names=bookmarkNames[key];
			names.Add(name,source);
		}
		else
		{
			Dictionary<string,string> names=new Dictionary<string, string>();
			names.Add(name,source);
			klq().Add(key,names);
		}
		return name;
	}

	private ParagraphBase NextParagraphBase(ParagraphBase item)
	{
		if(item.NextSibling!=null)
		{
			return (item.NextSibling as ParagraphBase);
		}
		else
		{
			// At the end of a paragraph the search moves into later items of the owning text body,
			// starting at the index apm() returns. It skips empty paragraphs and returns null at
			// the first non-paragraph item.
			Paragraph paragraph=item.OwnerParagraph;
			int index=paragraph.apm();
			while(index< paragraph.OwnerTextBody.Items.Count)
			{
				IDocumentObject next=paragraph.OwnerTextBody.Items[index++];
				if(next is Paragraph)
				{
					if((next as Paragraph).Items.Count>0)
					{
						return (next as Paragraph).Items[0];
					}
				}
				else
				{
					return null;
				}
			}
		}
		return null;
	}

	private void WriteMergeField(Field field)
	{
		string prefix=null;
		// Address-block fields get a different instruction prefix from every other merge field.
		if(field.Type==FieldType.FieldAddressBlock)
		{
			prefix=spr10.kk;
		}
		else
		{
			prefix=spr10.kj;
		}
		writer.StartElementInNamespace(spr10.kj, namespaceMap[spr10.kj]);
		WriteCharacterProperties(field.CharacterFormat);
		writer.StartElementInNamespace(spr10.kj, namespaceMap[spr10.kj]);
		writer.WriteEncodedAttribute(spr10.kj,namespaceMap[spr10.kj],spr10.ko);
		if(field.IsLocked)
		{
			writer.WriteFullAttribute(spr10.kk, spr10.kk, namespaceMap[spr10.kk], spr10.kk);
		}
		writer.EndElement();
		writer.EndElement();
		writer.StartElementInNamespace(spr10.kj, namespaceMap[spr10.kj]);
		writer.StartElementInNamespace(spr10.kj, namespaceMap[spr10.kj]);
		writer.WriteFullAttribute(spr10.kj, spr10.kj, spr10.kj, spr10.kj);
		writer.AddText(prefix + field.Value + field.FormattingString);
		writer.AddWhitespace(spr10.kj);
		writer.EndElement();
		writer.EndElement();
	}

	private void WriteFieldCode(Field field)
	{
		writer.StartElementInNamespace(spr10.ki, namespaceMap[spr10.ki]);
		string code = null;
		if(!string.IsNullOrEmpty(field.Code))
		{
			code=field.Code;
		}
		else
		{
			// A field with no code gets a name derived from its type instead.
			code=FieldTypeNames.vkb(field.Type);
		}
		writer.WriteEncodedAttribute(spr10.ki,namespaceMap[spr10.ki],code);
		writer.StartElementInNamespace(spr10.ki, namespaceMap[spr10.kj]);
		// The run text comes from the item two siblings after the field; if that item is not a
		// TextRange, the element closes empty.
		WelriTec.Fields.TextRange range = field.NextSibling.NextSibling as WelriTec.Fields.TextRange;
		if(range != null)
		{
			WriteCharacterProperties(range.CharacterFormat);
			WriteRunText(range.Text, range.CharacterFormat.IsDeleteRevision);
		}
		writer.EndElement();
		writer.EndElement();
	}

	/// <summary>
	/// Writes the opening run, the instruction text, the WriteEndTags output, a run holding
	/// field.Text, and then the bookmark range, in that order.
	/// </summary>
	private void WriteFieldResult(Field field)
	{
		writer.StartElementInNamespace(spr10.kj, namespaceMap[spr10.kj]);
		WriteCharacterProperties(field.CharacterFormat);
		writer.StartElementInNamespace(spr10.kj, namespaceMap[spr10.kj]);
		writer.WriteEncodedAttribute(spr10.kj,namespaceMap[spr10.kj],spr10.ka);
		if(field.IsLocked)
		{
			writer.WriteFullAttribute(spr10.kk, spr10.kk, namespaceMap[spr10.kk], spr10.kk);
		}
		writer.EndElement();
		writer.EndElement();
		writer.StartElementInNamespace(spr10.kj, namespaceMap[spr10.kj]);
		writer.StartElementInNamespace(spr10.kj, namespaceMap[spr10.kj]);
		writer.WriteFullAttribute(spr10.kj, spr10.kj, spr10.kj, spr10.kj);
		writer.AddText(spr10.kj + field.Value + field.FormattingString);
		writer.EndElement();
		writer.EndElement();
		WriteEndTags();
		writer.StartElementInNamespace(spr10.kj, namespaceMap[spr10.kj]);
		writer.StartElementInNamespace(spr10.kj, namespaceMap[spr10.kj]);
		writer.WriteEncodedAttribute(spr10.kj,spr10.kk,spr10.kk);
		writer.AddText(field.Text);
		writer.EndElement();
		writer.EndElement();
		WriteBookmarkRange();
	}

	/// <summary>
	/// Shared closing sequence that WriteField2 and WriteFieldResult call right after their
	/// instruction runs.
	/// </summary>
	private void WriteEndTags()
	{
		writer.StartElementInNamespace(spr10.kj, namespaceMap[spr10.kj]);
		writer.StartElementInNamespace(spr10.kj, namespaceMap[spr10.kj]);
		writer.WriteEncodedAttribute(spr10.kj,namespaceMap[spr10.kj],spr10.ka);
		writer.EndElement();
		writer.EndElement();
	}
}
