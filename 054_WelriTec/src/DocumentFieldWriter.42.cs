/*
 * Builds a settings XML part in a memory stream and stores it in the archive, then copies one
 * stored package part into the archive unchanged. WriteSettingsPart2 sets the shared namespaceMap
 * and writer fields and opens a root element. It then writes a fixed sequence of child elements,
 * each gated by a document flag or value, with page settings taken from the first section only.
 * The helper methods it calls write through the same writer before the root is closed. A local
 * flag records whether the proof-state element was written, and that flag decides which stored
 * property blocks are copied afterward.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class DocumentFieldWriter : IDisposable
{
/// <summary>
/// Element order follows the order of the statements below, so moving a block changes where its
/// element lands in the output.
/// </summary>
private void WriteSettingsPart2()
{
// Stored in a field so that the helpers called later (WriteDocumentProtection,
// WriteDefaultSection, WriteSettingAttributes) resolve prefixes against the same map; it must be
// assigned before anything is written.
namespaceMap = document.DocxNameSpace.xjj()[WelriTec.BookmarkStart.b("", 2)];
MemoryStream stream = new MemoryStream();
// Replaces the shared writer field; every helper below writes into this stream rather than any
// earlier one.
writer = CreateXmlWriter(stream);
// This root element stays open until the EndElement just before Flush, so everything written in
// between becomes its child.
writer.StartFullElement(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), namespaceMap[WelriTec.BookmarkStart.b("", 2)]);
writer.WriteFullAttribute(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), null, namespaceMap[WelriTec.BookmarkStart.b("", 2)]);
writer.WriteFullAttribute(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), null, namespaceMap[WelriTec.BookmarkStart.b("", 2)]);
writer.WriteFullAttribute(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), null, namespaceMap[WelriTec.BookmarkStart.b("", 2)]);
writer.WriteFullAttribute(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), null, namespaceMap[WelriTec.BookmarkStart.b("", 2)]);
writer.WriteFullAttribute(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), null, namespaceMap[WelriTec.BookmarkStart.b("", 2)]);
writer.WriteFullAttribute(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), null, namespaceMap[WelriTec.BookmarkStart.b("", 2)]);
writer.WriteFullAttribute(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), null, namespaceMap[WelriTec.BookmarkStart.b("", 2)]);
writer.WriteFullAttribute(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), null, namespaceMap[WelriTec.BookmarkStart.b("", 2)]);
writer.WriteFullAttribute(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), null, namespaceMap[WelriTec.BookmarkStart.b("", 2)]);
// Unlike the attributes above, this one takes a literal value instead of a namespace-map lookup.
writer.WriteFullAttribute(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), null, WelriTec.BookmarkStart.b("", 2));
// Set only when the proof-state element is written; later it filters which stored property blocks
// are copied.
bool proofStateWritten = false;

if (document.WriteProtected)
{
writer.StartFullElement(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), namespaceMap[WelriTec.BookmarkStart.b("", 2)]);
writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 2), namespaceMap[WelriTec.BookmarkStart.b("", 2)], WelriTec.BookmarkStart.b("", 2));
writer.EndElement();
}

// Print and normal layouts emit no view element at all; every other view type emits one.
if (document.ViewSetup.DocumentViewType != WelriTec.DocumentViewType.PrintLayout && document.ViewSetup.DocumentViewType != WelriTec.DocumentViewType.NormalLayout)
{
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 2), namespaceMap[WelriTec.BookmarkStart.b("", 2)]);
// A view type other than outline or web still reaches the write below, with an empty attribute
// value.
string viewName = string.Empty;
if (document.ViewSetup.DocumentViewType == WelriTec.DocumentViewType.OutlineLayout)
{
viewName = WelriTec.BookmarkStart.b("", 47);
}
else if (document.ViewSetup.DocumentViewType == WelriTec.DocumentViewType.WebLayout)
{
viewName = WelriTec.BookmarkStart.b("", 6);
}

writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 2), namespaceMap[WelriTec.BookmarkStart.b("", 2)], viewName);
writer.EndElement();
}

writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 61), namespaceMap[WelriTec.BookmarkStart.b("", 61)]);
writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 61), namespaceMap[WelriTec.BookmarkStart.b("", 61)], document.ViewSetup.ZoomPercent.ToString());
writer.EndElement();

if (document.EmbedFontsInFile)
{
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 4), namespaceMap[WelriTec.BookmarkStart.b("", 4)]);
writer.EndElement();
}

if (document.EmbedSystemFonts)
{
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 60), namespaceMap[WelriTec.BookmarkStart.b("", 60)]);
writer.EndElement();
}

if (document.SaveSubsetFonts)
{
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 55), namespaceMap[WelriTec.BookmarkStart.b("", 55)]);
writer.EndElement();
}

if (document.ViewSetup.DoNotDisplayPageBoundaries)
{
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 2), namespaceMap[WelriTec.BookmarkStart.b("", 2)]);
writer.EndElement();
}

if (document.ViewSetup.DisplayBackgroundShape)
{
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 34), namespaceMap[WelriTec.BookmarkStart.b("", 34)]);
writer.EndElement();
}

if (document.Settings.zff)
{
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 2), namespaceMap[WelriTec.BookmarkStart.b("", 2)]);
writer.EndElement();
}

// Requires both non-null data and an ackv result of Default; only then is the flag raised.
if (document.GrammarSpellingData != null && document.GrammarSpellingData.ackv() == DocumentProtection.Default)
{
proofStateWritten = true;
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 20), namespaceMap[WelriTec.BookmarkStart.b("", 20)]);
writer.WriteFullAttribute(WelriTec.BookmarkStart.b("", 20), WelriTec.BookmarkStart.b("", 20), namespaceMap[WelriTec.BookmarkStart.b("", 20)], WelriTec.BookmarkStart.b("", 8));
writer.EndElement();
}

if (document.TrackChanges)
{
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 64), namespaceMap[WelriTec.BookmarkStart.b("", 64)]);
writer.EndElement();
}

if (document.ProtectionType != WelriTec.ProtectionType.NoProtection)
{
// Writes its protection element through the same writer, at this position inside the root.
WriteDocumentProtection(document.ProtectionType, document.EnforceDocProt);
}

// Page-level settings are read from Sections[0] only, so the document needs at least one section
// when this runs.
if (document.Sections[0].PageSetup.GutterAtTop)
{
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 40), namespaceMap[WelriTec.BookmarkStart.b("", 40)]);
writer.EndElement();
}

writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 33), namespaceMap[WelriTec.BookmarkStart.b("", 33)]);
// Points are multiplied by 20 to get twips, e.g. a 36-point tab width gives 720; Math.Round sends
// exact halves to the even integer.
int defaultTabIndentTwipValue = (int)System.Math.Round(document.Sections[0].PageSetup.DefaultTabWidth * 20f);
writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 33), namespaceMap[WelriTec.BookmarkStart.b("", 33)], defaultTabIndentTwipValue.ToString());
writer.EndElement();

// Border elements are written only when borders are measured from the text. Both include elements
// are always written then, but each gets its attribute only when its flag is true.
if (document.Sections[0].PageSetup.PageBorderOffsetFrom == WelriTec.PageBorderOffsetFrom.Text)
{
if (document.Sections[0].PageSetup.AlignBordersAndEdges)
{
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 23), namespaceMap[WelriTec.BookmarkStart.b("", 23)]);
writer.EndElement();
}

writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 40), namespaceMap[WelriTec.BookmarkStart.b("", 40)]);
if (document.Sections[0].PageSetup.PageBorderIncludeFooter)
{
writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", 11), WelriTec.BookmarkStart.b("", 11));
}

writer.EndElement();
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 40), namespaceMap[WelriTec.BookmarkStart.b("", 40)]);
if (document.Sections[0].PageSetup.PageBorderIncludeHeader)
{
writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", 10), WelriTec.BookmarkStart.b("", 10));
}

writer.EndElement();
}

writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 44), namespaceMap[WelriTec.BookmarkStart.b("", 44)]);
// Any enum value not listed leaves this element without an attribute.
switch (document.Sections[0].PageSetup.CharacterSpacingControl)
{
case WelriTec.CharacterSpacing.doNotCompress:
writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 44), namespaceMap[WelriTec.BookmarkStart.b("", 44)], WelriTec.BookmarkStart.b("", 2));
break;
case WelriTec.CharacterSpacing.compressPunctuation:
writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 44), namespaceMap[WelriTec.BookmarkStart.b("", 44)], WelriTec.BookmarkStart.b("", 45));
break;
case WelriTec.CharacterSpacing.compressPunctuationAndJapaneseKana:
writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 44), namespaceMap[WelriTec.BookmarkStart.b("", 44)], WelriTec.BookmarkStart.b("", 46));
break;
}

writer.EndElement();

if (document.Settings.zgb)
{
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 2), namespaceMap[WelriTec.BookmarkStart.b("", 2)]);
writer.EndElement();
}

// Zero and negative values write nothing.
if (document.Settings.zgc > 0)
{
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 50), namespaceMap[WelriTec.BookmarkStart.b("", 50)]);
writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 50), namespaceMap[WelriTec.BookmarkStart.b("", 50)], document.Settings.zgc.ToString());
writer.EndElement();
}

// Only the value 360 is skipped; any other value, including zero, is written.
if (document.Settings.zgd != 360)
{
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 53), namespaceMap[WelriTec.BookmarkStart.b("", 53)]);
writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 53), namespaceMap[WelriTec.BookmarkStart.b("", 53)], document.Settings.zgd.ToString());
writer.EndElement();
}

// Inverted test: the element is written when the setting is false.
if (!document.Settings.zge)
{
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 28), namespaceMap[WelriTec.BookmarkStart.b("", 28)]);
writer.EndElement();
}

if (document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter)
{
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 38), namespaceMap[WelriTec.BookmarkStart.b("", 38)]);
writer.EndElement();
}

if (document.Settings.zha)
{
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 27), namespaceMap[WelriTec.BookmarkStart.b("", 27)]);
writer.EndElement();
}

// Inverted like zge above: the element appears only when zhb is false.
if (!document.Settings.zhb)
{
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 36), namespaceMap[WelriTec.BookmarkStart.b("", 36)]);
writer.EndElement();
}

// Runs after the flag elements, so its output follows them inside the root.
WriteDefaultSection();

if (document.HasDocxProps)
{
for (int i = 0; i < document.DocxProps.Count; ++i)
{
// A block whose name contains "customXML/item" is dropped only when the proof-state element was
// already written; every other block is copied as is.
if (!document.DocxProps[i].Name.Contains("customXML/item") || !proofStateWritten)
document.DocxProps[i].WriteTo(writer.Writer);
}
}

for (int i = 0; i < document.DocxProps2010.Count; ++i)
{
// MoveToContent skips the declaration and whitespace, so LocalName below is the stored block's
// root element name.
XmlReader reader = OpenXmlReader(document.DocxProps2010[i]);
reader.MoveToContent();
if (reader.LocalName != WelriTec.BookmarkStart.b("", 2) || !proofStateWritten)
{
// A block is rewritten unless its root name matches and proof state was already written, mirroring
// the name filter above.
RewriteXml(document.DocxProps2010[i], true);
}
}

// Runs before WriteSettingAttributes, keeping that order within the root.
LoadCompatValues();
WriteSettingAttributes();
if (document.ThemeFontLanguage != null)
{
WriteLanguage(document.ThemeFontLanguage);
}

if (document.Variables.Count > 0)
{
WriteDocumentVariables(document.Variables);
}

// Closes the root opened at the start; any element written after this would fall outside it.
writer.EndElement();
// Flushing pushes buffered output into the memory stream; without it the archive could receive a
// truncated part.
writer.Flush();

archive.tjb(WelriTec.BookmarkStart.b("", 30), stream, false, FileAttributes.Archive);
}
/// <summary>
/// Writes a single element and adds one attribute per key-value pair returned by zjg; an empty
/// result still produces the element, with no attributes.
/// </summary>
private void WriteSettingAttributes()
{
writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 13), namespaceMap[WelriTec.BookmarkStart.b("", 13)]);
foreach (KeyValuePair<string, string> kvp in document.Settings.zjg())
{
writer.WriteFullAttribute(WelriTec.BookmarkStart.b("", 13), kvp.Key, namespaceMap[WelriTec.BookmarkStart.b("", 13)], kvp.Value);
}
writer.EndElement();
}

/// <summary>
/// Does nothing when the document has no stored package or the lookup key is absent; otherwise the
/// part's fbr result goes into the archive.
/// </summary>
private void WritePackageParts()
{
if (document.DocxPackage != null)
{
PartContainer package = document.DocxPackage.ahay(WelriTec.BookmarkStart.b("", 7));
// The ContainsKey test guards the indexer on the next line, so a missing entry is skipped rather
// than looked up.
if (package.ahat().ContainsKey(WelriTec.BookmarkStart.b("", 7)))
{
ContentPart part = package.ahat()[WelriTec.BookmarkStart.b("", 7)];
archive.tjb(WelriTec.BookmarkStart.b("", 7), part.fbr(), false, FileAttributes.Archive);
}
}
}
}
