/*
 * Writes header and footer content into in-memory streams, each stored through nzx under a
 * caller-given name, followed by an optional second stream built from per-name dictionaries. For a
 * header that has a watermark, the watermark object is put into a host paragraph before the items
 * are written and taken out again afterwards, so the live document only carries it during the
 * write. Both writer methods follow the same order: choose the odc table, create a fresh stream
 * and nzz writer, emit the fixed opening calls, write the items, close nzz, store the stream, then
 * call WriteRelatedParts. Because nzz and odc are fields that each write replaces, these methods
 * must not overlap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class sprᬶ : IDisposable
{
	#region Methods

	/// <summary>
	/// A_2 names the stream for the content and A_1/A_3 are passed to WriteRelatedParts as the
	/// lookup key and the name for its stream. The oda reset happens only here, not in
	/// WriteHeaderFooter.
	/// </summary>
	private void WriteWatermarkedHeaderFooter(HeaderFooter A_0, string A_1, string A_2, string A_3)
	{
		this.oda = false;
		this.odc = this.nzy.DocxNameSpace.ᜃ()[WelriTec.Collections.ColumnCollection.b("", 7)];
		MemoryStream memoryStream = new MemoryStream();
		this.nzz = this.ᜂ(memoryStream);
		this.nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", 7), WelriTec.Collections.ColumnCollection.b("", 7), this.odc[WelriTec.Collections.ColumnCollection.b("", 7)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 7), WelriTec.Collections.ColumnCollection.b("", 7), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 7)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 7), WelriTec.Collections.ColumnCollection.b("", 7), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 7)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 7), WelriTec.Collections.ColumnCollection.b("", 7), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 7)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 7), WelriTec.Collections.ColumnCollection.b("", 7), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 7)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 7), WelriTec.Collections.ColumnCollection.b("", 7), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 7)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 7), WelriTec.Collections.ColumnCollection.b("", 7), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 7)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 7), WelriTec.Collections.ColumnCollection.b("", 7), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 7)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 7), WelriTec.Collections.ColumnCollection.b("", 7), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 7)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 7), WelriTec.Collections.ColumnCollection.b("", 7), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 7)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 7), WelriTec.Collections.ColumnCollection.b("", 7), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 7)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 7), WelriTec.Collections.ColumnCollection.b("", 7), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 7)]);
		this.odd = null;
		// The watermark must already sit in the item tree when the items are walked below, so
		// insertion has to come before the write call.
		if (A_0.Watermark.Type != WatermarkType.NoWatermark)
		{
			this.odd = this.InsertWatermarkParagraph(A_0, A_0.Type);
		}

		// The nzz writer must be closed before the stream is stored and before the watermark is
		// removed.
		this.ᜀ(A_0.Items, true);
		this.nzz.ᜁ();
		this.nzz.ᜅ();
		// Only picture watermarks need an image entry; other types only need the temporary
		// insertion.
		if (A_0.Watermark.Type == WatermarkType.PictureWatermark)
		{
			this.oai = true;
			// Reverse lookup over obg for the key of the entry holding this same HeaderFooter
			// instance. If several entries match, the last one wins; if none match, the key stays
			// empty.
			string b = string.Empty;
			foreach (HeaderFooterType current in this.obg.Keys)
			{
				Dictionary<string, HeaderFooter> p = this.obg[current];
				foreach (string s in p.Keys)
				{
					if (p[s] == A_0)
					{
						b = s;
					}
				}
			}

			PictureWatermark pictureWatermark = A_0.Watermark as PictureWatermark;
			// The ᜏ call comes before ocp is read as the key, so the image record is filed under
			// the ocp value set at that point.
			this.ᜏ(pictureWatermark.WordPicture);
			if (this.ᝠ().ContainsKey(b))
			{
				Dictionary<string, sprḺ> images = this.obc[b];
				// Dictionary.Add throws ArgumentException if ocp is already a key in this inner
				// dictionary.
				images.Add(this.ocp, pictureWatermark.WordPicture.ImageRecord);
			}
			else
			{
				Dictionary<string, sprḺ> dictionary = new Dictionary<string, sprḺ>();
				dictionary.Add(this.ocp, pictureWatermark.WordPicture.ImageRecord);
				this.ᝠ().Add(b, dictionary);
			}
		}

		if (this.odd != null)
		{
			// Only the watermark is taken out; a paragraph that InsertWatermarkParagraph created
			// to host it stays in the collection.
			this.odd.ChildObjects.Remove(A_0.Watermark);
			this.odd = null;
		}

		this.nzx.ᜁ(A_2, memoryStream, false, FileAttributes.Archive);
		this.WriteRelatedParts(A_1, A_3);
	}

	/// <summary>
	/// Finds or makes the paragraph that hosts the watermark and puts the watermark at its start.
	/// Only the three header types get one; footers return null, which the caller treats as no
	/// insertion.
	/// </summary>
	private Paragraph InsertWatermarkParagraph(HeaderFooter A_0, HeaderFooterType A_1)
	{
		if (A_1 != HeaderFooterType.HeaderEven && A_1 != HeaderFooterType.HeaderOdd && A_1 != HeaderFooterType.HeaderFirstPage)
		{
			return null;
		}

		Paragraph paragraph = null;
		BodyRegionCollection bodyRegionCollection = A_0.Items;
		// An empty header gets a fresh paragraph at index 0, so there is always a host.
		if (bodyRegionCollection.Count == 0)
		{
			paragraph = new Paragraph(bodyRegionCollection.Owner.Document);
			bodyRegionCollection.Insert(0, paragraph);
		}
		else
		{
			// If the header has any paragraph, that paragraph is used unless item 0 is a content
			// control. For example, with items [Table, Paragraph P], P is the host, not the table.
			Paragraph firstParagraph = A_0.Paragraphs.Count > 0 ? A_0.Paragraphs[0] : null;
			DocumentObject documentObject;
			if (firstParagraph == null || bodyRegionCollection[0] is StructureDocumentTag)
			{
				documentObject = bodyRegionCollection[0];
			}
			else
			{
				documentObject = firstParagraph;
			}

			// The host is a table or a content control only when no paragraph exists or item 0 is
			// a content control; a paragraph inside it is then looked for.
			if (documentObject is Table || documentObject is StructureDocumentTag)
			{
				if (documentObject is Table)
				{
					paragraph = this.GetFirstParagraph(documentObject as Table);
				}
				else
				{
					paragraph = this.GetFirstParagraph(documentObject as StructureDocumentTag);
				}

				if (paragraph == null)
				{
					// The new paragraph is inserted through the section's header collection
					// indexed by the header type cast to int, not through A_0.Items directly.
					Section section = bodyRegionCollection.Owner.OwnerBase as Section;
					paragraph = new Paragraph(section.Document);
					section.HeadersFooters[(int)A_1].Items.Insert(0, paragraph);
				}
			}
			else
			{
				paragraph = documentObject as Paragraph;
			}
		}

		paragraph.Items.Insert(0, A_0.Watermark);
		return paragraph;
	}

	/// <summary>
	/// Looks only at the first child: a paragraph is returned, a table is searched, anything else
	/// or no children gives null.
	/// </summary>
	private Paragraph GetFirstParagraph(StructureDocumentTag A_0)
	{
		if (A_0.ChildObjects.Count == 0)
		{
			return null;
		}

		if (A_0.ChildObjects[0] is Paragraph)
		{
			return A_0.ChildObjects[0] as Paragraph;
		}

		if (!(A_0.ChildObjects[0] is Table))
		{
			return null;
		}

		return this.GetFirstParagraph(A_0.ChildObjects[0] as Table);
	}

	/// <summary>
	/// Scans row by row and cell by cell, returning the first paragraph found directly in a cell's
	/// items; paragraphs nested deeper are not reached.
	/// </summary>
	private Paragraph GetFirstParagraph(Table A_0)
	{
		foreach (TableRow tableRow in A_0.Rows)
		{
			foreach (TableCell tableCell in tableRow.Cells)
			{
				foreach (BodyRegion bodyRegion in tableCell.Items)
				{
					if (bodyRegion is Paragraph)
					{
						return bodyRegion as Paragraph;
					}
				}
			}
		}

		// With no paragraph anywhere, a table with rows gets a new paragraph in its first cell. A
		// table with zero rows gives null.
		if (A_0.Rows.Count <= 0)
		{
			return null;
		}

		return A_0.Rows[0].Cells[0].AddParagraph();
	}

	/// <summary>
	/// Same sequence as WriteWatermarkedHeaderFooter, but with table 9 of odc and no watermark
	/// handling or image registration.
	/// </summary>
	private void WriteHeaderFooter(HeaderFooter A_0, string A_1, string A_2, string A_3)
	{
		this.odc = this.nzy.DocxNameSpace.ᜃ()[WelriTec.Collections.ColumnCollection.b("", 9)];
		MemoryStream memoryStream = new MemoryStream();
		this.nzz = this.ᜂ(memoryStream);
		this.nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", 9), WelriTec.Collections.ColumnCollection.b("", 9), this.odc[WelriTec.Collections.ColumnCollection.b("", 9)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 9), WelriTec.Collections.ColumnCollection.b("", 9), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 9)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 9), WelriTec.Collections.ColumnCollection.b("", 9), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 9)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 9), WelriTec.Collections.ColumnCollection.b("", 9), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 9)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 9), WelriTec.Collections.ColumnCollection.b("", 9), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 9)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 9), WelriTec.Collections.ColumnCollection.b("", 9), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 9)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 9), WelriTec.Collections.ColumnCollection.b("", 9), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 9)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 9), WelriTec.Collections.ColumnCollection.b("", 9), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 9)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 9), WelriTec.Collections.ColumnCollection.b("", 9), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 9)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 9), WelriTec.Collections.ColumnCollection.b("", 9), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 9)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 9), WelriTec.Collections.ColumnCollection.b("", 9), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 9)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 9), WelriTec.Collections.ColumnCollection.b("", 9), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 9)]);
		this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 9), WelriTec.Collections.ColumnCollection.b("", 9), null, this.odc[WelriTec.Collections.ColumnCollection.b("", 9)]);
		this.ᜀ(A_0.Items, true);
		this.nzz.ᜁ();
		this.nzz.ᜅ();
		this.nzx.ᜁ(A_2, memoryStream, false, FileAttributes.Archive);
		this.WriteRelatedParts(A_1, A_3);
	}

	/// <summary>
	/// Builds the second stream for key A_0 and stores it under A_1. It is written only when ᝠ() or
	/// odu() has the key; entries in odq(), odw() or odp() alone produce nothing.
	/// </summary>
	private void WriteRelatedParts(string A_0, string A_1)
	{
		bool flag = this.ᝠ().ContainsKey(A_0);
		bool flag2 = this.odu().ContainsKey(A_0);
		bool flag3 = this.odq().ContainsKey(A_0);
		if (!flag && !flag2)
		{
			return;
		}

		this.odc = this.nzy.DocxNameSpace.ᜃ()[WelriTec.Collections.ColumnCollection.b("", 15)];
		MemoryStream memoryStream = new MemoryStream();
		this.nzz = this.ᜂ(memoryStream);
		// The blocks below append to this stream in a fixed order: ᝠ, odu, odq, odw, odp. Each is
		// written only if its dictionary holds A_0.
		this.nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 15), this.odc[WelriTec.Collections.ColumnCollection.b("", 15)]);
		if (flag)
		{
			this.ᜀ(memoryStream, this.ᝠ()[A_0]);
		}

		if (flag2)
		{
			this.WriteEntries(memoryStream, this.odu()[A_0]);
		}

		if (flag3)
		{
			this.ᜀ(memoryStream, this.odq()[A_0]);
		}

		if (this.odw().ContainsKey(A_0))
		{
			this.ᜀ(this.odw()[A_0]);
		}

		if (this.odp().ContainsKey(A_0))
		{
			this.WriteEntries(memoryStream, this.odp()[A_0]);
		}

		this.nzz.ᜁ();
		this.nzz.ᜅ();
		this.nzx.ᜁ(A_1, memoryStream, false, FileAttributes.Archive);
	}

	/// <summary>
	/// For each pair, the outer key and the DictionaryEntry's key and value are passed on as three
	/// strings. A key or value that is not a string throws InvalidCastException, while null casts
	/// through unchanged.
	/// </summary>
	private void WriteEntries(MemoryStream A_0, Dictionary<string, DictionaryEntry> A_1)
	{
		foreach (KeyValuePair<string, DictionaryEntry> keyValuePair in A_1)
		{
			string key = keyValuePair.Key;
			DictionaryEntry value = keyValuePair.Value;
			string rId = (string)value.Key;
			string pml = (string)value.Value;
			this.ᜀ(A_0, key, rId, pml);
		}
	}

	#endregion
}
