internal partial class spr᪺ : RendererBase, System.IDisposable {
		/// <summary>
		/// Resolves the hyperlink to a link target by its type: file links use FilePath, web and
		/// e-mail links use Uri, and bookmarks take a separate path that returns early, so AddLink
		/// is never reached for them. Any other type leaves the target empty, which AddLink
		/// ignores.
		/// </summary>
		private void AddHyperlink(WelriTec.Hyperlink hyperlink, System.Drawing.RectangleF bounds) {
            string target = "";
            WelriTec.Documents.HyperlinkType type = hyperlink.Type;
            if (type == WelriTec.Documents.HyperlinkType.FileLink) {
                target = hyperlink.FilePath;
            }
            else if ((type == WelriTec.Documents.HyperlinkType.WebLink) || (type == WelriTec.Documents.HyperlinkType.EMailLink)) {
                target = hyperlink.Uri;
            }
            else if (type == WelriTec.Documents.HyperlinkType.Bookmark) {
                System.Collections.Generic.Dictionary<string, LayoutEntry> item = new System.Collections.Generic.Dictionary<string, LayoutEntry>();
                LayoutEntry link = new LayoutEntry();
                int stringKey = 11;
                // The link key is the field value with the decoded substring removed. The same key
                // is later matched against bookmark level names.
                link.Text = hyperlink.Field.Value.Replace(WelriTec.BookmarkStart.b("]얧ਃଉݏ᙭਻ର", stringKey), string.Empty);
                // When the lower-cased bookmark name starts with the decoded prefix, the frame
                // comes from bzz and the entry is marked highlighted; otherwise it uses the
                // rendered bounds.
                if (hyperlink.BookmarkName.ToLower().StartsWith(WelriTec.BookmarkStart.b("", stringKey))) {
                    link.Frame = this.bzz;
                    link.IsHighlighted = true;
                }
                else {
                    link.Frame = bounds;
                }
                link.EndIndex = this.ᜭ();
                item.Add(link.Text, link);
                // Registration is keyed by link text, so a second bookmark with the same text is
                // not added to BookmarkCoordinatesList again.
                if (!this.ContainsLink(link.Text)) {
                    this.BookmarkCoordinatesList.Add(item);
                }
                // Searches the bookmark tree for the level named like the link and copies its
                // target bounds, page number and text. A match inside a subtree does not stop this
                // outer loop, so a later top-level match can still overwrite the copied values.
                using (System.Collections.Generic.List<WelriTec.Documents.Rendering.BookmarkLevel>.Enumerator levels = this.BookmarkLevels.GetEnumerator()) {
                    while (levels.MoveNext()) {
                        WelriTec.Documents.Rendering.BookmarkLevel level = levels.Current;
                        if (level.Name == link.Text) {
                            link.ClipBounds = level.TargetBounds;
                            link.StartIndex = level.TargetPageNumber;
                            link.FontName = level.Text;
                            break;
                        }
                        if (level.ChildObjects.Count > 0) {
                            this.FindBookmarkTarget(link, level);
                        }
                    }
                }
                return;
            }
            this.AddLink(target, bounds);
        }

