/*
 * Lowercases CSS text, taken either directly or from an XML node's inner XML, and strips every \9
 * sequence. It then walks the result as an attribute source.
 */
using System;
using System.Xml;
using System.Globalization;

internal class CustomizedStyleSheet : ChildWalker {
	#region Constructors
	public CustomizedStyleSheet(string cssText) {
		Initialize(cssText.ToLower(CultureInfo.InvariantCulture));
	}

	public CustomizedStyleSheet(XmlNode node) {
		Initialize(node.InnerXml.ToLower(CultureInfo.InvariantCulture));
	}

	private void Initialize(string cssText) {
		if (cssText.ToLower(CultureInfo.InvariantCulture).Contains(@"\9"))
			cssText = StringReplacer.RemoveAll(cssText, @"\9"); //discard all of \9
		
		Walk(new AttributeSourceBase(cssText));
	}

	#endregion

}
