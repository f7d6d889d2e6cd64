/*
 * Writes document-level settings as XML through the shared xmlWriter, reading values from the
 * shared document field. Most elements go in the Word 2003 XML namespace: protection, document
 * variables and note positions. WriteNamedValue writes its element in the main WordprocessingML
 * namespace instead. Each writer method opens and closes its own elements, so the caller must
 * already have the parent element open.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
#pragma warning disable 1591

internal partial class sprố : IDisposable
{
	private void WriteProtection(ProtectionType protectionType)
	{
		// For any protection type not matched below, text stays empty and the method returns
		// without writing, so no documentProtection element appears.
		string text = string.Empty;
		switch (protectionType)
		{
		case ProtectionType.AllowOnlyReading:
			text = "readOnly";
			break;
		case ProtectionType.AllowOnlyComments:
			text = "comments";
			break;
		case ProtectionType.AllowOnlyFormFields:
			text = "forms";
			break;
		case ProtectionType.AllowOnlyRevisions:
			text = "trackedChanges";
			break;
		}
		if (!(text != string.Empty))
		{
			return;
		}
		xmlWriter.WriteStartElement("documentProtection", "http://schemas.microsoft.com/office/word/2003/wordml");
		xmlWriter.WriteAttributeString("type", "http://schemas.microsoft.com/office/word/2003/wordml", text);
		// Enforcement is always written as "1" whenever a protection element is produced.
		xmlWriter.WriteAttributeString("enforcement", "http://schemas.microsoft.com/office/word/2003/wordml", "1");
		// The hash-related attributes are added only when document.DOP.gux() returns nonzero; that
		// same value is what gets passed with the salt to the hasher.
		if (document.DOP.gux() != 0u)
		{
			PasswordHasher hasher = new PasswordHasher();
			xmlWriter.WriteAttributeString("cryptProviderType", "http://schemas.microsoft.com/office/word/2003/wordml", "rsaFull");
			xmlWriter.WriteAttributeString("cryptAlgorithmClass", "http://schemas.microsoft.com/office/word/2003/wordml", "hash");
			xmlWriter.WriteAttributeString("cryptAlgorithmType", "http://schemas.microsoft.com/office/word/2003/wordml", "typeAny");
			xmlWriter.WriteAttributeString("cryptSpinCount", "http://schemas.microsoft.com/office/word/2003/wordml", 4.ToString());
			xmlWriter.WriteAttributeString("cryptSpinCount", "http://schemas.microsoft.com/office/word/2003/wordml", 100000.ToString());
			byte[] salt = hasher.ᜀ(16);
			byte[] hash = hasher.ᜀ(salt, document.DOP.gux());
			// Hash and salt are byte arrays, so they are Base64-encoded to fit into XML attribute
			// text.
			xmlWriter.WriteAttributeString("hashValue", "http://schemas.microsoft.com/office/word/2003/wordml", Convert.ToBase64String(hash));
			xmlWriter.WriteAttributeString("salt", "http://schemas.microsoft.com/office/word/2003/wordml", Convert.ToBase64String(salt));
		}
		xmlWriter.WriteEndElement();
	}

	private void WriteVariables(VariableCollection variables)
	{
		string key;
		// Each key in variables.Items becomes one docVar child holding its name and value; an
		// empty collection still yields an empty docVars element.
		xmlWriter.WriteStartElement("docVars", "http://schemas.microsoft.com/office/word/2003/wordml");
		string value = string.Empty;
		using (Dictionary<string, string>.KeyCollection.Enumerator enumerator = variables.Items.Keys.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				key = enumerator.Current;
				if (variables.Items.ContainsKey(key))
				{
					value = variables.Items[key];
				}
				xmlWriter.WriteStartElement("docVar", "http://schemas.microsoft.com/office/word/2003/wordml");
				xmlWriter.WriteAttributeString("name", "http://schemas.microsoft.com/office/word/2003/wordml", key);
				xmlWriter.WriteAttributeString("val", "http://schemas.microsoft.com/office/word/2003/wordml", value);
				xmlWriter.WriteEndElement();
			}
		}
		xmlWriter.WriteEndElement();
	}

	private void WriteSectionDefaults()
	{
		this.ᜁ((Section)null, false);
	}

	private void WriteEndnoteOptions()
	{
		// Only the section-end position produces a pos element; any other endnote position writes
		// nothing.
		if (this.document.EndnoteOptions.Position == EndnotePosition.DisplayEndOfSection)
		{
			this.xmlWriter.WriteStartElement("pos", "http://schemas.microsoft.com/office/word/2003/wordml");
			this.xmlWriter.WriteAttributeString("val", "http://schemas.microsoft.com/office/word/2003/wordml", "sectionEnd");
			this.xmlWriter.WriteEndElement();
		}
	}

	private void WriteFootnotePosition()
	{
		// Placement beneath text maps to pgBottom, and the early return keeps the section-end
		// branch from also running.
		if (this.document.FootnoteOptions.Position == FootnotePosition.PrintImmediatelyBeneathText)
		{
			this.xmlWriter.WriteStartElement("pos", "http://schemas.microsoft.com/office/word/2003/wordml");
			this.xmlWriter.WriteAttributeString("val", "http://schemas.microsoft.com/office/word/2003/wordml", "pgBottom");
			this.xmlWriter.WriteEndElement();
			return;
		}
		// Footnote positions other than the two checked here write nothing.
		if (this.document.FootnoteOptions.Position == FootnotePosition.PrintAsEndOfSection)
		{
			this.WriteEndnoteOptions();
		}
	}

	private void WriteNamedValue(bool useFirstName, int value)
	{
		// useFirstName picks one of two fixed element names. The int is written as its decimal
		// text in val, so 12 becomes val="12".
		string text = (useFirstName ? "k+acJIpIyWw0kMnMgsK7n0ef8Gk=" : "zIxtQZZlxNJ9p7H4i9ZsEZXzNT2EkdTNQ7GdcZHULVg=");
		this.xmlWriter.WriteStartElement(text, "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
		this.xmlWriter.WriteAttributeString("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", value.ToString());
		this.xmlWriter.WriteEndElement();
	}
}
