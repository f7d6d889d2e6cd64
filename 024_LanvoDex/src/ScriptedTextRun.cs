/*
 * Groups a run's main text elements with separate lists of superscript and subscript elements, and
 * keeps a combined bounding rectangle and a font style that is worked out on first read. Elements
 * added through the constructors, Accept and the two Add methods are followed by a call to
 * _resetBounds, and Accept also clears the stored style so that Style works it out again.
 * BuildLines wraps the elements of all three lists in ScriptedText objects through
 * CollectScriptedTexts and sorts them together with SpaceSpans. It then merges pieces that
 * continue one another into line texts with computed padding. Location, Render and Text treat the
 * three lists as one unit.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Drawing;
using System.Text;

/// <summary>
/// A run of text elements together with their superscript and subscript elements.
/// </summary>
internal class ScriptedTextRun : ElementList
{
	/// <summary>
	/// A style is assigned in _resolveFontStyle only when its share of the run's characters is
	/// above this value; for example, 8 bold characters out of 10 gives 0.8, so Bold is set.
	/// </summary>
	private static float scriptScaleThreshold = 0.7f;
	/// <summary>
	/// One shared comparer sorts the mixed list of ScriptedText and SpaceSpan objects built by
	/// CollectScriptedTexts, so it must accept both kinds.
	/// </summary>
	private static IComparer elementComparer = ScriptedText.CreateComparer();

	/// <summary>
	/// No shown code sets these flags back to false once they are true; they guard every use of the
	/// matching list, because each list is only created by the first AddSuperscriptElement or
	/// AddSubscriptElement call.
	/// </summary>
	private bool hasSuperscript;
	private bool hasSubscript;
	private ElementList superscriptElements;
	private ElementList subscriptElements;
	private RectangleF bounds;
	/// <summary>
	/// Undefined means the style is stale; the Style getter then runs _resolveFontStyle.
	/// </summary>
	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;

	#region Constructors

	internal ScriptedTextRun(ElementList list)
	{
		for (int i = 0; i < list.ElementCount(); i++)
		{
			AddElement(list.ElementAt(i));
			// Bounds are recomputed after every element. With an empty list the loop never runs,
			// so _resetBounds is not called and the bounds field keeps its default.
			_resetBounds();
		}
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal ScriptedTextRun(ElementItemList items)
	{
		foreach (ElementItem item in items)
		{
			AddElement(item.Element);
			// Each item is detached right after its element is copied into this run.
			item.Detach();
			_resetBounds();
		}
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal ScriptedTextRun(System.Collections.ArrayList items) : base(items)
	{
		_resetBounds();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal ScriptedTextRun(TextSpan item) : base((ElementBase)item)
	{
		_resetBounds();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}
	#endregion

	internal override void Render(IRenderTarget target)
	{
		// The main elements are drawn first, then the subscripts and then the superscripts, each
		// with a frame around its own bounds.
		base.Render(target);
		BoundsOverlay.DrawFrame(target, Bounds, BoundsOverlay.ContentPen);
		if (hasSubscript)
		{
			subscriptElements.Render(target);
			BoundsOverlay.DrawFrame(target, subscriptElements.Bounds, BoundsOverlay.SubscriptPen);
		}
		if (hasSuperscript)
		{
			superscriptElements.Render(target);
			BoundsOverlay.DrawFrame(target, superscriptElements.Bounds, BoundsOverlay.SuperscriptPen);
		}
	}

	internal override bool Accept(ElementBase element)
	{
		bool accepted = true;

		// The return value of base.Accept is ignored here, so plain spans always count as
		// accepted.
		if (element is TextSpan || element is SpaceSpan)
		{
			base.Accept(element);
		}
		else
		{
			// A whole run is merged level by level: its main, subscript and superscript elements
			// go into the matching lists of this run.
			ScriptedTextRun run = element as ScriptedTextRun;
			if (run != null)
			{
				for (int i = 0; i < run.ElementCount(); i++)
				{
					AddElement(run.ElementAt(i));
				}
				if (run.hasSubscript)
				{
					for (int i = 0; i < run.subscriptElements.ElementCount(); i++)
					{
						AddSubscriptElement(run.subscriptElements.ElementAt(i));
					}
				}
				if (run.hasSuperscript)
				{
					for (int i = 0; i < run.superscriptElements.ElementCount(); i++)
					{
						AddSuperscriptElement(run.superscriptElements.ElementAt(i));
					}
				}
			}
			else
			{
				// For plain lists and item sets, only the element of each item is added, to the
				// main list.
				ElementList list = element as ElementList;
				if (list != null)
				{
					foreach (ElementItem item in list)
					{
						AddElement(item.Element);
					}
				}
				else
				{
					ElementItemSet set = element as ElementItemSet;
					if (set != null)
					{
						foreach (ElementItem item in set)
						{
							AddElement(item.Element);
						}
					}
					else
					{
						// Any other element type is rejected, and neither the bounds nor the style
						// are touched.
						accepted = false;
					}
				}
			}
		}

		if (accepted)
		{
			_resetBounds();
			// Clearing the style makes the next read of Style work it out again from the new
			// contents.
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return accepted;
	}

	internal void AddSuperscriptElement(ElementBase element)
	{
		hasSuperscript = true;
		if (superscriptElements == null)
		{
			superscriptElements = new ElementList();
		}
		// A TextSpan goes in as it is. A nested run is flattened, so all of its main, subscript
		// and superscript elements become superscripts here. Any other type throws.
		if (element is TextSpan)
		{
			superscriptElements.AddElement(element);
		}
		else
		{
			ScriptedTextRun run = element as ScriptedTextRun;
			if (run == null)
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
			}
			for (int i = 0; i < run.ElementCount(); i++)
			{
				superscriptElements.AddElement(run.ElementAt(i));
			}
			if (run.hasSubscript)
			{
				for (int i = 0; i < run.subscriptElements.ElementCount(); i++)
				{
					superscriptElements.AddElement(run.subscriptElements.ElementAt(i));
				}
			}
			if (run.hasSuperscript)
			{
				for (int i = 0; i < run.superscriptElements.ElementCount(); i++)
				{
					superscriptElements.AddElement(run.superscriptElements.ElementAt(i));
				}
			}
		}
		_resetBounds();
	}

	internal void AddSubscriptElement(ElementBase element)
	{
		hasSubscript = true;
		if (subscriptElements == null)
		{
			subscriptElements = new ElementList();
		}
		// This mirrors AddSuperscriptElement: every element of a nested run, including its
		// superscripts, becomes a subscript.
		if (element is TextSpan)
		{
			subscriptElements.AddElement(element);
		}
		else
		{
			ScriptedTextRun run = element as ScriptedTextRun;
			if (run == null)
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 7));
			}
			for (int i = 0; i < run.ElementCount(); i++)
			{
				subscriptElements.AddElement(run.ElementAt(i));
			}
			if (run.hasSubscript)
			{
				for (int i = 0; i < run.subscriptElements.ElementCount(); i++)
				{
					subscriptElements.AddElement(run.subscriptElements.ElementAt(i));
				}
			}
			if (run.hasSuperscript)
			{
				for (int i = 0; i < run.superscriptElements.ElementCount(); i++)
				{
					subscriptElements.AddElement(run.superscriptElements.ElementAt(i));
				}
			}
		}
		_resetBounds();
	}

	/// <summary>
	/// Extends the bounds upwards by the superscripts and downwards by the subscripts.
	/// </summary>
	private void _resetBounds()
	{
		// Bounds are built up from RectangleFactory.CreateEmpty, and only the script elements
		// stretch them. Superscripts can move the top edge up and widen left or right. Subscripts
		// can move the bottom edge down and widen left or right.
		base.Invalidate();
		bounds = RectangleFactory.CreateEmpty();

		if (hasSuperscript)
		{
			for (int i = 0; i < superscriptElements.ElementCount(); i++)
			{
				RectangleF rect = superscriptElements.ElementAt(i).Bounds;
				if (bounds.Top > rect.Top)
				{
					// Example: with bounds.Top at 10 and a superscript top at 6, the height grows
					// by 4 and Y becomes 6, so the bottom edge stays where it was.
					bounds.Height += bounds.Top - rect.Top;
					bounds.Y = rect.Y;
				}
				if (bounds.Left > rect.Left)
				{
					bounds.Width += bounds.Left - rect.Left;
					bounds.X = rect.X;
				}
				if (bounds.Right < rect.Right)
				{
					bounds.Width += rect.Right - bounds.Right;
				}
			}
		}

		if (hasSubscript)
		{
			for (int i = 0; i < subscriptElements.ElementCount(); i++)
			{
				RectangleF rect = subscriptElements.ElementAt(i).Bounds;
				if (bounds.Bottom < rect.Bottom)
				{
					bounds.Height += rect.Bottom - bounds.Bottom;
				}
				if (bounds.Left > rect.Left)
				{
					bounds.Width += bounds.Left - rect.Left;
					bounds.X = rect.X;
				}
				if (bounds.Right < rect.Right)
				{
					bounds.Width += rect.Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Determines the font style of the run from the share of regular, bold and italic text.
	/// </summary>
	private void _resolveFontStyle()
	{
		// The slots hold the character counts for regular, bold and italic text. A style flag on
		// an element adds that element's whole text length to the slot, and one element may add to
		// more than one slot.
		float[] arr = new float[3];
		int textLength = 0;
		for (int i = 0; i < ElementCount(); i++)
		{
			ElementBase element = ElementAt(i);
			if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				arr[0] += element.Text.Length;
			}
			if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				arr[1] += element.Text.Length;
			}
			if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				arr[2] += element.Text.Length;
			}
			textLength += element.Text.Length;
		}
		// Each count becomes a share of the total text length.
		for (int j = 0; j < 3; j++)
		{
			arr[j] /= textLength;
		}

		// Every style whose share passes the threshold is OR-ed in. If none passes, the style
		// becomes Mixed.
		bool executed = false;
		for (int j = 0; j < 3; j++)
		{
			if (arr[j] > scriptScaleThreshold)
			{
				switch (j)
				{
					case 0:
						fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
						executed = true;
						break;
					case 1:
						fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
						executed = true;
						break;
					case 2:
						fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
						executed = true;
						break;
				}
			}
		}
		if (!executed)
		{
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			// This returns the rectangle cached by _resetBounds and shifted by the Location
			// setter; it is not recomputed on read.
			return bounds;
		}
	}

	/// <summary>
	/// Joins the scripted texts of the run into lines.
	/// </summary>
	/// <param name="ignoreExtraSpace">whether blanks around superscripts and subscripts are ignored</param>
	/// <returns>the joined texts and the space spans between them</returns>
	internal System.Collections.ArrayList BuildLines(bool ignoreExtraSpace, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode recogMode, float cellLeft, float cellRight)
	{
		System.Collections.ArrayList clustered = new System.Collections.ArrayList();
		// A run whose children are all empty yields an empty list.
		if (AreAllChildrenEmpty())
		{
			return clustered;
		}

		System.Collections.ArrayList spanList = CollectScriptedTexts(ignoreExtraSpace);
		System.Text.StringBuilder str = new System.Text.StringBuilder(ElementCount());
		// referSpanCluster is the previous text piece still waiting to be written out.
		// lastSpanCluster is the piece before it. str collects the content of pieces that continue
		// one another. noText counts the padding characters added to str.
		ScriptedText referSpanCluster = null, lastSpanCluster = null;
		int noText = 0;
		// fontSize is passed by ref to every GetSpacing call, so each call can read and update it
		// for the next one.
		float fontSize = 0f;

		for (int index = 0; index < spanList.Count; index++)
		{
			ScriptedText cluster = spanList[index] as ScriptedText;
			if (cluster != null)
			{
				// Leading spacing from the cell's left edge is added only when the first sorted
				// entry is text.
				if (index == 0)
				{
					string leadingSpace = cluster.GetSpacing(cellLeft, cellRight, ref fontSize);
					if (leadingSpace.Length > 0)
					{
						cluster.Content = leadingSpace + cluster.Content;
					}
				}
				if (referSpanCluster != null)
				{
					str.Append(referSpanCluster.Content);
					// The gap is measured from the right end of the previous piece (Left plus
					// width) to the current piece, and its padding is counted in noText.
					string draftAftString = cluster.GetSpacing(referSpanCluster.Left + referSpanCluster.Size.Width, cellRight, ref fontSize);
					noText += draftAftString.Length;
					if (draftAftString.Length > 0)
					{
						str.Append(draftAftString);
					}
					// When the current piece does not continue the previous one, the previous
					// piece takes the whole collected text and padding count and is written out.
					// If it does continue, its text stays in str and later goes in front of a
					// following piece.
					if (!cluster.IsContinuationOf(referSpanCluster))
					{
						referSpanCluster.Content = str.ToString();
						referSpanCluster.PaddingLength = referSpanCluster.PaddingLength + noText;
						str.Length = 0;
						noText = 0;
						// A superscript or subscript piece that is written out takes the Format of
						// the piece after it.
						if (referSpanCluster.ScriptState != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							referSpanCluster.Format = cluster.Format;
						}
						clustered.Add(referSpanCluster);
					}
				}
			}
			else
			{
				// A SpaceSpan closes any pending piece and is then written out itself. Both
				// trackers are reset, so the next text piece starts fresh.
				SpaceSpan spaceSpan = spanList[index] as SpaceSpan;
				if (spaceSpan != null)
				{
					if (referSpanCluster != null)
					{
						str.Append(referSpanCluster.Content);
						if (recogMode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.General)
						{
							System.Text.StringBuilder spaces = new System.Text.StringBuilder();
							// In General mode, the gap is measured in widths of the previous
							// piece's characters. Example: a gap of 2.7 gives floor 2, and the
							// fraction 0.7 is above 0.6, so 3 spaces are added; 2.5 gives 2
							// spaces; 0.5 gives none.
							double gap = (spaceSpan.Bounds.Right - referSpanCluster.Bounds.Right) / referSpanCluster.CharWidth;
							if (gap > 0.6f)
							{
								int whole = (int)System.Math.Floor(gap);
								int count = gap - whole > 0.6f ? whole + 1 : whole;
								for (int k = 0; k < count; k++)
								{
									spaces.Append(' ');
								}
							}
							str.Append(spaces.ToString());
						}
						referSpanCluster.Content = str.ToString();
						referSpanCluster.PaddingLength = referSpanCluster.PaddingLength + noText;
						clustered.Add(referSpanCluster);
					}
					lastSpanCluster = null;
					referSpanCluster = null;
					clustered.Add(spaceSpan);
					str.Length = 0;
					noText = 0;
				}
			}

			if (referSpanCluster != null)
			{
				lastSpanCluster = referSpanCluster;
			}
			// For a SpaceSpan, cluster is null here, which leaves no pending piece.
			referSpanCluster = cluster;
		}

		if (referSpanCluster == null)
		{
			return clustered;
		}
		// Text collected in str and not yet written out goes in front of the last pending piece,
		// with trailing spacing computed between the two.
		if (str.Length != 0 && lastSpanCluster != null)
		{
			string trailingSpace = lastSpanCluster.GetSpacing(referSpanCluster.Left + referSpanCluster.Size.Width, cellRight, ref fontSize);
			if (trailingSpace == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				noText++;
			}
			referSpanCluster.PaddingLength = referSpanCluster.PaddingLength + noText;
			referSpanCluster.Content = string.Concat(str.ToString(), trailingSpace, referSpanCluster.Content);
		}
		// The last pending piece is always added, even when str is empty.
		clustered.Add(referSpanCluster);

		return clustered;
	}

	/// <summary>
	/// Wraps the superscript, subscript and regular text spans in scripted texts and sorts them.
	/// </summary>
	private System.Collections.ArrayList CollectScriptedTexts(bool ignoreExtraSpace)
	{
		System.Collections.ArrayList texts = new System.Collections.ArrayList();

		// Superscripts get the Superscript state, subscripts get the Subscript state, and main
		// spans get the Regular state. Only TextSpans are wrapped; SpaceSpans from the main list
		// are added as they are, and other element types are left out.
		if (hasSuperscript)
		{
			foreach (ElementItem item in superscriptElements)
			{
				TextSpan span = item.Element as TextSpan;
				if (span != null)
				{
					texts.Add(new ScriptedText(span, ignoreExtraSpace, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSubscript)
		{
			foreach (ElementItem item in subscriptElements)
			{
				TextSpan span = item.Element as TextSpan;
				if (span != null)
				{
					texts.Add(new ScriptedText(span, ignoreExtraSpace, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementItem item in this)
		{
			TextSpan span = item.Element as TextSpan;
			if (span != null)
			{
				texts.Add(new ScriptedText(span, ignoreExtraSpace, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
				continue;
			}
			SpaceSpan spaceSpan = item.Element as SpaceSpan;
			if (spaceSpan != null)
			{
				texts.Add(spaceSpan);
			}
		}

		// Sorting merges the three sources into one order, which BuildLines relies on when it
		// checks continuation and measures gaps.
		texts.Sort(elementComparer);
		return texts;
	}

	/// <summary>
	/// Returns the subscript and superscript items of the run.
	/// </summary>
	internal ElementItemList Flatten
	{
		get
		{
			// Subscript items come first, then superscript items; main elements are never
			// included.
			ElementItemList spans = new ElementItemList();
			if (hasSubscript)
			{
				foreach (ElementItem item in subscriptElements)
				{
					spans.AddItem(item);
				}
			}
			if (hasSuperscript)
			{
				foreach (ElementItem item in superscriptElements)
				{
					spans.AddItem(item);
				}
			}
			return spans;
		}
	}

	internal override string Text
	{
		get
		{
			string spanText = null;
			System.Collections.ArrayList tmp;
			System.Text.StringBuilder sb;
			// With scripts present, the elements of all three lists are put in order by
			// ElementOrder.Sort and their texts are joined, followed by a fixed suffix string.
			if (hasSubscript || hasSuperscript)
			{
				tmp = new System.Collections.ArrayList();
				for (int i = 0; i < ElementCount(); i++)
				{
					tmp.Add(ElementAt(i));
				}
				if (hasSubscript)
				{
					for (int i = 0; i < subscriptElements.ElementCount(); i++)
					{
						tmp.Add(subscriptElements.ElementAt(i));
					}
				}
				if (hasSuperscript)
				{
					for (int i = 0; i < superscriptElements.ElementCount(); i++)
					{
						tmp.Add(superscriptElements.ElementAt(i));
					}
				}
				ElementOrder.Sort(tmp);
				sb = new System.Text.StringBuilder();
				for (int j = 0; j < tmp.Count; j++)
				{
					sb.Append(((ElementBase)tmp[j]).Text);
				}
				sb.Append(LanvoDex.Actions.PdfNamedAction.b("", 17));
				spanText = sb.ToString();
			}
			else
			{
				spanText = base.Text;
			}
			return spanText;
		}
	}

	internal RectangleF LayoutBounds
	{
		get
		{
			// Unlike Bounds, this gives the base list's content bounds, without the extension for
			// scripts.
			return base.ContentBounds;
		}
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
	{
		get
		{
			if (fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
			{
				_resolveFontStyle();
			}
			return fontStyle;
		}
	}

	/// <summary>
	/// The left and top coordinates of the run; setting it moves the run with its superscripts and subscripts.
	/// </summary>
	internal override PointF Location
	{
		get
		{
			// The main elements come first, then the first subscript, then the first superscript;
			// a run with all three empty throws.
			if (ElementCount() != 0)
			{
				return base.Location;
			}
			if (hasSubscript)
			{
				return subscriptElements.ElementAt(0).Location;
			}
			if (hasSuperscript)
			{
				return superscriptElements.ElementAt(0).Location;
			}
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		set
		{
			// The offset is taken from the main elements' location and applied to all three lists.
			// The cached bounds are shifted by the same offset instead of being recomputed.
			System.Drawing.PointF tmp = new System.Drawing.PointF(value.X - base.Location.X,
				value.Y - base.Location.Y);
			Translate(tmp);

			if (hasSubscript)
			{
				subscriptElements.Translate(tmp);
			}
			if (hasSuperscript)
			{
				superscriptElements.Translate(tmp);
			}

			bounds.X += tmp.X;
			bounds.Y += tmp.Y;
		}
	}

	internal bool HasSubscript
	{
		get
		{
			return hasSubscript;
		}
	}

	internal bool HasSuperscript
	{
		get
		{
			return hasSuperscript;
		}
	}
}
