/*
 * Gives an XMP structure typed get and set methods over a few named properties, each passed by
 * name to GetProperty. The string setters throw ArgumentNullException on null before writing
 * anything. The local name and namespace overrides tell the base class which structure this is.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

/// <summary>XMP structure whose values are read and written through named properties.</summary>
internal class XmpEntityStructure : XmpStructure {
	/// <summary>Get the local name specific for this structure.</summary>
	protected override string GetLocalName() {
		return "Pdf";
	}

	/// <summary>Get the namespace URI specific for this structure.</summary>
	protected override string GetNamespaceUri() {
		return "http://ns.adobe.com/pdf/1.3/";
	}

	/// <summary>
	/// Reads the Keywords property, which SetItemValue writes.
	/// </summary>
	public string GetValue()
	{ 
		return GetProperty("Keywords").GetValue();
	}

	public void SetItemValue(string value)
	{ 
		// Null is rejected before Keywords is touched, so this path never stores null.
		if (value == null)
			throw new ArgumentNullException("");
		GetProperty("Keywords").SetValue(value);
	}

	/// <summary>
	/// Reads PDFVersion, which SetQualifier writes.
	/// </summary>
	public string GetNamespacePrefix()
	{ 
		return GetProperty("PDFVersion").GetValue();
	}

	public void SetQualifier(string value)
	{ 
		if (value == null)
			throw new ArgumentNullException("");
		GetProperty("PDFVersion").SetValue(value);
	}

	/// <summary>
	/// Reads Producer, which SetValue writes.
	/// </summary>
	public string GetLanguage()
	{ 
		return GetProperty("Producer").GetValue();
	}

	public void SetValue(string value)
	{ 
		if (value == null)
			throw new ArgumentNullException("");
		GetProperty("Producer").SetValue(value);
	}

	public string GetTitle()
	{ 
		return GetProperty("").GetValue();
	}

	public void SetNamespacePrefix(string value)
	{ 
		if (value == null)
			throw new ArgumentNullException("");
		GetProperty("").SetValue(value);
	}

	public string GetAuthor()
	{ 
		return GetProperty("").GetValue();
	}

	public void SetTitle(string value)
	{ 
		if (value == null)
			throw new ArgumentNullException("");
		GetProperty("").SetValue(value);
	}

	/// <summary>
	/// Trapped holds a boolean, so it is read through GetBoolValue and its setter needs no null
	/// check.
	/// </summary>
	public bool GetIsArray()
	{ 
		return GetProperty("Trapped").GetBoolValue();
	}

	public void SetIsArray(bool value)
	{ 
		GetProperty("Trapped").SetValue(value);
	}

	public string GetQualifier()
	{ 
		return GetProperty("").GetValue();
	}

	public void SetDescription(string value)
	{ 
		if (value == null)
			throw new ArgumentNullException("");
		GetProperty("").SetValue(value);
	}

	/// <summary>
	/// Returns Protagonists as an ordered Seq array.
	/// </summary>
	public XmpArray GetItems(){
		return CreateArray("Protagonists", XmpArrayType.Seq);
	}

	/// <summary>
	/// Forwards every argument unchanged to the XmpStructure constructor.
	/// </summary>
	internal XmpEntityStructure(XmpMetadata document, XmlNode node, string namezpace, string title, string prefix, bool arrayItem)
		: base(document, node, namezpace, title, prefix, arrayItem) {}

	/// <summary>
	/// Empty override, so this structure adds no entities here.
	/// </summary>
	protected override void InitializeEntities() {
	}
}
