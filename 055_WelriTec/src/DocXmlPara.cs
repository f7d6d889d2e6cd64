/*
 * Holds an embedded XML fragment as a paragraph item: its raw data stream, its own character
 * format, an attribute map whose values are '/'-separated part paths, and relations to images or
 * content. When the item moves to another document, CloneRelationsTo registers each relation again
 * in the target's image collection. It then either clones the whole source package or copies only
 * the parts named in the attribute map, renaming any that clash and writing the new names back
 * into the map. Layout, sizing and drawing all go through the attached Shape; with no shape the
 * size is empty and nothing is drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class DocXmlPara : ParagraphBase, ISizeProvider, IDocumentObject
{
	private Stream m_dataStream;

	private CharacterFormat m_xmlCharFormat;

	/// <summary>
	/// Keyed by attribute; each entry's Value is a '/'-separated path whose last segment names a
	/// package part, and CopyXmlPart rewrites that segment when the part is renamed.
	/// </summary>
	private Dictionary<string, DictionaryEntry> m_attributeMap;

	/// <summary>
	/// Maps a relation id to relation data; CloneRelationsTo replaces each entry with the one
	/// registered in the target document.
	/// </summary>
	private Dictionary<string, DocXmlRelations> m_relations;

	private Stream m_outputStream;

	private DocPicture m_picture;

	private ShapeBase m_shape;

	private bool m_isFloating;

	private AlignedRect m_format;

	private FillStretch m_layout;

	internal DocPicture Picture
	{
		get
		{
			return this.m_picture;
		}
		set
		{
			this.m_picture = value;
		}
	}

	internal ShapeBase Shape
	{
		get
		{
			return this.m_shape;
		}
		set
		{
			this.m_shape = value;
		}
	}

	internal bool IsFloating
	{
		get
		{
			return this.m_isFloating;
		}
		set
		{
			this.m_isFloating = value;
		}
	}

	internal AlignedRect Format
	{
		get
		{
			return this.m_format;
		}
		set
		{
			this.m_format = value;
		}
	}

	internal FillStretch Layout
	{
		get
		{
			return this.m_layout;
		}
		set
		{
			this.m_layout = value;
		}
	}

	internal Dictionary<string, DocXmlRelations> Relations
	{
		get
		{
			// Created on first access, so this property never returns null.
			if (this.m_relations == null)
			{
				this.m_relations = new Dictionary<string, DocXmlRelations>();
			}
			return this.m_relations;
		}
	}

	internal Dictionary<string, DictionaryEntry> AttributeMap
	{
		get
		{
			if (this.m_attributeMap == null)
			{
				this.m_attributeMap = new Dictionary<string, DictionaryEntry>();
			}
			return this.m_attributeMap;
		}
	}

	internal Stream DataStream
	{
		get
		{
			return this.m_dataStream;
		}
	}

	internal Stream OutputStream
	{
		get
		{
			return this.m_outputStream;
		}
		set
		{
			this.m_outputStream = value;
		}
	}

	internal CharacterFormat CharFormat
	{
		get
		{
			return this.m_xmlCharFormat;
		}
	}

	public override DocumentObjectType ObjectKind
	{
		get
		{
			return DocumentObjectType.XmlParaItem;
		}
	}

	/// <summary>
	/// If doc is not a Document the base receives null, while the character format is still built
	/// against doc.
	/// </summary>
	public DocXmlPara(Stream xml, IDocument doc) : base(doc as Document)
	{
		this.m_dataStream = xml;
		this.m_xmlCharFormat = new CharacterFormat(doc);
	}

	/// <summary>
	/// Keeps a clone of value rather than the instance itself; a null value leaves the current
	/// format in place.
	/// </summary>
	internal void CopyCharFormatFrom(CharacterFormat value)
	{
		if (value != null)
		{
			this.m_xmlCharFormat = (value.Clone() as CharacterFormat);
		}
	}

	protected override object CloneImpl()
	{
		DocXmlPara docXmlPara = base.CloneImpl() as DocXmlPara;
		if (this.m_charFormat != null)
		{
			docXmlPara.CharFormat.ImportContainer(this.m_charFormat);
		}
		// The clone gets its own data stream, built from the source stream read as a MemoryStream.
		if (docXmlPara.m_dataStream != null)
		{
			docXmlPara.m_dataStream = XmlReaderFactory.MemStreamFromStream(this.m_dataStream as MemoryStream);
		}
		// A fresh map is built so the clone and the source never share one dictionary; each entry
		// is rebuilt from its key and value.
		docXmlPara.m_attributeMap = new Dictionary<string, DictionaryEntry>();
		if (this.m_attributeMap != null)
		{
			foreach (string text in this.m_attributeMap.Keys)
			{
				DictionaryEntry dictionaryEntry = this.m_attributeMap[text];
				DictionaryEntry value = new DictionaryEntry(dictionaryEntry.Key as string, dictionaryEntry.Value as string);
				docXmlPara.AttributeMap.Add(text, value);
			}
		}
		return docXmlPara;
	}

	protected override void CreateLayoutInfo()
	{
		base.LayoutInfo = new ChildContainer();
		// Layout is marked as not skipped only when there is a picture or shape; otherwise IsSkip
		// keeps whatever ChildContainer sets.
		if (this.Picture != null || this.Shape != null)
		{
			base.LayoutInfo.IsSkip = false;
		}
	}

	internal override void CloneRelationsTo(Document doc, OwnerHolder nextOwner)
	{
		base.CloneRelationsTo(doc, nextOwner);
		if (this.Relations.Count > 0)
		{
			// Keys are copied out first so entries can be replaced without enumerating the
			// dictionary that is being changed.
			string[] array = new string[this.Relations.Count];
			this.Relations.Keys.CopyTo(array, 0);
			for (int i = 0; i < array.Length; i++)
			{
				DocXmlRelations docXmlRelations = this.Relations[array[i]];
				// Metafiles go through AddImage and everything else through AddContent; the
				// relation returned by the target document replaces the old one under the same id.
				if (docXmlRelations.IsMetafile)
				{
					docXmlRelations = doc.Images.AddImage(docXmlRelations.ImageData, true);
				}
				else
				{
					docXmlRelations = doc.Images.AddContent(docXmlRelations.Content);
				}
				this.Relations[array[i]] = docXmlRelations;
			}
		}
		// A target without a package gets a full clone of the source package, so no per-part copy
		// follows.
		if (doc.DocxPackage == null && base.Document.DocxPackage != null)
		{
			doc.DocxPackage = base.Document.DocxPackage.Clone();
			return;
		}
		if (doc.DocxPackage != null && base.Document.DocxPackage != null)
		{
			this.CopyXmlPart(doc);
		}
	}

	private void CopyXmlPart(Document doc)
	{
		if (this.AttributeMap.Count != 0)
		{
			string[] array = new string[this.AttributeMap.Count];
			this.AttributeMap.Keys.CopyTo(array, 0);
			for (int i = 0; i < array.Length; i++)
			{
				DictionaryEntry dictionaryEntry = this.AttributeMap[array[i]];
				// Example: a value of 'a/b/item1.xml' gives the segments a, b and item1.xml; if
				// item1.xml is stored as item2.xml in the target, the value becomes
				// 'a/b/item2.xml'.
				string[] array2 = dictionaryEntry.Value.ToString().Split(new char[]
				{
					'/'
				});
				// Both walks start from the 'word' folder of their package.
				PackageFolder xmlpart = base.Document.DocxPackage.GetXmlpart("word");
				PackageFolder xmlpart2 = doc.DocxPackage.GetXmlpart("word");
				string text = this.CopyPartTree(xmlpart, xmlpart2, array2, 0);
				dictionaryEntry.Value = dictionaryEntry.Value.ToString().Replace(array2[array2.Length - 1], text);
				this.AttributeMap[array[i]] = dictionaryEntry;
			}
		}
	}

	/// <summary>
	/// Walks path from start, entering one folder per segment except the last, which is copied as a
	/// part; its final name in the target is returned, and an empty path returns an empty string.
	/// </summary>
	private string CopyPartTree(PackageFolder source, PackageFolder target, string[] path, int start)
	{
		string empty = string.Empty;
		for (int i = start; i < path.Length; i++)
		{
			if (i >= path.Length - 1)
			{
				empty = this.CopyXmlPartRelation(source, target, path[i]);
				continue;
			}
			// An intermediate segment s maps to a folder named s followed by 'rels', so 'a' looks
			// up 'arels'.
			string text = path[i] + "rels";
			// If the target already has this folder, both cursors move into it and a recursive
			// call handles the rest of the path, returning its result directly.
			if (target.Folders.ContainsKey(text))
			{
				target = target.Folders[text];
				source = source.Folders[text];
				return this.CopyPartTree(source, target, path, i + 1);
			}
			// Otherwise the folder is cloned with its Items emptied, so parts arrive only through
			// CopyXmlPartRelation, and each non-empty part in AllItems is read for relationships.
			PackageFolder folder = source.Folders[text].Clone();
			folder.Items.Clear();
			target.Folders.Add(text, folder);
			foreach (string text2 in folder.AllItems.Keys)
			{
				PackagePart packagePart = folder.AllItems[text2];
				if (packagePart.Content != null && packagePart.Content.Length > 0L)
				{
					packagePart.Content.Position = 0L;
					XmlReader reader = XmlReader.Create(packagePart.Content);
					Dictionary<string, DictionaryEntry> dictionary = new Dictionary<string, DictionaryEntry>();
					this.ReadRelations(reader, dictionary);
					foreach (DictionaryEntry value in dictionary.Values)
					{
						// Only entries whose Type equals 'RelationshipType' are followed; their
						// Target, with '../' removed, is copied as a new path from the current
						// folders, and the name this returns is discarded.
						if ((string)value.Key == "RelationshipType")
						{
							string[] array = ((string)value.Value).Replace("../", string.Empty).Split(new char[]
							{
								'/'
							});
							this.CopyPartTree(source, target, array, 0);
						}
					}
				}
			}
			target = target.Folders[text];
			source = source.Folders[text];
		}
		return empty;
	}

	/// <summary>
	/// Collects each element carrying Id, Target and Type as Id mapped to (Type, Target), and a
	/// repeated Id makes Add throw; if the root is not Relationships, the content is consumed and
	/// nothing is added.
	/// </summary>
	private void ReadRelations(XmlReader reader, Dictionary<string, DictionaryEntry> relations)
	{
		reader.MoveToContent();
		if (reader.LocalName != "Relationships")
		{
			reader.ReadInnerXml();
			return;
		}
		string key = null;
		string text = null;
		string text2 = null;
		// Reading stops at the next node named Relationships, normally its end tag, or at end of
		// input.
		do
		{
			reader.Read();
			key = reader.GetAttribute("Id");
			text2 = reader.GetAttribute("Target");
			text = reader.GetAttribute("Type");
			if (key != null && text2 != null && text != null)
			{
				DictionaryEntry value = new DictionaryEntry(text, text2);
				relations.Add(key, value);
			}
		}
		while (reader.LocalName != "Relationships" && !reader.EOF);
	}

	/// <summary>
	/// Copies the named part into target under the same name when that name is free; otherwise the
	/// name is split into base, trailing number and extension, and the number is raised until the
	/// name is unused.
	/// </summary>
	private string CopyXmlPartRelation(PackageFolder source, PackageFolder target, string relationId)
	{
		string text = relationId;
		if (!target.Items.ContainsKey(relationId))
		{
			target.Items.Add(relationId, source.Items[relationId].Clone());
		}
		else
		{
			string extension = Path.GetExtension(relationId);
			string text2 = relationId.Replace(extension, "");
			string text3 = text2.TrimEnd(new char[]
			{
				'0',
				'1',
				'2',
				'3',
				'4',
				'5',
				'6',
				'7',
				'8',
				'9'
			});
			// Example: if item3.xml is taken, the base is 'item' and num starts at 3, so the first
			// free name from item3.xml, item4.xml onward is used; item.xml has no digits, so num
			// is 0 and the search starts at item0.xml.
			int num = 0;
			int.TryParse(text2.Replace(text3, ""), out num);
			text = text3 + num.ToString() + extension;
			while (target.Items.ContainsKey(text))
			{
				num++;
				text = text3 + num.ToString() + extension;
			}
			// The cloned entry is renamed so its own name matches the key it is stored under.
			PackageEntry entry = source.Items[relationId].Clone();
			entry.SetName(text);
			target.Items.Add(text, entry);
		}
		return text;
	}

	/// <summary>
	/// Returns the shape's size, or SizeF.Empty when no shape is attached.
	/// </summary>
	public SizeF ComputeSize(DrawingContext2 context)
	{
		if (this.Shape != null)
		{
			return this.Shape.Size;
		}
		return SizeF.Empty;
	}

	SizeF ISizeProvider.GetSize(DrawingContext2 context)
	{
		return this.ComputeSize(context);
	}

	void ContentHost.Draw(DrawingContext2 context, LayoutNode node)
	{
		if (this.Shape != null)
		{
			this.Shape.DrawImpl(context, node);
		}
	}

	/// <summary>
	/// Nothing needs to happen after drawing.
	/// </summary>
	void ContentHost.EndDraw(DrawingContext2 context, LayoutNode node)
	{
	}

	/// <summary>
	/// Only a ShapeObject can produce a picture: it first takes this item's owner and this item as
	/// parent container, then builds the picture with owns passed through; any other shape, or
	/// none, gives null.
	/// </summary>
	internal DocPicture CreatePicture(bool owns)
	{
		if (this.Shape is ShapeObject)
		{
			this.Shape.SetOwner(this.Owner);
			(this.Shape as ShapeObject).ParentContainer = this;
			return (this.Shape as ShapeObject).CreateDocPicture(owns);
		}
		return null;
	}
}
