/*
 * Serializes document-level settings into WordprocessingML through the shared XML writer and
 * namespace map: editing protection with an optional hashed password, document variables, footnote
 * and endnote positions, numbering start or restart values, and the web settings part with its
 * nested div tree. WriteWebSettingsPart replaces the shared writer and namespace map with ones for
 * its own in-memory stream, so any helper it calls, such as WriteSectionProperties, writes into
 * that part. The part is then flushed and handed to the package through adis.AddStream.
 * CopyPackageParts2 moves a preserved part from the source package across unchanged.
 */
using System;
using System.IO;
using WelriTec;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Writes the document protection settings
	/// </summary>
	private void WriteDocumentProtection(ProtectionType protection, bool enforce)
	{
		// Only the four restricting protection types set an edit value; any other value leaves it
		// empty, and the check below then skips the whole protection element.
		string editType = string.Empty;
		switch (protection)
		{
			case ProtectionType.AllowOnlyComments:
				editType = DocxAttribute.Comments.Value;
				break;
			case ProtectionType.AllowOnlyFormFields:
				editType = DocxAttribute.Forms.Value;
				break;
			case ProtectionType.AllowOnlyRevisions:
				editType = DocxAttribute.TrackedChanges.Value;
				break;
			case ProtectionType.AllowOnlyReading:
				editType = DocxAttribute.ReadOnly.Value;
				break;
		}

		if (editType != string.Empty)
		{
			writer.WriteStartElement(DocxAttribute.Protection, namespaceMap[DocxNameSpace.w]);
			writer.WriteAttributeString(DocxAttribute.Edit, namespaceMap[DocxNameSpace.w], editType);
			// The enforce flag decides whether the restriction is active (on) or only recorded
			// (off).
			writer.WriteAttributeString(DocxAttribute.Enforcement, namespaceMap[DocxNameSpace.w], enforce ? DocxAttribute.On.Value : DocxAttribute.Off.Value);
			// Hash attributes are added only when a legacy hash is present; with a zero hash the
			// element carries just the edit and enforcement attributes.
			if (adit.LegacyHash != 0)
			{
				KeyDerivation helper = new KeyDerivation();
				writer.WriteAttributeString(DocxAttribute.Cryptname, namespaceMap[DocxNameSpace.w], DocxAttribute.Warning.Value);
				writer.WriteAttributeString(DocxAttribute.CryptAlgorithmClass, namespaceMap[DocxNameSpace.w], DocxAttribute.Hash.Value);
				writer.WriteAttributeString(DocxAttribute.CryptAlgorithmType, namespaceMap[DocxNameSpace.w], DocxAttribute.TypeAny.Value);
				writer.WriteAttributeString(DocxAttribute.CryptSpinCount, namespaceMap[DocxNameSpace.w], 4.ToString());
				writer.WriteAttributeString(DocxAttribute.CryptAlgorithmSid, namespaceMap[DocxNameSpace.w], 100000.ToString());
				// A fresh 16-byte salt is made on every write, so the stored hash and salt change
				// each time the document is saved. Both are written Base64-encoded so they can be
				// stored as attribute text.
				byte[] salt = helper.GenerateRandomBytes(16);
				byte[] vkey = helper.DeriveKey(salt, adit.LegacyHash);

				writer.WriteAttributeString(DocxAttribute.CryptHashValue, namespaceMap[DocxNameSpace.w], Convert.ToBase64String(vkey));
				writer.WriteAttributeString(DocxAttribute.CryptSaltValue, namespaceMap[DocxNameSpace.w], Convert.ToBase64String(salt));
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Emits one docVar per key inside a single docVars element, with the key as name and the
	/// mapped string as value. An empty collection still produces an empty docVars element.
	/// </summary>
	private void WriteVariables(VariableCollection variables)
	{
		writer.WriteStartElement(DocxAttribute.DocVars, namespaceMap[DocxNameSpace.w]);
		string value = string.Empty;
		foreach (string key in variables.Items.Keys)
		{
			if (variables.Items.ContainsKey(key))
			{
				value = variables.Items[key];
			}
			writer.WriteStartElement(DocxAttribute.DocVar, namespaceMap[DocxNameSpace.w]);
			writer.WriteAttributeString(DocxAttribute.Name, namespaceMap[DocxNameSpace.w], key);
			writer.WriteAttributeString(DocxAttribute.Value, namespaceMap[DocxNameSpace.w], value);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the note options of the default section
	/// </summary>
	private void WriteDefaultSection()
	{
		// Passes a null section and false, so the note options are written for the document
		// defaults rather than for any particular section.
		WriteSectionNoteOptions(null, false);
	}

	/// <summary>
	/// Writes the endnote position
	/// </summary>
	private void WriteEndnoteOptions()
	{
		// Only the end-of-section endnote position produces output; any other endnote position
		// writes nothing.
		if (adit.EndnoteOptions.Position == EndnotePosition.DisplayEndOfSection)
		{
			writer.WriteStartElement(DocxAttribute.Position, namespaceMap[DocxNameSpace.w]);
			writer.WriteAttributeString(DocxAttribute.Value, namespaceMap[DocxNameSpace.w], DocxAttribute.SectionEnd.Value);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes the footnote position
	/// </summary>
	private void WriteFootnoteOptions()
	{
		// Beneath-text placement writes its own position element and returns at once, so the
		// end-of-page branch below cannot also run.
		if (adit.FootnoteOptions.Position == FootnotePosition.PrintImmediatelyBeneathText)
		{
			writer.WriteStartElement(DocxAttribute.Position, namespaceMap[DocxNameSpace.w]);
			writer.WriteAttributeString(DocxAttribute.Value, namespaceMap[DocxNameSpace.w], DocxAttribute.BeneathText.Value);
			writer.WriteEndElement();
			return;
		}
		if (adit.FootnoteOptions.Position == FootnotePosition.PrintAsEndOfPage)
		{
			// For end-of-page footnotes nothing footnote-specific is written; output then depends
			// only on whether the endnote position is end of section.
			WriteEndnoteOptions();
		}
	}

	/// <summary>
	/// The restart flag picks the element name (restart versus start), while the number itself is
	/// always written as the val attribute.
	/// </summary>
	private void WriteToggleValue(bool restart, int value)
	{
		string name = restart ? DocxAttribute.NumberRestart.Value : DocxAttribute.NumberStart.Value;
		writer.WriteStartElement(name, namespaceMap[DocxNameSpace.w]);
		writer.WriteAttributeString(DocxAttribute.Val, namespaceMap[DocxNameSpace.w], value.ToString());
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the web settings part
	/// </summary>
	private void WriteWebSettingsPart()
	{
		// The namespace map and writer are fields shared with the other helpers. Reassigning them
		// here means everything written until the part is closed goes into this stream.
		namespaceMap = adit.DocxNameSpace.GetNamespaceMaps()[DocxAttribute.WebSettings];
		MemoryStream stream = new MemoryStream();
		writer = CreateXmlWriter(stream);
		// The root declares the mc, r, w, w14 and w15 prefixes, and the mc Ignorable attribute
		// lists which of them a reader may skip.
		writer.WriteStartElement(DocxNameSpace.w, DocxAttribute.WebSettings, namespaceMap[DocxNameSpace.w]);
		writer.WriteAttributeString(DocxNameSpace.xmlns, DocxNameSpace.mc, null, namespaceMap[DocxNameSpace.mc]);
		writer.WriteAttributeString(DocxNameSpace.xmlns, DocxNameSpace.r, null, namespaceMap[DocxNameSpace.r]);
		writer.WriteAttributeString(DocxNameSpace.xmlns, DocxNameSpace.w, null, namespaceMap[DocxNameSpace.w]);
		writer.WriteAttributeString(DocxNameSpace.xmlns, DocxNameSpace.w14, null, namespaceMap[DocxNameSpace.w14]);
		writer.WriteAttributeString(DocxNameSpace.xmlns, DocxNameSpace.w15, null, namespaceMap[DocxNameSpace.w15]);
		writer.WriteAttributeString(DocxNameSpace.mc, DocxAttribute.Ignorable, null, DocxAttribute.IgnorableValue.Value);

		// The divs container is written only when at least one div exists. Each top-level div then
		// recurses into its own children.
		if (adit.WebSettings.GetDivs().Count > 0)
		{
			writer.WriteStartElement(DocxNameSpace.w, DocxAttribute.Divs, namespaceMap[DocxNameSpace.w]);
			foreach (CellFrame div in adit.WebSettings.GetDivs())
			{
				WriteSectionProperties(div);
			}
			writer.WriteEndElement();
		}
		if (adit.WebSettings.OptimizeForBrowser())
		{
			writer.WriteStartElement(DocxNameSpace.w, DocxAttribute.OptimizeForBrowser, namespaceMap[DocxNameSpace.w]);
			// optimizeForBrowser is always written when enabled, but the target attribute is added
			// only for a specific browser target.
			if (adit.WebSettings.GetTargetBrowser() != WebTarget.None)
			{
				writer.WriteAttributeString(DocxAttribute.Target, namespaceMap[DocxNameSpace.w], GetWebTargetValue(adit.WebSettings.GetTargetBrowser()));
			}
			writer.WriteEndElement();
		}
		if (adit.WebSettings.RelyOnVml())
		{
			writer.WriteStartElement(DocxAttribute.RelyOnVML, namespaceMap[DocxNameSpace.w]);
			writer.WriteEndElement();
		}
		if (adit.WebSettings.AllowPNG())
		{
			writer.WriteStartElement(DocxAttribute.AllowPNG, namespaceMap[DocxNameSpace.w]);
			writer.WriteEndElement();
		}
		if (adit.WebSettings.DoNotRelyOnCss())
		{
			writer.WriteStartElement(DocxAttribute.DoNotRelyOnCSS, namespaceMap[DocxNameSpace.w]);
			writer.WriteEndElement();
		}
		if (adit.WebSettings.DoNotSaveAsSingleFile())
		{
			writer.WriteStartElement(DocxAttribute.DoNotSaveAsSingleFile, namespaceMap[DocxNameSpace.w]);
			writer.WriteEndElement();
		}
		if (adit.WebSettings.DoNotOrganizeInFolder())
		{
			writer.WriteStartElement(DocxAttribute.DoNotOrganizeInFolder, namespaceMap[DocxNameSpace.w]);
			writer.WriteEndElement();
		}
		// A value of 96 and a screen size of 800x600 are left out, so only values that differ from
		// these are written to the part.
		if (adit.WebSettings.DpiTarget() != 96)
		{
			writer.WriteStartElement(DocxAttribute.PixelsPerInch, namespaceMap[DocxNameSpace.w]);
			writer.WriteAttributeString(DocxAttribute.Val, adit.WebSettings.DpiTarget().ToString());
			writer.WriteEndElement();
		}
		if (adit.WebSettings.TargetScreenSize() != ScreenSize.Size800x600)
		{
			writer.WriteStartElement(DocxAttribute.TargetScreenSize, namespaceMap[DocxNameSpace.w]);
			writer.WriteAttributeString(DocxAttribute.Val, adit.WebSettings.ScreenSizeString(adit.WebSettings.TargetScreenSize()));
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
		// Flush pushes any buffered XML into the MemoryStream before it is added to the package.
		// Without it, the stored part could be truncated.
		writer.Flush();
		adis.AddStream(DocxAttribute.WebSettingsPath, stream, false, FileAttributes.Archive);
	}

	/// <summary>
	/// Writes a div with its margins, borders and child divs
	/// </summary>
	private void WriteSectionProperties(CellFrame div)
	{
		// Each div writes its id, then four margins, then borders, then optional child divs.
		// Children are handled recursively, so nesting depth follows the data.
		writer.WriteStartElement(DocxNameSpace.w, DocxAttribute.Div, namespaceMap[DocxNameSpace.w]);
		writer.WriteAttributeString(DocxAttribute.Id, namespaceMap[DocxNameSpace.w], div.GetId().ToString());
		writer.WriteStartElement(DocxNameSpace.w, DocxAttribute.MarginLeft, namespaceMap[DocxNameSpace.w]);
		// Margins are multiplied by 20 before formatting. For example, a left margin of 7.5
		// becomes 150 and is then passed to ToRoundedString.
		writer.WriteAttributeString(DocxAttribute.Val, namespaceMap[DocxNameSpace.w], ToRoundedString(div.GetMargins().Left * 20f));
		writer.WriteEndElement();
		writer.WriteStartElement(DocxNameSpace.w, DocxAttribute.MarginRight, namespaceMap[DocxNameSpace.w]);
		writer.WriteAttributeString(DocxAttribute.Val, namespaceMap[DocxNameSpace.w], ToRoundedString(div.GetMargins().Right * 20f));
		writer.WriteEndElement();
		writer.WriteStartElement(DocxNameSpace.w, DocxAttribute.MarginTop, namespaceMap[DocxNameSpace.w]);
		writer.WriteAttributeString(DocxAttribute.Val, namespaceMap[DocxNameSpace.w], ToRoundedString(div.GetMargins().Top * 20f));
		writer.WriteEndElement();
		writer.WriteStartElement(DocxNameSpace.w, DocxAttribute.MarginBottom, namespaceMap[DocxNameSpace.w]);
		writer.WriteAttributeString(DocxAttribute.Val, namespaceMap[DocxNameSpace.w], ToRoundedString(div.GetMargins().Bottom * 20f));
		writer.WriteEndElement();
		writer.WriteStartElement(DocxNameSpace.w, DocxAttribute.DivBorder, namespaceMap[DocxNameSpace.w]);
		// Borders are written in the order top, left, bottom, right, each with the same fixed
		// value of 8.
		WriteBorder(div.GetBorders().Top, DocxAttribute.Top.Value, 8);
		WriteBorder(div.GetBorders().Left, DocxAttribute.Left.Value, 8);
		WriteBorder(div.GetBorders().Bottom, DocxAttribute.Bottom.Value, 8);
		WriteBorder(div.GetBorders().Right, DocxAttribute.Right.Value, 8);
		writer.WriteEndElement();
		if (div.GetChildDivs().Count > 0)
		{
			writer.WriteStartElement(DocxNameSpace.w, DocxAttribute.DivsChild, namespaceMap[DocxNameSpace.w]);
			foreach (CellFrame child in div.GetChildDivs())
			{
				WriteSectionProperties(child);
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Copies a preserved part of the source package
	/// </summary>
	private void CopyPackageParts2()
	{
		// With no source package there is nothing to preserve, so the method writes nothing.
		if (adit.DocxPackage == null)
			return;

		ContentNode directory = adit.DocxPackage.GetDirectory(DocxAttribute.WordFolder);
		// The part is copied only when the Word folder of the source package lists it. Its stream
		// is passed as-is to the output package.
		if (directory.GetParts().ContainsKey(DocxAttribute.PreservedPart))
		{
			PartReference part = directory.GetParts()[DocxAttribute.PreservedPart];
			adis.AddStream(DocxAttribute.PreservedPartPath, part.GetStream(), false, FileAttributes.Archive);
		}
	}

	private string GetWebTargetValue(WebTarget target)
	{
		// None and any unlisted target both return an empty string. WriteWebSettingsPart only
		// calls this method for targets other than None.
		switch (target)
		{
			case WebTarget.None:
				return "";
			case WebTarget.XhtmlPlusCss1:
				return DocxAttribute.XhtmlCss1.Value;
			case WebTarget.Html4PlusCss1:
				return DocxAttribute.Html4Css1.Value;
			case WebTarget.XhtmlPlusCss2:
				return DocxAttribute.XhtmlCss2.Value;
			case WebTarget.Html4PlusCss2:
				return DocxAttribute.Html4Css2.Value;
		}
		return "";
	}
}
