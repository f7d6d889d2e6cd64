/*
 * Writes parts of a worksheet's XML through a caller-supplied XmlWriter. WriteExtensionList
 * renders sparkline groups into an in-memory document and merges it into the sheet's stored
 * extension-list XML, or writes it alone. WriteSheetProtection picks a sheet or chart attribute
 * table and a per-attribute writer delegate, then writes one protection element only when flags or
 * passwords warrant it. WriteAllowEditRanges writes one child element per stored edit range. The
 * static helpers open or close element pairs, so each caller must balance its start and end calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class WorksheetXmlWriter5 {
	private void WriteExtensionList(XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsWorksheet A_1) {
		if (A_0 == null) {
			throw new System.ArgumentNullException();
		}
		if (A_1 == null) {
			throw new System.ArgumentNullException();
		}
		MemoryStream a; 
		XmlDocument b; 
		a = null;
		b = null;
		// Sparkline XML is generated only for these three versions; for any other version b stays
		// null and only the stored extension list, if any, is written.
		if (A_1.Version == MellaRio.ExcelVersion.Version2010 || A_1.Version == MellaRio.ExcelVersion.Version2013 || A_1.Version == MellaRio.ExcelVersion.Version2016) {
			if (A_1.SparklineGroups.Count > 0) {
				XmlWriter d; 
				a = new MemoryStream();
				System.Xml.XmlWriterSettings c;
				c = new XmlWriterSettings();
				// Emits UTF-8 without a byte-order mark into the memory stream.
				c.Encoding = new System.Text.UTF8Encoding(false);
				c.Indent = true;
				d = XmlTextWriter.Create(a, c);
				try {
					var e = new SparklineGroupsWriter(this.workbook);
					e.WriteSparklineGroups(d, A_1);
					d.Flush();
					// An empty stream means nothing was written, and XmlDocument.Load would throw
					// on it, so b stays null.
					if (a.Length > 0) {
						b = new XmlDocument();
						// Rewinds to the start, because writing left the position at the end.
						a.Position = 0;
						b.Load(a);
					}
				} finally {
					if (d != null) {
						((IDisposable) d).Dispose();
					}
				}
			}
		}
		Stream g; 
		g = A_1.ExtLstStream;
		if (g != null) {
			// Rewinds the stored stream so it is loaded from the beginning.
			g.Position = 0;
			XmlReader i; 
			i = MellaRio.Core.Spreadsheet.UtilityMethods.CreateReader(g);
			XmlDocument l; 
			l = new XmlDocument();
			l.Load(i);
			XmlElement n; 
			n = l.DocumentElement;
			XmlNode o; 
			o = null;
			IEnumerator t; 
			t = n.ChildNodes.GetEnumerator();
			try {
				// Scans the root's direct children for an element with the first local name, then
				// that element's children for one with the second local name; the first match ends
				// both loops.
				while (t.MoveNext()) {
					XmlNode r; 
					r = (XmlNode) t.Current;
					if (r.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("dpKTgrQD", 1)) {
						XmlNode s; 
						IEnumerator w; 
						w = r.ChildNodes.GetEnumerator();
						try {
							while (w.MoveNext()) {
								s = (XmlNode) w.Current;
								if (s.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("GmTLhs3SlbFjXJ1zSA", 1)) {
									o = s;
									break;
								}
							}
						} finally {
							IDisposable x; 
							x = w as IDisposable;
							if (x != null) {
								x.Dispose();
							}
						}
						if (o != null) {
							break;
						}
					}
				}
			} finally {
				IDisposable y; 
				y = t as IDisposable;
				if (y != null) {
					y.Dispose();
				}
			}
			// With a match, the whole containing child of the root is replaced by the generated
			// element, or, when nothing was generated, only the matched node is removed and its
			// container stays. Without a match, generated content is appended to the root.
			if (o != null) {
				if (b != null) {
					n.ReplaceChild(l.ImportNode(b.DocumentElement, true), o.ParentNode);
				} else {
					o.ParentNode.RemoveChild(o);
				}
			} else if (b != null) {
				n.AppendChild(l.ImportNode(b.DocumentElement, true));
			}
			// Writes the merged document's root element, not the stream's raw bytes.
			A_0.WriteNode(l.DocumentElement.CreateNavigator(), false);
			A_0.Flush();
		} else if (b != null) {
			// With no stored extension list, the generated content is wrapped in a new prefixed
			// element.
			A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("7RjKpWRDguR5", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("zvSMXflNPns3oOQNL4b1t5Iv9QRVFhCp4TQ", 1));
			A_0.WriteNode(b.DocumentElement.CreateNavigator(), false);
			A_0.WriteEndElement();
		}
	}

	/// <summary>
	/// Closes two open elements, balancing the two opened by WriteHeaderElements or
	/// WriteAttributeElements.
	/// </summary>
	public static void WriteClosingElements(XmlWriter A_0) {
		A_0.WriteEndElement();
		A_0.WriteEndElement();
	}

	public static void WriteHeaderElements(XmlWriter A_0) {
		// Opens two nested elements and writes two attributes on the inner one; the caller must
		// later close both.
		A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("IGPI", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("S59PShie3La", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("KG9Zed9", 8));
		A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Cse9Q8JZ3", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("pB0XADv2zs2", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("XoPw9vX6o82", 8));
		// Passing a null namespace makes the writer resolve it from the prefix.
		A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("G", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("tj4", 8), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("tj4", 8));
		A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("STz", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0Ke", 8));
	}

	public static void WriteAttributeElements(XmlWriter A_0) {
		// Opens two nested elements and leaves both open, with one attribute on each.
		A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("l8S74TnoB", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("vMOjshhERQM", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("7Eti8XHbntdj", 8));
		A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("3e2", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("WJP", 8), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("WJP", 8));
		A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("WmVX666ania", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("lgSzr8C9QJF", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("lGBZrJ5r4NX", 8));
		A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("wxd", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("NV1", 8));
	}

	internal void WriteSheetProtection(XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsWorksheetBase A_1) {
		if (A_0 == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("eXcrHENCeM3R", 16));
		}
		if (A_1 == null) {
			throw new System.ArgumentNullException();
		}
		MellaRio.SheetProtectionType a;
		a = A_1.Protection;

		bool b; 
		// Charts use their own attribute tables and an inverted writer, so a set flag is written
		// as true rather than false.
		b = A_1 is MellaRio.Core.Spreadsheet.Charts.XlsChart;
		ProtectionWriteAction e; 
		string[] c; 
		bool[] d;
		if (b) {
			e = new ProtectionWriteAction(this.WriteInvertedProtectionAttribute);
			c = ProtectionConstants.ChartAttributeNames;
			d = ProtectionConstants.ChartDefaultValues;
		} else {
			e = new ProtectionWriteAction(this.WriteProtectionAttribute);
			c = ProtectionConstants.SheetAttributeNames;
			d = ProtectionConstants.SheetDefaultValues;
		}

		bool g; 
		g = false;
		int i; 
		// Index 0 of the tables is never compared or written. g turns true once any flag's cleared
		// state differs from its default; for example, a default of true with the flag bit set in
		// a gives n false, which differs.
		for (i = 1; i < c.Length; i++) {
			bool n;
			n = (a & ProtectionConstants.ProtectionFlags[i]) == 0;
			if (n != d[i]) {
				g = true;
				break;
			}
		}

		bool f;
		// The element is written for password-protected contents, for a chart with any flag set,
		// or for non-default flags combined with a password or any set flag; otherwise nothing is
		// written.
		f = (A_1.ProtectContents && A_1.IsPasswordProtected) || (b && a != 0) || (g && (A_1.IsPasswordProtected || a != 0));
		if (!f) {
			return;
		}

		A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("MWbjzwhBS9j", 16));
		// The 16-bit password hash is written as a formatted string.
		if (A_1.IsPasswordProtected) {
			ushort t;
			t = A_1.Password.PasswordHash;
			string o;
			o = t.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("MWbjzwhBS9j", 16));
			A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("24QdwS5Pi3", 16), o);
		}

		if (A_1.ProtectContents) {
			WriteAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("SrFsIKFaLiTY", 16), true, false);
		}

		int r;
		// Each table entry from index 1 passes its name, flag and default along with the full flag
		// set to the delegate chosen above.
		for (r = 1; r < c.Length; r++) {
			e(A_0, c[r], ProtectionConstants.ProtectionFlags[r], d[r], a);
		}

		A_0.WriteEndElement();
	}

	internal void WriteAllowEditRanges(XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsWorksheet A_1) {
		if (A_0 == null) {
			throw new System.ArgumentNullException();
		}
		if (A_1 == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("r9AjNBxT", 14));
		}
		// Nothing is written when the sheet has no edit ranges.
		if (A_1.AllowEditRanges.Count > 0) {
			A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("r9AjNBxT", 14));
			using (var g = A_1.AllowEditRanges.GetEnumerator()) {
				KeyValuePair<string, NamedRange> a;
				NamedRange b;
				MellaRio.CellRange c;
				string d;
				while (g.MoveNext()) {
					a = g.Current;
					b = a.Value;
					// Only each entry's value is used; the dictionary key is not written.
					A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("r9AjNBxT", 14));
					// Comment and name attributes are written only when the strings are non-null
					// and non-empty.
					if (b.Comment != null) {
						if (b.Comment.Length > 0) {
							A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("6XE6Gh3iSeE", 14), b.Comment);
						}
					}

					if (b.Range != null) {
						c = b.Range;
						d = c.RangeAddressLocal;
						// The local addresses of the main range and each combined range are joined
						// with a separator into one attribute; for example, a main range plus two
						// combined ranges gives three addresses separated by two separators.
						if (c.CombinedRanges != null) {
							if (c.CombinedRanges.Count > 0) {
								foreach (MellaRio.CellRange e in c.CombinedRanges) {
									d = d + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("kH1qgvPJo", 14) + e.RangeAddressLocal;
								}
							}
						}

						A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("hM75Fg3dLaDf", 14), d);
					}

					if (b.Name != null) {
						if (b.Name.Length > 0) {
							A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("kH1qgvPJo", 14), b.Name);
						}
					}

					A_0.WriteEndElement();
				}
			}

			A_0.WriteEndElement();
		}
	}

	/// <summary>
	/// The attribute value is true when the flag bit is clear in A_4. For example, if A_4 contains
	/// A_2, the value is false.
	/// </summary>
	private void WriteProtectionAttribute(XmlWriter A_0, string A_1, MellaRio.SheetProtectionType A_2, bool A_3, MellaRio.SheetProtectionType A_4) {
		bool a; 
		a = (A_4 & A_2) == 0;
		WriteAttribute(A_0, A_1, a, A_3);
	}

	/// <summary>
	/// The inverse of WriteProtectionAttribute: the value is true when the flag bit is set in A_4.
	/// </summary>
	private void WriteInvertedProtectionAttribute(XmlWriter A_0, string A_1, MellaRio.SheetProtectionType A_2, bool A_3, MellaRio.SheetProtectionType A_4) {
		bool a; 
		a = !((A_4 & A_2) == 0);
		WriteAttribute(A_0, A_1, a, A_3);
	}
}
