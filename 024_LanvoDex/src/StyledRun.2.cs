/*
 * Groups layout nodes into one text run that can also carry two side collections: ToCharacterArray
 * tags the left runs as superscript and the right runs as subscript. Content added through Add,
 * AddToLeft or AddToRight has nested runs and collections flattened into plain nodes, and the
 * cached bounds are recomputed, so Bounds2, Draw and SetLocation cover the side runs together with
 * the main items. Style derives a dominant font style from character counts on first use and
 * caches it until the next successful Add. GetFragments sorts every character and image by
 * position, then merges neighbouring matching characters into ScriptFragment output with position
 * commands woven between their texts.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class StyledRun : TextLineCollection
{
	/// <summary>
	/// Fraction of a run's characters that must carry a style flag for CalculateStyle to report it;
	/// 0.7 means more than 70 percent.
	/// </summary>
	private static float styleThreshold = 0.7f;
	/// <summary>
	/// One comparer shared by all instances; ToCharacterArray sorts regular, superscript, subscript
	/// and image entries together with it.
	/// </summary>
	private static IComparer characterComparer = ScriptFragment.CreateComparer();

	/// <summary>
	/// Set by AddToLeft or AddToRight and never cleared; methods test these flags before touching
	/// leftRuns or rightRuns, which stay null until the first side add.
	/// </summary>
	private bool hasLeftRuns;
	private bool hasRightRuns;
	private TextLineCollection leftRuns;
	private TextLineCollection rightRuns;
	/// <summary>
	/// Cached box over the main items and both side collections; UpdateBounds rebuilds it and
	/// SetLocation shifts it in place.
	/// </summary>
	private RectangleF bounds;
	/// <summary>
	/// Cached result of CalculateStyle; Undefined marks it stale so Style() recomputes it.
	/// </summary>
	private FontStyle style;

	/// <summary>
	/// Initializes a new instance of the <see cref="StyledRun"/> class.
	/// </summary>
	/// <param name="list">The list.</param>
	internal StyledRun(TextLineCollection list)
	{
		for(int i = 0; i < list.TotalCount(); i++)
		{
			// Items go through this class's Add, so nested runs and collections arrive flattened.
			Add(list.GetItem(i));
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="StyledRun"/> class.
	/// </summary>
	/// <param name="textSentence">The text sentence.</param>
	internal StyledRun(ElementCollection textSentence)
	{
		foreach(Fragment token in textSentence)
		{
			Add(token.GetNode());
			// The fragment is detached once its node has been copied into this run.
			token.Detach();
			UpdateBounds();
		}

		style = FontStyle.Undefined;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="StyledRun"/> class.
	/// </summary>
	internal StyledRun(ArrayList elements):base(elements)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="StyledRun"/> class.
	/// </summary>
	internal StyledRun(GroupElement word):base(word)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the specified dc.
	/// </summary>
	internal override void Draw(LayoutVisitor dc)
	{
		// The main items are rendered first, then each side collection that exists, each framed
		// with its own brush.
		base.Render(dc);
		LayoutHelper.DrawFrame(dc, Bounds2(), LayoutHelper.FrameBrush);

		if(hasRightRuns)
		{
			rightRuns.Draw(dc);
			LayoutHelper.DrawFrame(dc, rightRuns.Bounds2(), LayoutHelper.RightFrameBrush);
		}
		if(hasLeftRuns)
		{
			leftRuns.Draw(dc);
			LayoutHelper.DrawFrame(dc, leftRuns.Bounds2(), LayoutHelper.LeftFrameBrush);
		}
	}

	/// <summary>
	/// Adds the specified element.
	/// </summary>
	/// <param name="element">The element.</param>
	internal override bool Add(ContainerNode element)
	{
		bool result = true;

		// Leaf nodes are stored directly; any other node type is unpacked into its members.
		if(element is GroupElement || element is ImageElement)
		{
			base.Add(element);
		}
		else
		{
			// The StyledRun test must come before the TextLineCollection test, because a StyledRun
			// is also a TextLineCollection and that branch reads no side runs, so they would be
			// dropped.
			StyledRun run = element as StyledRun;

			if(run != null)
			{
				for(int i = 0; i < run.TotalCount(); i++)
				{
					Add(run.GetItem(i));
				}

				// The other run's side items stay on the same side here, whereas AddToLeft and
				// AddToRight merge both sides of a run into one.
				if(run.hasRightRuns)
				{
					for(int i = 0; i < run.rightRuns.TotalCount(); i++)
					{
						AddToRight(run.rightRuns.GetItem(i));
					}
				}

				if(run.hasLeftRuns)
				{
					for(int i = 0; i < run.leftRuns.TotalCount(); i++)
					{
						AddToLeft(run.leftRuns.GetItem(i));
					}
				}
			}
			else
			{
				TextLineCollection collection = element as TextLineCollection;

				if(collection != null)
				{
					foreach(Fragment token in collection)
					{
						Add(token.GetNode());
					}
				}
				else
				{
					RowLayout row = element as RowLayout;

					if(row != null)
					{
						foreach(Fragment token in row)
						{
							Add(token.GetNode());
						}
					}
					else
					{
						// An unsupported node type leaves this run unchanged and reports false.
						result = false;
					}
				}
			}
		}

		// A successful add refreshes the bounds and resets the cached style, so the next Style()
		// call recomputes it.
		if(result)
		{
			UpdateBounds();
			style = FontStyle.Undefined;
		}

		return result;
	}

	/// <summary>
	/// Stores a node in the left collection, which ToCharacterArray marks as superscript; a
	/// StyledRun argument has its main, right and left items all placed on the left, and any other
	/// non-GroupElement throws InvalidOperationException after hasLeftRuns has already been set.
	/// </summary>
	internal void AddToLeft(ContainerNode element)
	{
		hasLeftRuns = true;

		if(leftRuns == null)
		{
			leftRuns = new TextLineCollection();
		}

		if(element is GroupElement)
		{
			leftRuns.Add(element);
		}
		else
		{
			StyledRun run = element as StyledRun;

			if(run != null)
			{
				for(int i = 0; i < run.TotalCount(); i++)
				{
					leftRuns.Add(run.GetItem(i));
				}
				if(run.hasRightRuns)
				{
					for(int i = 0; i < run.rightRuns.TotalCount(); i++)
					{
						leftRuns.Add(run.rightRuns.GetItem(i));
					}
				}
				if(run.hasLeftRuns)
				{
					for(int i = 0; i < run.leftRuns.TotalCount(); i++)
					{
						leftRuns.Add(run.leftRuns.GetItem(i));
					}
				}
			}
			else
			{
				throw new InvalidOperationException("");
			}
		}

		UpdateBounds();
	}

	/// <summary>
	/// Mirror of AddToLeft for the right collection, which ToCharacterArray marks as subscript.
	/// </summary>
	internal void AddToRight(ContainerNode element)
	{
		hasRightRuns = true;

		if(rightRuns == null)
		{
			rightRuns = new TextLineCollection();
		}

		if(element is GroupElement)
		{
			rightRuns.Add(element);
		}
		else
		{
			StyledRun run = element as StyledRun;

			if(run != null)
			{
				for(int i = 0; i < run.TotalCount(); i++)
				{
					rightRuns.Add(run.GetItem(i));
				}
				if(run.hasRightRuns)
				{
					for(int i = 0; i < run.rightRuns.TotalCount(); i++)
					{
						rightRuns.Add(run.rightRuns.GetItem(i));
					}
				}
				if(run.hasLeftRuns)
				{
					for(int i = 0; i < run.leftRuns.TotalCount(); i++)
					{
						rightRuns.Add(run.leftRuns.GetItem(i));
					}
				}
			}
			else
			{
				throw new InvalidOperationException("");
			}
		}

		UpdateBounds();
	}

	/// <summary>
	/// Recalculates the bounds of the attached runs.
	/// </summary>
	private void UpdateBounds()
	{
		// The base layout is refreshed first, then bounds is widened by each side item: left-run
		// items can raise the top edge, right-run items can lower the bottom edge, and both can
		// widen the sides. Example: bounds Y 100 and height 20 with a left item whose top is 92
		// becomes Y 92 and height 28.
		base.UpdateLayout();
		bounds = GeometryFactory.CreateBounds();

		if(hasLeftRuns)
		{
			for(int i = 0; i < leftRuns.TotalCount(); i++)
			{
				RectangleF itemBounds = leftRuns.GetItem(i).Bounds2();

				if(bounds.Top > itemBounds.Top)
				{
					bounds.Height += bounds.Top - itemBounds.Top;
					bounds.Y = itemBounds.Y;
				}
				if(bounds.Left > itemBounds.Left)
				{
					bounds.Width += bounds.Left - itemBounds.Left;
					bounds.X = itemBounds.X;
				}
				if(bounds.Right < itemBounds.Right)
				{
					bounds.Width += itemBounds.Right - bounds.Right;
				}
			}
		}

		if(hasRightRuns)
		{
			for(int i = 0; i < rightRuns.TotalCount(); i++)
			{
				RectangleF itemBounds = rightRuns.GetItem(i).Bounds2();

				if(bounds.Bottom < itemBounds.Bottom)
				{
					bounds.Height += itemBounds.Bottom - bounds.Bottom;
				}
				if(bounds.Left > itemBounds.Left)
				{
					bounds.Width += bounds.Left - itemBounds.Left;
					bounds.X = itemBounds.X;
				}
				if(bounds.Right < itemBounds.Right)
				{
					bounds.Width += itemBounds.Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Counts characters, not items, per flag: 8 bold characters out of 10 gives 0.8, above 0.7, so
	/// Bold is set, and several flags can pass together. If none passes, the style is Mixed; a run
	/// with zero characters also ends as Mixed, since 0/0 yields NaN and every comparison with NaN
	/// is false.
	/// </summary>
	private void CalculateStyle()
	{
		float[] letterSpacingAverages = new float[3];
		int letterCount = 0;
		bool calculating = false;
		for(int i = 0; i < TotalCount(); i++)
		{
			if((GetItem(i).Style() & FontStyle.Regular) == FontStyle.Regular)
			{
				letterSpacingAverages[0] += GetItem(i).Text().Length;
			}
			if((GetItem(i).Style() & FontStyle.Bold) == FontStyle.Bold)
			{
				letterSpacingAverages[1] += GetItem(i).Text().Length;
			}
			if((GetItem(i).Style() & FontStyle.Italic) == FontStyle.Italic)
			{
				letterSpacingAverages[2] += GetItem(i).Text().Length;
			}
			letterCount += GetItem(i).Text().Length;
		}
		for(int i = 0; i < 3; i++)
		{
			letterSpacingAverages[i] /= letterCount;
		}

		for(int i = 0; i < 3; i++)
		{
			if(letterSpacingAverages[i] > styleThreshold)
			{
				switch(i)
				{
					case 0:
						style |= FontStyle.Regular;
						calculating = true;
						break;
					case 1:
						style |= FontStyle.Bold;
						calculating = true;
						break;
					case 2:
						style |= FontStyle.Italic;
						calculating = true;
						break;
				}
			}
		}

		if(!calculating)
		{
			style = FontStyle.Mixed;
		}
	}

	/// <summary>
	/// Gets the boundset.
	/// </summary>
	/// <value>The boundset.</value>
	internal override RectangleF Bounds2()
	{
		// Returns the cached union box; LayoutBounds returns base Bounds() instead.
		return bounds;
	}

	/// <summary>
	/// Gets the text and formatting informations.
	/// </summary>
	/// <param name="format">if set to <c>true</c> [format].</param>
	/// <param name="mode">The mode.</param>
	/// <param name="x">The x.</param>
	/// <param name="y">The y.</param>
	/// <returns></returns>
	internal ArrayList GetFragments(
		bool format,
		RecognitionMode mode,
		float x,
		float y)
	{
		// Holds each character as currentCharacter while its text and the position commands
		// between characters pile up in lastPart; a non-matching next character or an image emits
		// the held one carrying that text. currentOffset counts the command characters gathered
		// since the last emission and is added to the emitted fragment's offset. accumulatedOffset
		// is passed by reference through every GetPositionCommand call, so each call sees what
		// earlier calls left. An empty run returns an empty list.
		ArrayList result = new ArrayList();

		if(IsEmpty())
		{
			return result;
		}

		ArrayList characters = ToCharacterArray(format);

		StringBuilder lastPart = new StringBuilder(TotalCount());

		ScriptFragment currentCharacter = null;
		ScriptFragment previousCharacter = null;

		int currentOffset = 0;
		float accumulatedOffset = 0;
		for(int i = 0; i < characters.Count; i++)
		{
			ScriptFragment character = characters[i] as ScriptFragment;

			if(character == null)
			{
				ImageElement image = characters[i] as ImageElement;

				if(image != null)
				{
					// An image closes the current group: the held character is emitted with the
					// pending text, the image follows it, and the buffers are cleared so the next
					// character starts fresh.
					if(currentCharacter != null)
					{
						lastPart.Append(currentCharacter.GetText());

						// In Mode1 the gap from the held character's right edge to the image's
						// right edge is turned into spaces at the character's average width,
						// rounding up only when the fraction exceeds 0.6. Example: gap 17 at width
						// 10 gives 1.7, floor 1, fraction 0.7, so 2 spaces; gap 25 gives 2.5,
						// floor 2, fraction 0.5, so 2 spaces; a ratio of 0.6 or less adds none.
						if(mode == RecognitionMode.Mode1)
						{
							StringBuilder intermediateSpace = new StringBuilder();

							float distanceBetweenCharacters
								= image.Bounds2().Right
								- currentCharacter.GetBounds().Right;

							float avgWidth = currentCharacter.GetAverageWidth();

							double spaces = distanceBetweenCharacters / avgWidth;

							if(spaces > 0.6f)
							{
								int spacesCount = (int)Math.Floor(spaces);

								if(spaces - spacesCount > 0.6f)
								{
									spacesCount++;
								}

								for(int j = 0; j < spacesCount; j++)
								{
									intermediateSpace.Append(' ');
								}
							}

							lastPart.Append(intermediateSpace.ToString());
						}

						currentCharacter.SetText(lastPart.ToString());
						currentCharacter.SetOffset(currentCharacter.GetOffset() + currentOffset);

						if(currentCharacter.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							currentCharacter.SetFormat(character.GetFormat());
						}

						result.Add(currentCharacter);
					}

					previousCharacter = null;
					currentCharacter = null;
					result.Add(image);
					lastPart.Length = 0;
					currentOffset = 0;
				}
			}
			else
			{
				// Only the first sorted entry, if it is a character, is prefixed with a command
				// positioning it relative to the caller's x and y.
				if(i == 0)
				{
					string prefix = character.GetPositionCommand(x, y, ref accumulatedOffset);

					if(prefix.Length > 0)
					{
						character.SetText(string.Concat(prefix, character.GetText()));
					}
				}

				if(currentCharacter != null)
				{
					lastPart.Append(currentCharacter.GetText());

					// The command spans from the held character's right edge (X plus width) to the
					// new character and is stored between their texts.
					string subString = character.GetPositionCommand(
						currentCharacter.GetX() + currentCharacter.GetBounds().Width,
						y,
						ref accumulatedOffset);

					currentOffset += subString.Length;

					if(subString.Length > 0)
					{
						lastPart.Append(subString);
					}

					// Matching characters keep accumulating; a mismatch emits the held character
					// with everything gathered so far.
					if(!character.Matches(currentCharacter))
					{
						currentCharacter.SetText(lastPart.ToString());
						currentCharacter.SetOffset(currentCharacter.GetOffset() + currentOffset);

						lastPart.Length = 0;
						currentOffset = 0;

						// A superscript or subscript fragment takes the format of the character
						// that follows it.
						if(currentCharacter.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							currentCharacter.SetFormat(character.GetFormat());
						}

						result.Add(currentCharacter);
					}
				}
			}

			// previousCharacter trails currentCharacter by one entry; an image resets both to
			// null.
			if(currentCharacter != null)
			{
				previousCharacter = currentCharacter;
			}

			currentCharacter = character;
		}

		// The last held character is always emitted; if text is still pending, it is prefixed with
		// that text and one more position command, and its offset grows by one when that command
		// is empty.
		if(currentCharacter != null)
		{
			if(lastPart.Length != 0 && previousCharacter != null)
			{
				string subString = previousCharacter.GetPositionCommand(
					currentCharacter.GetX() + currentCharacter.GetSize().Width,
					y,
					ref accumulatedOffset);

				if(subString == "")
				{
					currentOffset++;
				}

				currentCharacter.SetOffset(currentCharacter.GetOffset() + currentOffset);
				currentCharacter.SetText(string.Concat(lastPart.ToString(), subString, currentCharacter.GetText()));
			}

			result.Add(currentCharacter);
		}

		return result;
	}

	/// <summary>
	/// To the array.
	/// </summary>
	/// <returns></returns>
	private ArrayList ToCharacterArray(bool format)
	{
		// Left-run words become superscript fragments, right-run words subscript and main words
		// regular; images from the main items pass through unchanged, while side-run images are
		// skipped. The final order comes from characterComparer, not from the order of insertion.
		ArrayList characters = new ArrayList();

		if(hasLeftRuns)
		{
			foreach(Fragment token in leftRuns)
			{
				GroupElement word = token.GetNode() as GroupElement;

				if(word != null)
				{
					characters.Add(new ScriptFragment(word, format, SuperscriptStateEnum.Superscript));
				}
			}
		}

		if(hasRightRuns)
		{
			foreach(Fragment token in rightRuns)
			{
				GroupElement word = token.GetNode() as GroupElement;

				if(word != null)
				{
					characters.Add(new ScriptFragment(word, format, SuperscriptStateEnum.Subscript));
				}
			}
		}

		foreach(Fragment element in this)
		{
			GroupElement word = element.GetNode() as GroupElement;

			if(word != null)
			{
				characters.Add(new ScriptFragment(word, format, SuperscriptStateEnum.Regular));
			}
			else
			{
				ImageElement image = element.GetNode() as ImageElement;

				if(image != null)
				{
					characters.Add(image);
				}//if
			}//else
		}//foreach

		characters.Sort(characterComparer);

		return characters;
	}

	/// <summary>
	/// Gets the tokens.
	/// </summary>
	/// <value>The tokens.</value>
	internal ElementCollection Children
	{
		get
		{
			// Only side-run fragments are returned, right ones before left ones; the main items
			// are not included.
			ElementCollection result = new ElementCollection();

			if(hasRightRuns)
			{
				foreach(Fragment token in rightRuns)
				{
					result.Add(token);
				}
			}

			if(hasLeftRuns)
			{
				foreach(Fragment token in leftRuns)
				{
					result.Add(token);
				}
			}

			return result;
		}
	}

	/// <summary>
	/// Gets the text.
	/// </summary>
	/// <value>The text.</value>
	internal override string Text()
	{
		string result;

		ArrayList array;
		// With side runs present, main and side items are merged, ordered by
		// LayoutHelper2.SortByPosition and concatenated, followed by a newline; otherwise the base
		// text is returned.
		if(hasRightRuns || hasLeftRuns)
		{
			array = new ArrayList();
			for(int i = 0; i < TotalCount(); i++)
			{
				array.Add(GetItem(i));
			}

			if(hasRightRuns)
			{
				for(int i = 0; i < rightRuns.TotalCount(); i++)
				{
					array.Add(rightRuns.GetItem(i));
				}
			}

			if(hasLeftRuns)
			{
				for(int i = 0; i < leftRuns.TotalCount(); i++)
				{
					array.Add(leftRuns.GetItem(i));
				}
			}

			LayoutHelper2.SortByPosition(array);

			StringBuilder builder = new StringBuilder();

			foreach(ContainerNode element in array)
			{
				builder.Append(element.Text());
			}

			builder.Append(Environment.NewLine);

			result = builder.ToString();
		}
		else
		{
			result = base.Text();
		}

		return result;
	}

	/// <summary>
	/// Gets the areabounds.
	/// </summary>
	/// <value>The areabounds.</value>
	internal RectangleF LayoutBounds
	{
		get
		{
			// Uses base Bounds() rather than the cached union returned by Bounds2.
			return Bounds();
		}
	}

	/// <summary>
	/// Gets the format option.
	/// </summary>
	/// <value>The format option.</value>
	internal override FontStyle Style()
	{
		// Computed once and cached until a successful Add resets it to Undefined.
		if(style == FontStyle.Undefined)
		{
			CalculateStyle();
		}

		return style;
	}

	/// <summary>
	/// Gets the cordinat.
	/// </summary>
	/// <value>The cordinat.</value>
	internal override PointF Location()
	{
		PointF result;

		// With no main items this falls back to the first right-run item, then the first left-run
		// item; a run with nothing in it throws.
		if(TotalCount() != 0)
		{
			result = base.GetLocation();
		}
		else if(hasRightRuns)
		{
			result = rightRuns.GetItem(0).GetLocation();
		}
		else if(hasLeftRuns)
		{
			result = leftRuns.GetItem(0).GetLocation();
		}
		else
		{
			throw new InvalidOperationException("");
		}

		return result;
	}

	/// <summary>
	/// Sets the cordinat.
	/// </summary>
	/// <value>The cordinat.</value>
	internal override void SetLocation(PointF value)
	{
		// The delta is taken from the main items' current location and applied to all three
		// collections. Example: base at (10,20) and target (15,18) move every item by (5,-2), and
		// the cached bounds are shifted by the same amount rather than recomputed.
		PointF newValue = new PointF(
			value.X - base.GetLocation().X,
			value.Y - base.GetLocation().Y);

		Translate(newValue);

		if(hasRightRuns)
		{
			rightRuns.Translate(newValue);
		}
		if(hasLeftRuns)
		{
			leftRuns.Translate(newValue);
		}

		bounds.X += newValue.X;
		bounds.Y += newValue.Y;
	}

	/// <summary>
	/// Gets a value indicating whether runs were added to the right.
	/// </summary>
	internal bool IsRegular
	{
		get
		{
			// Reports only whether right runs were added; the font style is not consulted.
			return hasRightRuns;
		}
	}

	/// <summary>
	/// Gets a value indicating whether runs were added to the left.
	/// </summary>
	internal bool IsBold
	{
		get
		{
			// Reports only whether left runs were added; the font style is not consulted.
			return hasLeftRuns;
		}
	}
}
