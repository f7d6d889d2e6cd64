/*
 * Turns one XML element into a list of PageSetup6 page-setup records. ReadRecords first calls
 * ReadHeader, which puts three namespace strings into the reader's name table and checks the root
 * element. It then sends each qualifying child element to ReadRecord. ReadRecord reads the child's
 * own attributes and its child elements, and hands one kind of element to ReadAttributes for
 * header and footer text, margins and layout flags. ParseNumber converts every numeric value and
 * IsTrueValue converts every flag.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordListReader
{
	private string defaultNamespace;

	private string altNamespace;

	private string extraNamespace;

	internal ArrayList ReadRecords(XmlTextReader A_0)
	{
		// ReadHeader must run first because it fills defaultNamespace, which the comparison below
		// depends on.
		ReadHeader(A_0);
		if (A_0.IsEmptyElement)
		{
			// An empty root element yields null, not an empty list, so callers must handle both.
			return null;
		}
		ArrayList a = new ArrayList();
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			// The reference comparison works because nameTable.Add returns the same string
			// instance the reader uses for NamespaceURI. Text nodes and elements in any other
			// namespace are skipped.
			if (A_0.NodeType != XmlNodeType.Element || !object.ReferenceEquals(A_0.NamespaceURI, defaultNamespace))
			{
				A_0.Skip();
				continue;
			}
			// An empty matching element is skipped rather than added as a default record.
			if (A_0.LocalName == RecordTableEnumerator.b("", 10) && !A_0.IsEmptyElement)
			{
				PageSetup6 b = this.ReadRecord(A_0);
				a.Add(b);
			}
			else
			{
				A_0.Skip();
			}
		}
		return a;
	}

	private PageSetup6 ReadRecord(XmlTextReader A_0)
	{
		int e = 6;
		string c = null;
		PageSetup6 a = new PageSetup6();
		if (A_0.HasAttributes)
		{
			while (A_0.MoveToNextAttribute())
			{
				if (A_0.LocalName == RecordTableEnumerator.b("", e))
				{
					a.SetPrintArea(A_0.Value);
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", e))
				{
					a.range = A_0.Value;
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", e))
				{
					// Any value other than the compared string sets printGridlines true.
					// ReadAttributes can later overwrite it, because child elements are read after
					// these attributes.
					bool b = !(A_0.Value == RecordTableEnumerator.b("", e));
					a.printGridlines = b;
				}
			}
			// The reader returns to the element so that Read can step into its children.
			A_0.MoveToElement();
		}
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.LocalName == RecordTableEnumerator.b("", e))
			{
				this.ReadAttributes(A_0, a);
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", e))
			{
				// The attribute is read before Skip moves past the element. printHeadings keeps
				// its value when the attribute is absent.
				c = A_0.GetAttribute(RecordTableEnumerator.b("", e));
				A_0.Skip();
				if (c != null)
				{
					a.printHeadings = IsTrueValue(c);
				}
			}
			else
			{
				A_0.Skip();
			}
		}
		// Consumes the record's end tag, leaving the caller's loop at the next sibling.
		A_0.ReadEndElement();
		return a;
	}

	private void ReadAttributes(XmlTextReader A_0, PageSetup6 A_1)
	{
		int b = 19;
		if (A_0.HasAttributes)
		{
			while (A_0.MoveToNextAttribute())
			{
				if (A_0.LocalName == RecordTableEnumerator.b("", b))
				{
					A_1.header = A_0.Value;
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", b))
				{
					A_1.footer = A_0.Value;
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", b))
				{
					A_1.leftMargin = ParseNumber(A_0.Value);
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", b))
				{
					A_1.topMargin = ParseNumber(A_0.Value);
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", b))
				{
					A_1.rightMargin = ParseNumber(A_0.Value);
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", b))
				{
					A_1.bottomMargin = ParseNumber(A_0.Value);
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", b))
				{
					A_1.footerMargin = ParseNumber(A_0.Value);
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", b))
				{
					A_1.headerMargin = ParseNumber(A_0.Value);
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", b))
				{
					A_1.printGridlines = IsTrueValue(A_0.Value);
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", b))
				{
					A_1.isLandscape = IsTrueValue(A_0.Value);
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", b))
				{
					A_1.isCentered = IsTrueValue(A_0.Value);
				}
			}
			A_0.MoveToElement();
		}
		// Skip consumes the whole element and any nested content, so ReadRecord's loop advances.
		A_0.Skip();
	}

	/// <summary>
	/// Some values are matched exactly and others after ToLower. A value matching nothing throws
	/// RecordException with InvalidFormat and the value appended, and a null argument throws when
	/// it reaches ToLower.
	/// </summary>
	internal static bool IsTrueValue(string A_0)
	{
		if (A_0 == RecordTableEnumerator.b("", 0))
		{
			return false;
		}
		if (A_0.ToLower() == RecordTableEnumerator.b("", 0))
		{
			return false;
		}
		if (A_0 == RecordTableEnumerator.b("", 0))
		{
			return true;
		}
		if (A_0.ToLower() == RecordTableEnumerator.b("", 0))
		{
			return true;
		}
		if (A_0 == RecordTableEnumerator.b("", 0))
		{
			return true;
		}
		if (A_0 == RecordTableEnumerator.b("", 0))
		{
			return false;
		}
		throw new RecordException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", 0) + A_0);
	}

	internal static double ParseNumber(string A_0)
	{
		double result = 0.0;
		try
		{
			if (A_0.EndsWith(RecordTableEnumerator.b("", 15)))
			{
				// Exactly one trailing character is removed, whatever the suffix is. For example,
				// "131072" plus the suffix gives 131072 / 65536 = 2.0.
				A_0 = A_0.Substring(0, A_0.Length - 1);
				double num3 = CellTokenMapper.ParseDouble(A_0);
				result = num3 / 65536.0;
			}
			else if (A_0.EndsWith(RecordTableEnumerator.b("", 15)))
			{
				A_0 = A_0.Substring(0, A_0.Length - 1);
				double num5 = CellTokenMapper.ParseDouble(A_0);
				// For example, "50" plus this suffix gives 0.5.
				result = num5 * 0.01;
			}
			else
			{
				result = CellTokenMapper.ParseDouble(A_0);
			}
		}
		catch
		{
		}
		return result;
	}

	private void ReadHeader(XmlTextReader A_0)
	{
		// With Significant handling, insignificant whitespace nodes are not reported, so the loops
		// see fewer text nodes to skip.
		A_0.WhitespaceHandling = WhitespaceHandling.Significant;
		XmlNameTable nameTable = A_0.NameTable;
		defaultNamespace = nameTable.Add(RecordTableEnumerator.b("", 11));
		altNamespace = nameTable.Add(RecordTableEnumerator.b("", 11));
		extraNamespace = nameTable.Add(RecordTableEnumerator.b("", 11));
		A_0.MoveToContent();
		// Only the root's node type and local name are checked here, not its namespace.
		if (A_0.NodeType != XmlNodeType.Element || A_0.LocalName != RecordTableEnumerator.b("", 11))
		{
			throw new RecordException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", 11));
		}
	}

	public RecordListReader()
	{
	}
}
