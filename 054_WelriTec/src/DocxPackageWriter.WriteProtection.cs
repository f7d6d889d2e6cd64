/*
 * Writes parts of a word-processing package as XML: document protection, document variables, note
 * options, toggle settings, a separately stored settings part with nested web sections, and a
 * copied content part. Every writer method appends to the shared `writer` using namespace URIs
 * looked up in the shared `tagNames` map, so those two fields must be set before any of them runs.
 * `WriteSettings2` replaces both fields with its own memory-backed writer and namespace map, then
 * writes the whole part and adds the buffered stream to `archive`. `WriteSectionTree` recurses
 * through `WebSection` children, so output nesting mirrors the section tree.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Collections;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Emits one protection element only when the protection type maps to a non-empty edit mode, so
	/// `NoProtection` or an unlisted enum value writes nothing at all.
	/// </summary>
	private void WriteProtection(ProtectionType protectionType, bool enforce)
	{
		// Starts empty because the emptiness test below is what suppresses output.
		string editMode = string.Empty;
		switch (protectionType)
		{
		case ProtectionType.NoProtection:
			break;
		case ProtectionType.AllowOnlyRevisions:
			editMode = BookmarkStart.Decode("ﵧ搫薭樯⹱", 14);
			break;
		case ProtectionType.AllowOnlyComments:
			editMode = BookmarkStart.Decode("ﵧ搫薭樯⹱", 14);
			break;
		case ProtectionType.AllowOnlyFormFields:
			editMode = BookmarkStart.Decode("ﵧ搫薭樯⹱", 14);
			break;
		case ProtectionType.AllowOnlyReading:
			editMode = BookmarkStart.Decode("ﵧ搫薭樯⹱", 14);
			break;
		}
		// Attributes must follow `WriteStartElement` directly; writing them after child content
		// would fail in an XmlWriter.
		if (editMode != string.Empty)
		{
			this.writer.WriteStartElement(BookmarkStart.Decode("ﵧ搫薭樯⹱", 14), (string)this.tagNames[BookmarkStart.Decode("ﵧ搫薭樯⹱", 14)]);
			this.writer.WriteAttributeString(BookmarkStart.Decode("ﵧ搫薭樯⹱", 14), (string)this.tagNames[BookmarkStart.Decode("ﵧ搫薭樯⹱", 14)], editMode);
			// `enforce` only chooses which of two literal values the attribute gets; the element
			// itself is written either way.
			this.writer.WriteAttributeString(BookmarkStart.Decode("ﵧ搫薭樯⹱", 14), (string)this.tagNames[BookmarkStart.Decode("ﵧ搫薭樯⹱", 14)], enforce ? BookmarkStart.Decode("ﵧ搫薭樯⹱", 14) : BookmarkStart.Decode("ﵧ搫薭樯⹱", 14));
			// Hash attributes are added only when a nonzero `LegacyHash` exists, so a zero value
			// yields protection without any password data.
			if (this.document.LegacyHash != 0u)
			{
				PasswordHasher hasher = new PasswordHasher();
				this.writer.WriteAttributeString(BookmarkStart.Decode("ﵧ搫薭樯⹱", 14), (string)this.tagNames[BookmarkStart.Decode("ﵧ搫薭樯⹱", 14)], BookmarkStart.Decode("ﵧ搫薭樯⹱", 14));
				this.writer.WriteAttributeString(BookmarkStart.Decode("ﵧ搫薭樯⹱", 14), (string)this.tagNames[BookmarkStart.Decode("ﵧ搫薭樯⹱", 14)], BookmarkStart.Decode("ﵧ搫薭樯⹱", 14));
				this.writer.WriteAttributeString(BookmarkStart.Decode("ﵧ搫薭樯⹱", 14), (string)this.tagNames[BookmarkStart.Decode("ﵧ搫薭樯⹱", 14)], BookmarkStart.Decode("ﵧ搫薭樯⹱", 14));
				// The literal values 4 and 100000 are written as decimal text through
				// `ToString()`.
				this.writer.WriteAttributeString(BookmarkStart.Decode("ﵧ搫薭樯⹱", 14), (string)this.tagNames[BookmarkStart.Decode("ﵧ搫薭樯⹱", 14)], 4.ToString());
				this.writer.WriteAttributeString(BookmarkStart.Decode("ﵧ搫薭樯⹱", 14), (string)this.tagNames[BookmarkStart.Decode("ﵧ搫薭樯⹱", 14)], 100000.ToString());
				// A 16-byte salt is produced first because `HashPassword` takes it as input, and
				// the same salt bytes are written below so the hash can be recomputed.
				byte[] salt = hasher.GenerateSalt(16);
				byte[] hash = hasher.HashPassword(salt, this.document.LegacyHash);
				// Hash and salt are stored as Base64 text; a 16-byte salt becomes a 24-character
				// string.
				this.writer.WriteAttributeString(BookmarkStart.Decode("ﵧ搫薭樯⹱", 14), (string)this.tagNames[BookmarkStart.Decode("ﵧ搫薭樯⹱", 14)], Convert.ToBase64String(hash));
				this.writer.WriteAttributeString(BookmarkStart.Decode("ﵧ搫薭樯⹱", 14), (string)this.tagNames[BookmarkStart.Decode("ﵧ搫薭樯⹱", 14)], Convert.ToBase64String(salt));
			}
			this.writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes one container element with a child per variable, each carrying its name and value as
	/// attributes; an empty collection still produces the empty container.
	/// </summary>
	private void WriteVariables(VariableCollection variables)
	{
		string value = string.Empty;
		this.writer.WriteStartElement(BookmarkStart.Decode("璿墝", 16), (string)this.tagNames[BookmarkStart.Decode("璿墝", 16)]);
		// Keys come from the same dictionary that is read below, so each lookup finds its entry.
		foreach (string name in variables.Items.Keys)
		{
			if (variables.Items.ContainsKey(name))
			{
				value = variables.Items[name];
			}
			this.writer.WriteStartElement(BookmarkStart.Decode("璿墝", 16), (string)this.tagNames[BookmarkStart.Decode("璿墝", 16)]);
			this.writer.WriteAttributeString(BookmarkStart.Decode("璿墝", 16), (string)this.tagNames[BookmarkStart.Decode("璿墝", 16)], name);
			this.writer.WriteAttributeString(BookmarkStart.Decode("璿墝", 16), (string)this.tagNames[BookmarkStart.Decode("璿墝", 16)], value);
			this.writer.WriteEndElement();
		}
		this.writer.WriteEndElement();
	}

	/// <summary>
	/// Delegates to `WriteNoteOptions` with a null argument and `false`.
	/// </summary>
	private void WriteEmptySection()
	{
		this.WriteNoteOptions(null, false);
	}

	/// <summary>
	/// Writes the endnote element only when the endnote position is the enum default; any other
	/// position produces no output.
	/// </summary>
	private void WriteEndnoteOptions()
	{
		if (this.document.EndnoteOptions.Position == default(FootnotePosition))
		{
			this.writer.WriteStartElement(BookmarkStart.Decode("錧捩緫峭", 2), (string)this.tagNames[BookmarkStart.Decode("錧捩緫峭", 2)]);
			this.writer.WriteAttributeString(BookmarkStart.Decode("錧捩緫峭", 2), (string)this.tagNames[BookmarkStart.Decode("錧捩緫峭", 2)], BookmarkStart.Decode("錧捩緫峭", 2));
			this.writer.WriteEndElement();
		}
	}

	/// <summary>
	/// The beneath-text position returns right after writing its element, so the fallback below
	/// never runs for it.
	/// </summary>
	private void WriteFootnoteOptions()
	{
		if (this.document.FootnoteOptions.Position == FootnotePosition.PrintImmediatelyBeneathText)
		{
			this.writer.WriteStartElement(BookmarkStart.Decode("錧捩緫峭", 16), (string)this.tagNames[BookmarkStart.Decode("錧捩緫峭", 16)]);
			this.writer.WriteAttributeString(BookmarkStart.Decode("錧捩緫峭", 16), (string)this.tagNames[BookmarkStart.Decode("錧捩緫峭", 16)], BookmarkStart.Decode("錧捩緫峭", 16));
			this.writer.WriteEndElement();
			return;
		}
		// With a default footnote position, output depends on the endnote position instead, via
		// `WriteEndnoteOptions`.
		if (this.document.FootnoteOptions.Position == default(FootnotePosition))
		{
			this.WriteEndnoteOptions();
		}
	}

	/// <summary>
	/// `isSet` selects which of two element names is used, and `value` is written as its decimal
	/// text, so `WriteToggleSetting(true, 3)` gives one element with the attribute text "3".
	/// </summary>
	private void WriteToggleSetting(bool isSet, int value)
	{
		string name = (!isSet) ? BookmarkStart.Decode("钧朩筫", 0) : BookmarkStart.Decode("钧朩筫", 0);
		this.writer.WriteStartElement(name, (string)this.tagNames[BookmarkStart.Decode("钧朩筫", 0)]);
		this.writer.WriteAttributeString(BookmarkStart.Decode("钧朩筫", 0), (string)this.tagNames[BookmarkStart.Decode("钧朩筫", 0)], value.ToString());
		this.writer.WriteEndElement();
	}

	/// <summary>
	/// Builds a complete settings part in memory and registers it with `archive`; it overwrites
	/// `tagNames` and `writer`, so callers relying on the previous writer must not expect it
	/// afterwards.
	/// </summary>
	private void WriteSettings2()
	{
		// The namespace map must be loaded before any `tagNames` lookup below.
		this.tagNames = this.document.DocxNameSpace.GetNamespaceMaps()[BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8)];
		MemoryStream memoryStream = new MemoryStream();
		this.writer = this.CreateWriter(memoryStream);
		this.writer.WriteStartElement(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), (string)this.tagNames[BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8)]);
		// These calls pass a null namespace and a URI as value, declaring namespaces on the root
		// element before any child is written.
		this.writer.WriteAttributeString(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), null, (string)this.tagNames[BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8)]);
		this.writer.WriteAttributeString(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), null, (string)this.tagNames[BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8)]);
		this.writer.WriteAttributeString(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), null, (string)this.tagNames[BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8)]);
		this.writer.WriteAttributeString(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), null, (string)this.tagNames[BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8)]);
		this.writer.WriteAttributeString(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), null, (string)this.tagNames[BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8)]);
		this.writer.WriteAttributeString(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), null, BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8));
		// The section container is emitted only when at least one top-level web section exists,
		// avoiding an empty element.
		if (this.document.WebSettings.Helper.Count > 0)
		{
			this.writer.WriteStartElement(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), (string)this.tagNames[BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8)]);
			foreach (WebSection div in this.document.WebSettings.Helper)
			{
				this.WriteSectionTree(div);
			}
			this.writer.WriteEndElement();
		}
		if (this.document.WebSettings.Enabled)
		{
			this.writer.WriteStartElement(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), (string)this.tagNames[BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8)]);
			// The target attribute is skipped for the default target; otherwise `ToXmlValue`
			// supplies the text.
			if (this.document.WebSettings.Target != default(WebTarget))
			{
				this.writer.WriteAttributeString(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), (string)this.tagNames[BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8)], this.ToXmlValue(this.document.WebSettings.Target));
			}
			this.writer.WriteEndElement();
		}
		// Each boolean flag becomes an empty marker element, written only when true.
		if (this.document.WebSettings.Visible)
		{
			this.writer.WriteStartElement(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), (string)this.tagNames[BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8)]);
			this.writer.WriteEndElement();
		}
		if (this.document.WebSettings.Ready)
		{
			this.writer.WriteStartElement(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), (string)this.tagNames[BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8)]);
			this.writer.WriteEndElement();
		}
		if (this.document.WebSettings.Locked)
		{
			this.writer.WriteStartElement(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), (string)this.tagNames[BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8)]);
			this.writer.WriteEndElement();
		}
		if (this.document.WebSettings.Hidden)
		{
			this.writer.WriteStartElement(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), (string)this.tagNames[BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8)]);
			this.writer.WriteEndElement();
		}
		if (this.document.WebSettings.Modified)
		{
			this.writer.WriteStartElement(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), (string)this.tagNames[BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8)]);
			this.writer.WriteEndElement();
		}
		// DPI is written only when it differs from 96, so a value of 120 produces an element with
		// attribute text "120".
		if (this.document.WebSettings.Dpi != 96)
		{
			this.writer.WriteStartElement(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), (string)this.tagNames[BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8)]);
			this.writer.WriteAttributeString(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), this.document.WebSettings.Dpi.ToString());
			this.writer.WriteEndElement();
		}
		// Resolution is written only when it is not 800x600, with its text produced by
		// `FormatResolution`.
		if (this.document.WebSettings.Resolution != ScreenSize.Size800x600)
		{
			this.writer.WriteStartElement(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), (string)this.tagNames[BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8)]);
			this.writer.WriteAttributeString(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), this.document.WebSettings.FormatResolution(this.document.WebSettings.Resolution));
			this.writer.WriteEndElement();
		}
		this.writer.WriteEndElement();
		// Flushing pushes buffered XML into `memoryStream` before the archive receives it; without
		// it the entry could be truncated.
		this.writer.Flush();
		this.archive.AddEntry(BookmarkStart.Decode("鵉獋絍笏芕㒗蒙", 8), memoryStream, false, FileAttributes.Archive);
	}

	/// <summary>
	/// Writes one section with its id, four margin elements, a border group and, recursively, its
	/// children; recursion depth follows the nesting depth of the sections.
	/// </summary>
	private void WriteSectionTree(WebSection box)
	{
		this.writer.WriteStartElement(BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), (string)this.tagNames[BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7)]);
		this.writer.WriteAttributeString(BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), (string)this.tagNames[BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7)], box.Id.ToString());
		this.writer.WriteStartElement(BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), (string)this.tagNames[BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7)]);
		// Margins are multiplied by 20 and rounded to integer text, so a left margin of 12.35
		// becomes 247 and is written as "247".
		this.writer.WriteAttributeString(BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), (string)this.tagNames[BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7)], this.RoundToIntegerText(box.Margins.Left * 20f));
		this.writer.WriteEndElement();
		this.writer.WriteStartElement(BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), (string)this.tagNames[BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7)]);
		this.writer.WriteAttributeString(BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), (string)this.tagNames[BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7)], this.RoundToIntegerText(box.Margins.Right * 20f));
		this.writer.WriteEndElement();
		this.writer.WriteStartElement(BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), (string)this.tagNames[BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7)]);
		this.writer.WriteAttributeString(BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), (string)this.tagNames[BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7)], this.RoundToIntegerText(box.Margins.Top * 20f));
		this.writer.WriteEndElement();
		this.writer.WriteStartElement(BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), (string)this.tagNames[BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7)]);
		this.writer.WriteAttributeString(BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), (string)this.tagNames[BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7)], this.RoundToIntegerText(box.Margins.Bottom * 20f));
		this.writer.WriteEndElement();
		this.writer.WriteStartElement(BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), (string)this.tagNames[BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7)]);
		// Borders are written in the order top, left, bottom, right, each through `WriteBorder`
		// with the same name argument and 8.
		this.WriteBorder(box.Borders.Top, BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), 8);
		this.WriteBorder(box.Borders.Left, BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), 8);
		this.WriteBorder(box.Borders.Bottom, BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), 8);
		this.WriteBorder(box.Borders.Right, BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), 8);
		this.writer.WriteEndElement();
		// A child container is opened only when children exist, so leaf sections end right after
		// their borders.
		if (box.Helper.Count > 0)
		{
			this.writer.WriteStartElement(BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7), (string)this.tagNames[BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 7)]);
			foreach (WebSection child in box.Helper)
			{
				this.WriteSectionTree(child);
			}
			this.writer.WriteEndElement();
		}
		// Closes the section element opened at the start, keeping start and end calls balanced
		// across the recursion.
		this.writer.WriteEndElement();
	}

	/// <summary>
	/// Copies one existing content part from the source package into `archive` unchanged; without a
	/// package, or when the link is absent, nothing is added.
	/// </summary>
	private void WriteDocxParts()
	{
		FolderNode folder = null;
		if (this.document.DocxPackage != null)
		{
			folder = this.document.DocxPackage.GetFolder(BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 16));
			// Checking the key first avoids a failed dictionary lookup when the folder has no such
			// link.
			if (folder.Links().ContainsKey(BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 16)))
			{
				ContentPart link = folder.Links()[BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 16)];
				this.archive.AddEntry(BookmarkStart.Decode("ⵉↀ澢顤筦漨봪", 16), link.GetStream(), false, FileAttributes.Archive);
			}
		}
	}

	/// <summary>
	/// Maps each listed web target to its XML attribute text; any other value returns an empty
	/// string.
	/// </summary>
	private string ToXmlValue(WebTarget kind)
	{
		switch (kind)
		{
		case WebTarget.XhtmlPlusCss1:
			return BookmarkStart.Decode("䷾⹀ⱂ", 13);
		case WebTarget.Html4PlusCss1:
			return BookmarkStart.Decode("䷾⹀ⱂ", 13);
		case WebTarget.XhtmlPlusCss2:
			return BookmarkStart.Decode("䷾⹀ⱂ", 13);
		case WebTarget.Html4PlusCss2:
			return BookmarkStart.Decode("䷾⹀ⱂ", 13);
		}
		return "";
	}
}
