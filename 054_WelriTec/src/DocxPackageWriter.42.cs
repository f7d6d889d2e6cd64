using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Builds the settings part in a memory stream and adds it to packageWriter as one archive
    /// entry. It resets the shared tagNames and writer fields, so every helper called before the
    /// root element closes writes into this same stream. Child elements are emitted in a fixed
    /// order. Optional ones appear only when their document or first-section page-setup flag is
    /// set. Stored props are copied near the end, and they are filtered by flag so they do not
    /// repeat an element this method already wrote.
    /// </summary>
    private void WriteSettings()
	{
		// Every later tagNames lookup, including the namespace declarations below, reads from this
		// one map, so it must hold each key used in this method and its helpers.
		tagNames = document.DocxNameSpace.GetNamespaceMaps()["w"];
		MemoryStream memoryStream = new MemoryStream();
		// This replaces the writer field. WriteProtection, WriteEmptySection, MergeCompatSettings,
		// WriteSettingPairs, WriteXmlProps and WriteVariables all write through it, so they must
		// run before the root is closed near the end.
		writer = CreateWriter(memoryStream);
		writer.WriteStartElement("w", "document", tagNames["w"]);
		writer.WriteAttribute(BookmarkStart.b("", 4), "mc", null, tagNames["mc"]);
		writer.WriteAttribute(BookmarkStart.b("", 4), "o", null, tagNames["o"]);
		writer.WriteAttribute(BookmarkStart.b("", 4), "r", null, tagNames["r"]);
		writer.WriteAttribute(BookmarkStart.b("", 4), "m", null, tagNames["m"]);
		writer.WriteAttribute(BookmarkStart.b("", 4), "v", null, tagNames["v"]);
		writer.WriteAttribute(BookmarkStart.b("", 4), "wp", null, tagNames["wp"]);
		writer.WriteAttribute(BookmarkStart.b("", 4), "w10", null, tagNames["w10"]);
		writer.WriteAttribute(BookmarkStart.b("", 4), "w", null, tagNames["w"]);
		writer.WriteAttribute(BookmarkStart.b("", 4), "w14", null, tagNames["w14"]);
		writer.WriteAttribute(BookmarkStart.b("", 4), "wpg", null, tagNames["wpg"]);
		writer.WriteAttribute(BookmarkStart.b("", 4), "Ignorable", null, "wp14");
		// This becomes true only when the hideGrammaticalErrors element is written below. Later,
		// it makes the copy loops skip stored entries whose name matches, so that element is not
		// written twice.
		bool flag = false;
		if (document.WriteProtected)
		{
			writer.WriteStartElement("w", "background", tagNames["w"]);
			writer.WriteAttribute("w", tagNames["color"], "FFFFFF");
			writer.WriteEndElement();
		}
		string value2;
		// A view element is written only for layouts other than print and normal. An outline or
		// web layout picks its value string. Any other layout reaches the attribute with value2
		// still empty.
		if (document.ViewSetup.DocumentViewType != DocumentViewType.PrintLayout && document.ViewSetup.DocumentViewType != DocumentViewType.NormalLayout)
		{
			writer.WriteStartElement("w", tagNames["view"]);
			value2 = string.Empty;
			if (document.ViewSetup.DocumentViewType == DocumentViewType.OutlineLayout)
			{
				value2 = "outline";
			}
			else if (document.ViewSetup.DocumentViewType == DocumentViewType.WebLayout)
			{
				value2 = "val";
			}
			writer.WriteAttribute("w", tagNames["val"], value2);
			writer.WriteEndElement();
		}
		writer.WriteStartElement(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
		writer.WriteAttribute(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)], document.ViewSetup.ZoomPercent.ToString());
		writer.WriteEndElement();
		if (document.EmbedFontsInFile)
		{
			writer.WriteStartElement("w", tagNames["embedTrueTypeFonts"]);
			writer.WriteEndElement();
		}
		if (document.EmbedSystemFonts)
		{
			writer.WriteStartElement("w", tagNames["embedSystemFonts"]);
			writer.WriteEndElement();
		}
		if (document.SaveSubsetFonts)
		{
			writer.WriteStartElement("w", tagNames["saveSubsetFonts"]);
			writer.WriteEndElement();
		}
		if (document.ViewSetup.DoNotDisplayPageBoundaries)
		{
			writer.WriteStartElement("w", tagNames["doNotDisplayPageBoundaries"]);
			writer.WriteEndElement();
		}
		if (document.ViewSetup.DisplayBackgroundShape)
		{
			writer.WriteStartElement(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
			writer.WriteEndElement();
		}
		if (document.Settings.DisplayHorizontalGrid)
		{
			writer.WriteStartElement("w", tagNames["displayHorizontalDrawingGridEvery"]);
			writer.WriteEndElement();
		}
		if (document.GrammarSpellingData != null)
		{
			// The element is written only when spelling data exists and its state is Clean. A null
			// GrammarSpellingData skips the whole check.
			if (document.GrammarSpellingData.GetState() == BlockLink.Clean)
			{
				flag = true;
				writer.WriteStartElement("w", tagNames["hideGrammaticalErrors"]);
				writer.WriteAttribute("w", "val", tagNames["val"], "w");
				writer.WriteEndElement();
			}
		}
		if (document.TrackChanges)
		{
			writer.WriteStartElement("w", tagNames["doNotTrackMoves"]);
			writer.WriteEndElement();
		}
		if (document.ProtectionType != ProtectionType.NoProtection)
		{
			WriteProtection(document.ProtectionType, document.EnforceDocProt);
		}
		// Page-level options are read from Sections[0] only, so the document needs at least one
		// section here.
		if (document.Sections[0].PageSetup.GutterAtTop)
		{
			writer.WriteStartElement("w", tagNames["gutterAtTop"]);
			writer.WriteEndElement();
		}
		// The tab width is scaled by 20 and rounded to an integer, for example 36f becomes 720 and
		// 35.52f (710.4) becomes 710.
		int value = (int)Math.Round(document.Sections[0].PageSetup.DefaultTabWidth * 20f);
		writer.WriteStartElement("w", tagNames["defaultTabStop"]);
		writer.WriteAttribute("w", tagNames["val"], value.ToString());
		writer.WriteEndElement();
		// The border elements below are written only when borders are measured from the text. The
		// two elements are always written as a pair, but each gets its attribute only when its
		// footer or header flag is set.
		if (document.Sections[0].PageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.Text)
		{
			if (document.Sections[0].PageSetup.AlignBordersAndEdges)
			{
				writer.WriteStartElement("w", tagNames["alignBordersAndEdges"]);
				writer.WriteEndElement();
			}
			writer.WriteStartElement(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
			if (document.Sections[0].PageSetup.PageBorderIncludeFooter)
			{
				writer.WriteAttribute(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
			}
			writer.WriteEndElement();
			writer.WriteStartElement(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
			if (document.Sections[0].PageSetup.PageBorderIncludeHeader)
			{
				writer.WriteAttribute(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
			}
			writer.WriteEndElement();
		}
		writer.WriteStartElement("w", tagNames["characterSpacingControl"]);
		// The switch has no default, so any other enum value leaves characterSpacingControl with
		// no val attribute.
		switch (document.Sections[0].PageSetup.CharacterSpacingControl)
		{
		case CharacterSpacing.doNotCompress:
			writer.WriteAttribute("w", tagNames["val"], "doNotCompress");
			break;
		case CharacterSpacing.compressPunctuation:
			writer.WriteAttribute("w", tagNames["val"], "compressPunctuation");
			break;
		case CharacterSpacing.compressPunctuationAndJapaneseKana:
			writer.WriteAttribute("w", tagNames["val"], "compressPunctuationAndJapaneseKana");
			break;
		}
		writer.WriteEndElement();
		if (document.Settings.DisplayBackgroundShape)
		{
			writer.WriteStartElement("w", tagNames["displayBackgroundShape"]);
			writer.WriteEndElement();
		}
		// A zero or negative interval writes no vertical grid element.
		if (document.Settings.VerticalGridInterval > 0)
		{
			writer.WriteStartElement("w", tagNames["displayVerticalDrawingGridEvery"]);
			writer.WriteAttribute("w", tagNames["val"], document.Settings.VerticalGridInterval.ToString());
			writer.WriteEndElement();
		}
		// A ZoomValue of exactly 360 is the one value that suppresses this zoom element.
		if (document.Settings.ZoomValue != 360)
		{
			writer.WriteStartElement("w", tagNames["zoom"]);
			writer.WriteAttribute("w", tagNames["percent"], document.Settings.ZoomValue.ToString());
			writer.WriteEndElement();
		}
		if (!document.Settings.IsDefaultSetting)
		{
			writer.WriteStartElement(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
			writer.WriteEndElement();
		}
		if (document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter)
		{
			writer.WriteStartElement("w", tagNames["evenAndOddHeaders"]);
			writer.WriteEndElement();
		}
		if (document.Settings.IsOptionSet)
		{
			writer.WriteStartElement(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
			writer.WriteEndElement();
		}
		if (!document.Settings.IsStandardSetting)
		{
			writer.WriteStartElement(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
			writer.WriteEndElement();
		}
		WriteEmptySection();
		if (document.HasDocxProps)
		{
			// Stored props are written straight to the underlying XmlWriter in list order. Only
			// names matching the filter string are skipped, and only when flag is set.
			for (int j = 0; j < document.DocxProps.Count; j++)
			{
				if (document.DocxProps[j].Name.Contains(BookmarkStart.b("", 4)) && flag)
				{
					continue;
				}
				document.DocxProps[j].WriteTo(writer.GetXmlWriter());
			}
		}
		for (int i = 0; i < document.DocxProps2010.Count; i++)
		{
			// The reader is used only to peek at the root element's local name. If the entry is
			// kept, RewriteXml then processes the stored item itself.
			XmlReader reader = CreateReader(document.DocxProps2010[i]);
			reader.MoveToContent();
			if (reader.LocalName == BookmarkStart.b("", 4) && flag)
			{
				continue;
			}
			RewriteXml(document.DocxProps2010[i], true);
		}
		MergeCompatSettings();
		WriteSettingPairs();
		if (document.ThemeFontLanguage != null)
		{
			WriteXmlProps(document.ThemeFontLanguage);
		}
		if (document.Variables.Count > 0)
		{
			WriteVariables(document.Variables);
		}
		writer.WriteEndElement();
		// Flushing pushes buffered output into memoryStream before the stream is handed to
		// packageWriter.
		writer.Flush();
		packageWriter.AddEntry(BookmarkStart.b("", 4), memoryStream, false, FileAttributes.Archive);
	}
    /// <summary>
    /// Writes one shapeDefaults element with one w-namespace attribute per dictionary entry, using
    /// the key as the attribute name. An empty dictionary gives an element with no attributes.
    /// Attribute order follows Dictionary enumeration, which is not a defined order.
    /// </summary>
    private void WriteSettingPairs()
	{
		writer.WriteStartElement("w", tagNames["shapeDefaults"]);
		using (Dictionary<string, string>.Enumerator enumerator = document.Settings.GetShapeDefaults().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, string> current = enumerator.Current;
				writer.WriteAttribute("w", current.Key, tagNames["w"], current.Value);
			}
		}
		writer.WriteEndElement();
	}
    /// <summary>
    /// Copies customXml/item1.xml from the loaded package into the output unchanged when that link
    /// exists. Nothing is written when there is no source package or no such entry.
    /// </summary>
    private void SavePackageParts()
	{
		if (document.DocxPackage != null)
		{
			FolderNode folder = document.DocxPackage.GetFolder("customXml");
			if (folder.Links().ContainsKey("item1.xml"))
			{
				EntryLink link = folder.Links()["item1.xml"];
				packageWriter.AddEntry("customXml/item1.xml", link.GetStream(), false, FileAttributes.Archive);
			}
		}
	}
}
