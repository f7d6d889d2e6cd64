internal partial class spr᪺ : RendererBase, System.IDisposable {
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
                System.Collections.Generic.Dictionary<string, sprᳶ> item = new System.Collections.Generic.Dictionary<string, sprᳶ>();
                sprᳶ link = new sprᳶ();
                int stringKey = 11;
                link.ᜁ(hyperlink.Field.Value.Replace(WelriTec.BookmarkStart.b("]얧ਃଉݏ᙭਻ର", stringKey), string.Empty));
                if (hyperlink.BookmarkName.ToLower().StartsWith(WelriTec.BookmarkStart.b("", stringKey))) {
                    link.ᜁ(this.bzz);
                    link.ᜀ(true);
                }
                else {
                    link.ᜁ(bounds);
                }
                link.ᜁ(this.ᜭ());
                item.Add(link.ᜅ(), link);
                if (!this.ContainsLink(link.ᜅ())) {
                    this.ᜈ().Add(item);
                }
                using (System.Collections.Generic.List<WelriTec.Documents.Rendering.BookmarkLevel>.Enumerator levels = this.cai().GetEnumerator()) {
                    while (levels.MoveNext()) {
                        WelriTec.Documents.Rendering.BookmarkLevel level = levels.Current;
                        if (level.Name == link.ᜅ()) {
                            link.ᜀ(level.TargetBounds);
                            link.ᜀ(level.TargetPageNumber);
                            link.ᜀ(level.Text);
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

		private void FindBookmarkTarget(sprᳶ link, WelriTec.Documents.Rendering.BookmarkLevel parent) {
            using (System.Collections.Generic.List<WelriTec.Documents.Rendering.BookmarkLevel>.Enumerator children = parent.ChildObjects.GetEnumerator()) {
                while (children.MoveNext()) {
                    WelriTec.Documents.Rendering.BookmarkLevel current = children.Current;
                    if (current.Name == link.ᜅ()) {
                        link.ᜀ(current.TargetBounds);
                        link.ᜀ(current.TargetPageNumber);
                        link.ᜀ(current.Text);
                        break;
                    } else if (current.ChildObjects.Count > 0) {
                        this.FindBookmarkTarget(link, current);
                    }
                }
            }
        }
        internal void AddFieldLink(WelriTec.Fields.Field field, spr᪁ layout) {
            System.Collections.Generic.Dictionary<string, sprᳶ> item = new System.Collections.Generic.Dictionary<string, sprᳶ>();
            sprᳶ link = new sprᳶ();
            string[] codeParts = field.ᜦ().Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            link.ᜁ(codeParts[1]);
            link.ᜁ(layout.dpe());
            link.ᜁ(this.ᜭ());
            item.Add(link.ᜅ(), link);
            if (!this.ContainsLink(link.ᜅ())) {
                this.ᜈ().Add(item);
            }
            using (System.Collections.Generic.List<WelriTec.Documents.Rendering.BookmarkLevel>.Enumerator levels = this.cai().GetEnumerator()) {
                while (levels.MoveNext()) {
                    WelriTec.Documents.Rendering.BookmarkLevel level = levels.Current;
                    if (level.Name == link.ᜅ()) {
                        link.ᜀ(level.TargetBounds);
                        link.ᜀ(level.TargetPageNumber);
                        link.ᜀ(level.Text);
                        break;
                    }
                    if (level.ChildObjects.Count > 0) {
                        using (System.Collections.Generic.List<WelriTec.Documents.Rendering.BookmarkLevel>.Enumerator children = level.ChildObjects.GetEnumerator()) {
                            while (children.MoveNext()) {
                                WelriTec.Documents.Rendering.BookmarkLevel child = children.Current;
                                if (child.Name == link.ᜅ()) {
                                    link.ᜀ(child.TargetBounds);
                                    link.ᜀ(child.TargetPageNumber);
                                    link.ᜀ(child.Text);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

		private void AddLink(string target, System.Drawing.RectangleF bounds) {
            if (!string.IsNullOrEmpty(target)) {
                System.Collections.Generic.Dictionary<string, System.Drawing.RectangleF> dictionary = new System.Collections.Generic.Dictionary<string, System.Drawing.RectangleF>();
                dictionary.Add(target, bounds);
                if (this.ᜠ.Contains(dictionary)) {
                    return;
                }
                this.ᜠ.Add(dictionary);
            }
        }

		private bool ContainsLink(string name) {
            foreach(var listContent in this.ᜈ()) {
                if (listContent.ContainsKey(name)) {
                    return true;
                }
            }
            return false;
        }
        internal void UpdateTocLink(WelriTec.Documents.Paragraph paragraph, sprᳶ link) {
            int stringKey = 10;
            if (link.ᜅ() == null || paragraph.Document.TOC == null) {
                return;
            }
            if (!link.ᜅ().StartsWith(WelriTec.BookmarkStart.b("fc챮첲٨਻脺췾첼", stringKey))) {
                return;
            }
            int rawOutlineLevel = paragraph.Format.OutlineLevelEx;
            paragraph.Document.TOC.UpdateLevels();
            link.ᜂ(paragraph.Text);
            if (paragraph.Document.TOC.TOCLevels.Contains(rawOutlineLevel)) {
                link.ᜂ(rawOutlineLevel);
            }
            if ((link.ᜃ() == 0) && (paragraph.Format.OutlineLevelEx <= 9)) {
                link.ᜂ(paragraph.Format.OutlineLevelEx);
            }
        }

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
            if (availableWidth == 0f) {
                availableWidth = (float)maxWidth;
            }
            if (text.Length == 0) {
                return result;
            }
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

	internal int FindBreakIndex(string text, sprᶋ font, int mode, int index, bool measureAll, bool splitWords, double maxWidth, float availableWidth, float lineWidth) {
		if ((index < 0) || measureAll || splitWords) {
			for (int count = 0; count < text.Length; count++) {
				System.Drawing.SizeF size = font.ᜀ(this, text.Substring(0, count + 1));
				if (size.Width > maxWidth) {
					index = count - 1;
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
