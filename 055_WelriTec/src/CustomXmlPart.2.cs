/*
 * Document node of type CustomXml at a fixed markup level, holding a prefix, URI, local name and
 * attribute collection. Visitors enter through AcceptStart and leave through AcceptEnd. The
 * constructor sets the three name fields to empty strings, and their setters reject null.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Interface;

internal partial class CustomXmlPart : DocumentObject, sprἨ, IDocumentObject
{
	public override DocumentObjectCollection Children
	{
		get
		{
			return kix;
		}
	}

	public override DocumentObjectType ObjectType
	{
		get
		{
			return DocumentObjectType.CustomXml;
		}
	}

	public CustomXmlPart(Document document, MarkupLevel level)
		: base(document, document)
	{
		kit = "";
		kiu = "";
		kiv = "";
		kiw = new sprᾶ();
		kis = level;
	}

	internal CustomXmlPart CloneWithAttributes(bool deep)
	{
		CustomXmlPart obj = (CustomXmlPart)Clone();
		// Gives the clone the attribute collection returned by kiw.ᜁ() in place of whatever Clone
		// set.
		obj.kiw = kiw.ᜁ();
		return obj;
	}

	internal override bool Accept(DocumentVisitor visitor)
	{
		return ᜃ(visitor);
	}

	internal override VisitorAction AcceptStart(DocumentVisitor visitor)
	{
		return visitor.ᜁ(this);
	}

	internal override VisitorAction AcceptEnd(DocumentVisitor visitor)
	{
		return visitor.ᜀ(this);
	}

	public string Uri
	{
		get
		{
			return kiu;
		}
		set
		{
			// A null value throws and leaves the stored value unchanged, as in Prefix and
			// LocalName.
			if (value == null)
			{
				throw new ArgumentNullException(ColumnCollection.b("", 16));
			}
			kiu = value;
		}
	}

	public string Prefix
	{
		get
		{
			return kit;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(ColumnCollection.b("", 11));
			}
			kit = value;
		}
	}

	public string LocalName
	{
		get
		{
			return kiv;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(ColumnCollection.b("", 12));
			}
			kiv = value;
		}
	}

	public sprᾶ Attributes
	{
		get
		{
			return kiw;
		}
	}

	public MarkupLevel Level
	{
		get
		{
			return kis;
		}
	}

	MarkupLevel sprἨ.ᜀ
	{
		get
		{
			return Level;
		}
	}
}
