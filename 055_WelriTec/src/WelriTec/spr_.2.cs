/*
 * Builds a settings part for the document held in nzy by making calls on nzz, a writer that ᜂ
 * creates over an in-memory stream, and finally passes that stream to nzx.ᜁ. WriteSettings runs
 * its checks in a fixed order. Most settings follow one pattern: a call to nzz.ᜃ with a key looked
 * up in odc, an optional value, and a parameterless nzz.ᜁ(). Option flags are skipped when they
 * are off, and numeric settings are skipped at their default. WriteCompatibility is called partway
 * through, and it reuses the odc table that WriteSettings fills first.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using WelriTec.Documents;

namespace WelriTec
{
	internal partial class sprᬶ : IDisposable
	{
		void WriteSettings()
		{
			// odc is loaded here, before any lookup, and both methods index it by string keys.
			// WriteCompatibility therefore depends on WriteSettings having run this line first.
			odc = nzy.DocxNameSpace.ᜃ()["DocxSerialization"];
			MemoryStream memoryStream = new MemoryStream();
			nzz = ᜂ(memoryStream);
			nzz.ᜂ("DocxSerialization", "Config", odc["Ver"]);
			nzz.ᜀ("DocxSerialization", "SubsetPfkProperties", null, odc["ContentCategories"]);
			nzz.ᜀ("DocxSerialization", "SubsetPfkProperties", null, odc["Owner"]);
			nzz.ᜀ("DocxSerialization", "SubsetPfkProperties", null, odc["Description"]);
			nzz.ᜀ("DocxSerialization", "SubsetPfkProperties", null, odc["Identifier"]);
			nzz.ᜀ("DocxSerialization", "SubsetPfkProperties", null, odc["Keywords"]);
			nzz.ᜀ("DocxSerialization", "SubsetPfkProperties", null, odc["Language"]);
			nzz.ᜀ("DocxSerialization", "SubsetPfkProperties", null, odc["Version"]);
			nzz.ᜀ("DocxSerialization", "SubsetPfkProperties", null, odc["Revision"]);
			nzz.ᜀ("DocxSerialization", "SubsetPfkProperties", null, odc["Title"]);
			// Unlike the nine calls above, this one passes the literal namespace string rather
			// than an odc lookup as its last argument.
			nzz.ᜀ("DocxSerialization", "SubsetPfkProperties", null, "DocxSerialization");
			// flag is set only when the proofing data reports ProofState.Clean. The two loops
			// further down use it to drop stored entries tied to the "DocxSerialization" name.
			bool flag = false;
			if (nzy.WriteProtected)
			{
				nzz.ᜂ("DocxSerialization", "WriteProtection", odc["WriteProtection"]);
				nzz.ᜁ("DocxSerialization", odc["ReadOnlyRecommended"], "1");
				nzz.ᜁ();
			}
			// Only the outline and web views reach the value assignments below. Any other view
			// type that is neither print nor normal layout still writes the key, with the initial
			// value kept.
			if (nzy.ViewSetup.DocumentViewType != DocumentViewType.PrintLayout && nzy.ViewSetup.DocumentViewType != DocumentViewType.NormalLayout)
			{
				nzz.ᜃ("DocxSerialization", odc["ViewOutlineLayoutInSaveView"]);
				string value = string.Empty;
				if (nzy.ViewSetup.DocumentViewType == DocumentViewType.OutlineLayout)
				{
					value = "OutlineLayout";
				}
				else if (nzy.ViewSetup.DocumentViewType == DocumentViewType.WebLayout)
				{
					value = "WebLayout";
				}
				nzz.ᜁ("DocxSerialization", odc["ViewOutlineLayoutInSaveView"], value);
				nzz.ᜁ();
			}
			nzz.ᜃ("DocxSerialization", odc["ZoomPercent"]);
			nzz.ᜁ("DocxSerialization", odc["ZoomPercent"], nzy.ViewSetup.ZoomPercent.ToString());
			nzz.ᜁ();
			if (nzy.EmbedFontsInFile)
			{
				nzz.ᜃ("DocxSerialization", odc["SaveFontsInFile"]);
				nzz.ᜁ();
			}
			if (nzy.EmbedSystemFonts)
			{
				nzz.ᜃ("DocxSerialization", odc["SaveSystemFonts"]);
				nzz.ᜁ();
			}
			if (nzy.SaveSubsetFonts)
			{
				nzz.ᜃ("DocxSerialization", odc["SaveSubsetFonts"]);
				nzz.ᜁ();
			}
			if (nzy.ViewSetup.DoNotDisplayPageBoundaries)
			{
				nzz.ᜃ("DocxSerialization", odc["DoNotDisplayPageBoundaries"]);
				nzz.ᜁ();
			}
			if (nzy.ViewSetup.DisplayBackgroundShape)
			{
				nzz.ᜃ("DocxSerialization", odc["ViewBackgroundShapeInSaveView"]);
				nzz.ᜁ();
			}
			if (nzy.Settings.csh)
			{
				nzz.ᜃ("DocxSerialization", odc["DisableOpenTypeFontFormattingFeatures"]);
				nzz.ᜁ();
			}
			// The null check runs first, so a document with no grammar or spelling data skips this
			// block, and flag stays false.
			if (nzy.GrammarSpellingData != null && nzy.GrammarSpellingData.ᜀ() == ProofState.Clean)
			{
				flag = true;
				nzz.ᜃ("DocxSerialization", odc["DoNotCheckSpellingAsYouType"]);
				nzz.ᜀ("DocxSerialization", "Val", odc["DoNotCheckSpellingAsYouType"], "%%checkspell%%");
				nzz.ᜁ();
			}
			if (nzy.TrackChanges)
			{
				nzz.ᜃ("DocxSerialization", odc["RecordRevisions"]);
				nzz.ᜁ();
			}
			// With NoProtection, the helper ᜀ is not called at all; otherwise it receives both the
			// protection type and the enforcement flag.
			if (nzy.ProtectionType != ProtectionType.NoProtection)
			{
				ᜀ(nzy.ProtectionType, nzy.EnforceDocProt);
			}
			// This and the following page-setup reads all use Sections[0], so the document needs
			// at least one section.
			if (nzy.Sections[0].PageSetup.GutterAtTop)
			{
				nzz.ᜃ("DocxSerialization", odc["PrintTwoOnOne"]);
				nzz.ᜁ();
			}
			nzz.ᜃ("DocxSerialization", odc["DefaultTabStop"]);
			// The width is scaled by 20 and rounded. For example, 36.0 gives 720. Math.Round
			// rounds midpoints to even by default, so 720.5 also becomes 720.
			int num = (int)System.Math.Round(nzy.Sections[0].PageSetup.DefaultTabWidth * 20.0f);
			nzz.ᜁ("DocxSerialization", odc["DefaultTabStop"], num.ToString());
			nzz.ᜁ();
			// The alignment and header/footer inclusion flags are read only when borders are
			// offset from the text. With any other offset, none of these three keys is written.
			if (nzy.Sections[0].PageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.Text)
			{
				if (nzy.Sections[0].PageSetup.AlignBordersAndEdges)
				{
					nzz.ᜃ("DocxSerialization", odc["AlignBordersAndEdges"]);
					nzz.ᜁ();
				}
				if (nzy.Sections[0].PageSetup.PageBorderIncludeFooter)
				{
					nzz.ᜃ("DocxSerialization", odc["DoNotIncludeSubdocsInStats"]);
					nzz.ᜂ("DocxSerialization", "val");
					nzz.ᜁ();
				}
				if (nzy.Sections[0].PageSetup.PageBorderIncludeHeader)
				{
					nzz.ᜃ("DocxSerialization", odc["DoNotValidateAgainstSchema"]);
					nzz.ᜂ("DocxSerialization", "val");
					nzz.ᜁ();
				}
			}
			nzz.ᜃ("DocxSerialization", odc["CharacterSpacing"]);
			CharacterSpacing characterSpacingControl = nzy.Sections[0].PageSetup.CharacterSpacingControl;
			// An enum value outside these three cases writes the key with no value before the
			// closing ᜁ().
			switch (characterSpacingControl)
			{
				case CharacterSpacing.doNotCompress:
					nzz.ᜁ("DocxSerialization", odc["CharacterSpacing"], "CSCDoNotCompress");
					break;
				case CharacterSpacing.compressPunctuation:
					nzz.ᜁ("DocxSerialization", odc["CharacterSpacing"], "CSCCompressPunctuation");
					break;
				case CharacterSpacing.compressPunctuationAndJapaneseKana:
					nzz.ᜁ("DocxSerialization", odc["CharacterSpacing"], "CSCCompressPunctuationAndJapaneseKana");
					break;
			}
			nzz.ᜁ();
			if (nzy.Settings.csk)
			{
				nzz.ᜃ("DocxSerialization", odc["DoNotUseNumericKerning"]);
				nzz.ᜁ();
			}
			// Zero or a negative value leaves this key out.
			if (nzy.Settings.csl > 0)
			{
				nzz.ᜃ("DocxSerialization", odc["CGapRule"]);
				nzz.ᜁ("DocxSerialization", odc["CGapRule"], nzy.Settings.csl.ToString());
				nzz.ᜁ();
			}
			// The value is written only when it differs from 360.
			if (nzy.Settings.csm != 360)
			{
				nzz.ᜃ("DocxSerialization", odc["UnderlineTabsAndSpaces"]);
				nzz.ᜁ("DocxSerialization", odc["UnderlineTabsAndSpaces"], nzy.Settings.csm.ToString());
				nzz.ᜁ();
			}
			if (!nzy.Settings.csn)
			{
				nzz.ᜃ("DocxSerialization", odc["ApplyCustomStyleNamesToTableStyles"]);
				nzz.ᜁ();
			}
			if (nzy.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter)
			{
				nzz.ᜃ("DocxSerialization", odc["EvenAndOddHeaders"]);
				nzz.ᜁ();
			}
			if (nzy.Settings.ᝌ)
			{
				nzz.ᜃ("DocxSerialization", odc["MoveBiDiBordersTo"]);
				nzz.ᜁ();
			}
			if (!nzy.Settings.ᝍ)
			{
				nzz.ᜃ("DocxSerialization", odc["OverrideTableStyleRunROFonts"]);
				nzz.ᜁ();
			}
			oep();
			if (nzy.HasDocxProps)
			{
				for (int j = 0; j < nzy.DocxProps.Count; j++)
				{
					// Name.Contains matches any entry whose name includes the text, while the 2010
					// loop below needs an exact local-name match.
					if (flag && nzy.DocxProps[j].Name.Contains("DocxSerialization"))
					{
						continue;
					}
					nzy.DocxProps[j].WriteTo(nzz.ᜂ());
				}
			}
			for (int k = 0; k < nzy.DocxProps2010.Count; k++)
			{
				// A reader is created per entry and moved to its first content node, so LocalName
				// is the root element's name.
				XmlReader xmlReader = ᜁ(nzy.DocxProps2010[k]);
				xmlReader.MoveToContent();
				if (flag && xmlReader.LocalName == "DocxSerialization")
				{
					continue;
				}
				ᜀ(nzy.DocxProps2010[k], true);
			}
			// oep() and oeo() enclose both loops of stored entries. Compatibility, theme font
			// language and variables are written after oeo().
			oeo();
			WriteCompatibility();
			if (nzy.ThemeFontLanguage != null)
			{
				ᜀ(nzy.ThemeFontLanguage);
			}
			if (nzy.Variables.Count > 0)
			{
				ᜀ(nzy.Variables);
			}
			// The final ᜁ() and ᜅ() run before the stream is handed to nzx.ᜁ, with false and
			// FileAttributes.Archive.
			nzz.ᜁ();
			nzz.ᜅ();
			nzx.ᜁ("DocxSerialization", memoryStream, false, FileAttributes.Archive);
		}
		void WriteCompatibility()
		{
			string nameSpaceURIIdentifier = "DocxSerialization";
			nzz.ᜃ("DocxSerialization", odc[nameSpaceURIIdentifier]);
			// Each key/value pair from Settings.ᜇ() is passed as a name and value together with
			// the odc entry for the namespace, in the order the enumeration yields them. An empty
			// result leaves only the surrounding ᜃ and ᜁ() calls.
			foreach (KeyValuePair<string, string> attributes in nzy.Settings.ᜇ())
			{
				nzz.ᜀ("DocxSerialization", attributes.Key, odc[nameSpaceURIIdentifier], attributes.Value);
			}
			nzz.ᜁ();
		}
	}
}
