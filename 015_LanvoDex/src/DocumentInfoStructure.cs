using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

#pragma warning disable
/// <summary>
/// A class represents a document information XMP structure.
/// </summary>
internal class DocumentInfoStructure : XmpStructure
{
	internal DocumentInfoStructure(XmpMetadata metadata, XmlNode parent, string prefix,
		string localName, string namespaceUri, bool insideArray)
		: base(metadata, parent, prefix, localName, namespaceUri, insideArray)
	{
	}

	protected override void InitializeEntities()
	{
	}

	/// <summary>
	/// Gets the prefix name.
	/// </summary>
	protected override string PrefixName
	{
		get
		{
			return PdfNamedAction.b("", 4);
		}
	}

	/// <summary>
	/// Gets the namespace name.
	/// </summary>
	protected override string NamespaceName
	{
		get
		{
			return PdfNamedAction.b("", 19);
		}
	}

	/// <summary>
	/// Gets or sets the title node value.
	/// </summary>
	/// <value>The node value.</value>
	public string Title
	{
		get
		{
			fz prop = ᜇ(PdfNamedAction.b("", 5));
			return prop.ᜆ();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 7));
			}
			fz prop = ᜇ(PdfNamedAction.b("", 7));
			prop.ᜀ(value);
		}
	}

	/// <summary>
	/// Gets or sets the author node value.
	/// </summary>
	/// <value>The node value.</value>
	public string Author
	{
		get
		{
			fz prop = ᜇ(PdfNamedAction.b("", 2));
			return prop.ᜆ();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 16));
			}
			fz prop = ᜇ(PdfNamedAction.b("", 16));
			prop.ᜀ(value);
		}
	}

	/// <summary>
	/// Gets or sets the subject node value.
	/// </summary>
	/// <value>The node value.</value>
	public string Subject
	{
		get
		{
			fz prop = ᜇ(PdfNamedAction.b("", 8));
			return prop.ᜆ();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 14));
			}
			fz prop = ᜇ(PdfNamedAction.b("", 14));
			prop.ᜀ(value);
		}
	}

	/// <summary>
	/// Gets or sets the keywords node value.
	/// </summary>
	/// <value>The node value.</value>
	public string Keywords
	{
		get
		{
			fz prop = ᜇ(PdfNamedAction.b("", 19));
			return prop.ᜆ();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 15));
			}
			fz prop = ᜇ(PdfNamedAction.b("", 15));
			prop.ᜀ(value);
		}
	}

	/// <summary>
	/// Gets the title text node value.
	/// </summary>
	/// <value>The node value.</value>
	public string TitleText
	{
		get
		{
			fz prop = ᜇ(PdfNamedAction.b("", 5));
			return prop.ᜆ();
		}
	}

	/// <summary>
	/// Gets or sets the creator node value.
	/// </summary>
	/// <value>The node value.</value>
	public string Creator
	{
		get
		{
			fz prop = ᜇ(PdfNamedAction.b("", 16));
			return prop.ᜆ();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 9));
			}
			fz prop = ᜇ(PdfNamedAction.b("", 9));
			prop.ᜀ(value);
		}
	}

	/// <summary>
	/// Gets or sets the flag node value.
	/// </summary>
	/// <value>The node value.</value>
	public bool Flag
	{
		get
		{
			fz prop = ᜇ(PdfNamedAction.b("", 17));
			return prop.ᜀ();
		}
		set
		{
			fz prop = ᜇ(PdfNamedAction.b("", 11));
			prop.ᜀ(value);
		}
	}

	/// <summary>
	/// Sets the producer node value.
	/// </summary>
	/// <value>The node value.</value>
	public string Producer
	{
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 13));
			}
			fz prop = ᜇ(PdfNamedAction.b("", 13));
			prop.ᜀ(value);
		}
	}

	/// <summary>
	/// Gets the items sequence.
	/// </summary>
	public spr᭬ ItemsSeq
	{
		get
		{
			spr᭬ prop = ᜀ(PdfNamedAction.b("", 10), XmpArrayType.Seq);
			return prop;
		}
	}
}
#pragma warning restore