		/// <summary>
		/// Depth-first search: at each level the first sibling whose name matches ends the scan of
		/// that level; otherwise the search descends into any sibling that has children.
		/// </summary>
		private void FindBookmarkTarget(LayoutEntry link, WelriTec.Documents.Rendering.BookmarkLevel parent) {
            using (System.Collections.Generic.List<WelriTec.Documents.Rendering.BookmarkLevel>.Enumerator children = parent.ChildObjects.GetEnumerator()) {
                while (children.MoveNext()) {
                    WelriTec.Documents.Rendering.BookmarkLevel current = children.Current;
                    if (current.Name == link.Text) {
                        link.ClipBounds = current.TargetBounds;
                        link.StartIndex = current.TargetPageNumber;
                        link.FontName = current.Text;
                        break;
                    } else if (current.ChildObjects.Count > 0) {
                        this.FindBookmarkTarget(link, current);
                    }
                }
            }
        }
        /// <summary>
        /// Builds a bookmark link from a field whose code names the bookmark in its second
        /// space-separated token.
        /// </summary>
        internal void AddFieldLink(WelriTec.Fields.Field field, spr᪁ layout) {
            System.Collections.Generic.Dictionary<string, LayoutEntry> item = new System.Collections.Generic.Dictionary<string, LayoutEntry>();
            LayoutEntry link = new LayoutEntry();
            // Repeated spaces are dropped, so the code "  X  name  \h" splits into "X", "name",
            // "\h" and Text becomes "name". A code with fewer than two tokens makes codeParts[1]
            // throw IndexOutOfRangeException.
            string[] codeParts = field.Code.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            link.Text = codeParts[1];
            link.Frame = layout.dpe();
            link.EndIndex = this.ᜭ();
            item.Add(link.Text, link);
            if (!this.ContainsLink(link.Text)) {
                this.BookmarkCoordinatesList.Add(item);
            }
            // Unlike the recursive search in AddHyperlink, this search looks only at top-level
            // levels and their direct children. The inner break leaves only the child loop, so
            // later top-level levels are still examined.
            using (System.Collections.Generic.List<WelriTec.Documents.Rendering.BookmarkLevel>.Enumerator levels = this.BookmarkLevels.GetEnumerator()) {
                while (levels.MoveNext()) {
                    WelriTec.Documents.Rendering.BookmarkLevel level = levels.Current;
                    if (level.Name == link.Text) {
                        link.ClipBounds = level.TargetBounds;
                        link.StartIndex = level.TargetPageNumber;
                        link.FontName = level.Text;
                        break;
                    }
                    if (level.ChildObjects.Count > 0) {
                        using (System.Collections.Generic.List<WelriTec.Documents.Rendering.BookmarkLevel>.Enumerator children = level.ChildObjects.GetEnumerator()) {
                            while (children.MoveNext()) {
                                WelriTec.Documents.Rendering.BookmarkLevel child = children.Current;
                                if (child.Name == link.Text) {
                                    link.ClipBounds = child.TargetBounds;
                                    link.StartIndex = child.TargetPageNumber;
                                    link.FontName = child.Text;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Null or empty targets are skipped. Each accepted target is stored as a one-pair
		/// dictionary mapping the target to its bounds.
		/// </summary>
		private void AddLink(string target, System.Drawing.RectangleF bounds) {
            if (!string.IsNullOrEmpty(target)) {
                System.Collections.Generic.Dictionary<string, System.Drawing.RectangleF> dictionary = new System.Collections.Generic.Dictionary<string, System.Drawing.RectangleF>();
                dictionary.Add(target, bounds);
                if (this.PageBookmarkNames.Contains(dictionary)) {
                    return;
                }
                this.PageBookmarkNames.Add(dictionary);
            }
        }

		/// <summary>
		/// Linear scan: returns true as soon as any dictionary in BookmarkCoordinatesList has the
		/// name as a key.
		/// </summary>
		private bool ContainsLink(string name) {
            foreach(var listContent in this.BookmarkCoordinatesList) {
                if (listContent.ContainsKey(name)) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Fills TOC data on a link only when the link has text, the document has a TOC and the
        /// text starts with the decoded prefix.
        /// </summary>
        internal void UpdateTocLink(WelriTec.Documents.Paragraph paragraph, LayoutEntry link) {
            int stringKey = 10;
            if (link.Text == null || paragraph.Document.TOC == null) {
                return;
            }
            if (!link.Text.StartsWith(WelriTec.BookmarkStart.b("fc챮첲٨਻脺췾첼", stringKey))) {
                return;
            }
            // The outline level is read before UpdateLevels so that it can be checked against the
            // refreshed TOCLevels.
            int rawOutlineLevel = paragraph.Format.OutlineLevelEx;
            paragraph.Document.TOC.UpdateLevels();
            link.Language = paragraph.Text;
            if (paragraph.Document.TOC.TOCLevels.Contains(rawOutlineLevel)) {
                link.Line = rawOutlineLevel;
            }
            // Fallback when the level is not a TOC level: a level of 3 still gives Line = 3 if
            // Line is 0. The two branches differ only for levels above 9 or when Line was already
            // set.
            if ((link.Line == 0) && (paragraph.Format.OutlineLevelEx <= 9)) {
                link.Line = paragraph.Format.OutlineLevelEx;
            }
        }

		/// <summary>
		/// Validates its arguments, then sums the widths of successive segments of the text while
		/// their total stays within maxWidth. It hands the length of the segment that overflowed,
		/// or -1 if none did, to the final overload.
		/// </summary>
		internal int MeasureFit(string text, sprᶋ font, string context, double maxWidth, bool measureAll, bool splitWords, float availableWidth, float lineWidth) {
            int stringKey = 10;
            if (text == null) {
                throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("犖刐溒歔渖洘մ做", stringKey));
            }
            if (font == null) {
                throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("幖匐洒比洖渘Ԟ休娀倞", stringKey));
            }
            if (maxWidth < 0.0) {
                throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("幖匐洒比洖渘剚戞毠洢䘤娦偨攪䄬䈮䐰", stringKey), maxWidth, WelriTec.BookmarkStart.b("幖匐洒比洖渘Վ㼀㸂⌄㘆よ㤊㐌㔎䠐㌒㐔㜖Ԙ礚", stringKey));
            }
            int result = -1;
            // An availableWidth of zero means "same as maxWidth".
            if (availableWidth == 0f) {
                availableWidth = (float)maxWidth;
            }
            if (text.Length == 0) {
                return result;
            }
            // A maxWidth of zero with a non-negative availableWidth gives -1 without measuring.
            if (!(maxWidth > 0.0) && !(availableWidth < 0f)) {
                return result;
            }
            int start = 0;
            int length = 0;
            double usedWidth = 0.0;
            while ((length = this.ᜀ(text, start)) > -1) {
                System.Drawing.SizeF size = font.ᜀ(this, text.Substring(start, length));
                if ((size.Width + usedWidth) > maxWidth) {
                    break;
                }
                usedWidth += size.Width;
                start += length;
            }
            return this.ᜀ(text, font, context, length, result, measureAll, splitWords, maxWidth, availableWidth);
        }

	/// <summary>
	/// Returns the index of the last character that fits on the line. A negative result is replaced
	/// by text.Length - 1, meaning the whole text.
	/// </summary>
	internal int FindBreakIndex(string text, sprᶋ font, int mode, int index, bool measureAll, bool splitWords, double maxWidth, float availableWidth, float lineWidth) {
		if ((index < 0) || measureAll || splitWords) {
			// Measures growing prefixes one character at a time. If "abc" fits but "abcd" does
			// not, the overflow is found at count 3 and index becomes 2. If no prefix overflows,
			// index keeps its incoming value.
			for (int count = 0; count < text.Length; count++) {
				System.Drawing.SizeF size = font.ᜀ(this, text.Substring(0, count + 1));
				if (size.Width > maxWidth) {
					index = count - 1;
					// When even the first character is too wide and words may be split, index
					// becomes 0 only if that character is wider than the width returned by ᜃ for
					// the font as a TextRange. The as cast yields null when the font is not a
					// TextRange.
					if ((index == -1) && splitWords) {
						float rangeWidth = this.ᜃ((WelriTec.DocumentObject)(((object)font) as WelriTec.Fields.TextRange));
						if (size.Width > rangeWidth) {
							index = 0;
						}
					}
					if (availableWidth < 0f) {
						index = 0;
					}
					break;
				}
			}
			string[] words = text.Split(new char[] { ' ' });
			int remaining = index;
			// Moves the break back to a word boundary when the line is full width and words are
			// not split. With "ab cdef" and index 4, remaining drops to 1 after "ab", and "cdef"
			// gives 3 > 1, so index becomes 2, the space.
			if (!this.ᜅ(text) && !splitWords && (System.Math.Round(lineWidth, 2) == System.Math.Round(maxWidth, 2)) && (mode != 1)) {
				for (int i = 0; i < words.Length; i++) {
					if ((words[i].Length - 1) > remaining) {
						index -= remaining + 1;
						break;
					}
					remaining -= words[i].Length + 1;
				}
			}
		}
		// In mode 1 the whole text is measured. If it may stay whole under these conditions, index
		// is set to -1, which the final step turns into the last character.
		if ((mode == 1) && !this.ᜅ(text)) {
			System.Drawing.SizeF textSize = font.ᜀ(this, text);
			if ((System.Math.Round(lineWidth, 2) == System.Math.Round(maxWidth, 2)) && !this.ᜀ(((object)font) as WelriTec.Fields.TextRange, textSize, availableWidth)) {
				if (!(textSize.Width > availableWidth) || (System.Math.Round(availableWidth, 2) > System.Math.Round(maxWidth, 2))) {
					index = -1;
				}
			}
		}
		if (index < 0) {
			index = text.Length - 1;
		}
		return index;
	}
}
