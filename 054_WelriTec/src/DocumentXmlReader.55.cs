/*
 * Reads a section's page layout from the attributes of the XML element the reader is positioned on
 * and writes it into that section's PageSetup and Columns. Each method takes the reader and the
 * target section; most read only attributes, while ReadColumnElement moves the reader forward
 * through child elements. Lengths from the XML are divided by 20 before they are stored, and
 * column widths are computed in unscaled units first. Attribute names and expected values are
 * passed through ClipboardData.b before they are used or compared.
 */
using System;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentXmlReader : System.IDisposable
{
	/// <summary>
	/// An absent offset attribute leaves PageBorderOffsetFrom unchanged; if the attribute is
	/// present, only one exact value selects PageEdge and any other value selects Text.
	/// </summary>
	private void ReadPageBorders(System.Xml.XmlReader A_0, WelriTec.Section A_1)
	{
		string attribute2 = A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("OlutG96JrmkI", 3), Spire.CompoundFile.Doc.ClipboardData.b("", 3));
		if (attribute2 != null)
		{
			WelriTec.PageSetup pageSetup = A_1.PageSetup;
			if (attribute2 == Spire.CompoundFile.Doc.ClipboardData.b("VIyuEjRez8GDV", 3))
			{
				pageSetup.PageBorderOffsetFrom = WelriTec.PageBorderOffsetFrom.PageEdge;
			}
			else
			{
				pageSetup.PageBorderOffsetFrom = WelriTec.PageBorderOffsetFrom.Text;
			}
		}
		string attribute = A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("GnvmgamZjoiJiYmVnFmdjYmViG", 3), Spire.CompoundFile.Doc.ClipboardData.b("", 3));
		if (attribute != null)
		{
			// Two specific values select FirstPage or AllExceptFirstPage; any other value that is
			// present falls back to AllPages.
			if (attribute == Spire.CompoundFile.Doc.ClipboardData.b("NgqgmH", 3))
			{
				A_1.PageSetup.PageBordersApplyType = WelriTec.PageBordersApplyType.FirstPage;
			}
			else
			{
				if (attribute == Spire.CompoundFile.Doc.ClipboardData.b("RmutqmH", 3))
				{
					A_1.PageSetup.PageBordersApplyType = WelriTec.PageBordersApplyType.AllExceptFirstPage;
				}
				else
				{
					A_1.PageSetup.PageBordersApplyType = WelriTec.PageBordersApplyType.AllPages;
				}
			}
		}
		string attribute3 = A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("NgqgmH", 3), Spire.CompoundFile.Doc.ClipboardData.b("", 3));
		if (attribute3 != null)
		{
			// IsFrontPageBorder is only ever cleared here, never set to true, so its prior value
			// stays unless this exact value appears.
			if (attribute3 == Spire.CompoundFile.Doc.ClipboardData.b("HC7ztPLNuQJ", 3))
			{
				A_1.PageSetup.IsFrontPageBorder = false;
			}
		}
		// ResolveBorders runs even when none of the three attributes above is present.
		this.ResolveBorders(A_0, A_1);
	}
	private void ReadColumns(System.Xml.XmlReader A_0, WelriTec.Section A_1)
	{
		// ColumnsLineBetween is only switched on here; a missing or different value leaves it as
		// it was.
		string attribute = A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("1QpS3URuA9T5A", 2), Spire.CompoundFile.Doc.ClipboardData.b("", 2));
		if (attribute == Spire.CompoundFile.Doc.ClipboardData.b("Ey1OJkxV8DdK", 2))
		{
			A_1.PageSetup.ColumnsLineBetween = true;
		}
		// When IsUnequalColumnWidth returns true, columns are generated from a count and a gap;
		// otherwise one column is built per matching child element.
		if (this.IsUnequalColumnWidth(A_0))
		{
			A_1.Columns.OwnerSection.PageSetup.EqualColumnWidth = true;
			this.ReadColumnDefinitions(A_0, A_1);
			return;
		}
		A_1.Columns.OwnerSection.PageSetup.EqualColumnWidth = false;
		this.ReadColumnElement(A_0, A_1);
	}
	private bool IsUnequalColumnWidth(System.Xml.XmlReader A_0)
	{
		// An absent attribute gives null, which fails the comparison, so the method returns true
		// by default.
		if (A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("PwbaCmLfaZI", 10), Spire.CompoundFile.Doc.ClipboardData.b("", 10)) == Spire.CompoundFile.Doc.ClipboardData.b("WkSLK", 10))
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// Example: page width 612, left and right margins 72, gap attribute 720, count 2 gives (12240
	/// - 1440 - 1440 - 1440 - 1) / 2 = 3959.5, so each column gets width 197.975 and space 36. With
	/// no attributes the gap is 0 and the count is 1.
	/// </summary>
	private void ReadColumnDefinitions(System.Xml.XmlReader A_0, WelriTec.Section A_1)
	{
		SizeF pageSize = A_1.PageSetup.PageSize;
		float num = pageSize.Width * 20f;
		float num2 = A_1.PageSetup.Margins.Left * 20f;
		float num3 = A_1.PageSetup.Margins.Right * 20f;
		float num4 = 0f;
		float space = 0f;
		int val = 1;
		if (A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("M6sStwLoEnrFsN0I0", 10), Spire.CompoundFile.Doc.ClipboardData.b("", 10)) != null)
		{
			num4 = float.Parse(A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("M6sStwLoEnrFsN0I0", 10), Spire.CompoundFile.Doc.ClipboardData.b("", 10)));
		}
		if (A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("IVuLSt1RytrFh", 10), Spire.CompoundFile.Doc.ClipboardData.b("", 10)) != null)
		{
			// A count of 0 or below adds no columns, and malformed numbers make Parse throw.
			val = int.Parse(A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("IVuLSt1RytrFh", 10), Spire.CompoundFile.Doc.ClipboardData.b("", 10)));
		}
		// The gap is subtracted once for every column, including the last one.
		space = (num - num2 - num3 - num4 * (float)val - 1f) / (float)val;
		for (int num5 = 0; num5 < val; num5++)
		{
			WelriTec.Column column = new WelriTec.Column(this.document);
			column.Space = num4 / 20f;
			column.Width = space / 20f;
			A_1.Columns.Add(column);
		}
	}
	private void ReadColumnElement(System.Xml.XmlReader A_0, WelriTec.Section A_1)
	{
		// The start element's local name is remembered so that the loop stops when the reader
		// reaches an element with that same name, normally its end tag.
		string localName = A_0.LocalName;
		A_0.Read();
		this.SkipWhitespace(A_0);
		while (A_0.LocalName != localName)
		{
			if (A_0.LocalName == Spire.CompoundFile.Doc.ClipboardData.b("O8EeUBdLdcvED", 7))
			{
				// float.MaxValue marks an attribute as absent so that Column keeps its default
				// Space or Width.
				float num = float.MaxValue;
				float num2 = float.MaxValue;
				if (A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("IrhqKSZrbQJ8jdj", 7), Spire.CompoundFile.Doc.ClipboardData.b("", 7)) != null)
				{
					// int.Parse is used, so a value containing a decimal point throws a
					// FormatException.
					num = int.Parse(A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("IrhqKSZrbQJ8jdj", 7), Spire.CompoundFile.Doc.ClipboardData.b("", 7)));
				}
				if (A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("PxYprbbJytMknMyvzs64xguUL", 7), Spire.CompoundFile.Doc.ClipboardData.b("", 7)) != null)
				{
					num2 = int.Parse(A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("PxYprbbJytMknMyvzs64xguUL", 7), Spire.CompoundFile.Doc.ClipboardData.b("", 7)));
				}
				WelriTec.Column column = new WelriTec.Column(this.document);
				if (num != float.MaxValue)
				{
					column.Space = num / 20f;
				}
				if (num2 != float.MaxValue)
				{
					column.Width = num2 / 20f;
				}
				A_1.Columns.Add(column);
			}
			A_0.Read();
			this.SkipWhitespace(A_0);
		}
	}
	private void ReadPageMargins(System.Xml.XmlReader A_0, WelriTec.Section A_1)
	{
		string text = Spire.CompoundFile.Doc.ClipboardData.b("0i8IjMu", 13);
		// Every read below uses the same attribute name, text; a float.MinValue result leaves the
		// matching margin untouched.
		float num = this.ReadPointValue(A_0, text);
		float num3;
		float num2 = num3 = float.MinValue;
		float minValue = float.MinValue;
		float num4 = float.MinValue;
		float num5 = float.MinValue;
		if (num != float.MinValue)
		{
			A_1.PageSetup.Margins.Top = num;
		}
		num2 = this.ReadPointValue(A_0, text);
		if (num2 != float.MinValue)
		{
			A_1.PageSetup.Margins.Bottom = num2;
		}
		num3 = this.ReadPointValue(A_0, text);
		if (num3 != float.MinValue)
		{
			A_1.PageSetup.Margins.Left = num3;
		}
		minValue = this.ReadPointValue(A_0, text);
		if (minValue != float.MinValue)
		{
			A_1.PageSetup.Margins.Right = minValue;
		}
		num4 = this.ReadPointValue(A_0, text);
		if (num4 != float.MinValue)
		{
			A_1.PageSetup.Margins.Gutter = num4;
			// The gutter value is also kept in the fontSize field.
			this.fontSize = num4;
		}
		num5 = this.ReadPointValue(A_0, text);
		// Header and footer distances are tested against -1 rather than float.MinValue, which is
		// the value ReadPointValue returns when the attribute is missing and the name is not the
		// special one.
		if (num5 != -1f)
		{
			A_1.PageSetup.HeaderDistance = num5;
		}
		float num6 = this.ReadPointValue(A_0, text);
		if (num6 != -1f)
		{
			A_1.PageSetup.FooterDistance = num6;
		}
	}
	/// <summary>
	/// A non-empty attribute is parsed and divided by 20, so "1440" gives 72. When the attribute is
	/// missing, the result is -1 for one specific name and float.MinValue for every other name.
	/// </summary>
	private float ReadPointValue(System.Xml.XmlReader A_0, string A_1)
	{
		float result;
		if (A_1 == Spire.CompoundFile.Doc.ClipboardData.b("R4uRC0k0A", 14))
		{
			result = -1f;
		}
		else
		{
			result = 0f;
		}
		string attribute = A_0.GetAttribute(A_1, Spire.CompoundFile.Doc.ClipboardData.b("4ZyWoChzaOldXY", 14));
		if (!string.IsNullOrEmpty(attribute))
		{
			result = float.Parse(attribute) / 20f;
			return result;
		}
		if (result != -1f)
		{
			return float.MinValue;
		}
		return result;
	}
	private void ReadPageSizeAndOrientation(System.Xml.XmlReader A_0, WelriTec.Section A_1)
	{
		// Both size attributes are required: a missing one passes null to float.Parse, which
		// throws. Note that width and height are read in that order before they are combined.
		float height = float.Parse(A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("0NXna{jNlZ5w0IIJ8A", 9), Spire.CompoundFile.Doc.ClipboardData.b("", 9))) / 20f;
		float width = float.Parse(A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("kNtq6Bi4p{yE0764uHaQ7rPb", 9), Spire.CompoundFile.Doc.ClipboardData.b("", 9))) / 20f;
		A_1.PageSetup.PageSize = new SizeF(width, height);
		string a = A_0.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("O5rTY7gCawi2QpY", 9), Spire.CompoundFile.Doc.ClipboardData.b("", 9));
		WelriTec.PageSetup pageSetup = A_1.PageSetup;
		// Only one exact value gives Landscape; an absent or different value gives Portrait.
		if (!(a == Spire.CompoundFile.Doc.ClipboardData.b("Ls4hhE", 9)))
		{
			pageSetup.Orientation = WelriTec.Documents.PageOrientation.Portrait;
		}
		else
		{
			pageSetup.Orientation = WelriTec.Documents.PageOrientation.Landscape;
		}
	}
	private void ApplySectionBreak(WelriTec.Section A_0, string A_1)
	{
		string a = A_1;
		// A null break value and any unrecognised value both give NoBreak, so only four values
		// pick a real break type.
		if (a == null)
		{
			A_0.BreakCode = WelriTec.Documents.SectionBreakType.NoBreak;
			return;
		}
		if (a == Spire.CompoundFile.Doc.ClipboardData.b("RknOkSW", 8))
		{
			A_0.BreakCode = WelriTec.Documents.SectionBreakType.NewColumn;
			return;
		}
		if (a == Spire.CompoundFile.Doc.ClipboardData.b("Cgqtl0jJiE9T5", 8))
		{
			A_0.BreakCode = WelriTec.Documents.SectionBreakType.NewPage;
			return;
		}
		if (a == Spire.CompoundFile.Doc.ClipboardData.b("LomNqu2", 8))
		{
			A_0.BreakCode = WelriTec.Documents.SectionBreakType.EvenPage;
			return;
		}
		if (a == Spire.CompoundFile.Doc.ClipboardData.b("QiWidxP28", 8))
		{
			A_0.BreakCode = WelriTec.Documents.SectionBreakType.Oddpage;
			return;
		}
		A_0.BreakCode = WelriTec.Documents.SectionBreakType.NoBreak;
	}
}
