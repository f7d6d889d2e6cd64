/*
 * Writes footnote, endnote and sequence-field markup as XML through the writer held in nzz, and
 * copies stored XML fragments into that output. ᜀ(Footnote) writes a note reference in the running
 * body, registers the note under the shared counter obz, and uses that same number as the
 * reference id. ᜂ(bool) builds a separate part in a fresh MemoryStream: it writes a root and two
 * leading items via ᜃ, replays any 2010 node streams through ᜁ, writes one element per dictionary
 * entry keyed by its id, and passes the stream to nzx. Most writers look up namespaces in odc,
 * which ᜃ assigns, and nzz is replaced on each ᜂ(bool) call.
 */
namespace WelriTec
{
	internal partial class sprᬶ : System.IDisposable
	{
		/// <summary>
		/// Writes the reference to one note and records the note for the later notes part. Endnotes
		/// and footnotes go to different dictionaries and flags, but both are keyed by the single
		/// counter obz. That keeps ids unique across both kinds, because obz is only incremented,
		/// after each Add. Dictionary.Add throws if a key already exists.
		/// </summary>
		private void ᜀ(WelriTec.Fields.Footnote footnote)
		{
			footnote.ᜄ();
			bool isEndnote = footnote.FootnoteType == WelriTec.FootnoteType.Endnote;

			if (isEndnote)
			{
				ᜇ(true);
				obw = true;
				oea().Add(obz, footnote);
			}
			else
			{
				ᜄ(true);
				obx = true;
				odz().Add(obz, footnote);
			}

			// The element opened here stays open until the final nzz.ᜁ() at the end. The marker
			// character format and the reference element are written inside it.
			nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 7), odc[WelriTec.Collections.ColumnCollection.b("", 7)]);
			ᜊ(footnote.MarkerCharacterFormat);

			string elementName;

			if (isEndnote)
			{
				elementName = WelriTec.Collections.ColumnCollection.b("", 7);
			}
			else
			{
				elementName = WelriTec.Collections.ColumnCollection.b("", 7);
			}

			// The element name depends on the note type. It carries the type and id attributes and
			// is closed right after them.
			nzz.ᜃ(elementName, odc[WelriTec.Collections.ColumnCollection.b("", 7)]);

			string noteType;

			if (footnote.IsAutoNumbered)
			{
				noteType = WelriTec.Collections.ColumnCollection.b("", 7);
			}
			else
			{
				noteType = WelriTec.Collections.ColumnCollection.b("", 7);
			}

			nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 7), odc[WelriTec.Collections.ColumnCollection.b("", 7)], noteType);
			// The id is the value obz holds before the increment below, so it matches the key used
			// in the Add above.
			nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 7), odc[WelriTec.Collections.ColumnCollection.b("", 7)], obz.ToString());
			nzz.ᜁ();
			obz++;

			// Only notes that are not auto-numbered get an explicit marker. A nonzero symbol code
			// takes precedence over any custom marker.
			if (!footnote.IsAutoNumbered)
			{
				if (footnote.SymbolCode != 0)
				{
					nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 7), odc[WelriTec.Collections.ColumnCollection.b("", 7)]);
					// The symbol code is written as uppercase hexadecimal after a fixed prefix,
					// for example code 0xF0B7 becomes "F0B7".
					nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 7), odc[WelriTec.Collections.ColumnCollection.b("", 7)], WelriTec.Collections.ColumnCollection.b("", 7) + System.Convert.ToString(footnote.SymbolCode, 16).ToUpper());
					nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 7), odc[WelriTec.Collections.ColumnCollection.b("", 7)], footnote.SymbolFontName);
					nzz.ᜁ();
				}
				else if (footnote.CustomMarker != string.Empty && footnote.CustomMarker != WelriTec.Collections.ColumnCollection.b("", 7))
				{
					// A custom marker is written only when it is non-empty and differs from the
					// compared constant. Otherwise no marker content is emitted.
					nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 7), odc[WelriTec.Collections.ColumnCollection.b("", 7)], footnote.CustomMarker);
				}
			}

			// Closes the element opened before the marker format was written.
			nzz.ᜁ();
		}

		/// <summary>
		/// Builds the whole footnotes or endnotes part, depending on the flag, into a new in-memory
		/// stream. It then hands that stream to nzx, with no stream position reset shown here.
		/// </summary>
		private void ᜂ(bool isEndnotes)
		{
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
			string text = string.Empty;
			string text2 = string.Empty;
			// nzz is replaced here, so any later writes through nzz go to this part's stream until
			// it is replaced again.
			nzz = ᜂ(memoryStream);

			System.Collections.Generic.Dictionary<int, WelriTec.Fields.Footnote> dictionary = null;

			if (!isEndnotes)
			{
				if (obu != null)
				{
					dictionary = obu;
				}
			}
			else if (obv != null)
			{
				dictionary = obv;
			}

			// With neither dictionary available, no root or items are written, yet the closing and
			// hand-off below still run.
			if (dictionary != null)
			{
				if (!isEndnotes)
				{
					text = WelriTec.Collections.ColumnCollection.b("", 9);
					text2 = WelriTec.Collections.ColumnCollection.b("", 9);
				}
				else
				{
					text = WelriTec.Collections.ColumnCollection.b("", 9);
					text2 = WelriTec.Collections.ColumnCollection.b("", 9);
				}

				ᜃ(text, text2);

				// The check covers both 2010 lists, but ᜁ copies only the list matching
				// isEndnotes. If only the other list has entries, that call copies nothing.
				if (nzy.FootnoteNodes2010.Count > 0 || nzy.EndnoteNodes2010.Count > 0)
				{
					ᜁ(isEndnotes);
				}

				// Each dictionary key becomes the id attribute of its note element, which ties it
				// back to the reference written by ᜀ(Footnote).
				using (System.Collections.Generic.Dictionary<int, WelriTec.Fields.Footnote>.KeyCollection.Enumerator enumerator = dictionary.Keys.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						int current = enumerator.Current;
						ᜀ(dictionary[current], isEndnotes, current);
					}
				}
			}

			// Closes the root element that ᜃ left open.
			nzz.ᜁ();
			nzz.ᜅ();
			nzx.ᜁ(WelriTec.Collections.ColumnCollection.b("", 9), memoryStream, false, System.IO.FileAttributes.Archive);
		}

		/// <summary>
		/// Copies each stored 2010 node stream, giving it the id at the same index in oav for
		/// endnotes or oaw for footnotes.
		/// </summary>
		private void ᜁ(bool isEndnotes)
		{
			if (isEndnotes)
			{
				int i = 0;

				for (int count = nzy.EndnoteNodes2010.Count; i < count; i++)
				{
					// Streams with no matching id entry are skipped. For example, with three
					// streams and two ids, the third stream is not written.
					if (i < oav.Count)
					{
						System.IO.Stream stream = nzy.EndnoteNodes2010[i];
						ᜁ(stream, oav[i].ToString());
					}
				}
			}
			else
			{
				int j = 0;

				for (int count = nzy.FootnoteNodes2010.Count; j < count; j++)
				{
					if (j < oaw.Count)
					{
						System.IO.Stream stream = nzy.FootnoteNodes2010[j];
						ᜁ(stream, oaw[j].ToString());
					}
				}
			}
		}

		/// <summary>
		/// Replays an XML fragment node by node into nzz and replaces one attribute's value with
		/// the given id.
		/// </summary>
		private void ᜁ(System.IO.Stream stream, string id)
		{
			// Rewinding lets the same stream be read again from its start.
			stream.Position = 0L;
			System.Xml.XmlReader xmlReader = adi.ᜀ(stream);

			// The body runs before the first Read, so it first handles whatever node the reader is
			// already on. A reader that has not been read yet is on None, which matches no case.
			// Comments, CDATA and non-significant whitespace also match no case and are dropped.
			do
			{
				switch (xmlReader.NodeType)
				{
					case System.Xml.XmlNodeType.Element:
						nzz.ᜂ(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI);

						// Attributes are copied only for elements with one of these two local
						// names. Attributes on any other element are not written.
						if (xmlReader.LocalName == WelriTec.Collections.ColumnCollection.b("", 7) || xmlReader.LocalName == WelriTec.Collections.ColumnCollection.b("", 7))
						{
							int i = 0;

							while (i < xmlReader.AttributeCount)
							{
								xmlReader.MoveToAttribute(i);

								if (xmlReader.LocalName == WelriTec.Collections.ColumnCollection.b("", 7))
								{
									// The matched attribute is rewritten with the new id only when
									// it had a value. An empty one is left out entirely.
									if (xmlReader.Value != null && xmlReader.Value.Length > 0)
									{
										nzz.ᜀ(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, id);
									}
								}
								else
								{
									nzz.ᜀ(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, xmlReader.Value);
								}

								i++;
							}
						}

						// An empty element produces no EndElement node, so it is closed here
						// instead.
						if (xmlReader.IsEmptyElement)
						{
							nzz.ᜁ();
						}

						break;

					case System.Xml.XmlNodeType.Text:
						nzz.ᜀ(xmlReader.Value);
						break;

					case System.Xml.XmlNodeType.SignificantWhitespace:
						nzz.ᜅ(xmlReader.Value);
						break;

					case System.Xml.XmlNodeType.EndElement:
						nzz.ᜁ();
						break;
				}
			}
			while (xmlReader.Read());
		}

		/// <summary>
		/// Opens the part's root element with its namespace declarations and writes two identical
		/// leading items. The root is deliberately left open for the note elements that follow.
		/// </summary>
		private void ᜃ(string rootName, string itemName)
		{
			// Every odc lookup below depends on this assignment.
			odc = nzy.DocxNameSpace.ᜃ()[WelriTec.Collections.ColumnCollection.b("", 13)];
			nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", 13), rootName, odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			// These ten calls pass a null namespace argument, in the same form ᜀ(SequenceField)
			// uses for its attribute.
			nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 13), WelriTec.Collections.ColumnCollection.b("", 13), null, odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 13), WelriTec.Collections.ColumnCollection.b("", 13), null, odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 13), WelriTec.Collections.ColumnCollection.b("", 13), null, odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 13), WelriTec.Collections.ColumnCollection.b("", 13), null, odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 13), WelriTec.Collections.ColumnCollection.b("", 13), null, odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 13), WelriTec.Collections.ColumnCollection.b("", 13), null, odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 13), WelriTec.Collections.ColumnCollection.b("", 13), null, odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 13), WelriTec.Collections.ColumnCollection.b("", 13), null, odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 13), WelriTec.Collections.ColumnCollection.b("", 13), null, odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 13), WelriTec.Collections.ColumnCollection.b("", 13), null, odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			// The item gets two attributes, then three elements opened by ᜃ. The four closes that
			// follow balance those three and the item itself.
			nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", 13), itemName, odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 13), odc[WelriTec.Collections.ColumnCollection.b("", 13)], WelriTec.Collections.ColumnCollection.b("", 13));
			nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 13), odc[WelriTec.Collections.ColumnCollection.b("", 13)], WelriTec.Collections.ColumnCollection.b("", 13));
			nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 13), odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 13), odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 13), odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			nzz.ᜁ();
			nzz.ᜁ();
			nzz.ᜁ();
			nzz.ᜁ();
			nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", 13), itemName, odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 13), odc[WelriTec.Collections.ColumnCollection.b("", 13)], WelriTec.Collections.ColumnCollection.b("", 13));
			nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 13), odc[WelriTec.Collections.ColumnCollection.b("", 13)], WelriTec.Collections.ColumnCollection.b("", 13));
			nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 13), odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 13), odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 13), odc[WelriTec.Collections.ColumnCollection.b("", 13)]);
			nzz.ᜁ();
			nzz.ᜁ();
			nzz.ᜁ();
			nzz.ᜁ();
		}

		/// <summary>
		/// Writes one note element with its id, followed by every body region of the note's text.
		/// </summary>
		private void ᜀ(WelriTec.Fields.Footnote footnote, bool isEndnote, int id)
		{
			if (isEndnote)
			{
				nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 11), odc[WelriTec.Collections.ColumnCollection.b("", 11)]);
			}
			else
			{
				nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 11), odc[WelriTec.Collections.ColumnCollection.b("", 11)]);
			}

			nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 11), odc[WelriTec.Collections.ColumnCollection.b("", 11)], id.ToString());

			// Each item is cast to BodyRegion, so an item of another type would throw an
			// InvalidCastException here.
			foreach (WelriTec.BodyRegion bodyRegion in footnote.TextBody.Items)
			{
				ᜀ(bodyRegion, false);
			}

			nzz.ᜁ();
		}

		/// <summary>
		/// Writes a sequence field as two nested elements carrying attributes, a locked marker when
		/// IsLocked is set, and a separate element holding the instruction text.
		/// </summary>
		private void ᜁ(WelriTec.Fields.SequenceField field)
		{
			nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", 7), WelriTec.Collections.ColumnCollection.b("", 7), odc[WelriTec.Collections.ColumnCollection.b("", 7)]);
			nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", 7), WelriTec.Collections.ColumnCollection.b("", 7), odc[WelriTec.Collections.ColumnCollection.b("", 7)]);
			nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 7), WelriTec.Collections.ColumnCollection.b("", 7), odc[WelriTec.Collections.ColumnCollection.b("", 7)], WelriTec.Collections.ColumnCollection.b("", 7));

			if (field.IsLocked)
			{
				nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 7), WelriTec.Collections.ColumnCollection.b("", 7), odc[WelriTec.Collections.ColumnCollection.b("", 7)], WelriTec.Collections.ColumnCollection.b("", 7));
			}

			nzz.ᜁ();
			nzz.ᜁ();
			// This element is opened after both earlier elements are closed, so it sits beside
			// them rather than inside them.
			nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", 7), WelriTec.Collections.ColumnCollection.b("", 7), odc[WelriTec.Collections.ColumnCollection.b("", 7)]);
			ᜀ(field);
			nzz.ᜁ();
		}

		/// <summary>
		/// Builds the instruction text from a leading constant and the caption name, text format
		/// and number format, each followed by a constant separator. It writes that text inside an
		/// element with one attribute.
		/// </summary>
		private void ᜀ(WelriTec.Fields.SequenceField field)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append(WelriTec.Collections.ColumnCollection.b("", 9));
			stringBuilder.Append(field.CaptionName + WelriTec.Collections.ColumnCollection.b("", 9));
			stringBuilder.Append(ᜁ(field.TextFormat) + WelriTec.Collections.ColumnCollection.b("", 9));
			stringBuilder.Append(ᜀ(field.NumberFormat) + WelriTec.Collections.ColumnCollection.b("", 9));
			nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", 9), WelriTec.Collections.ColumnCollection.b("", 9), odc[WelriTec.Collections.ColumnCollection.b("", 9)]);
			nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 9), WelriTec.Collections.ColumnCollection.b("", 9), null, WelriTec.Collections.ColumnCollection.b("", 9));
			nzz.ᜀ(stringBuilder.ToString());
			nzz.ᜁ();
		}
	}
}
