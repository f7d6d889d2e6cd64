/*
 * Groups text runs that sit on one line, along with optional superscript and subscript runs, into
 * a single block. Items come in through the constructors, AddItem, AddSuperscript and
 * AddSubscript. Each of these refreshes the cached bounds through UpdateBounds, and most also
 * reset fontStyle so that CombinedStyle works it out again when next read. For output,
 * CollectSpans wraps the runs of all three groups in StyledSpan objects and sorts them. BuildSpans
 * then merges neighbouring spans into longer ones, inserting gap text between them. Render draws
 * the main group and then each extra group with its own bounds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class TextBlock : sprᷠ
{
	internal TextBlock(sprᷠ source)
	{
		// Bounds are refreshed after each element rather than once at the end. fontStyle is set to
		// Undefined afterwards so that the first read of CombinedStyle runs ComputeStyle.
		for (int i = 0; i < source.ᜌ(); i++)
		{
			((sprᭃ)this).ᜀ(source.ᜀ(i));
			this.UpdateBounds();
		}
		this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Takes the element from each position, calls ᜆ() on that position, and refreshes the bounds
	/// after every element.
	/// </summary>
	internal TextBlock(ElementLayout layout)
	{
		foreach (ElementPosition position in layout)
		{
			((sprᭃ)this).ᜀ(position.ᜇ());
			position.ᜆ();
			this.UpdateBounds();
		}
		this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextBlock(ArrayList items) : base(items)
	{
		this.UpdateBounds();
		this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextBlock(sprṡ run) : base(run)
	{
		this.UpdateBounds();
		this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the main group first. Each extra group is drawn only when its flag is set, because its
	/// field stays null until the first AddSubscript or AddSuperscript call. Each group passes its
	/// own bounds and constant to ElementRenderer.ᜀ.
	/// </summary>
	internal override void Render(sprᰮ renderer)
	{
		base.Render(renderer);
		ElementRenderer.ᜀ(renderer, this.Bounds, ElementRenderer.ldq);
		if (this.hasSubscript)
		{
			((sprὸ)this.subscripts).Render(renderer);
			ElementRenderer.ᜀ(renderer, this.subscripts.Bounds, ElementRenderer.ᜁ);
		}
		if (this.hasSuperscript)
		{
			((sprὸ)this.superscripts).Render(renderer);
			ElementRenderer.ᜀ(renderer, this.superscripts.Bounds, ElementRenderer.ᜂ);
		}
	}

	/// <summary>
	/// Accepts five kinds of item. sprṡ and sprắ items go to the base class directly. A TextBlock
	/// is merged with its subscripts and superscripts kept in their roles. For sprᷠ and
	/// LayoutGroup, the element at each position is copied in. For any other item nothing changes
	/// and the method returns false.
	/// </summary>
	internal override bool AddItem(sprὸ item)
	{
		bool added = true;
		if (item is sprṡ || item is sprắ)
		{
			base.AddItem(item);
		}
		else
		{
			TextBlock block = item as TextBlock;
			if (block != null)
			{
				for (int i = 0; i < block.ᜌ(); i++)
					((sprᭃ)this).ᜀ(block.ᜀ(i));
				if (block.hasSubscript)
				{
					for (int j = 0; j < block.subscripts.ᜌ(); j++)
						this.AddSubscript(block.subscripts.ᜀ(j));
				}
				if (block.hasSuperscript)
				{
					for (int k = 0; k < block.superscripts.ᜌ(); k++)
						this.AddSuperscript(block.superscripts.ᜀ(k));
				}
			}
			else
			{
				sprᷠ group = item as sprᷠ;
				if (group != null)
				{
					foreach (ElementPosition position in group)
						((sprᭃ)this).ᜀ(position.ᜇ());
				}
				else
				{
					LayoutGroup layoutGroup = item as LayoutGroup;
					if (layoutGroup != null)
					{
						foreach (ElementPosition position in layoutGroup)
							((sprᭃ)this).ᜀ(position.ᜇ());
					}
					else
					{
						added = false;
					}
				}
			}
		}
		// Bounds and style are reset only on success, so a rejected item leaves the cached values
		// as they were.
		if (added)
		{
			this.UpdateBounds();
			this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// The superscript group is created on the first call, which keeps the invariant that
	/// hasSuperscript being true means superscripts is not null. A TextBlock argument is flattened:
	/// its main, subscript and superscript elements all become superscripts here. Anything other
	/// than sprṡ or TextBlock throws, but only after the flag has been set.
	/// </summary>
	internal void AddSuperscript(sprὸ item)
	{
		this.hasSuperscript = true;
		if (this.superscripts == null)
		{
			this.superscripts = new sprᷠ();
		}
		if (item is sprṡ)
		{
			((sprᭃ)this.superscripts).ᜀ(item);
		}
		else
		{
			TextBlock block = item as TextBlock;
			if (block == null)
			{
				throw new InvalidOperationException();
			}
			for (int i = 0; i < block.ᜌ(); i++)
				((sprᭃ)this.superscripts).ᜀ(block.ᜀ(i));
			if (block.hasSubscript)
			{
				for (int j = 0; j < block.subscripts.ᜌ(); j++)
					((sprᭃ)this.superscripts).ᜀ(block.subscripts.ᜀ(j));
			}
			if (block.hasSuperscript)
			{
				for (int k = 0; k < block.superscripts.ᜌ(); k++)
					((sprᭃ)this.superscripts).ᜀ(block.superscripts.ᜀ(k));
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Mirrors AddSuperscript for the subscript group, including the flattening of every part of a
	/// TextBlock argument into subscripts and the exception for other item types.
	/// </summary>
	internal void AddSubscript(sprὸ item)
	{
		this.hasSubscript = true;
		if (this.subscripts == null)
		{
			this.subscripts = new sprᷠ();
		}
		if (item is sprṡ)
		{
			((sprᭃ)this.subscripts).ᜀ(item);
		}
		else
		{
			TextBlock block = item as TextBlock;
			if (block == null)
			{
				throw new InvalidOperationException();
			}
			for (int i = 0; i < block.ᜌ(); i++)
				((sprᭃ)this.subscripts).ᜀ(block.ᜀ(i));
			if (block.hasSubscript)
			{
				for (int j = 0; j < block.subscripts.ᜌ(); j++)
					((sprᭃ)this.subscripts).ᜀ(block.subscripts.ᜀ(j));
			}
			if (block.hasSuperscript)
			{
				for (int k = 0; k < block.superscripts.ᜌ(); k++)
					((sprᭃ)this.subscripts).ᜀ(block.superscripts.ᜀ(k));
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Grows the base rectangle so that it covers the extra groups. Superscripts can push the top
	/// up and the sides out, and subscripts can push the bottom down and the sides out. For
	/// example, a Top of 100 with a Height of 20 and a superscript Top of 94 gives Y 94 and Height
	/// 26, so the bottom stays at 120.
	/// </summary>
	private void UpdateBounds()
	{
		base.ᜇ();
		this.bounds = RectangleFactory.ᜌ();
		if (this.hasSuperscript)
		{
			for (int i = 0; i < this.superscripts.ᜌ(); i++)
			{
				if (this.bounds.Top > this.superscripts.ᜀ(i).Bounds.Top)
				{
					this.bounds.Height += this.bounds.Top - this.superscripts.ᜀ(i).Bounds.Top;
					this.bounds.Y = this.superscripts.ᜀ(i).Bounds.Y;
				}
				if (this.bounds.Left > this.superscripts.ᜀ(i).Bounds.Left)
				{
					this.bounds.Width += this.bounds.Left - this.superscripts.ᜀ(i).Bounds.Left;
					this.bounds.X = this.superscripts.ᜀ(i).Bounds.X;
				}
				if (this.bounds.Right < this.superscripts.ᜀ(i).Bounds.Right)
				{
					this.bounds.Width += this.superscripts.ᜀ(i).Bounds.Right - this.bounds.Right;
				}
			}
		}
		if (this.hasSubscript)
		{
			for (int j = 0; j < this.subscripts.ᜌ(); j++)
			{
				if (this.bounds.Bottom < this.subscripts.ᜀ(j).Bounds.Bottom)
				{
					this.bounds.Height += this.subscripts.ᜀ(j).Bounds.Bottom - this.bounds.Bottom;
				}
				if (this.bounds.Left > this.subscripts.ᜀ(j).Bounds.Left)
				{
					this.bounds.Width += this.bounds.Left - this.subscripts.ᜀ(j).Bounds.Left;
					this.bounds.X = this.subscripts.ᜀ(j).Bounds.X;
				}
				if (this.bounds.Right < this.subscripts.ᜀ(j).Bounds.Right)
				{
					this.bounds.Width += this.subscripts.ᜀ(j).Bounds.Right - this.bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Shares are measured in text characters. A run counts toward every style bit it carries, so
	/// one bold italic run adds to two shares.
	/// </summary>
	private void ComputeStyle()
	{
		float[] shares = new float[3];
		int total = 0;
		for (int i = 0; i < this.ᜌ(); i++)
		{
			if ((base.ᜀ(i).CombinedStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				shares[0] += base.ᜀ(i).Text.Length;
			}
			if ((base.ᜀ(i).CombinedStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				shares[1] += base.ᜀ(i).Text.Length;
			}
			if ((base.ᜀ(i).CombinedStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				shares[2] += base.ᜀ(i).Text.Length;
			}
			total += base.ᜀ(i).Text.Length;
		}
		for (int j = 0; j < 3; j++)
		{
			shares[j] /= total;
		}
		bool dominant = false;
		// A style is chosen when its share is above 0.7, and several styles can be combined with
		// OR. For example, 8 regular and 2 bold characters give a regular share of 0.8, so the
		// result is Regular. A 5 and 5 split gives shares of 0.5, so the result is Mixed.
		for (int k = 0; k < 3; k++)
		{
			if (shares[k] > TextBlock.StyleShareThreshold)
			{
				switch (k)
				{
				case 0:
					this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
					dominant = true;
					break;
				case 1:
					this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
					dominant = true;
					break;
				case 2:
					this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
					dominant = true;
					break;
				}
			}
		}
		if (!dominant)
		{
			this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return this.bounds;
		}
	}

	/// <summary>
	/// Returns an empty list when ᜟ() is true. Otherwise it walks the sorted spans and builds up
	/// text for the pending span. That span is flushed into the result when the next span's
	/// ᜀ(object) returns false, or when a sprắ item breaks the sequence. The variable added counts
	/// the inserted gap characters, and this count is added to the pending span's ᜈ() value when it
	/// is flushed.
	/// </summary>
	internal ArrayList BuildSpans(bool useFormatting, RecognitionMode mode, float startX, float metric)
	{
		ArrayList result = new ArrayList();
		if (this.ᜟ())
		{
			return result;
		}
		ArrayList spans = this.CollectSpans(useFormatting);
		StringBuilder text = new StringBuilder(this.ᜌ());
		StyledSpan current = null;
		StyledSpan previous = null;
		int added = 0;
		float position = 0f;
		for (int i = 0; i < spans.Count; i++)
		{
			StyledSpan span = spans[i] as StyledSpan;
			if (span == null)
			{
				sprắ other = spans[i] as sprắ;
				if (other != null)
				{
					if (current != null)
					{
						text.Append(current.ᜃ());
						// In the default mode, spaces fill the gap before the sprắ item, and the
						// count is gap width divided by ᜆ(). A ratio of 2.5 gives 2 spaces, 2.7
						// gives 3 because its fraction is above about 0.6, and 0.5 gives none.
						if (mode == default(RecognitionMode))
						{
							StringBuilder padding = new StringBuilder();
							float gapWidth = other.Bounds.Right - current.ᜉ().Right;
							float charWidth = current.ᜆ();
							double ratio = gapWidth / charWidth;
							if (ratio > 0.6000000238418579)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6000000238418579) ? whole + 1 : whole;
								for (int k = 0; k < count; k++)
								{
									padding.Append(' ');
								}
							}
							text.Append(padding.ToString());
						}
						current.ᜀ(text.ToString());
						current.ᜀ(current.ᜈ() + added);
						if (current.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.ᜀ(span.ᜁ());
						}
						result.Add(current);
					}
					previous = null;
					current = null;
					result.Add(other);
					text.Length = 0;
					added = 0;
				}
			}
			else
			{
				// Only the first span gets a leading string, and it is built from startX. position
				// is passed by reference, so later gap calls continue from where this one stopped.
				if (i == 0)
				{
					string lead = span.ᜀ(startX, metric, ref position);
					if (lead.Length > 0)
					{
						span.ᜀ(string.Concat(lead, span.ᜃ()));
					}
				}
				if (current != null)
				{
					text.Append(current.ᜃ());
					string gap = span.ᜀ(current.ᜌ() + current.ᜄ().Width, metric, ref position);
					added += gap.Length;
					if (gap.Length > 0)
					{
						text.Append(gap);
					}
					if (!span.ᜀ((object)current))
					{
						current.ᜀ(text.ToString());
						current.ᜀ(current.ᜈ() + added);
						text.Length = 0;
						added = 0;
						if (current.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.ᜀ(span.ᜁ());
						}
						result.Add(current);
					}
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = span;
		}
		// The last span is always added to the result. When text is still pending, that text and a
		// tail string are placed in front of the span's own text.
		if (current != null)
		{
			if (text.Length != 0 && previous != null)
			{
				string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, metric, ref position);
				if (tail == LanvoDex.Actions.PdfNamedAction.b("", 14))
				{
					added++;
				}
				current.ᜀ(current.ᜈ() + added);
				current.ᜀ(string.Concat(text.ToString(), tail, current.ᜃ()));
			}
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Superscript and subscript runs are tagged with their state, main runs are tagged Regular,
	/// and sprắ items are passed through unwrapped. The final order comes from spanComparer rather
	/// than from the order in which items were added.
	/// </summary>
	private ArrayList CollectSpans(bool useFormatting)
	{
		ArrayList spans = new ArrayList();
		if (this.hasSuperscript)
		{
			foreach (ElementPosition position in this.superscripts)
			{
				sprṡ run = position.ᜇ() as sprṡ;
				if (run != null)
				{
					spans.Add(new StyledSpan(run, useFormatting, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasSubscript)
		{
			foreach (ElementPosition position in this.subscripts)
			{
				sprṡ run = position.ᜇ() as sprṡ;
				if (run != null)
				{
					spans.Add(new StyledSpan(run, useFormatting, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementPosition position in this)
		{
			sprṡ run = position.ᜇ() as sprṡ;
			if (run != null)
			{
				spans.Add(new StyledSpan(run, useFormatting, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				sprắ other = position.ᜇ() as sprắ;
				if (other != null)
				{
					spans.Add(other);
				}
			}
		}
		spans.Sort(TextBlock.spanComparer);
		return spans;
	}

	/// <summary>
	/// Collects only the positions of the subscript and superscript groups, and leaves out the main
	/// group.
	/// </summary>
	internal ElementLayout FlattenedElements
	{
		get
		{
			ElementLayout layout = new ElementLayout();
			if (this.hasSubscript)
			{
				foreach (ElementPosition position in this.subscripts)
				{
					layout.ᜄ(position);
				}
			}
			if (this.hasSuperscript)
			{
				foreach (ElementPosition position in this.superscripts)
				{
					layout.ᜄ(position);
				}
			}
			return layout;
		}
	}

	/// <summary>
	/// With no extra groups, this returns the base text. Otherwise it pools the main, subscript and
	/// superscript items, passes the list to sprṟ.ᜁ, and then joins their texts and appends a fixed
	/// string.
	/// </summary>
	internal override string Text
	{
		get
		{
			if (!this.hasSubscript && !this.hasSuperscript)
			{
				return base.Text;
			}
			ArrayList parts = new ArrayList();
			for (int i = 0; i < this.ᜌ(); i++)
			{
				parts.Add(base.ᜀ(i));
			}
			if (this.hasSubscript)
			{
				for (int j = 0; j < this.subscripts.ᜌ(); j++)
				{
					parts.Add(this.subscripts.ᜀ(j));
				}
			}
			if (this.hasSuperscript)
			{
				for (int k = 0; k < this.superscripts.ᜌ(); k++)
				{
					parts.Add(this.superscripts.ᜀ(k));
				}
			}
			sprṟ.ᜁ(parts);
			StringBuilder stringBuilder = new StringBuilder();
			for (int m = 0; m < parts.Count; m++)
			{
				stringBuilder.Append(((sprὸ)parts[m]).Text);
			}
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 15));
			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// The style is computed lazily and cached until an add operation resets it to Undefined.
	/// </summary>
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle CombinedStyle
	{
		get
		{
			if (this.fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
			{
				this.ComputeStyle();
			}
			return this.fontStyle;
		}
	}

	/// <summary>
	/// The getter falls back to the first subscript and then the first superscript when the main
	/// group is empty, and throws when all three are empty.
	/// </summary>
	internal override PointF Origin
	{
		get
		{
			if (this.ᜌ() != 0)
			{
				return base.Origin;
			}
			if (this.hasSubscript)
			{
				return this.subscripts.ᜀ(0).Origin;
			}
			if (this.hasSuperscript)
			{
				return this.superscripts.ᜀ(0).Origin;
			}
			this.ᜌ();
			throw new InvalidOperationException();
		}
		set
		{
			// The offset is taken from the base origin before any move. It is then applied to
			// every group, and the cached bounds are shifted by the same amount instead of being
			// recomputed.
			PointF offset = new PointF(value.X - base.Origin.X, value.Y - base.Origin.Y);
			this.ᜁ(offset);
			if (this.hasSubscript)
			{
				this.subscripts.ᜁ(offset);
			}
			if (this.hasSuperscript)
			{
				this.superscripts.ᜁ(offset);
			}
			this.bounds.X += offset.X;
			this.bounds.Y += offset.Y;
		}
	}

	internal bool HasSubscript
	{
		get
		{
			return this.hasSubscript;
		}
	}

	internal bool HasSuperscript
	{
		get
		{
			return this.hasSuperscript;
		}
	}

	static TextBlock()
	{
		TextBlock.StyleShareThreshold = 0.7f;
		TextBlock.spanComparer = StyledSpan.ᜀ();
	}

	private static float StyleShareThreshold;

	private static IComparer spanComparer;

	/// <summary>
	/// Set by AddSuperscript and never cleared in this class.
	/// </summary>
	private bool hasSuperscript;

	private bool hasSubscript;

	private sprᷠ superscripts;

	private sprᷠ subscripts;

	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;

	/// <summary>
	/// Cached result of UpdateBounds, returned as is by the Bounds property.
	/// </summary>
	private RectangleF bounds;
}
