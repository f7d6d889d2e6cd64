/*
 * Represents a paragraph item that holds a shape or picture, along with a raw content stream, a
 * character format, image relations and string attribute pairs. CloneImpl copies the format, the
 * content stream and the attributes. CloneRelationsTo then registers each relation's image again
 * in the target document. When both documents have a package, it also copies the package parts
 * named by the attribute paths, renaming any part whose name is taken and writing the new name
 * back into the attribute. CopyPath walks the folder segments, CopyPart adds the part and
 * CopyEntries carries over its matching entry. Size and drawing go to Shape when it is set.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal class ShapeParagraph : ParagraphBase, IPictureHolder
{
	/// <summary>
	/// Maps a key to an image relation; read it through Relations, which creates the dictionary on
	/// first use.
	/// </summary>
	internal Dictionary<string, RelationPart> m_relations;

	/// <summary>
	/// Each value's Value is a '/'-separated path into the package, which CopyAttributeParts
	/// follows and rewrites.
	/// </summary>
	internal Dictionary<string, DictionaryEntry> m_attributes;

	private Stream m_content;

	private CharacterFormat m_characterFormat;

	internal DocPicture Picture { get; set; }

	internal ShapeBase Shape { get; set; }

	internal bool IsLocked { get; set; }

	internal ShapeAnchor Anchor { get; set; }

	internal ShapeWrapping Wrapping { get; set; }

	internal string Title { get; private set; }

	internal string Name { get; set; }

	internal bool IsVisible { get; set; }

	internal Dictionary<string, RelationPart> Relations
	{
		get
		{
			if (m_relations == null)
			{
				m_relations = new Dictionary<string, RelationPart>();
			}
			return m_relations;
		}
	}

	internal Dictionary<string, DictionaryEntry> Attributes
	{
		get
		{
			if (m_attributes == null)
			{
				m_attributes = new Dictionary<string, DictionaryEntry>();
			}
			return m_attributes;
		}
	}

	internal Stream Content
	{
		get
		{
			return m_content;
		}
	}

	internal Stream SourceStream { get; private set; }

	internal CharacterFormat CharacterFormat
	{
		get
		{
			return m_characterFormat;
		}
	}

	public override DocumentObjectType ObjectType
	{
		get
		{
			return DocumentObjectType.XmlParaItem;
		}
	}

	/// <summary>
	/// The base gets doc cast with 'as', so it receives null when doc is not a Document; the
	/// character format is still built from doc.
	/// </summary>
	public ShapeParagraph(Stream content, IDocument doc)
		: base(doc as Document)
	{
		m_content = content;
		m_characterFormat = new CharacterFormat(doc);
	}

	/// <summary>
	/// A null format keeps the current one; otherwise the stored format is the Clone result, not
	/// the caller's object.
	/// </summary>
	internal void AssignCharacterFormat(CharacterFormat format)
	{
		if (format != null)
		{
			m_characterFormat = format.Clone() as CharacterFormat;
		}
	}

	/// <summary>
	/// Builds on the base clone, then rebuilds every attribute entry from its string key and value
	/// so the clone gets its own dictionary; a non-string key or value throws InvalidCastException.
	/// </summary>
	protected override object CloneImpl()
	{
		ShapeParagraph clone = base.CloneImpl() as ShapeParagraph;
		if (m_charFormat != null)
		{
			clone.CharacterFormat.ImportContainer(m_charFormat);
		}
		if (clone.m_content != null)
		{
			clone.m_content = StreamHelper.CloneStream(m_content as MemoryStream);
		}
		// The clone always gets a fresh dictionary, even when this item has none.
		clone.m_attributes = new Dictionary<string, DictionaryEntry>();
		if (m_attributes != null)
		{
			foreach (string key in m_attributes.Keys)
			{
				DictionaryEntry value = m_attributes[key];
				DictionaryEntry copy = new DictionaryEntry((string)value.Key, (string)value.Value);
				clone.Attributes.Add(key, copy);
			}
		}
		return clone;
	}

	/// <summary>
	/// IsSkip is set to false only when a picture or a shape is present; otherwise the
	/// LayoutSettings default stands.
	/// </summary>
	protected override void CreateLayoutInfo()
	{
		m_layoutInfo = new LayoutSettings();
		if (Picture != null || Shape != null)
		{
			m_layoutInfo.IsSkip = false;
		}
	}

	/// <summary>
	/// Replaces every relation with a part added to doc's image collection: external relations are
	/// linked again by target, embedded ones are re-added from their bytes.
	/// </summary>
	internal override void CloneRelationsTo(Document doc, OwnerHolder nextOwner)
	{
		base.CloneRelationsTo(doc, nextOwner);
		if (Relations.Count > 0)
		{
			// The keys are copied first because assigning Relations[key] while enumerating Keys
			// would break the enumeration.
			string[] keys = new string[Relations.Count];
			Relations.Keys.CopyTo(keys, 0);
			for (int i = 0; i < keys.Length; i++)
			{
				RelationPart part = Relations[keys[i]];
				if (part.IsExternal)
				{
					part = doc.Images.AddLinkedImage(part.Target, true);
				}
				else
				{
					part = doc.Images.AddImage(part.ImageBytes);
				}
				Relations[keys[i]] = part;
			}
		}
		// A target without a package gets a clone of this document's package; attribute parts are
		// copied only when both packages exist.
		if (doc.DocxPackage == null && Document.DocxPackage != null)
		{
			doc.DocxPackage = Document.DocxPackage.Clone();
		}
		if (doc.DocxPackage != null && Document.DocxPackage != null)
		{
			CopyAttributeParts(doc);
		}
	}

	/// <summary>
	/// Copies each attribute's path into doc's package and replaces the last segment in the value
	/// with the name actually used. For example, if "img1.png" is already taken in the target, the
	/// value ends up naming "img2.png". Replace changes every occurrence of that segment in the
	/// value.
	/// </summary>
	private void CopyAttributeParts(Document doc)
	{
		if (Attributes.Count == 0)
		{
			return;
		}
		string[] keys = new string[Attributes.Count];
		Attributes.Keys.CopyTo(keys, 0);
		for (int i = 0; i < keys.Length; i++)
		{
			DictionaryEntry dictionaryEntry = Attributes[keys[i]];
			string text = dictionaryEntry.Value.ToString();
			char[] separator = new char[1]
			{
				'/'
			};
			string[] segments = text.Split(separator);
			PackageContainer source = Document.DocxPackage.GetContainer(BookmarkStart.b("", 3));
			PackageContainer target = doc.DocxPackage.GetContainer(BookmarkStart.b("", 3));
			string newName = CopyPath(source, target, segments, 0);
			dictionaryEntry.Value = dictionaryEntry.Value.ToString().Replace(segments[segments.Length - 1], newName);
			// DictionaryEntry is a struct, so the changed copy must be stored back.
			Attributes[keys[i]] = dictionaryEntry;
		}
	}

	/// <summary>
	/// Each segment but the last names a folder, formed by adding the BookmarkStart.b(…,13) suffix.
	/// If the target already has that folder, the method recurses into it with the rest of the path
	/// and returns that result. Otherwise it adds a part-less clone of the source folder and copies
	/// the paths of matching relationships listed in that folder's entries. The last segment goes
	/// to CopyPart, whose name is returned. A folder missing from the source throws
	/// KeyNotFoundException.
	/// </summary>
	private string CopyPath(PackageContainer source, PackageContainer target, string[] segments, int index)
	{
		string result = string.Empty;
		for (int i = index; i < segments.Length; i++)
		{
			if (i >= segments.Length - 1)
			{
				result = CopyPart(source, target, segments[i]);
				continue;
			}
			string folderName = segments[i] + BookmarkStart.b("", 13);
			if (target.Folders.ContainsKey(folderName))
			{
				target = target.Folders[folderName];
				source = source.Folders[folderName];
				return CopyPath(source, target, segments, i + 1);
			}
			PackageContainer folder = source.Folders[folderName].Clone();
			folder.Parts.Clear();
			target.Folders.Add(folderName, folder);
			foreach (string entryName in folder.Entries.Keys)
			{
				PartEntry entry = folder.Entries[entryName];
				if (entry.Data == null || entry.Data.Length <= 0L)
				{
					continue;
				}
				// Rewinds the stream, since an earlier read may have left it at the end.
				entry.Data.Position = 0L;
				XmlReader reader = XmlReader.Create(entry.Data);
				Dictionary<string, DictionaryEntry> relationships = new Dictionary<string, DictionaryEntry>();
				ReadRelationships(reader, relationships);
				foreach (DictionaryEntry relationship in relationships.Values)
				{
					string type = (string)relationship.Key;
					if (type == BookmarkStart.b("", 13))
					{
						string relationTarget = ((string)relationship.Value).Replace(BookmarkStart.b("", 13), string.Empty);
						char[] separator = new char[1]
						{
							'/'
						};
						string[] relationSegments = relationTarget.Split(separator);
						CopyPath(source, target, relationSegments, 0);
					}
				}
			}
			target = target.Folders[folderName];
			source = source.Folders[folderName];
		}
		return result;
	}

	/// <summary>
	/// If the root name does not match, the element is consumed and nothing is added. Otherwise it
	/// reads node by node and adds id → (type, target) for each node that has all three attributes.
	/// A duplicate id throws ArgumentException.
	/// </summary>
	private void ReadRelationships(XmlReader reader, Dictionary<string, DictionaryEntry> relationships)
	{
		reader.MoveToContent();
		if (reader.LocalName != BookmarkStart.b("", 10))
		{
			reader.ReadInnerXml();
			return;
		}
		string id = null;
		string target = null;
		string type = null;
		do
		{
			reader.Read();
			id = reader.GetAttribute(BookmarkStart.b("", 10));
			target = reader.GetAttribute(BookmarkStart.b("", 10));
			type = reader.GetAttribute(BookmarkStart.b("", 10));
			if (id != null && target != null && type != null)
			{
				DictionaryEntry entry = new DictionaryEntry(type, target);
				relationships.Add(id, entry);
			}
		}
		while (reader.LocalName != BookmarkStart.b("", 10));
	}

	/// <summary>
	/// A free name is reused as is. A taken name keeps its non-digit prefix and the number is
	/// bumped until it is free: "img1.png" becomes "img2.png", and "chart.xml" parses no digits, so
	/// it starts at "chart0.xml".
	/// </summary>
	private string CopyPart(PackageContainer source, PackageContainer target, string partName)
	{
		string newName = partName;
		if (!target.Parts.ContainsKey(partName))
		{
			target.Parts.Add(partName, source.Parts[partName].Clone());
			string entrySuffix = partName + BookmarkStart.b("", 19);
			CopyEntries(source, target, entrySuffix, entrySuffix);
			return newName;
		}
		string extension = Path.GetExtension(partName);
		string baseName = partName.Replace(extension, "");
		string prefix = baseName.TrimEnd(new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' });
		int number = 0;
		int.TryParse(baseName.Replace(prefix, ""), out number);
		newName = prefix + number.ToString() + extension;
		while (target.Parts.ContainsKey(newName))
		{
			number++;
			newName = prefix + number.ToString() + extension;
		}
		PartRef part = source.Parts[partName].Clone();
		part.Name = newName;
		target.Parts.Add(newName, part);
		string oldSuffix = partName + BookmarkStart.b("", 19);
		string newSuffix = newName + BookmarkStart.b("", 19);
		CopyEntries(source, target, oldSuffix, newSuffix);
		return newName;
	}

	/// <summary>
	/// Clones the first source entry whose key ends with oldSuffix, renames it by swapping the
	/// suffix, adds it unless the name is taken, then returns.
	/// </summary>
	private void CopyEntries(PackageContainer source, PackageContainer target, string oldSuffix, string newSuffix)
	{
		foreach (KeyValuePair<string, PartEntry> current in source.Entries)
		{
			if (!current.Key.EndsWith(oldSuffix))
			{
				continue;
			}
			PartEntry value = (PartEntry)current.Value.Clone();
			value.Name = current.Key.Replace(oldSuffix, newSuffix);
			if (!target.Entries.ContainsKey(value.Name))
			{
				target.Entries.Add(value.Name, value);
			}
			return;
		}
	}

	/// <summary>
	/// Returns an empty size when there is no shape.
	/// </summary>
	public System.Drawing.SizeF GetSize(RenderContext context)
	{
		if (Shape != null)
		{
			return Shape.Size;
		}
		return System.Drawing.SizeF.Empty;
	}

	void IShapeRenderer.Draw(RenderContext context, Graphics graphics)
	{
		if (Shape != null)
		{
			Shape.DrawImpl(context, graphics);
		}
	}

	/// <summary>
	/// Draws nothing.
	/// </summary>
	void IShapeRenderer.DrawOverlay(RenderContext context, Graphics graphics)
	{
	}

	/// <summary>
	/// Only a ShapeObject converts. Owner and ParentContainer are set before ToPicture, and flag is
	/// passed through. Returns null for any other shape or none.
	/// </summary>
	internal DocPicture GetPicture(bool flag)
	{
		ShapeObject shapeObject = Shape as ShapeObject;
		if (shapeObject != null)
		{
			Shape.SetOwner(Owner);
			shapeObject.ParentContainer = this;
			return shapeObject.ToPicture(flag);
		}
		return null;
	}
}
