/*
 * Writes one workbook-level XML part to an XmlTextWriter. WriteTo either loads a part already
 * stored in the package archive or builds default markup as a string. It then clears one nested
 * element and refills it with the palette's color styles, and writes the document's inner XML out
 * raw. The document field is set only by WriteTo, and every AddElement and AddAttribute helper
 * creates nodes from it, so those helpers can run only after WriteTo has loaded it.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetXmlWriter

{

	/// <summary>
	/// Stays null when the writer is built from a Workbook3, so WriteTo then always uses the
	/// default markup.
	/// </summary>
	private Workbook4 workbook;

	private Workbook3 workbookData;

	private XmlDocument document;

	private string namespaceUri;

	/// <summary>
	/// workbookData is taken from workbook.zik, so both fields describe the same workbook.
	/// </summary>
	internal SpreadsheetXmlWriter(Workbook4 workbook)
	{
		this.namespaceUri = RecordTableEnumerator.b("", 19);
		this.workbook = workbook;
		this.workbookData = workbook.zik;
	}

	internal SpreadsheetXmlWriter(Workbook3 workbookData)
	{
		this.namespaceUri = RecordTableEnumerator.b("", 15);
		this.workbookData = workbookData;
	}

	internal void WriteTo(XmlTextWriter writer)
	{
		// The stored part is read only when IsPartStored holds and workbook is non-null, because
		// the archive comes from workbook.zix.
		if (this.IsPartStored() && this.workbook != null)
		{
			PackageArchive archive = this.workbook.zix;
			ZipEntry entry = archive.fcw(this.workbookData.ActiveSheet.gjd);
			Stream stream = archive.fcd(entry);
			this.document = XmlHelper2.LoadDocumentFromStream(stream);
			stream.Close();
		}
		else
		{
			string xml = this.BuildDefaultXml();
			this.document = XmlHelper2.LoadDocumentFromXml(xml);
		}
		// Runs on both paths, so the color content of a stored part is always replaced by the
		// current palette.
		this.UpdateColors();
		// WriteRaw does not escape the text, so the serialized document goes out exactly as built;
		// Flush pushes it through before returning.
		writer.WriteRaw(XmlHelper2.GetInnerXml(this.document));
		writer.Flush();
	}

	/// <summary>
	/// True only when an active sheet exists, its gjb flag is set and its gjc flag is clear.
	/// </summary>
	private bool IsPartStored()
	{
		return this.workbookData.ActiveSheet != null
			&& this.workbookData.ActiveSheet.gjb
			&& !this.workbookData.ActiveSheet.gjc;
	}

	private string BuildDefaultXml()
	{
		// The builder starts with room for 8000 characters and grows past that if the markup is
		// longer.
		StringBuilder builder = new StringBuilder(8000);
		string first = RecordTableEnumerator.b("", 19);
		string second = RecordTableEnumerator.b("", 19);
		string third = RecordTableEnumerator.b("", 19);
		string fourth = RecordTableEnumerator.b("", 19);
		builder.Append(RecordTableEnumerator.b("", 19));
		builder.Append(RecordTableEnumerator.b("", 19));
		builder.Append(RecordTableEnumerator.b("", 19));
		// The same four strings are spliced between fixed fragments here and again two lines
		// below.
		builder.Append(RecordTableEnumerator.b("", 19) + first + RecordTableEnumerator.b("", 19) + second + RecordTableEnumerator.b("", 19) + third + RecordTableEnumerator.b("", 19) + fourth + RecordTableEnumerator.b("", 19));
		builder.Append(RecordTableEnumerator.b("", 19));
		builder.Append(RecordTableEnumerator.b("", 19));
		builder.Append(RecordTableEnumerator.b("", 19));
		builder.Append(RecordTableEnumerator.b("", 19) + first + RecordTableEnumerator.b("", 19) + second + RecordTableEnumerator.b("", 19) + third + RecordTableEnumerator.b("", 19) + fourth + RecordTableEnumerator.b("", 19));
		builder.Append(RecordTableEnumerator.b("", 19));
		builder.Append(RecordTableEnumerator.b("", 19));
		builder.Append(RecordTableEnumerator.b("", 19));
		builder.Append(RecordTableEnumerator.b("", 19));
		builder.Append(RecordTableEnumerator.b("", 19));
		builder.Append(RecordTableEnumerator.b("", 19));
		builder.Append(RecordTableEnumerator.b("", 19));
		return builder.ToString();
	}

	private void UpdateColors()
	{
		// If the outer element is absent, the document is written unchanged; RemoveAll on the
		// nested one drops both its attributes and its children before rewriting.
		XmlElement parent = CellTokenMapper.aknf((XmlNode)this.document.DocumentElement, RecordTableEnumerator.b("", 15));
		if (parent != null)
		{
			XmlElement target = CellTokenMapper.aknf((XmlNode)parent, RecordTableEnumerator.b("", 15));
			target.RemoveAll();
			this.WriteColors(target);
		}
	}

	/// <summary>
	/// Requires at least four styles. The first two pairs are swapped, so with six styles the
	/// output order is 1, 0, 3, 2, 4, 5.
	/// </summary>
	private void WriteColors(XmlElement parent)
	{
		this.AddAttribute(parent, RecordTableEnumerator.b("", 0), this.workbookData.palette.aymo);
		ColorStyle[] styles = this.workbookData.palette.aymp;
		this.WriteColorStyle(parent, styles[1]);
		this.WriteColorStyle(parent, styles[0]);
		this.WriteColorStyle(parent, styles[3]);
		this.WriteColorStyle(parent, styles[2]);
		int count = styles.Length;
		for (int i = 4; i < count; i++)
		{
			this.WriteColorStyle(parent, styles[i]);
		}
	}

	/// <summary>
	/// Each style becomes an element with the style's Title as its local name. Its child carries
	/// the caption and fill color when the style has an auto color and a caption; otherwise it
	/// carries the fill color plus any extra attributes.
	/// </summary>
	private void WriteColorStyle(XmlElement parent, ColorStyle style)
	{
		XmlElement styleElement = this.AddElement(parent, RecordTableEnumerator.b("", 1), style.Title, this.namespaceUri);
		if (style.GetHasAutoColor() && style.Caption != null)
		{
			XmlElement element = this.AddElement(styleElement, RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), this.namespaceUri);
			this.AddAttribute(element, RecordTableEnumerator.b("", 1), style.Caption);
			this.AddAttribute(element, RecordTableEnumerator.b("", 1), CellTokenMapper.aknf(style.GetFillColor()));
		}
		else
		{
			XmlElement element = this.AddElement(styleElement, RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), this.namespaceUri);
			this.AddAttribute(element, RecordTableEnumerator.b("", 1), CellTokenMapper.aknf(style.GetFillColor()));
			// A null result adds no extra attributes. Each list item must be an AttributeInfo, or
			// the cast throws, and its njy becomes the name and its njz the value.
			object attributes = style.Colors.avqu(AttributeKind.Attributes);
			if (attributes != null)
			{
				ArrayList list = (ArrayList)attributes;
				IEnumerator enumerator = list.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						AttributeInfo info = (AttributeInfo)enumerator.Current;
						this.AddAttribute(element, info.njy, info.njz);
					}
				}
				finally
				{
					// Disposes the enumerator the same way a foreach loop would.
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
		}
	}

	/// <summary>
	/// XmlAttributeCollection.Append replaces an attribute of the same name, so a repeated name
	/// keeps only the last value.
	/// </summary>
	private void AddAttribute(XmlElement element, string name, string value)
	{
		XmlAttribute attribute = this.document.CreateAttribute(name);
		attribute.Value = value;
		element.Attributes.Append(attribute);
	}

	private void AddAttribute(XmlElement element, string prefix, string localName, string namespaceUri, string value)
	{
		XmlAttribute attribute = this.document.CreateAttribute(prefix, localName, namespaceUri);
		attribute.Value = value;
		element.Attributes.Append(attribute);
	}

	/// <summary>
	/// The new node is appended as the last child, so the order of calls fixes the document order.
	/// </summary>
	private XmlElement AddElement(XmlElement parent, string prefix, string localName, string namespaceUri)
	{
		XmlElement newChild = this.document.CreateElement(prefix, localName, namespaceUri);
		parent.AppendChild(newChild);
		return newChild;
	}

	private XmlElement AddElement(XmlElement parent, string name)
	{
		XmlElement newChild = this.document.CreateElement(name);
		parent.AppendChild(newChild);
		return newChild;
	}
}
