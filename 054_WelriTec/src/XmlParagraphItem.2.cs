/*
 * Holds a stream-backed paragraph item: an optional picture or shape, caption and description,
 * image parts, string attributes and its own character format. When the item is copied into
 * another document, CloneRelationsTo re-registers each image part with the target's image
 * collection. When both documents carry a DOCX package, AddImageByImageData takes each attribute's
 * '/'-separated path through IteratorPart. IteratorPart copies any missing package parts into the
 * target, and ReturnRepeatValue copies the final file under a name the target does not yet use.
 * The attribute value is then rewritten to that name. Measuring and drawing hand off to the shape,
 * and layout does nothing.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class XmlParagraphItem : ParagraphBase, IParagraphItem, IDocumentObject, ICompositeObject
{
	#region Fields
	private DocPicture m_picture;
	private ShapeBase m_shape;
	private bool m_visible;
	private ItemOptions m_options;
	private ItemFrame m_frame;
	private string m_caption;
	private string m_description;
	private Dictionary<string, ImageReference> m_parts;
	private Dictionary<string, DictionaryEntry> m_attributes;
	private Stream originalStream;
	private Stream m_target;
	private CharacterFormat m_itemFormat;
	#endregion

	#region Constructor
	/// <summary>
	/// Initializes a new instance of the <see cref="XmlParagraphItem"/> class with a stream and document.
	/// </summary>
	/// <param name="stream">Stream</param>
	/// <param name="doc">Document</param>
	public XmlParagraphItem(Stream stream, IDocument doc)
		: base(doc as Document)
	{
		this.originalStream = stream;
		// Starts with an empty format bound to the document; CopyFormatFrom can later replace it
		// with a clone, and a null argument leaves it as it is.
		this.m_itemFormat = new CharacterFormat(doc);
	}
	internal void CopyFormatFrom(CharacterFormat charFormat)
	{
		if (charFormat != null)
			this.m_itemFormat = charFormat.Clone() as CharacterFormat;
	}
	#endregion

	#region Properties

	internal DocPicture Picture
	{
		get
		{
			return m_picture;
		}
		set
		{
			m_picture = value;
		}
	}

	internal ShapeBase Shape
	{
		get
		{
			return m_shape;
		}
		set
		{
			m_shape = value;
		}
	}

	internal bool Visible
	{
		get
		{
			return m_visible;
		}
		set
		{
			m_visible = value;
		}
	}

	internal ItemOptions Options
	{
		get
		{
			return m_options;
		}
		set
		{
			m_options = value;
		}
	}

	internal ItemFrame Frame
	{
		get
		{
			return m_frame;
		}
		set
		{
			m_frame = value;
		}
	}

	internal string Caption
	{
		get
		{
			return m_caption;
		}
		set
		{
			m_caption = value;
		}
	}

	internal string Description
	{
		get
		{
			return m_description;
		}
		set
		{
			m_description = value;
		}
	}

	internal Dictionary<string, ImageReference> Parts
	{
		get
		{
			// Created on first access, so callers never see null.
			if (this.m_parts == null)
			{
				this.m_parts = new Dictionary<string, ImageReference>();
			}
			return m_parts;
		}
	}

	internal Dictionary<string, DictionaryEntry> Attributes
	{
		get
		{
			if (this.m_attributes == null)
			{
				this.m_attributes = new Dictionary<string, DictionaryEntry>();
			}
			return m_attributes;
		}
	}

	internal Stream Source
	{
		get
		{
			return originalStream;
		}
	}

	internal Stream Target
	{
		get
		{
			return m_target;
		}
		set
		{
			m_target = value;
		}
	}

	// Explicit character formatting
	internal CharacterFormat CharFormat
	{
		get
		{
			return m_itemFormat;
		}
	}

	/// <summary>
	/// Gets type of the document object.
	/// </summary>
	/// <returns>One of the <see cref="T:DocumentObjectType"/> values.</returns>
	public override DocumentObjectType GetObjectType
	{
		get
		{
			return DocumentObjectType.XmlParaItem;
		}
	}

	#endregion

	#region Methods
	protected override object CloneImpl()
	{
		XmlParagraphItem obj = base.CloneImpl() as XmlParagraphItem;
		if (obj.originalStream != null)
			obj.originalStream = Document.CloneStreamToMemoryStream(originalStream as MemoryStream);
		// The clone gets a new attribute map rather than sharing this item's map. Keys and values
		// are cast to string, so entries must hold strings or the cast throws
		// InvalidCastException.
		obj.m_attributes = new Dictionary<string, DictionaryEntry>();
		if (m_attributes != null)
		{
			Dictionary<string, DictionaryEntry>.KeyCollection keys = m_attributes.Keys;
			IEnumerator enumtor = keys.GetEnumerator();
			while (enumtor.MoveNext())
			{
				string key = (String)enumtor.Current;
				DictionaryEntry entry = m_attributes[key];
				DictionaryEntry newEntry = new DictionaryEntry(
					(String)entry.Key,
					(String)entry.Value
					);
				obj.Attributes.Add(key, newEntry);
			}
		}
		if (m_charFormat != null)
			obj.CharFormat.ImportContainer(m_charFormat);
		return obj;
	}

	protected override void CreateLayoutInfo()
	{
		// IsSkip is cleared only when there is a picture or a shape to lay out; with neither, the
		// default of a new LayoutElement stands.
		m_layoutInfo = new LayoutElement();
		if (Picture == null)
		{
			if (Shape != null)
				m_layoutInfo.IsSkip = false;
		}
		else
			m_layoutInfo.IsSkip = false;
	}

	internal override void CloneRelationsTo(Document doc, OwnerHolder nextOwner)
	{
		base.CloneRelationsTo(doc, nextOwner);
		if (Parts.Count > 0)
		{
			// Keys are copied into an array first so that Parts can be written inside the loop.
			string[] keys = new string[Parts.Count];
			Parts.Keys.CopyTo(keys, 0);
			for (int i = 0; i < keys.Length; i++)
			{
				ImageReference reference = Parts[keys[i]];
				// Each part is added again to the target document's image collection, from raw
				// data when it has some, and its entry is replaced with the reference that comes
				// back.
				if (reference.HasImageData)
					reference = doc.Images.AddImageData(reference.ImageData, true);
				else
					reference = doc.Images.AddImage(reference.GetImage());
				Parts[keys[i]] = reference;
			}
		}
		// A target with no package gets a clone of the source package, so the image copy below
		// also runs in that case.
		if (doc.DocxPackage == null && Document.DocxPackage != null)
			doc.DocxPackage = Document.DocxPackage.Clone();
		if (doc.DocxPackage != null && Document.DocxPackage != null)
			AddImageByImageData(doc);
	}
	private void AddImageByImageData(Document doc)
	{
		if (this.Attributes.Count == 0)
			return;
		string[] keys = new string[Attributes.Count];
		Attributes.Keys.CopyTo(keys, 0);
		for (int i = 0; i < keys.Length; i++)
		{
			DictionaryEntry entry = Attributes[keys[i]];
			// The value is a '/'-separated path whose last segment is the file name. Replace swaps
			// every occurrence of that segment in the value for the name actually used in the
			// target.
			string tag = entry.Value.ToString();
			string[] tagArr = tag.Split('/');
			PackagePart sourceAtt = Document.DocxPackage.GetPartFileInfo(Bookmark.XmlParaItemTag);
			PackagePart targetAtt = doc.DocxPackage.GetPartFileInfo(Bookmark.XmlParaItemTag);
			string imageName = this.IteratorPart(sourceAtt, targetAtt, tagArr, 0);
			entry.Value = entry.Value.ToString().Replace(tagArr[tagArr.Length - 1], imageName);
			this.Attributes[keys[i]] = entry;
		}
	}
	private string IteratorPart(PackagePart scourItem, PackagePart targetItem, string[] tagList, int index)
	{
		string result = string.Empty;
		for (int i = index; i < tagList.Length; i++)
		{
			// The last segment is the file itself. Segments before it are package parts found
			// under segment + XmlParaItemTag, and the source must contain each one or the indexer
			// throws KeyNotFoundException.
			if (i >= tagList.Length - 1)
			{
				result = this.ReturnRepeatValue(scourItem, targetItem, tagList[i]);
				continue;
			}
			string findId = tagList[i] + Bookmark.XmlParaItemTag;

			// When the target already has this part, both cursors step into it and the walk goes
			// on from the next segment, returning that call's file name.
			if (targetItem.InternalItems.ContainsKey(findId))
			{
				targetItem = targetItem.InternalItems[findId];
				scourItem = scourItem.InternalItems[findId];
				return IteratorPart(scourItem, targetItem, tagList, i + 1);
			}

			// A missing part is cloned without its files; files are added only as the walk reaches
			// them.
			PackagePart newChild = scourItem.InternalItems[findId].Clone();
			newChild.Files.Clear();
			targetItem.InternalItems.Add(findId, newChild);

			foreach (string item in newChild.Childs.Keys)
			{
				PackageItem part = newChild.Childs[item];
				if (part.Data == null || part.Data.Length <= 0)
					continue;
				part.Data.Position = 0;
				XmlReader reader = XmlReader.Create(part.Data);
				Dictionary<string, DictionaryEntry> relations = new Dictionary<string, DictionaryEntry>();
				// Relations found in the new part's XML data are followed as further paths,
				// starting from the current level, so that parts they refer to are copied too.
				ReadBookMarkStart(reader, relations);
				foreach (DictionaryEntry relation in relations.Values)
				{
					if ((string)relation.Key == Bookmark.XmlParaItemTag)
					{
						string path = ((string)relation.Value).Replace(Bookmark.XmlParaItemTag, string.Empty);
						IteratorPart(scourItem, targetItem, path.Split('/'), 0);
					}
				}
			}
			targetItem = targetItem.InternalItems[findId];
			scourItem = scourItem.InternalItems[findId];
		}
		return result;
	}
	private void ReadBookMarkStart(XmlReader reader, Dictionary<string, DictionaryEntry> dictionary)
	{
		string id = null, name = null, href = null;
		int count = 13;
		reader.MoveToContent();
		if (reader.LocalName != "")
		{
			reader.ReadInnerXml();
			return;
		}

		do
		{
			if (!reader.Read())
				break;
			id = reader.GetAttribute("" + count);
			name = reader.GetAttribute("" + count);
			href = reader.GetAttribute("" + count);
			// An entry is added only when all three attribute reads return non-null. It is keyed
			// by id and holds href as key and name as value, and a repeated id makes Add throw.
			if (id != null && name != null && href != null)
			{
				DictionaryEntry entry = new DictionaryEntry(href, name);
				dictionary.Add(id, entry);
			}
		} while (reader.LocalName != "");
	}
	private string ReturnRepeatValue(PackagePart sourceFileInfo, PackagePart targetFileInfo, string itemName)
	{
		string param = itemName;
		// A free name is copied as it is, together with its associated child items.
		if (!targetFileInfo.Files.ContainsKey(itemName))
		{
			targetFileInfo.Files.Add(itemName, sourceFileInfo.Files[itemName].Clone());
			var objectXdoc = itemName + Bookmark.XmlParaItemTag;
			CopyAssociatedValue(sourceFileInfo, targetFileInfo, objectXdoc, objectXdoc);
		}
		else
		{
			// A name that is taken gets a numeric suffix. For "image1.png" the stem is "image" and
			// the count is 1, so "image1.png" is tried first and then "image2.png" and so on. For
			// "logo.png" the parse fails, the count stays 0, and "logo0.png" is the first try.
			string extensionStr = Path.GetExtension(itemName);
			string noneExtendStr = itemName.Replace(extensionStr, "");
			string firstStr = noneExtendStr.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
			int count = 0;
			int.TryParse(noneExtendStr.Replace(firstStr, ""), out count);
			param = firstStr + (count.ToString()) + extensionStr;
			while (targetFileInfo.Files.ContainsKey(param))
			{
				count++;
				param = firstStr + (count.ToString()) + extensionStr;
			}
			PackageNode target = sourceFileInfo.Files[itemName].Clone();
			target.Name = param;
			targetFileInfo.Files.Add(param, target);
			var objectXdoc = itemName + Bookmark.XmlParaItemTag;
			var targetXdoc = param + Bookmark.XmlParaItemTag;
			CopyAssociatedValue(sourceFileInfo, targetFileInfo, objectXdoc, targetXdoc);
		}
		return param;
	}

	private void CopyAssociatedValue(PackagePart sourceAttachedFileInfo, PackagePart targetAttachedFileInfo, string findKeyWord, string targetKeyWord)
	{
		// Every source child whose key ends with the keyword is cloned and renamed by replacing
		// the keyword, and names the target already holds are skipped.
		foreach (var item in sourceAttachedFileInfo.Childs)
		{
			if (item.Key.EndsWith(findKeyWord))
			{
				PackageItem childItem = (PackageItem)item.Value.Clone();
				childItem.Name = item.Key.Replace(findKeyWord, targetKeyWord);
				if (!targetAttachedFileInfo.Childs.ContainsKey(childItem.Name))
				{
					targetAttachedFileInfo.Childs.Add(childItem.Name, childItem);
				}
			}
		}
	}

	#endregion
	public SizeF MeasureSize(BorderRenderer info)
	{
		// Without a shape the item measures as zero size.
		if (Shape != null)
			return Shape.Size;
		else
			return SizeF.Empty;
	}

	void ICompositeObject.Draw(BorderRenderer layout, MatrixBundle bundle)
	{
		if (Shape != null)
			Shape.DrawImpl(layout, bundle);
	}

	void ICompositeObject.Layout(BorderRenderer layout, MatrixBundle bundle)
	{
		return;
	}
	internal DocPicture CreatePicture(bool inlineShape)
	{
		// Only a ShapeObject can produce a picture. It is moved to this item's owner and given
		// this item as container before the SVG image is applied; any other shape, or none, yields
		// null.
		if (Shape is ShapeObject)
		{
			((OwnerHolder)Shape).ChangeOwner(Owner);
			(Shape as ShapeObject).ParentContainer = this;
			return (Shape as ShapeObject).ApplySVGImageToShape(inlineShape);
		}
		return null;
	}
}
