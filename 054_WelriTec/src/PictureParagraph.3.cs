/*
 * Defines a paragraph item that carries a picture or shape, along with content-control properties
 * whose type is always None. The item holds a source stream, character formatting, an image
 * registry and a map of shape sources whose values are slash-separated part paths. Cloning copies
 * the formatting, the stream and the shape-source entries. CloneRelationsTo then re-registers each
 * image with the target document. When both documents have a DocxPackage, it also copies each
 * referenced part into the target package through CopyShapeSources, CopyPath, CopyFile and
 * CopyLinks, rewriting the stored path when a file name had to change. Sizing and drawing defer to
 * the held Shape.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.IO;
using WelriTec;
using WelriTec.Fields.Shape;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Formatting;

class DefaultSdtProperties : SdtControlProperties
{
	internal override SdtType ControlType
	{
		get { return SdtType.None; }
	}
}

class PictureParagraph : ParagraphBase, ILayoutItem
{
	/// <summary>
	/// Only the constructor and CloneImpl assign this, since SourceStream has no setter.
	/// </summary>
	private Stream m_sourceStream;
	private CharacterFormat m_charFormatting;
	/// <summary>
	/// Each entry's Value is a slash-separated path into the package; CopyShapeSources rewrites its
	/// last segment when the copied file gets a new name.
	/// </summary>
	private Dictionary<String, System.Collections.DictionaryEntry> m_ShapeSource;
	/// <summary>
	/// CloneRelationsTo swaps each value here for the image registered in the target document.
	/// </summary>
	private Dictionary<String, EmbeddedImage> m_ImgList;
	private Stream m_localSourceStream;
	private DocPicture m_pic;
	private ShapeBase m_shape;
	private Boolean m_isFloating;
	private sprἶ m_category;
	private ParagraphOptions m_options;
	private String m_title;
	private String m_description;
	private Boolean m_isLocked;

	#region Properties

	#region Pic

	internal DocPicture Picture
	{
		get { return m_pic; }
		set { m_pic = value; }
	}

	#endregion

	#region Shape

	internal ShapeBase Shape
	{
		get { return m_shape; }
		set { m_shape = value; }
	}

	internal Boolean IsFloating
	{
		get { return m_isFloating; }
		set { m_isFloating = value; }
	}

	internal sprἶ Category
	{
		get { return m_category; }
		set { m_category = value; }
	}

	internal ParagraphOptions Options
	{
		get { return m_options; }
		set { m_options = value; }
	}

	internal String Title
	{
		get { return m_title; }
		set { m_title = value; }
	}

	internal String Description
	{
		get { return m_description; }
		set { m_description = value; }
	}

	internal Boolean IsLocked
	{
		get { return m_isLocked; }
		set { m_isLocked = value; }
	}

	/// <summary>
	/// Created on first read, so callers never get null; until then m_ImgList stays null, which
	/// CloneRelationsTo treats as having no images.
	/// </summary>
	internal Dictionary<String, EmbeddedImage> Registry
	{
		get
		{
			if (this.m_ImgList == null)
				m_ImgList = new Dictionary<string, EmbeddedImage>();
			return this.m_ImgList;
		}
	}

	internal Dictionary<String, System.Collections.DictionaryEntry> ShapeSources
	{
		get
		{
			if (this.m_ShapeSource == null)
				m_ShapeSource = new Dictionary<string, System.Collections.DictionaryEntry>();
			return this.m_ShapeSource;
		}
	}

	internal Stream SourceStream
	{
		get { return m_sourceStream; }
	}

	internal Stream ContentStream
	{
		get { return m_localSourceStream; }
		set { this.m_localSourceStream = value; }
	}

	#endregion

	#endregion

	#region Constructors

	/// <summary>
	/// If doc is not a WelriTec.Document, the base constructor receives null, while the
	/// CharacterFormat is still built from doc.
	/// </summary>
	public PictureParagraph(Stream stream, IDocument doc)
		: base(doc as WelriTec.Document)
	{

		this.m_sourceStream = stream;
		m_charFormatting = new CharacterFormat(doc);
	}

	#endregion

	public override DocumentObjectType ObjectType
	{
		get { return DocumentObjectType.XmlParaItem; }
	}

	#region ShapeTextBox methods

	/// <summary>
	/// A null format is ignored and the current formatting is kept; otherwise the result of dwb()
	/// is stored, and it becomes null if that result is not a CharacterFormat.
	/// </summary>
	internal void AssignCharFormat(CharacterFormat format)
	{
		if (null != format)
			m_charFormatting = format.dwb() as CharacterFormat;
	}

	#endregion

	#region Clone Relations

	protected override object CloneImpl()
	{
		PictureParagraph textBoxBase = base.CloneImpl() as PictureParagraph;
		if (m_charFormat != null)
		{
			textBoxBase.CharFormatting.ImportContainer(this.m_charFormat);
		}
		if (this.m_sourceStream != null)
		{
			// The stream is passed as MemoryStream, so a stream of any other type reaches
			// CategoryLookup.ᜁ as null.
			textBoxBase.m_sourceStream = CategoryLookup.ᜁ(this.m_sourceStream as MemoryStream);
		}
		// The clone always gets its own dictionary, so edits to its shape sources never reach this
		// item; entries are rebuilt with Key and Value cast to string, which throws if either
		// holds another type.
		textBoxBase.m_ShapeSource = new Dictionary<string, System.Collections.DictionaryEntry>();
		if (this.m_ShapeSource != null)
		{
			foreach (string key in this.m_ShapeSource.Keys)
			{
				System.Collections.DictionaryEntry oldEntry = this.m_ShapeSource[key];
				System.Collections.DictionaryEntry newEntry = new System.Collections.DictionaryEntry((String)oldEntry.Key, (String)oldEntry.Value);
				textBoxBase.ShapeSources.Add(key, newEntry);
			}
		}
		return textBoxBase;
	}

	protected override void CreateLayoutInfo()
	{
		((DocumentBase)this).ᜀ = new LayoutContainer();
		// Only items holding a picture or a shape make the ᜁ(false) call on the new container.
		if (this.Picture != null || this.Shape != null)
			((DocumentBase)this).ᜀ.ᜁ(false);
	}

	internal override void CloneRelationsTo(Document doc, OwnerHolder nextOwner)
	{
		base.CloneRelationsTo(doc, nextOwner);
		// Keys are copied to an array first so the dictionary is not written while its key
		// collection is being enumerated.
		if (this.m_ImgList != null && this.m_ImgList.Count > 0)
		{
			string[] array = new string[this.m_ImgList.Count];
			this.m_ImgList.Keys.CopyTo(array, 0);
			for (int i = 0; i < array.Length; i++)
			{
				EmbeddedImage dictStruct = this.m_ImgList[array[i]];
				// Metafiles are registered from their raw bytes and other images from GetData();
				// in either case the entry is replaced with what the target's Images returns.
				if (dictStruct.IsMetafile)
					dictStruct = doc.Images.ᜀ(dictStruct.imageBytes, true);
				else
					dictStruct = doc.Images.ᜂ(dictStruct.GetData());
				this.m_ImgList[array[i]] = dictStruct;
			}
		}
		// A target without a package receives one made from the source package, so the
		// shape-source copy below can run.
		if (doc.DocxPackage == null && Document.DocxPackage != null)
		{
			doc.DocxPackage = Document.DocxPackage.ᜀ();
		}
		if (doc.DocxPackage != null && Document.DocxPackage != null)
		{
			this.CopyShapeSources(doc);
		}
	}

	private void CopyShapeSources(Document doc)
	{
		if (this.m_ShapeSource == null || this.m_ShapeSource.Count == 0)
			return;
		string[] keyArray = new string[this.m_ShapeSource.Count];
		this.m_ShapeSource.Keys.CopyTo(keyArray, 0);

		for (int i = 0; i < keyArray.Length; i++)
		{
			System.Collections.DictionaryEntry dict = this.m_ShapeSource[keyArray[i]];
			string id = dict.Value.ToString();
			// For example, a Value "media/image1.png" splits into ["media","image1.png"]; if
			// CopyPath returns "image2.png", the stored Value becomes "media/image2.png".
			string[] hrefs = id.Split('/');

			DirectoryNode source = Document.DocxPackage.ᜁ(BookmarkStart.b("", 8));
			DirectoryNode target = doc.DocxPackage.ᜁ(BookmarkStart.b("", 8));
			string newId = CopyPath(source, target, hrefs, 0);
			dict.Value = dict.Value.ToString().Replace(hrefs[hrefs.Length - 1], newId);
			this.ShapeSources[keyArray[i]] = dict;
		}
	}

	/// <summary>
	/// Walks hrefs from start: every segment but the last names a subdirectory, and the last names
	/// the file. A subdirectory missing from target is cloned from source with its files cleared,
	/// and parts named in its links' relationships are copied recursively before descending. An
	/// existing subdirectory is entered and the walk recurses from the next index, returning that
	/// result directly. The result is the file name actually used in target.
	/// </summary>
	private string CopyPath(DirectoryNode source, DirectoryNode target, string[] hrefs, int start)
	{
		string id = string.Empty;
		int idx = start;
		for (; idx < hrefs.Length; idx++)
		{
			if (idx < hrefs.Length - 1)
			{
				string key = hrefs[idx] + BookmarkStart.b("", 0);
				if (!target.Subdirectories.ContainsKey(key))
				{
					DirectoryNode part = source.Subdirectories[key].Clone();
					// Files are cleared so that only files reached by a path are copied in, each
					// one through CopyFile.
					part.Files.Clear();
					target.Subdirectories.Add(key, part);
					foreach (string innerKey in part.Links.Keys)
					{
						LeafNode relation = part.Links[innerKey];
						if (relation.ᜆ() != null && relation.ᜆ().Length > 0)
						{
							// Rewinding ensures parsing starts at the beginning of the link
							// stream, whatever its current position.
							relation.ᜆ().Position = 0;
							XmlReader reader = XmlReader.Create(relation.ᜆ());
							Dictionary<string, System.Collections.DictionaryEntry> relations = new Dictionary<string, System.Collections.DictionaryEntry>();
							ReadRelationships(reader, relations);
							foreach (System.Collections.DictionaryEntry entry in relations.Values)
							{
								string type = (string)entry.Key;
								if (type == BookmarkStart.b("", 0))
								{
									string path = ((string)entry.Value).Replace(BookmarkStart.b("", 0), string.Empty);
									CopyPath(source, target, path.Split('/'), 0);
								}
							}
						}
					}
					target = target.Subdirectories[key];
					source = source.Subdirectories[key];
				}
				else
				{
					target = target.Subdirectories[key];
					source = source.Subdirectories[key];
					id = CopyPath(source, target, hrefs, idx + 1);
					return id;
				}

			}
			else
			{
				id = CopyFile(source, target, hrefs[idx]);
			}
		}

		return id;
	}

	/// <summary>
	/// Adds id → (type, target) for each node that carries all three attributes; if the root name
	/// doesn't match, the whole element is skipped and nothing is added. A duplicate id makes Add
	/// throw.
	/// </summary>
	private void ReadRelationships(XmlReader reader, Dictionary<string, System.Collections.DictionaryEntry> relations)
	{
		reader.MoveToContent();
		if (reader.LocalName != BookmarkStart.b("", 11))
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
			id = reader.GetAttribute(BookmarkStart.b("", 11));
			target = reader.GetAttribute(BookmarkStart.b("", 11));
			type = reader.GetAttribute(BookmarkStart.b("", 11));
			if (id != null && target != null && type != null)
			{
				relations.Add(id, new System.Collections.DictionaryEntry(type, target));
			}
		}
		while (reader.LocalName != BookmarkStart.b("", 11));
	}

	/// <summary>
	/// Example: if "image3.png" exists, then ext is ".png", name is "image3", tempName is "image"
	/// and i parses to 3; "image3.png" is taken, so i climbs to 4 and the copy is stored as
	/// "image4.png". For "image.png" the digit part is empty, TryParse leaves i at 0, and
	/// "image0.png" is tried first.
	/// </summary>
	private string CopyFile(DirectoryNode source, DirectoryNode target, string fileName)
	{
		string id = fileName;
		if (!target.Files.ContainsKey(fileName))
		{
			target.Files.Add(fileName, source.Files[fileName].ᜀ());
			string link = fileName + BookmarkStart.b("", 7);
			this.CopyLinks(source, target, link, link);
		}
		else
		{
			string ext = System.IO.Path.GetExtension(fileName);
			string name = fileName.Replace(ext, "");
			string tempName = name.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
			int i = 0;
			Int32.TryParse(name.Replace(tempName, ""), out i);
			id = tempName + i.ToString() + ext;

			while (target.Files.ContainsKey(id))
			{
				i++;
				id = tempName + i.ToString() + ext;
			}

			FileEntry newPart = source.Files[fileName].ᜀ();
			// The cloned entry is renamed to id before it is added, and its link follows under the
			// new name.
			newPart.ᜂ(id);
			target.Files.Add(id, newPart);
			this.CopyLinks(source, target, fileName + BookmarkStart.b("", 7), id + BookmarkStart.b("", 7));
		}

		return id;
	}

	/// <summary>
	/// Copies only the first source link whose key ends with oldSuffix, renaming its key by
	/// swapping oldSuffix for newSuffix; if target already has that key, the existing link is kept.
	/// </summary>
	private void CopyLinks(DirectoryNode source, DirectoryNode target, string oldSuffix, string newSuffix)
	{
		foreach (KeyValuePair<string, LeafNode> keyValuePair in source.Links)
		{
			if (keyValuePair.Key.EndsWith(oldSuffix))
			{
				LeafNode relation = (LeafNode)keyValuePair.Value.ᜀ();
				relation.ᜂ(keyValuePair.Key.Replace(oldSuffix, newSuffix));
				if (!target.Links.ContainsKey(relation.ᜂ()))
				{
					target.Links.Add(relation.ᜂ(), relation);
				}
				break;
			}
		}
	}

	#endregion

	#region ShapePositionSize

	/// <summary>
	/// Returns SizeF.Empty (0 by 0) when there is no shape; context is not used.
	/// </summary>
	public SizeF GetSize(spr᪻ context)
	{
		if (this.Shape != null)
		{
			return this.Shape.Size;
		}
		return SizeF.Empty;
	}

	#endregion

	/// <summary>
	/// With no shape, nothing is drawn.
	/// </summary>
	void IDrawable.ᜀ(spr᪻ context, IRenderState state)
	{
		if (this.Shape != null)
		{
			this.Shape.DrawImpl(context, state);
		}
	}

	void IDrawable.ᜁ(spr᪻ context, IRenderState state)
	{
	}

	#region Methods

	/// <summary>
	/// Only a ShapeObject yields a picture, and its owner and ParentContainer are set to this
	/// item's before ᜎ(bPath) is called; any other shape, or none, gives null.
	/// </summary>
	internal DocPicture CreatePicture(bool bPath)
	{
		if (this.Shape is ShapeObject)
		{
			((OwnerHolder)Shape).ᜀ(this.Owner);
			((ShapeObject)Shape).ParentContainer = this;
			return ((ShapeObject)Shape).ᜎ(bPath);
		}
		return null;
	}

	#endregion

	internal CharacterFormat CharFormatting
	{
		get { return this.m_charFormatting; }
	}
}
