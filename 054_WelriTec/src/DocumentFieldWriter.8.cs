/*
 * Builds relationship-style XML part streams for a document package: each save method points
 * namespaceMap at a namespace table, starts a root element on a fresh writer over a MemoryStream,
 * emits one entry per related part through ConstructDocumentRels, then closes, flushes and stores
 * the stream in the archive. The helpers add entries for dictionaries of targets, for binary parts
 * and for each header and footer kind. WriteBinaryParts also copies image bytes into the archive,
 * using the shared propertyValues hash map so identical content is stored once and reused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec.Documents;

internal partial class DocumentFieldWriter
{
	#region methods

	/// <summary>
	/// Entries are written in a fixed order: the three unconditional ones first, then each optional
	/// part only when the document has it, so the output order follows these checks.
	/// </summary>
	private void SavePackage()
	{
		int dc = 18;
		namespaceMap = document.DocxNameSpace.Get()[WelriTec.BookmarkStart.b("", dc)];
		MemoryStream memStream = new MemoryStream();
		// writer is a field replaced here; every ConstructDocumentRels call below writes into it,
		// so all entries must come after StartElementInNamespace and before EndElement.
		writer = CreateXmlWriter(memStream);
		writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", dc), namespaceMap[WelriTec.BookmarkStart.b("", dc)]);
		ConstructDocumentRels(memStream, NextGeneratedName(), WelriTec.BookmarkStart.b("", dc), WelriTec.BookmarkStart.b("", dc));
		ConstructDocumentRels(memStream, NextGeneratedName(), WelriTec.BookmarkStart.b("", dc), WelriTec.BookmarkStart.b("", dc));
		ConstructDocumentRels(memStream, NextGeneratedName(), WelriTec.BookmarkStart.b("", dc), WelriTec.BookmarkStart.b("", dc));

		if (HasNumberingPart())
			ConstructDocumentRels(memStream, NextGeneratedName(), WelriTec.BookmarkStart.b("", dc), WelriTec.BookmarkStart.b("", dc));

		if (hasCustomXml)
			ConstructDocumentRels(memStream, NextGeneratedName(), WelriTec.BookmarkStart.b("", dc), WelriTec.BookmarkStart.b("", dc));

		if (hasPackageRelations)
			ConstructDocumentRels(memStream, NextGeneratedName(), WelriTec.BookmarkStart.b("", dc), WelriTec.BookmarkStart.b("", dc));

		if (HasFootnotesPart())
			ConstructDocumentRels(memStream, NextGeneratedName(), WelriTec.BookmarkStart.b("", dc), WelriTec.BookmarkStart.b("", dc));

		if (HasEndnotesPart())
			ConstructDocumentRels(memStream, NextGeneratedName(), WelriTec.BookmarkStart.b("", dc), WelriTec.BookmarkStart.b("", dc));

		WriteHeaderFooterParts(memStream);

		if (HasCommentsPart())
			ConstructDocumentRels(memStream, NextGeneratedName(), WelriTec.BookmarkStart.b("", dc), WelriTec.BookmarkStart.b("", dc));

		if (HasFontsPart())
			ConstructDocumentRels(memStream, NextGeneratedName(), WelriTec.BookmarkStart.b("", dc), WelriTec.BookmarkStart.b("", dc));

		WriteBinaryParts(memStream, GetImageParts());
		WriteBinaryParts(memStream, GetOleParts());

		// An empty target dictionary writes nothing even when hasHyperlink is set.
		if (hasHyperlink && GetHyperlinkTargets().Count > 0)
			WriteRelationEntries(memStream, GetHyperlinkTargets());

		WriteParts(GetExternalParts());
		WriteBinaryParts(memStream, GetEmbeddedParts());

		if (document.CustomXMLContainer != null)
		{
			// The keys are copied into an array first, so the loop walks a fixed snapshot and
			// looks each item up by key.
			string[] keys = new string[document.CustomXMLContainer.GetItems().Count];
			document.CustomXMLContainer.GetItems().Keys.CopyTo(keys, 0);
			for (int i = 0; i < keys.Length; i++)
			{
				string path = document.CustomXMLContainer.GetItems()[keys[i]].GetPath();
				// Replace removes every occurrence of the string, not only the leading one; an
				// item whose path still contains the second string gets no entry.
				if (path.StartsWith(WelriTec.BookmarkStart.b("", dc)))
					path = path.Replace(WelriTec.BookmarkStart.b("", dc), string.Empty);
				if (!path.Contains(WelriTec.BookmarkStart.b("", dc)))
					ConstructDocumentRels(memStream, NextGeneratedName(), WelriTec.BookmarkStart.b("", dc), WelriTec.BookmarkStart.b("", dc) + path);
			}
		}

		// Glossary entries apply only when saving a template; the break keeps it to one entry even
		// if several keys match after lowercasing.
		if (document.IsSaveTemplate && document.GlossaryContainer != null)
		{
			string[] keys = new string[document.GlossaryContainer.GetItems().Count];
			document.GlossaryContainer.GetItems().Keys.CopyTo(keys, 0);
			for (int i = 0; i < keys.Length; i++)
			{
				if (keys[i].ToLower() == WelriTec.BookmarkStart.b("", dc))
				{
					ConstructDocumentRels(memStream, NextGeneratedName(), WelriTec.BookmarkStart.b("", dc), WelriTec.BookmarkStart.b("", dc));
					break;
				}
			}
		}

		if (document.IsContainMacro && document.IsMacroEnabled)
			ConstructDocumentRels(memStream, NextGeneratedName(), WelriTec.BookmarkStart.b("", dc), WelriTec.BookmarkStart.b("", dc));

		writer.EndElement();
		// Flushing pushes any buffered output into memStream before the archive takes it.
		writer.Flush();
		archive.SetPackagePart(WelriTec.BookmarkStart.b("", dc), memStream, false, FileAttributes.Archive);
	}

	/// <summary>
	/// Same flow as SavePackage with a different namespace key and root element, but it writes only
	/// the template binary parts, which share propertyValues with the other binary writes.
	/// </summary>
	private void SaveTemplatePackage()
	{
		int b = 15;
		namespaceMap = document.DocxNameSpace.Get()[WelriTec.BookmarkStart.b("", b)];
		MemoryStream memStream = new MemoryStream();
		writer = CreateXmlWriter(memStream);
		writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", b), namespaceMap[WelriTec.BookmarkStart.b("", b)]);
		WriteBinaryParts(memStream, GetTemplateParts());
		writer.EndElement();
		writer.Flush();
		archive.SetPackagePart(WelriTec.BookmarkStart.b("", b), memStream, false, FileAttributes.Archive);
	}

	/// <summary>
	/// Writes one entry per key, using the key as the id and its value as the target; a null
	/// dictionary writes nothing.
	/// </summary>
	private void WriteRelationEntries(MemoryStream memStream, Dictionary<string, string> targets)
	{
		int e = 3;
		if (targets == null)
			return;
		string target = string.Empty;
		foreach (string id in targets.Keys)
		{
			target = targets[id];
			ConstructDocumentRels(memStream, id, WelriTec.BookmarkStart.b("", e), target);
		}
	}

	private void WriteBinaryParts(MemoryStream memStream, Dictionary<string, ImageEntry> parts)
	{
		int s = 15;
		if (parts == null)
			return;
		// propertyValues is created once and kept on the instance, so content hashes from earlier
		// calls (image, OLE, embedded or template parts) still match here.
		if (propertyValues == null)
			propertyValues = new Dictionary<string, string>();
		string target = string.Empty;
		foreach (string id in parts.Keys)
		{
			ImageEntry entry = parts[id];
			// A null entry still gets an entry, with a fixed target and nothing put in the
			// archive.
			if (entry == null)
			{
				target = WelriTec.BookmarkStart.b("", s);
				ConstructDocumentRels(memStream, id, WelriTec.BookmarkStart.b("", s), target.Replace(WelriTec.BookmarkStart.b("", s), ""));
				continue;
			}
			string hash = ContentHasher.ComputeHash(entry.GetImageBytes());
			// Matching content reuses the first target, so two ids with the same bytes point at
			// one stored copy.
			if (propertyValues.ContainsKey(hash))
			{
				target = propertyValues[hash];
			}
			else if (entry.GetImageBytes() != null)
			{
				string prefix = WelriTec.BookmarkStart.b("", s);
				string name = id.Replace(WelriTec.BookmarkStart.b("", s), "");
				string extension = entry.IsVectorImage() ? WelriTec.BookmarkStart.b("", s) : WelriTec.BookmarkStart.b("", s);
				target = prefix + name + extension;
				propertyValues.Add(hash, target);
				// The bytes are added only when the archive reports -1 for the adjusted name, so
				// an existing part is not written again.
				if (archive.GetSerializePart(target.Replace(WelriTec.BookmarkStart.b("", s), WelriTec.BookmarkStart.b("", s))) == -1)
				{
					archive.SetPackagePart(target, new MemoryStream(entry.GetImageBytes()), false, FileAttributes.Archive);
				}
			}
			ConstructDocumentRels(memStream, id, WelriTec.BookmarkStart.b("", s), target.Replace(WelriTec.BookmarkStart.b("", s), ""));
		}
	}

	/// <summary>
	/// The calls run in a fixed order, so the entries appear as even, then first-page, then odd,
	/// with the footer before the header in each pair.
	/// </summary>
	private void WriteHeaderFooterParts(MemoryStream memStream)
	{
		WriteHeaderFooters(HeaderFooterType.FooterEven, memStream);
		WriteHeaderFooters(HeaderFooterType.HeaderEven, memStream);
		WriteHeaderFooters(HeaderFooterType.FooterFirstPage, memStream);
		WriteHeaderFooters(HeaderFooterType.HeaderFirstPage, memStream);
		WriteHeaderFooters(HeaderFooterType.FooterOdd, memStream);
		WriteHeaderFooters(HeaderFooterType.HeaderOdd, memStream);
	}

	#endregion
}
