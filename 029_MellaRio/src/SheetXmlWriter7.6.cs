/*
 * Builds and prunes parts of the XML tree held in apie. Three Build…Structure methods and
 * BuildSummaryStructure each append a fixed subtree under apie.DocumentElement. Every element
 * name, attribute name and literal value they write comes from RecordTableEnumerator.b, called
 * with a per-method key. RemoveMatchingElements walks the root's direct children and removes those
 * that ProcessNode, IsSupportedNode or apjc accept; from another kind of child it sets the apim,
 * apio and apiq flags. IsSupportedNode relies on IsKnownKey, whose lookup table is built once into
 * the static FunctionTable.azwi and shared after that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter7
{
	/// <summary>
	/// Appends one element in mainNamespace under the document root and gives it three plain
	/// attributes and one qualified in attributeNamespace. It then adds two child elements in
	/// mainNamespace: the first has one plain attribute, the second one plain and one qualified
	/// attribute.
	/// </summary>
	private void BuildDefaultStructure()
	{
		// The same key goes to every RecordTableEnumerator.b call in this method, so changing it
		// changes every name and value written here.
		int key = 13;
		XmlElement root = AddQualifiedChildElement(apie.DocumentElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), mainNamespace);
		AddAttribute(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddAttribute(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddQualifiedAttribute(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), attributeNamespace, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddAttribute(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		XmlElement first = AddQualifiedChildElement(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), mainNamespace);
		AddAttribute(first, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		XmlElement second = AddQualifiedChildElement(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), mainNamespace);
		AddAttribute(second, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddQualifiedAttribute(second, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), attributeNamespace, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Appends a root element in mainNamespace carrying five plain attributes and two qualified in
	/// attributeNamespace. It adds a child with one plain attribute, then a second child that
	/// WriteValue fills with twelve item elements.
	/// </summary>
	private void BuildExtendedStructure()
	{
		int key = 19;
		XmlElement root = AddQualifiedChildElement(apie.DocumentElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), mainNamespace);
		AddAttribute(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddAttribute(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddQualifiedAttribute(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), attributeNamespace, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddQualifiedAttribute(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), attributeNamespace, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddAttribute(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddAttribute(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddAttribute(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		XmlElement first = AddQualifiedChildElement(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), mainNamespace);
		AddAttribute(first, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		XmlElement values = AddQualifiedChildElement(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), mainNamespace);
		// Each WriteValue call appends one item under values, so the twelve items appear in the
		// order of these calls.
		WriteValue(values, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteValue(values, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteValue(values, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteValue(values, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteValue(values, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteValue(values, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteValue(values, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteValue(values, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteValue(values, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteValue(values, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteValue(values, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteValue(values, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Appends a root element in mainNamespace with three plain attributes and one qualified
	/// attribute, then three children. The first child has one plain attribute; the second has
	/// three plain and two qualified attributes.
	/// </summary>
	private void BuildAlternateStructure()
	{
		int key = 15;
		XmlElement root = AddQualifiedChildElement(apie.DocumentElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), mainNamespace);
		AddAttribute(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddAttribute(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddQualifiedAttribute(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), attributeNamespace, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddAttribute(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		XmlElement first = AddQualifiedChildElement(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), mainNamespace);
		AddAttribute(first, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		XmlElement second = AddQualifiedChildElement(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), mainNamespace);
		AddAttribute(second, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddQualifiedAttribute(second, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), attributeNamespace, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddAttribute(second, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddAttribute(second, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddQualifiedAttribute(second, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), attributeNamespace, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		// Unlike the children above, this element is created in attributeNamespace and its
		// qualified attribute in mainNamespace, the reverse of the pairing used elsewhere in this
		// method.
		XmlElement third = AddQualifiedChildElement(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), attributeNamespace);
		AddQualifiedAttribute(third, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), mainNamespace, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddAttribute(third, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Appends one element in mainNamespace under outPut and stores value, unchanged, in a single
	/// plain attribute of that element.
	/// </summary>
	private void WriteValue(XmlElement outPut, string value)
	{
		// This key is separate from the caller's key; only the attribute value comes from the
		// caller, while the element and attribute names come from RecordTableEnumerator.b with key
		// 2.
		int key = 2;
		XmlElement item = AddQualifiedChildElement(outPut, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), mainNamespace);
		AddAttribute(item, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), value);
	}

	/// <summary>
	/// Appends an element in attributeNamespace under the document root with one attribute
	/// qualified in mainNamespace. It adds one child in the same namespace with a qualified
	/// attribute and a plain attribute.
	/// </summary>
	private void BuildSummaryStructure()
	{
		int key = 14;
		XmlElement testCase = AddQualifiedChildElement(apie.DocumentElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), attributeNamespace);
		AddQualifiedAttribute(testCase, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), mainNamespace, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		XmlElement basisOutput = AddQualifiedChildElement(testCase, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), attributeNamespace);
		AddQualifiedAttribute(basisOutput, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), mainNamespace, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		AddAttribute(basisOutput, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Scans only the direct children of the document root. Elements with the first local name are
	/// removed when any of three tests accepts them; elements with the second local name stay in
	/// place and only set flags.
	/// </summary>
	private void RemoveMatchingElements()
	{
		int key = 10;
		XmlElement testCase = null;
		string value;
		int i;
		// Matches are gathered here and removed after the scan, because ChildNodes is a live list:
		// removing inside the loop would shift later nodes down and skip the node after each
		// removal.
		ArrayList elementList = new ArrayList();
		XmlNodeList xmlNodeList = apie.DocumentElement.ChildNodes;
		for (i = 0; i < xmlNodeList.Count; i++)
		{
			// Text, comment and other non-element children are skipped.
			if (xmlNodeList[i] is XmlElement)
			{
				testCase = (XmlElement)xmlNodeList[i];
				if (testCase.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					// ProcessNode runs first for each such element; IsSupportedNode is consulted
					// only when it returns false, and apjc only when IsSupportedNode is also
					// false.
					if (ProcessNode(testCase))
					{
						elementList.Add(testCase);
					}
					else if (IsSupportedNode(testCase) || apjc(testCase))
					{
						elementList.Add(testCase);
					}
				}
				else if (testCase.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					// The attribute value picks at most one flag. A value matching none of the
					// three leaves all flags unchanged, and this method only ever sets them to
					// true, never back to false.
					value = XmlHelper2.FindAttributeByLocalName(testCase, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)).Value;
					if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
					{
						apim = true;
					}
					else if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
					{
						apio = true;
					}
					else if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
					{
						apiq = true;
					}
				}
			}
		}
		// Removal happens in scan order, after all flags have been set.
		for (i = 0; i < elementList.Count; i++)
		{
			apie.DocumentElement.RemoveChild((XmlNode)elementList[i]);
		}
	}

	/// <summary>
	/// Returns true in one of two ways. Either a child found by CellTokenMapper.aknf yields a key,
	/// via akng, that IsKnownKey accepts, or an attribute's unescaped value is in
	/// apid.Source.jrn.avqe.
	/// </summary>
	private bool IsSupportedNode(XmlNode element)
	{
		int key = 16;
		XmlElement child = CellTokenMapper.aknf(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		// If aknf returns no child, or the child's key is unknown, the method falls through to the
		// attribute test rather than failing.
		if (child != null)
		{
			if (IsKnownKey(CellTokenMapper.akng(child, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))))
			{
				return true;
			}
		}
		// The cast assumes element is an XmlElement, as it is when RemoveMatchingElements calls
		// this method.
		XmlAttribute attribute = XmlHelper2.FindAttributeByLocalName((XmlElement)element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		// A missing attribute means false. A present one is passed through UnescapeName before the
		// membership test.
		if (attribute == null)
		{
			return false;
		}
		string name = CellTokenMapper.UnescapeName(attribute.Value);
		return apid.Source.jrn.avqe.Contains(name);
	}

	/// <summary>
	/// Returns false for null or for any key absent from the shared table. It returns true for
	/// every key present in it.
	/// </summary>
	private bool IsKnownKey(string apiy)
	{
		int item;
		if (apiy == null)
		{
			return false;
		}
		// The nine-entry table is built on the first call only and stored in the static
		// FunctionTable.azwi, so later calls, from any instance, reuse it without rebuilding.
		if (FunctionTable.azwi == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 6);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 7);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 8);
			FunctionTable.azwi = dictionary;
		}
		// A key not in the table returns false before the switch is reached.
		if (!FunctionTable.azwi.TryGetValue(apiy, out item))
		{
			return false;
		}
		// Every value this method stores lies in 0 to 8, so any key it added returns true. For
		// example, the entry mapped to 4 hits case 4 and returns true. Default is reached only if
		// azwi holds other values.
		switch (item)
		{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Looks at direct children only, not deeper descendants. It returns true as soon as one child
	/// element with the expected local name has an attribute whose value matches the expected
	/// value.
	/// </summary>
	private bool HasNamedAttributeChild(XmlNode element)
	{
		XmlNodeList childs = element.ChildNodes;
		foreach (XmlNode childNode in childs)
		{
			if (childNode is XmlElement)
			{
				if (childNode.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
				{
					continue;
				}
				// Children without any attributes are skipped before the attribute lookup is
				// tried.
				if (((XmlElement)childNode).Attributes.Count <= 0)
				{
					continue;
				}

				XmlAttribute attribute = XmlHelper2.FindAttributeByLocalName((XmlElement)childNode, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
				if (attribute != null)
				{
					// The search stops at the first match. With no children, or no matching child,
					// the method falls through to false.
					if (attribute.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
					{
						return true ;
					}
				}
			}
		}
		return false ;
	}
}
