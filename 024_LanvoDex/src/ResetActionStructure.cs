/*
 * Exposes a job-reference XMP structure as three typed properties, each backed by a child
 * container looked up by a string key. Label uses PropertyName, Reference uses NamespacePrefix
 * ("stJob:name") and Link uses NamespaceUri ("stJob:url"). Every setter rejects null before it
 * writes.
 */
using System;
using LanvoDex.Xmp;
using System.Xml;

internal class ResetActionStructure : XmpStructure
{
	#region Properties

	/// <summary>
	/// Gets or sets the label.
	/// </summary>
	public string Label 
	{
		get
		{
			return (GetContainer(PropertyName) as XmpTextValue).Value;
		}

		set
		{
			if (value == null) throw new ArgumentNullException(PropertyName);
			GetContainer(PropertyName).SetValue(value);
		}
	}

	/// <summary>
	/// Gets or sets the reference.
	/// </summary>
	public string Reference 
	{
		get
		{
			// Changing the NamespacePrefix override below moves this value to a different child
			// element.
			return (GetContainer(NamespacePrefix) as XmpTextValue).Value;
		}

		set
		{
			// The key string is passed as the exception's parameter name, and the check runs
			// before any container lookup.
			if (value == null) throw new ArgumentNullException(NamespacePrefix);
			GetContainer(NamespacePrefix).SetValue(value);
		}
	}

	/// <summary>
	/// Gets or sets the link.
	/// </summary>
	public Uri Link 
	{
		get
		{
			// This child is read as a URI value rather than as text.
			return (GetContainer(NamespaceUri) as XmpUriValue).Value;
		}

		set
		{
			if (value == null) throw new ArgumentNullException(NamespaceUri);
			GetContainer(NamespaceUri).SetValue(value);
		}
	}
	#endregion

	#region Stuff
	/// <summary>
	/// Namespace prefix.
	/// </summary>
	protected override string NamespacePrefix
	{
		get 
		{
			return "stJob:name";
		}
	}

	/// <summary>
	/// Namespace URI.
	/// </summary>
	protected override string NamespaceUri
	{
		get
		{
			return "stJob:url";
		}
	}
	#endregion

	#region Methods

	internal ResetActionStructure(XmpMetadata containingMetadata, XmlNode xmlNode, string schemaUri, string prefix, string name, bool create) 
		: base(containingMetadata, xmlNode, schemaUri, prefix, name, create)
	{
	}

	protected override void InitializeEntities()
	{
	}
	#endregion
}
