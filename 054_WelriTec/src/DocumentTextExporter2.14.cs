/*
 * Renders document formatting (page backgrounds, the list table and its list levels) as runs of
 * entries, each label and keyword fetched through ClipboardData.b and joined by
 * ComposeLabeledValue or the newLine separator. FormatBackground and FormatListLevel each build
 * into their own TextBuffer, which the using block disposes after the string is taken, and return
 * that string. ExportLists appends directly to the buffer returned by RtfBuffer and calls
 * FormatListLevel once per level. ExportLists also records each list style's name against its
 * index through PropertyCounts.
 */
#region Using Directives

using System;
using ClipboardData = Spire.CompoundFile.Doc.ClipboardData;

#endregion

internal partial class DocumentTextExporter2 : ExporterBase, IDisposable
{
	/// <summary>
	/// Returns the background as a string of labeled entries, or an empty string when there is
	/// nothing to write: an empty or white solid color, or a type other than Gradient, Picture,
	/// Texture or Color.
	/// </summary>
	private string FormatBackground(WelriTec.Background background)
	{
		string result;
		using (TextBuffer buffer = new TextBuffer())
		{
			WelriTec.Documents.BackgroundType type = background.Type;
			// A gradient is written as a set of entries chosen by shading style, followed by the
			// two gradient colors as hex.
			if (type == WelriTec.Documents.BackgroundType.Gradient)
			{
				WelriTec.Documents.GradientShadingStyle shadingStyle = background.Gradient.ShadingStyle;
				switch (shadingStyle)
				{
					case WelriTec.Documents.GradientShadingStyle.Horizontal:
						buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
						buffer.Append(this.FormatShadingVariant(background.Gradient.ShadingVariant));
						break;
					case WelriTec.Documents.GradientShadingStyle.Vertical:
						buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
						buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
						buffer.Append(this.FormatShadingVariant(background.Gradient.ShadingVariant));
						break;
					case WelriTec.Documents.GradientShadingStyle.DiagonalUp:
						buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
						buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
						buffer.Append(this.FormatShadingVariant(background.Gradient.ShadingVariant));
						break;
					case WelriTec.Documents.GradientShadingStyle.DiagonalDown:
						buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
						buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
						buffer.Append(this.FormatShadingVariant(background.Gradient.ShadingVariant));
						break;
					// FromCorner never calls FormatShadingVariant; it picks its own extras
					// instead, two for ShadingDown, four for ShadingMiddle, two for ShadingOut and
					// none for ShadingUp, so a corner gradient writes two to six entries before
					// the colors.
					case WelriTec.Documents.GradientShadingStyle.FromCorner:
						buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
						buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
						if (background.Gradient.ShadingVariant == WelriTec.Documents.GradientShadingVariant.ShadingDown)
						{
							buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
							buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
						}
						else if (background.Gradient.ShadingVariant == WelriTec.Documents.GradientShadingVariant.ShadingMiddle)
						{
							buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
							buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
							buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
							buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
						}
						else if (background.Gradient.ShadingVariant == WelriTec.Documents.GradientShadingVariant.ShadingOut)
						{
							buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
							buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
						}
						break;
					// FromCenter writes one entry, plus one more only for ShadingUp, then four
					// fixed entries, so it writes five or six entries before the colors.
					case WelriTec.Documents.GradientShadingStyle.FromCenter:
						buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
						if (background.Gradient.ShadingVariant == WelriTec.Documents.GradientShadingVariant.ShadingUp)
						{
							buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
						}
						buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
						buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
						buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
						buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
						break;
				}
				// Color1 and Color2 are written for every gradient style, including a style value
				// the switch does not list.
				buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), this.ColorToHex(background.Gradient.Color1)));
				buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), this.ColorToHex(background.Gradient.Color2)));
				result = buffer.ToString();
			}
			else if (type == WelriTec.Documents.BackgroundType.Picture || type == WelriTec.Documents.BackgroundType.Texture)
			{
				// Picture and Texture differ only in the first entry; both then embed the same
				// background image.
				if (background.Type == WelriTec.Documents.BackgroundType.Picture)
				{
					buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
				}
				else
				{
					buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), ClipboardData.b("", 18)));
				}
				// The image is wrapped in a DocPicture bound to this.document so that
				// ConvertPicture, which takes a picture object rather than raw image data, can
				// encode it.
				WelriTec.Fields.DocPicture docPicture = new WelriTec.Fields.DocPicture(this.document);
				docPicture.LoadImage(background.Picture);
				buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), this.ConvertPicture(docPicture)));
				result = buffer.ToString();
			}
			else if (type == WelriTec.Documents.BackgroundType.Color)
			{
				System.Drawing.Color color = background.Color;
				// A solid background writes nothing when its color is empty.
				if (color.IsEmpty)
				{
					result = string.Empty;
				}
				else
				{
					System.Drawing.Color color2 = background.Color;
					string name = color2.Name;
					System.Drawing.Color white = System.Drawing.Color.White;
					// White is matched by color Name, so only a color whose Name equals White's is
					// skipped; a color built from ARGB values has a hex-style Name and is written
					// even if its channels are all 255.
					if (name != white.Name)
					{
						buffer.Append(ComposeLabeledValue(ClipboardData.b("", 18), this.ColorToHex(background.Color)));
						result = buffer.ToString();
					}
					else
					{
						result = string.Empty;
					}
				}
			}
			else
			{
				result = string.Empty;
			}
		}
		return result;
	}

	/// <summary>
	/// Gives the extra entry a gradient style appends for its shading variant.
	/// </summary>
	private string FormatShadingVariant(WelriTec.Documents.GradientShadingVariant variant)
	{
		switch (variant)
		{
			case WelriTec.Documents.GradientShadingVariant.ShadingUp:
				return ComposeLabeledValue(ClipboardData.b("", 12), ClipboardData.b("", 12));
			case WelriTec.Documents.GradientShadingVariant.ShadingDown:
				// ShadingDown adds nothing, and neither does any variant the switch does not list.
				return string.Empty;
			case WelriTec.Documents.GradientShadingVariant.ShadingOut:
				return ComposeLabeledValue(ClipboardData.b("", 12), ClipboardData.b("", 12));
			case WelriTec.Documents.GradientShadingVariant.ShadingMiddle:
				return ComposeLabeledValue(ClipboardData.b("", 12), ClipboardData.b("", 12));
		}
		return string.Empty;
	}

	/// <summary>
	/// Writes the list table: a header, then one block per list style holding its kind, its levels,
	/// its name and its index, then a closing token.
	/// </summary>
	private void ExportLists()
	{
		WelriTec.Collections.ListStyleCollection listStyles = this.document.ListStyles;
		// With no list styles nothing is written at all, not even the header or closing token.
		if (listStyles.Count != 0)
		{
			TextBuffer buffer = this.RtfBuffer();
			string[] array = new string[5];
			array[0] = ClipboardData.b("", 10);
			array[1] = this.newLine;
			array[2] = ClipboardData.b("", 10);
			array[3] = this.newLine;
			array[4] = ClipboardData.b("", 10);
			buffer.Append(string.Concat(array));
			// num is both the loop position and the index written into each style's block and
			// recorded under its name, so the first style gets 0, the second 1, and so on.
			int num = 0;
			int count = listStyles.Count;
			while (num < count)
			{
				WelriTec.Documents.ListStyle listStyle = listStyles[num];
				this.RtfBuffer().Append(System.Environment.NewLine);
				this.RtfBuffer().Append(ClipboardData.b("", 10) + this.newLine + ClipboardData.b("", 10));
				// Every style gets exactly one entry for simple versus not simple; hybrid styles
				// get one more entry after it.
				if (listStyle.IsSimple)
				{
					this.RtfBuffer().Append(this.newLine + ClipboardData.b("", 10));
				}
				else
				{
					this.RtfBuffer().Append(this.newLine + ClipboardData.b("", 10));
				}
				if (listStyle.IsHybrid)
				{
					this.RtfBuffer().Append(this.newLine + ClipboardData.b("", 10));
				}
				// Levels are written in collection order, each as one self-contained chunk from
				// FormatListLevel.
				int levelIndex = 0;
				int levelCount = listStyle.Levels.Count;
				while (levelIndex < levelCount)
				{
					WelriTec.Documents.ListLevel listLevel = listStyle.Levels[levelIndex];
					this.RtfBuffer().Append(this.FormatListLevel(listLevel));
					levelIndex++;
				}
				this.RtfBuffer().Append(ClipboardData.b("", 10) + this.newLine + ClipboardData.b("", 10));
				this.RtfBuffer().Append(listStyle.Name);
				this.RtfBuffer().Append(ClipboardData.b("", 10));
				this.RtfBuffer().Append(this.newLine + ClipboardData.b("", 10) + num.ToString());
				this.RtfBuffer().Append(System.Environment.NewLine);
				this.RtfBuffer().Append(ClipboardData.b("", 10));
				// The style's name is stored with the same index just written into its block.
				this.PropertyCounts().Add(listStyle.Name, num);
				num++;
			}
			this.RtfBuffer().Append(ClipboardData.b("", 10));
		}
	}

	/// <summary>
	/// Builds one list level's block: pattern, number alignment, follow character, start value,
	/// legacy spacing and indent, bullet and numbering parts, then the level's paragraph and
	/// character formatting, ending with a closing token and a line break.
	/// </summary>
	private string FormatListLevel(WelriTec.Documents.ListLevel listLevel)
	{
		string result;
		using (TextBuffer buffer = new TextBuffer())
		{
			buffer.Append(ClipboardData.b("", 6) + this.newLine + ClipboardData.b("", 6));
			buffer.Append(this.FormatPatternToken(listLevel.PatternType));
			WelriTec.Documents.ListNumberAlignment numberAlignment = listLevel.NumberAlignment;
			// Left, Center and Right each add one alignment entry; any other alignment value adds
			// none.
			if (numberAlignment != WelriTec.Documents.ListNumberAlignment.Left)
			{
				if (numberAlignment != WelriTec.Documents.ListNumberAlignment.Center)
				{
					if (numberAlignment == WelriTec.Documents.ListNumberAlignment.Right)
					{
						buffer.Append(this.newLine + ClipboardData.b("", 6) + this.newLine + ClipboardData.b("", 6));
					}
				}
				else
				{
					buffer.Append(this.newLine + ClipboardData.b("", 6) + this.newLine + ClipboardData.b("", 6));
				}
			}
			else
			{
				buffer.Append(this.newLine + ClipboardData.b("", 6) + this.newLine + ClipboardData.b("", 6));
			}
			// Tab and Space have their own entries, and every other follow character falls to the
			// final branch, so exactly one entry is always written here.
			WelriTec.Documents.FollowCharacterType followCharacter = listLevel.FollowCharacter;
			if (followCharacter == WelriTec.Documents.FollowCharacterType.Tab)
			{
				buffer.Append(this.newLine + ClipboardData.b("", 6));
			}
			else if (followCharacter == WelriTec.Documents.FollowCharacterType.Space)
			{
				buffer.Append(this.newLine + ClipboardData.b("", 6));
			}
			else
			{
				buffer.Append(this.newLine + ClipboardData.b("", 6));
			}
			buffer.Append(this.newLine + ClipboardData.b("", 6));
			// StartAt is written as its decimal text, and LegacySpace and LegacyIndent are
			// appended as they are, each after its own keyword.
			buffer.Append(listLevel.StartAt.ToString());
			buffer.Append(this.newLine + ClipboardData.b("", 6));
			buffer.Append(listLevel.LegacySpace);
			buffer.Append(this.newLine + ClipboardData.b("", 6));
			buffer.Append(listLevel.LegacyIndent);
			buffer.Append(this.RenderBulletLevel(listLevel));
			buffer.Append(this.RenderNumberedLevel(listLevel));
			// The paragraph format is exported with a null second argument, so it is written
			// without any extra context.
			buffer.Append(this.ExportParagraph(listLevel.ParagraphFormat, null));
			buffer.Append(this.CharacterFormatToRtf(listLevel.CharacterFormat));
			buffer.Append(ClipboardData.b("", 6));
			buffer.Append(System.Environment.NewLine);
			result = buffer.ToString();
		}
		return result;
	}

	/// <summary>
	/// Inserts the newLine separator before each occurrence of a set of tokens; a null value throws
	/// on the first Replace.
	/// </summary>
	private string ConvertLineBreaks(string value)
	{
		// The passes run one after another on the running result, so text inserted by an earlier
		// pass is searched again by every later pass, and reordering them can change the output.
		string text = value;
		text = text.Replace(ClipboardData.b("", 12), this.newLine + ClipboardData.b("", 12));
		text = text.Replace(ClipboardData.b("", 12), this.newLine + ClipboardData.b("", 12));
		text = text.Replace(ClipboardData.b("", 12), this.newLine + ClipboardData.b("", 12));
		text = text.Replace(ClipboardData.b("", 12), this.newLine + ClipboardData.b("", 12));
		text = text.Replace(ClipboardData.b("", 12), this.newLine + ClipboardData.b("", 12));
		text = text.Replace(ClipboardData.b("", 12), this.newLine + ClipboardData.b("", 12));
		text = text.Replace(ClipboardData.b("", 12), this.newLine + ClipboardData.b("", 12));
		text = text.Replace(ClipboardData.b("", 12), this.newLine + ClipboardData.b("", 12));
		return text.Replace(ClipboardData.b("", 12), this.newLine + ClipboardData.b("", 12));
	}
}
