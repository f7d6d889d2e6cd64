/*
 * Part of the RTF reader that turns parsed values into document formatting: it splits the usable
 * page width into equal columns, maps shading values onto texture styles, extracts list label text
 * for ProcessText, and opens and closes paragraphs. BeginParagraphCapture pushes a list marker,
 * swaps in a fresh CurrentFrame and currentParagraph, and creates new listCharacterFormat and
 * listParagraphFormat objects. ApplyListFormatting later fills those list format objects from the
 * current list level, adds the finished paragraph, and starts the next one with the previous style
 * name. It then restores three colors onto CurrentFrame after its state is recopied.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Drawing.Imaging;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Formatting;
using WelriTec.Fields;
using FieldType = WelriTec.Fields.FieldType;
using WelriTec;
using WelriTec.Collections;
internal partial class RtfReader:IDisposable
	{
		/// <summary>
		/// Splits the width left after subtracting both optional offsets, minus a fixed 36 between
		/// neighbouring columns, into equal shares; for width 612, offsets 72 and 72 and two
		/// columns, (468 - 36) / 2 gives 216. Float division means a columnCount of zero yields a
		/// non-finite value rather than an exception.
		/// </summary>
		private float CalculateColumnWidth(int columnCount)
		{
			float leftMargin = 0;
			float rightMargin = 0;
			// An offset that returns null counts as zero.
			float? left = OutputContext.ᜂ();
			if (left != null)
			{
				leftMargin = OutputContext.ᜂ().Value;
			}
			float? right = OutputContext.ᜁ();
			if (right != null)
			{
				rightMargin = OutputContext.ᜁ().Value;
			}
			float available = OutputContext.ᜋ.Width - (leftMargin + rightMargin);
			float width = (available - 36 * (columnCount - 1)) / columnCount;
			return width;
		}
		private void ParseListLabel(string text)
		{
			string label = null;
			// Nothing is processed while text is being collected, unless the reader is paused or
			// trimmed.
			if (IsCollectingText && !IsPaused && !IsTrimmed)
			{
				return;
			}
			// Branches are tested in order and the first match wins. TryConsumeIndent runs only
			// when this prefix matches; if it does consume, control falls through to the later
			// branches.
			if (text.StartsWith("") && !TryConsumeIndent())
			{
				IsControlWordPending = true;
				label = this.DecodeText(text);
			}
			else if (text.StartsWith("")&&(text.Length>3))
			{
				// Drops the first three characters; the length check keeps at least one character.
				label = text.Substring(3,text.Length-3);
			}
			else if (text.StartsWith("")&&(text.Length>3))
			{
				label = this.DecodeText(text);
			}
			else if (text.StartsWith(""))
			{
				label = text.Replace("", "\u001E");
			}
			else if (text.StartsWith(""))
			{
				label = text.Replace("", "\u00A0");
			}
			else if (text.StartsWith(""))
			{
				label = text;
			}
			else if (text.StartsWith(""))
			{
				label = text;
			}
			else if (text.StartsWith(""))
			{
				// Only a split into exactly two fields with a non-empty second field is used; the
				// whole text is then split on that field's characters, empty pieces are dropped,
				// and the second piece becomes the label.
				string[] fields = SplitIntoFields(text);
				if (fields.Length == 2)
				{
					if (fields[1] != string.Empty)
					{
						string[] parts = text.Split(fields[1].ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
						if (parts.Length > 1)
						{
							label = parts[1];
						}
					}
				}
			}
			// No branch matched, or the last branch found no second piece, so nothing is emitted.
			if (label != null)
			{
				ProcessText(label);
			}
		}
		/// <summary>
		/// Decrements TextOffset only while it is positive, so this method never takes it below
		/// zero; the return value tells whether a decrement happened.
		/// </summary>
		private bool TryConsumeIndent()
		{
			if (TextOffset <= 0)
			{
				return false;
			}
			TextOffset--;
			return true;
		}
		/// <summary>
		/// Maps multiples of 250 from 250 to 9750 onto percentages of one hundredth the value, so
		/// 1250 gives 12.5 percent; every other value, including 0 and 10000, gives TextureNone.
		/// </summary>
		private TextureStyle ToTextureStyle(int shadingValue)
		{
			switch (shadingValue)
			{
				case 250:
				{
					return TextureStyle.Texture2Pt5Percent;
				}
				case 500:
				{
					return TextureStyle.Texture5Percent;
				}
				case 750:
				{
					return TextureStyle.Texture7Pt5Percent;
				}
				case 1000:
				{
					return TextureStyle.Texture10Percent;
				}
				case 1250:
				{
					return TextureStyle.Texture12Pt5Percent;
				}
				case 1500:
				{
					return TextureStyle.Texture15Percent;
				}
				case 1750:
				{
					return TextureStyle.Texture17Pt5Percent;
				}
				case 2000:
				{
					return TextureStyle.Texture20Percent;
				}
				case 2250:
				{
					return TextureStyle.Texture22Pt5Percent;
				}
				case 2500:
				{
					return TextureStyle.Texture25Percent;
				}
				case 2750:
				{
					return TextureStyle.Texture27Pt5Percent;
				}
				case 3000:
				{
					return TextureStyle.Texture30Percent;
				}
				case 3250:
				{
					return TextureStyle.Texture32Pt5Percent;
				}
				case 3500:
				{
					return TextureStyle.Texture35Percent;
				}
				case 3750:
				{
					return TextureStyle.Texture37Pt5Percent;
				}
				case 4000:
				{
					return TextureStyle.Texture40Percent;
				}
				case 4250:
				{
					return TextureStyle.Texture42Pt5Percent;
				}
				case 4500:
				{
					return TextureStyle.Texture45Percent;
				}
				case 4750:
				{
					return TextureStyle.Texture47Pt5Percent;
				}
				case 5000:
				{
					return TextureStyle.Texture50Percent;
				}
				case 5250:
				{
					return TextureStyle.Texture52Pt5Percent;
				}
				case 5500:
				{
					return TextureStyle.Texture55Percent;
				}
				case 5750:
				{
					return TextureStyle.Texture57Pt5Percent;
				}
				case 6000:
				{
					return TextureStyle.Texture60Percent;
				}
				case 6250:
				{
					return TextureStyle.Texture62Pt5Percent;
				}
				case 6500:
				{
					return TextureStyle.Texture65Percent;
				}
				case 6750:
				{
					return TextureStyle.Texture67Pt5Percent;
				}
				case 7000:
				{
					return TextureStyle.Texture70Percent;
				}
				case 7250:
				{
					return TextureStyle.Texture72Pt5Percent;
				}
				case 7500:
				{
					return TextureStyle.Texture75Percent;
				}
				case 7750:
				{
					return TextureStyle.Texture77Pt5Percent;
				}
				case 8000:
				{
					return TextureStyle.Texture80Percent;
				}
				case 8250:
				{
					return TextureStyle.Texture82Pt5Percent;
				}
				case 8500:
				{
					return TextureStyle.Texture85Percent;
				}
				case 8750:
				{
					return TextureStyle.Texture87Pt5Percent;
				}
				case 9000:
				{
					return TextureStyle.Texture90Percent;
				}
				case 9250:
				{
					return TextureStyle.Texture92Pt5Percent;
				}
				case 9500:
				{
					return TextureStyle.Texture95Percent;
				}
				case 9750:
				{
					return TextureStyle.Texture97Pt5Percent;
				}
			}
			return TextureStyle.TextureNone;
		}

		private void BeginParagraphCapture()
		{
			ListStack.Push("");
			if (hasCellOpen && TagName == "")
			{
				ᜯ().ListFormat.ContinueListNumbering();
				ᜀ(currentParagraphFormat, ᜯ().Format);
			}
			// The clone and the saved list state are taken before CurrentFrame and
			// currentParagraph are replaced below.
			clonedParagraph = ᜯ().Clone() as Paragraph;
			previousListState = CurrentFrame.ᜀ();
			CurrentFrame = new CharacterFormatSource();
			currentParagraph = new Paragraph(document);
			DisableWidowControl(ᜯ().Format);
			listCharacterFormat = new CharacterFormat(document);
			listParagraphFormat = new ParagraphFormat(document);
			HasPendingBreak = true;
		}
		private void ApplyListFormatting()
		{
			// These resets and the list level copies happen even when the early return below skips
			// adding the paragraph.
			IsOptionalGroup = false;
			ListNameStack.Clear();
			if (ᜯ().ListFormat.CurrentListStyle != null && hasCellOpen)
			{
				ᜀ(listParagraphFormat, ᜯ().ListFormat.CurrentListLevel.ParagraphFormat);
				CopyCharacterFormat(listCharacterFormat, ᜯ().ListFormat.CurrentListLevel.CharacterFormat);
			}
			columnIndex = 0;
			// Captured before the paragraph is added and replaced, so its style name and list
			// format can be carried into the new paragraph.
			IParagraph previous = ᜯ();
			if ((IsCollectingText || TagName == "") && !IsFootnote)
			{
				return;
			}
			AdvanceTableState();
			AddParagraph(ᜯ());
			currentParagraph = new Paragraph(document);
			DisableWidowControl(currentParagraph.Format);
			if (previous != null && previous.StyleName != null)
			{
				((IStyleHolder)currentParagraph).ApplyStyle(previous.StyleName);
			}
			if (ᜧ() == "")
			{
				currentParagraphFormat = ParagraphFormatStack.Peek();
			}
			ᜀ(currentParagraphFormat, ᜯ().Format);
			// The new paragraph starts with no tab stops, even after the format copy above.
			currentParagraph.Format.Tabs.Clear();
			if (previous != null && previous.ListFormat.CurrentListStyle != null && hasCellOpen && ᜧ() != "")
			{
				ᜯ().ListFormat.ᜅ(previous.ListFormat);
			}
			if (hqp() != "")
			{
				return;
			}
			// The three colors are read from CurrentFrame before CopyFormatState overwrites it,
			// falling back to new converters when a flag is false. Each color whose ᜅ() returns
			// false is then written back.
			ColorConverter firstColor;
			if (CurrentFrame != null && CurrentFrame.ᜊ)
			{
				firstColor = CurrentFrame.ᜉ;
			}
			else
			{
				firstColor = new ColorConverter();
			}
			ColorConverter secondColor;
			if (CurrentFrame != null && CurrentFrame.ᜌ)
			{
				secondColor = CurrentFrame.ᜋ;
			}
			else
			{
				secondColor = new ColorConverter();
			}
			ColorConverter thirdColor;
			if (CurrentFrame != null && CurrentFrame.ᜎ)
			{
				thirdColor = CurrentFrame.ᜍ;
			}
			else
			{
				thirdColor = new ColorConverter();
			}
			CopyFormatState(resolvedFormat, CurrentFrame);
			if (!firstColor.ᜅ())
			{
				CurrentFrame.ᜉ = firstColor;
			}
			if (!secondColor.ᜅ())
			{
				CurrentFrame.ᜋ = secondColor;
			}
			if (!thirdColor.ᜅ())
			{
				CurrentFrame.ᜍ = thirdColor;
			}
		}
	}
