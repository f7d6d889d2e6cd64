/*
 * Exposes named fields of an XMP structure as typed properties. Every accessor first decodes an
 * entity name with PdfNamedAction.DecodeString from an integer key. It then fetches the entity
 * from the base class through GetSimpleEntity or GetArrayEntity and reads or writes it. String
 * setters reject null with ArgumentNullException before touching any entity, and use the same
 * decoded text as the exception's parameter name. The schema prefix and URI are decoded the same
 * way.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpDescriptionFields : XmpStructure
{
	/// <summary>
	/// Nothing is cached, so every read of this property decodes the string again.
	/// </summary>
	protected override string SchemaPrefix
	{
		get
		{
			int key = 4;
			return PdfNamedAction.DecodeString("", key);
		}
	}

	protected override string SchemaUri
	{
		get
		{
			int key = 12;
			return PdfNamedAction.DecodeString("", key);
		}
	}

	public string Title
	{
		get
		{
			int key = 11;
			XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.DecodeString("", key));
			return entity.GetString();
		}
		set
		{
			int key = 15;
			// Null is rejected before the entity lookup, so a failed set leaves the structure
			// unchanged.
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", key));
			}
			XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.DecodeString("", key));
			entity.SetValue(value);
		}
	}

	public string Keywords
	{
		// Write-only: the class provides no getter for this value.
		set
		{
			int key = 19;
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", key));
			}
			XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.DecodeString("", key));
			entity.SetValue(value);
		}
	}

	public string Creator
	{
		get
		{
			int key = 12;
			XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.DecodeString("", key));
			return entity.GetString();
		}
		set
		{
			int key = 10;
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", key));
			}
			XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.DecodeString("", key));
			entity.SetValue(value);
		}
	}

	public string Producer
	{
		get
		{
			int key = 1;
			XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.DecodeString("", key));
			return entity.GetString();
		}
		set
		{
			int key = 9;
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", key));
			}
			XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.DecodeString("", key));
			entity.SetValue(value);
		}
	}

	public string Rights
	{
		get
		{
			int key = 17;
			XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.DecodeString("", key));
			return entity.GetString();
		}
		set
		{
			int key = 12;
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", key));
			}
			XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.DecodeString("", key));
			entity.SetValue(value);
		}
	}

	public string Subject
	{
		get
		{
			int key = 14;
			XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.DecodeString("", key));
			return entity.GetString();
		}
		set
		{
			int key = 2;
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", key));
			}
			XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.DecodeString("", key));
			entity.SetValue(value);
		}
	}

	/// <summary>
	/// Read-only: the class provides no setter for this value.
	/// </summary>
	public string Format
	{
		get
		{
			int key = 16;
			XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.DecodeString("", key));
			return entity.GetString();
		}
	}

	/// <summary>
	/// Stored through GetBoolean and SetValue with a bool rather than as a string, so the setter
	/// needs no null check.
	/// </summary>
	public bool Marked
	{
		get
		{
			int key = 14;
			XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.DecodeString("", key));
			return entity.GetBoolean();
		}
		set
		{
			int key = 4;
			XmpSimpleEntity entity = GetSimpleEntity(PdfNamedAction.DecodeString("", key));
			entity.SetValue(value);
		}
	}

	/// <summary>
	/// The base class supplies this entity with the Seq (ordered) array type, and callers work with
	/// its items directly.
	/// </summary>
	public XmpArrayEntity KeywordList
	{
		get
		{
			int key = 2;
			XmpArrayEntity result = GetArrayEntity(PdfNamedAction.DecodeString("", key), XmpArrayType.Seq);
			return result;
		}
	}

	/// <summary>
	/// Passes every argument straight to XmpStructure and adds no state of its own.
	/// </summary>
	internal XmpDescriptionFields(XmpMetadata metadata, XmlNode node, string prefix, string localName, string namespaceUri, bool isNew)
		: base(metadata, node, prefix, localName, namespaceUri, isNew)
	{
	}

	/// <summary>
	/// Adds nothing here; the property accessors fetch each entity when they need it.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
