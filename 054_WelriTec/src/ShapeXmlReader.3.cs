/*
 * Reads the parts of a package into the document in a fixed order. LoadParts looks up directories
 * through ikm and passes each part that is present to its own reader. After the fonts and main
 * document have been read, ApplyPageSettings copies the values those readers stored in fields into
 * every section. ApplyTabStops runs last, placing right and centered ptabs from the collected
 * paragraphs. ReadThemeFontName rewinds the shared theme stream so LoadTheme can hand the same
 * stream to several readers in turn.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using Section = WelriTec.Section;
using Stream = System.IO.Stream;

internal partial class ShapeXmlReader : IDisposable
{
	/// <summary>
	///   Loads the document parts from the package.
	/// </summary>
	/// <param name="A_0"> Package loader. </param>
	private void
		LoadParts(CustomXmlPartLoader A_0)
	{
		DirectoryNode pack;

		// Each lookup replaces pack, and a part is read only when the returned directory contains
		// its key.
		pack = A_0.ikm(spr6100.hio);
		if (pack.Files().ContainsKey(spr6100.hio))
		{
			LoadTheme(pack.Files()[spr6100.hio].lye());
		}

		pack = A_0.ikm(spr6100.hmm);
		if (pack.Links().ContainsKey(spr6100.hmm))
		{
			LinkEntry rel = pack.Links()[spr6100.hmm];
			ReadGroupedShapeParagraph(rel.lye());
		}
		else if (!string.IsNullOrEmpty(baseUrl))
		{
			// This key is tried only when the fixed link key is absent; baseUrl, with any copies
			// of spr6100.hon removed, is wrapped between two copies of it, so "AxB" with "x"
			// becomes "xABx".
			var bookmarks = new StringBuilder();
			bookmarks.Append(spr6100.hon);
			bookmarks.Append(baseUrl.Replace(spr6100.hon, string.Empty));
			bookmarks.Append(spr6100.hon);

			var hidden = bookmarks.ToString();

			if (pack.Links().ContainsKey(hidden))
			{
				LinkEntry link = pack.Links()[hidden];
				ReadGroupedShapeParagraph(link.lye());
			}
		}

		// All later lookups use this one directory, so the parts below are read in the order of
		// these if-blocks.
		pack = A_0.ikm(spr6100.hdk);
		if (pack.Files().ContainsKey(spr6100.hng))
		{
			// The lvs().lvx() call runs only when Settings is non-null, and always before
			// ReadXmlStream.
			if (document.Settings != null)
				document.Settings.lvs().lvx();
			ReadXmlStream(pack.Files()[spr6100.hng].lye());
		}

		if (pack.Files().ContainsKey(spr6100.hnf))
		{
			ReadFontTable(pack.Files()[spr6100.hnf].lye());
		}

		if (pack.Files().ContainsKey(spr6100.hmz))
		{
			ReadStreamContent(pack.Files()[spr6100.hmz].lye());
		}

		if (pack.Files().ContainsKey(spr6100.hou))
		{
			ContentPart part = pack.Files()[spr6100.hou];
			// A null part or one with empty data is skipped; the reader lives in the xmlReader
			// field and is closed once numbering has been read.
			if (part != null && part.lye() != null && part.lye().Length > 0)
			{
				xmlReader = TextFormatHelpers.OpenXmlReader(part.lye());
				ReadNumberingPart(xmlReader);
				xmlReader.Close();
			}
		}

		if (pack.Files().ContainsKey(spr6100.hpn))
		{
			LoadDocument(pack.Files()[spr6100.hpn].lye());
		}

		// Every key that occurs inside baseUrl, or that equals spr6100.hnx, is passed to
		// ReadFontTable2, and the else-if keeps a key matching both from being read twice.
		foreach (var key in pack.Files().Keys)
		{
			if (!string.IsNullOrEmpty(baseUrl) && baseUrl.Contains(key))
			{
				ReadFontTable2(pack.Files()[key].lye());
			}
			else if (key == spr6100.hnx)
			{
				ReadFontTable2(pack.Files()[key].lye());
			}
		}

		// This must follow the reads above because it uses fields such as defaultTabWidth and
		// characterSpacingValue that they set.
		ApplyPageSettings();

		if (pack.Files().ContainsKey(spr6100.hjj))
		{
			ReadVbaProject(pack.Files()[spr6100.hjj].lye());
		}

		if (pack.Files().ContainsKey(spr6100.hks))
		{
			ReadThemeElements(pack.Files()[spr6100.hks].lye());
		}

		// This runs last so that the paragraphs list has been filled by the reads above.
		ApplyTabStops();
	}

	/// <summary>
	///   Apply tab for doc.
	/// </summary>
	private void
		ApplyTabStops()
	{
		// A null or empty list leaves all tabs unchanged.
		if (paragraphs == null)
			return;

		if (paragraphs.Count > 0)
		{
			Section section = null;
			var position = 0f;

			foreach (var para in paragraphs)
			{
				var ichTabs = para.Format.Tabs;
				foreach (Tab t in ichTabs)
				{
					if (!t.IsPTab)
						continue;

					// The section is taken from the first paragraph that has a ptab, and its
					// client width is reused for every later paragraph.
					if (section == null)
					{
						section = para.cbc();
						position = section.PageSetup.ClientWidth;
					}

					switch (t.Justification)
					{
						// Left ptabs keep their position; with a width of 450, right ptabs move to
						// 450 and centered ones to 225.
						case TabJustification.Left:
							continue;

						case TabJustification.Right:
							t.Position = position;
							break;

						case TabJustification.Centered:
							t.Position = position / 2;
							break;
					}
				}
			}
		}
	}

	/// <summary>
	///   Applies document settings.
	/// </summary>
	private void
		ApplyPageSettings()
	{
		// The manual enumerator, disposed in finally, behaves like a foreach over the sections.
		var sectionsEnumerator = document.Sections.GetEnumerator();
		try
		{
			while (sectionsEnumerator.MoveNext())
			{
				var sec = (Section) sectionsEnumerator.Current;
				sec.PageSetup.DefaultTabWidth = defaultTabWidth;
				// Border flags are copied only into sections whose borders are offset from the
				// text.
				if (sec.PageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.Text)
				{
					sec.PageSetup.AlignBordersAndEdges = alignBordersAndEdges;
					sec.PageSetup.PageBorderIncludeFooter = marginPending;
					sec.PageSetup.PageBorderIncludeHeader = gutterPending;
				}

				// An unmatched value leaves CharacterSpacingControl as it was.
				switch (characterSpacingValue)
				{
					case spr6100.hji:
						sec.PageSetup.CharacterSpacingControl = CharacterSpacing.doNotCompress;
						break;
					case spr6100.hiw:
						sec.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuation;
						break;
					case spr6100.hjy:
						sec.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuationAndJapaneseKana;
						break;
				}
			}
		}
		finally
		{
			var disposable = sectionsEnumerator as IDisposable;
			if (disposable != null)
				disposable.Dispose();
		}

		// Only the first section gets the odd/even header flag.
		if (applySectionSettings && document.Sections.Count > 0)
		{
			document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
		}
	}

	/// <summary>
	///   Removes a part from the package.
	/// </summary>
	/// <param name="A_0"> Part name. </param>
	/// <param name="A_1"> Directory name. </param>
	private void
		RemovePart(string A_0, string A_1)
	{
		DirectoryNode pack;

		// A missing name does nothing; the entry is removed from the dictionary before its data is
		// closed.
		pack = document.DocxPackage.ikm(A_1);
		if (pack.Files().ContainsKey(A_0))
		{
			ContentPart part = pack.Files()[A_0];
			pack.Files().Remove(A_0);
			part.lye().Close();
			part = null;
		}
	}

	/// <summary>
	///   Load main theme document.
	/// </summary>
	/// <param name="A_0"> Theme document xml file. </param>
	private void
		LoadTheme(Stream A_0)
	{
		if (document.Themes == null)
			document.Themes = new DocumentThemes(document);

		// Each call rewinds the stream itself, so the shared stream can be read again.
		majorFontName = ReadThemeFontName(A_0, true);

		lastName = ReadThemeFontName(A_0, false);

		ReadThemeDocument(A_0);

		ReadThemeParts(A_0);

		ReadThemeStreams(A_0);
	}

	/// <summary>
	/// Null or unmatched values map to Auto.
	/// </summary>
	private TextAlignment
		ParseTextAlignment(string A_0)
	{
		var type = A_0;
		if (type != null)
		{
			if (type == spr6100.hiu)
				return TextAlignment.Baseline;
			if (type == spr6100.hin)
				return TextAlignment.Bottom;
			if (type == spr6100.hid)
				return TextAlignment.Top;
			if (type == spr6100.hiz)
				return TextAlignment.Center;
		}

		return TextAlignment.Auto;
	}

	/// <summary>
	///   Reads a font name from the theme document.
	/// </summary>
	/// <param name="A_0"> main theme document stream. </param>
	/// <param name="A_1"> selects which of the two font elements is read. </param>
	/// <returns></returns>
	private string
		ReadThemeFontName(Stream A_0, bool A_1)
	{
		string tagName;
		if (A_1)
			tagName = spr6100.hgv;
		else
			tagName = spr6100.hgu;

		A_0.Position = 0;
		var reader = XmlReader.Create(A_0);
		// If no element with this name exists in namespace spr6100.hiv, the reader reaches EOF and
		// null is returned.
		reader.ReadToFollowing(tagName, spr6100.hiv);
		if (reader.EOF)
			return null;

		// The scan then reads forward through the rest of the stream, and the first hih element
		// with an hii attribute supplies the name.
		while (reader.Read())
		{
			if (reader.LocalName == spr6100.hih)
			{
				var ret = reader.GetAttribute(spr6100.hii);
				if (ret != null)
				{
					A_0.Position = 0;
					return ret;
				}
			}
		}

		// If no such element is found, null is returned without rewinding.
		return null;
	}
}
