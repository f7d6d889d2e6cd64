/*
 * Sums the measured widths of text runs up to the first run that counts as holding a separator
 * character, and lays out and draws the label of a list paragraph next to its first line. The
 * rectangle method measures the label text or picture, shifts it by the list offset and alignment,
 * and lines its top up with the first text line found by ᜄ and ᜃ. The internal draw method then
 * paints that rectangle as a picture or as text, and makes a further call from the label's end
 * when ᜫ() is set. Each measuring and drawing step branches on byr() between the __ndf font type
 * and System.Drawing.Font.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using WelriTec;
using s䄆;
using WelriTec.Interface;
using WelriTec.ᝮ;
using LanvoDex.Graphics.Layout;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Rendering;
using WelriTec.Tables;
using WelriTec.Tables.Rows;

namespace WelriTec
{
	/// <summary>
	/// Represents an engine capable of rendering contents of a docx document to a graphics surface.
	/// </summary>
	internal partial class HTMLDocumentRenderer : cj, IDisposable
	{
		#region Methods
		/// <summary>
		/// Walks ChildObjects from startIndex to endIndex inclusive and skips anything that is not
		/// a TextRange. It adds each run's width to width until a run counts as holding a
		/// separator; that run's index is returned and found is set, otherwise the result is 0 and
		/// width holds the sum of every run. numFound is set once and kept, so after one run
		/// contains a digit, every later run is tested with the char-array overload instead of the
		/// culture separator check.
		/// </summary>
		private int ᜀ(Paragraph paragraph, int startIndex, int endIndex, ref float width, ref int separator, ref bool found)
		{
			int result = 0;
			// Only the first character of the culture decimal separator is used, e.g. '.' for
			// en-US or ',' for de-DE.
			char decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
			bool numFound = false, sepFound = false;
			//遍历段落中的子元素
			for (int childIndex = startIndex; childIndex <= endIndex; childIndex++)
			{
				if (!(paragraph.ChildObjects[childIndex] is TextRange))
					continue;

				// separator is cleared for each run, so after the loop it holds the value from the
				// last run examined.
				separator = 0;
				TextRange textRange = paragraph.ChildObjects[childIndex] as TextRange;
				char[] chars = textRange.Text.ToCharArray();
				for (int charIndex = 0; charIndex < chars.Length; charIndex++)
				{
					if (char.IsNumber(chars[charIndex]))
					{
						numFound = true;
						break;
					}
				}

				if (numFound)
				{
					sepFound = ᜀ(chars, ref separator);
				}
				else
				{
					// For a run with no digit, separator is set to the culture decimal separator
					// even when the run does not contain it.
					if (textRange.Text.Contains(decimalSeparator.ToString()))
						sepFound = true;
					separator = decimalSeparator;
				}

				//一遇到小数分割符或者是数字转换的text就跳出
				if (sepFound)
				{
					// The separator run itself is not measured; width covers only the runs before
					// it.
					result = childIndex;
					found = true;
					break;
				}

				SizeF child = ᜀ(textRange, textRange.Text);
				width += child.Width;
			}
			return result;
		}

		/// <summary>
		/// Same scan as the Paragraph overload, but over the children of a laid-out item reached
		/// through ᜈ(). It also accepts children whose dpy() is le; for those, the object measured
		/// comes from ᜂ() and the text from ᜅ().
		/// </summary>
		private int ᜀ(spr᪃ item, int startIndex, int endIndex, ref float width, ref int separator, ref bool found)
		{
			int result = 0;
			char decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
			bool numFound = false, sepFound = false;
			//遍历段落中的子元素
			for (int childIndex = startIndex; childIndex <= endIndex; childIndex++)
			{
				spr᪃ child = item.ᜈ().ᜀ(childIndex);
				if (!(child.dpy() is TextRange) && !(child.dpy() is le))
					continue;

				separator = 0;
				sprᯍ childObject = child.dpy() is TextRange ? child.dpy() : (child.dpy() as le).ᜂ();
				TextRange textRange = childObject as TextRange;
				string text = child.dpy() is TextRange ? textRange.Text : (child.dpy() as le).ᜅ();
				char[] chars = text.ToCharArray();
				for (int charIndex = 0; charIndex < chars.Length; charIndex++)
				{
					if (char.IsNumber(chars[charIndex]))
					{
						numFound = true;
						break;
					}
				}

				if (numFound)
				{
					sepFound = ᜀ(chars, ref separator);
				}
				else
				{
					if (text.Contains(decimalSeparator.ToString()))
						sepFound = true;
					separator = decimalSeparator;
				}

				//一遇到小数分割符或者是数字转换的text就跳出
				if (sepFound)
				{
					result = childIndex;
					found = true;
					break;
				}

				SizeF size = ᜀ(textRange, text);
				width += size.Width;
			}
			return result;
		}

		/// <summary>
		/// Returns true at the first non-digit character that is printable ASCII (codes 32 to 126)
		/// or one of the two quote code points, directly follows a digit, and is not the first
		/// character of the culture currency group separator; its code goes into separator. A
		/// one-character array skips the follows-a-digit test. In en-US, "12.5" stops at '.' giving
		/// 46, while "1,234" skips ',' and returns false.
		/// </summary>
		private bool ᜀ(char[] chars, ref int separator) {
			int smart_right_quote = 8217;
			int smart_left_quote = 8221;
			for (int charIndex = 0; charIndex < chars.Length; charIndex++) {
				int result = chars[charIndex];
				if (char.IsNumber(chars[charIndex]))
					continue;

				if (!(result > 31 && result < 127) && result != smart_right_quote && result != smart_left_quote)
					continue;

				if (chars.Length != 1) {
					if (charIndex <= 0 || !char.IsNumber(chars[charIndex - 1]))
						continue;
				}

				if (result == CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator[0])
					continue;

				separator = result;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the Paragraph behind item.dpy() directly, or the one from ᜁ() when dpy() is a
		/// sprẑ; any other or null object gives null.
		/// </summary>
		private Paragraph ᜅ(spr᪃ item) {
			Paragraph paraItem = null;

			if (item.dpy() != null) {
				if (item.dpy() is Paragraph) {
					paraItem = item.dpy() as Paragraph;
				} else if (item.dpy() is sprẑ) {
					if ((item.dpy() as sprẑ).ᜁ() is Paragraph) {
						paraItem = (item.dpy() as sprẑ).ᜁ() as Paragraph;
					}
				}
			}

			return paraItem;
		}

		/// <summary>
		/// Climbs the Owner chain starting at obj's owner, so obj itself is never returned; the
		/// result is null when no ancestor is a Paragraph.
		/// </summary>
		private Paragraph ᜁ(DocumentObject obj) {
			DocumentObject par = obj.Owner;
			while (par != null) {
				if (par is Paragraph)
					break;
				else
					par = par.Owner;
			}

			return par as Paragraph;
		}

		/// <summary>
		/// Returns the index of the last child, from startIndex on, whose dpy().ᜁ() is a sprᾭ,
		/// stopping before the first that is not. With children 2 and 3 qualifying and 4 not,
		/// startIndex 2 gives 3. If the child at startIndex fails, startIndex - 1 is returned; if
		/// all remaining children qualify, the last index is.
		/// </summary>
		private int ᜀ(spr᪃ item, int startIndex) {
			int index = startIndex;
			sprᾭ child = null;
			while (index < item.ᜈ().Count) {
				child = item.ᜈ().ᜀ(index).dpy().ᜁ() as sprᾭ;
				if (child != null)
					index++;
				else
					return index - 1;
			}
			return item.ᜈ().Count - 1;
		}

		/// <summary>
		/// Returns Empty for an item with no children or for a list whose ᝂ() text is null or
		/// empty. As a precondition, item.dpy().ᜁ() must be an ns.
		/// </summary>
		private RectangleF ᜀ(Paragraph paragraph, spr᪃ item, ref float offset)
		{
			if (item.ᜈ().Count == 0)
				return System.Drawing.RectangleF.Empty;

			ns aList = item.dpy().ᜁ() as ns;

			if (!string.IsNullOrEmpty(aList.ᝂ())) {
				// offset starts at minus the absolute value of ᝐ(), which places the label left of
				// the line start.
				offset = -Math.Abs(aList.ᝐ());
				SizeF aSize = new SizeF();
				Font aFont = null;
				__ndf9c5f253ebabc29df565b46 aPdfFont = null;

				if (byr()) {
					aPdfFont = ᜀ(aList.ᜮ(), aList.ᝋ());
				} else {
					aFont = ᜁ(aList.ᜮ(), aList.ᝋ());
				}

				// A picture label from ᝏ() is scaled by the smaller of the width and height ratios
				// between the measured label text and the picture size. Text 20x10 and a 40x40
				// picture give scale 0.25, so the picture is 10x10. At a scale of exactly 1, aSize
				// stays 0x0.
				if (aList.ᜨ()) {
					SizeF bp;
					if (byr()) {
						bp = ᜀ(aList.ᝂ(), aPdfFont, (StringFormat)null);
					} else {
						bp = ᜁ(aList.ᝂ(), aFont, (StringFormat)null);
					}

					SizeF scaledSize = ᜀ(aList.ᝏ());

					float scale = Math.Min(bp.Width / scaledSize.Width, bp.Height / scaledSize.Height);

					if (scale != 1f)
						aSize = new SizeF(scaledSize.Width * scale, scaledSize.Height * scale);
				} else {
					if (byr()) {
						aSize = ᜀ(aList.ᝂ(), aPdfFont, (StringFormat)null);
					} else {
						aSize = ᜁ(aList.ᝂ(), aFont, (StringFormat)null);
					}
				}

				//Layout position
				if (aList.ᝍ() == ListNumberAlignment.Right) {
					offset = offset - aSize.Width;
				} else if (aList.ᝍ() == ListNumberAlignment.Center) {
					offset = offset - aSize.Width / 2f;
				}

				float startX = ᜄ(item) + offset;
				float textBaseTop = ᜃ(item);

				Font textFont = null;
				float textHeight = 0f;
				__ndf9c5f253ebabc29df565b46 textPdfFont = null;

				if (byr()) {
					textHeight = ᜀ(item, ref textPdfFont);
				} else {
					textHeight = ᜀ(item, ref textFont);
				}

				// When the heights differ, a text label with both fonts known is moved up by the
				// difference of the two font values from ᜂ or ᜄ. Otherwise it is centred on the
				// text height, e.g. label 10 and text 14 move it down by 2.
				if (aSize.Height != textHeight) {
					if (!aList.ᜨ() && (textFont != null || textPdfFont != null) && (aFont != null || aPdfFont != null)) {
						float aBaseHeight = 0f;
						float textBaseHeight = 0f;
						if (byr()) {
							aBaseHeight = ᜂ(aPdfFont);
							textBaseHeight = ᜂ(textPdfFont);
						} else {
							aBaseHeight = ᜄ(aFont);
							textBaseHeight = ᜄ(textFont);
						}
						textBaseTop = textBaseTop - (aBaseHeight - textBaseHeight);
					} else {
						textBaseTop = textBaseTop - (aSize.Height - textHeight) / 2f;
					}
				}

				// The computed start x is stored on the list through ᜇ before returning.
				aList.ᜇ(startX);
				return new RectangleF(startX, textBaseTop, aSize.Width, aSize.Height);
			} else
				return RectangleF.Empty;
		}


		/// <summary>
		/// A picture label is drawn into the rectangle and returns early. A text label is drawn,
		/// with car set first, in a horizontal box as wide as the absolute offset.
		/// </summary>
		internal void ᜀ(Paragraph paragraph, spr᪃ item, bool option)
		{
			float xPos = 0;
			float yPos = 0;
			SizeF aSize = new SizeF();

			float aX = 0;
			RectangleF rect = ᜀ(paragraph, item, ref aX);
			if (!rect.IsEmpty) {
				ns aList = item.dpy().ᜁ() as ns;
				xPos = rect.X;
				yPos = rect.Y;
				aSize = rect.Size;

				if (aList.ᜨ()) {
					ᜀ(aList.ᝏ(), new RectangleF(xPos, yPos, aSize.Width, aSize.Height));
					return;
				}

				car = true;
				sprᯮ textFormat = new sprᯮ();
				textFormat.ᜀ = DrawingTextDirection.Horizontal;
				ᜀ(aList.ᝂ(), aList.ᜮ(), paragraph.Format, new RectangleF(xPos, yPos, Math.Abs(aX), aSize.Height), Math.Abs(aX), textFormat, aList.ᝋ());

				// The following call receives ᝐ() plus the label width plus the offset, together
				// with the first line's x and the label's y.
				if (aList.ᜫ() != null && (int)aList.ᜫ().ᜀ() != 0) {
					RectangleF lineBounds = item.ᜈ().ᜀ(0).dpv();
					ᜀ(paragraph, aList, aList.ᝐ() + aSize.Width + aX, lineBounds.X, yPos);
				}
			}
		}
		#endregion

		#region 图片处理方法

		/// <summary>
		/// The image is fetched at the target size, then drawn through ᜍ() when byr() is true,
		/// otherwise through the object returned by ᜐ().
		/// </summary>
		private void ᜀ(DocPicture picture, RectangleF bounds)
		{
			System.Drawing.Image img = ᜀ(picture, bounds.Width, bounds.Height);

			if (byr())
			{
				ᜍ().ᜀ(img, bounds);
				return;
			}

			ᜐ().DrawImage(img, bounds);

		}
		#endregion

		#region 项目符号序号定位方法
		#region MyRegion
		/// <summary>
		/// Starts from the x of the item's first child. When that child is a Paragraph whose own
		/// first element is a TextRange or BookmarkStart at a different x, that x is used, so the
		/// label lines up with the first run.
		/// </summary>
		private float ᜄ(spr᪃ item)
		{
			RectangleF lineBounds = item.ᜈ().ᜀ(0).dpv();

			//左边距
			float startX = lineBounds.X;

			if (item.ᜈ().ᜀ(0).dpy() is Paragraph)
			{
				if (item.ᜈ().ᜀ(0).ᜈ().Count > 0)
				{
					RectangleF newBounds = item.ᜈ().ᜀ(0).ᜈ().ᜀ(0).dpv();
					if (newBounds.X != startX)
					{
						if (item.ᜈ().ᜀ(0).ᜈ().ᜀ(0).dpy() is TextRange
							|| item.ᜈ().ᜀ(0).ᜈ().ᜀ(0).dpy() is BookmarkStart)
						{
							RectangleF firstBounds = item.ᜈ().ᜀ(0).ᜈ().ᜀ(0).dpv();
							startX = firstBounds.X;
						}
					}
				}
			}

			return startX;
		}

		/// <summary>
		/// Keeps ᜂ(item) unless the item has several children and its first child holds exactly one
		/// zero-width element and dpt() equals the BookmarkStart.b value. In that case the y of the
		/// first element of the first child whose element count is not one or whose width is
		/// non-zero is used, falling back to the first child.
		/// </summary>
		private float ᜃ(spr᪃ item)
		{
			float startY = ᜂ(item);
			if (item.ᜈ().Count <= 1)
				return startY;

			if (item.ᜈ().ᜀ(0).ᜈ().Count != 1)
				return startY;

			RectangleF firstBounds = item.ᜈ().ᜀ(0).ᜈ().ᜀ(0).dpv();
			if (firstBounds.Width != 0f)
				return startY;

			if (!(item.ᜈ().ᜀ(0).dpt() == BookmarkStart.b("", 19)))
				return startY;

			//第一行为空行时，迭代正文第一行
			int realLineIndex = 0;
			int lineCount = item.ᜈ().Count;
			for (int lineIndex = 0; lineIndex < lineCount; ++lineIndex)
			{
				spr᪃ line = item.ᜈ().ᜀ(lineIndex);
				if (line.ᜈ().Count != 1)
				{
					realLineIndex = lineIndex;
					break;
				}

				RectangleF bounds = line.ᜈ().ᜀ(0).dpv();
				if (bounds.Width != 0f)
				{
					realLineIndex = lineIndex;
					break;
				}
			}

			// The chosen child may hold no elements, so the y from ᜂ is kept then.
			if (item.ᜈ().ᜀ(realLineIndex).ᜈ().Count <= 0)
				return startY;

			RectangleF lineBounds = item.ᜈ().ᜀ(realLineIndex).ᜈ().ᜀ(0).dpv();
			if (lineBounds.Y != startY)
				startY = lineBounds.Y;
			return startY;
		}
		#endregion
		#endregion
	}
}
