/*
 * Builds a linked grid of BorderShape nodes from boxes appended one at a time, merging the borders
 * of neighbouring boxes on shared edges. It then turns the grid into border segments that a
 * BorderRenderer2 draws into a RenderPass. The head, anchor, current, below and nextRow fields are
 * cursors shared by the AppendBox steps, so each box continues from where the previous one
 * stopped. Render, RenderPass and Build all normalize, draw vertical runs and then horizontal
 * runs, and finally clear every cursor, so any boxes appended afterwards start a new grid.
 */
using WelriTec.Collections;
using WelriTec.Fields;
using System;
using System.Drawing;

#pragma warning disable 1591

internal class LayoutBuilder
{
	/// <summary>
	/// Coordinates closer than this count as equal, so float noise in box positions does not split
	/// rows or columns.
	/// </summary>
	private const float Tolerance = 0.005f;

	private readonly LayoutMode3 mode;

	private readonly BorderRenderer2 renderer;

	private BorderShape head;

	private BorderShape anchor;

	private BorderShape current;

	private BorderShape below;

	private BorderShape nextRow;

	internal LayoutBuilder(LayoutMode3 mode)
	{
		this.mode = mode;
		this.renderer = new BorderRenderer2();
	}

	/// <summary>
	/// Does nothing before the first box; after that it moves the anchor to the row start recorded
	/// in nextRow and drops the pending below node.
	/// </summary>
	internal void Advance()
	{
		if (this.anchor != null)
		{
			this.anchor = this.nextRow;
			this.current = this.anchor.aawb();
			this.below = null;
		}
	}

	internal void AppendBox(RectangleF bounds, BorderSettings2 left, BorderSettings2 right, BorderSettings2 top, BorderSettings2 bottom)
	{
		// The order matters because each step uses cursors set by the step before it, and
		// CreateCorner needs both current and below.
		RectangleF rectangleF = ShrinkByBorders(bounds, left, right, top, bottom);
		PointF pointF = new PointF(rectangleF.X, rectangleF.Y);
		this.EnsureStart(pointF);
		this.BeginRowIfNeeded(pointF);
		this.EnsureRight(rectangleF.Right, top);
		this.InsertLeft(rectangleF.X, top);
		this.InsertRight(rectangleF.Right, top);
		this.EnsureBelow(rectangleF.Height, left);
		BorderShape corner = this.CreateCorner(bottom, right);
		this.anchor = this.current;
		this.current = this.anchor.aawb();
		this.below = corner;
	}

	/// <summary>
	/// A side's width is removed only when its Shadow flag is set. For example, bounds (10, 20,
	/// 100, 50) with a shadowed top of 2 and a shadowed left of 1 give (11, 22, 99, 48).
	/// </summary>
	private static RectangleF ShrinkByBorders(RectangleF bounds, BorderSettings2 left, BorderSettings2 right, BorderSettings2 top, BorderSettings2 bottom)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		if (top.Shadow)
		{
			y += top.GetRenderedWidth();
			height -= top.GetRenderedWidth();
		}
		if (left.Shadow)
		{
			x += left.GetRenderedWidth();
			width -= left.GetRenderedWidth();
		}
		if (right.Shadow)
		{
			width -= right.GetRenderedWidth();
		}
		if (bottom.Shadow)
		{
			height -= bottom.GetRenderedWidth();
		}
		return new RectangleF(x, y, width, height);
	}

	private void EnsureStart(PointF origin)
	{
		if (this.anchor == null)
		{
			this.anchor = new BorderShape();
			this.anchor.aavs(origin);
			this.head = this.anchor;
		}
	}

	private void BeginRowIfNeeded(PointF origin)
	{
		// A new row starts only when the box top lies more than Tolerance below the anchor; with
		// the anchor at Y 20, a box at Y 20.004 stays in the same row.
		if (origin.Y - this.anchor.aavr().Y > Tolerance)
		{
			this.nextRow = new BorderShape();
			this.nextRow.aavs(origin);
			this.anchor.aawd(this.nextRow);
			this.nextRow.aavs(this.anchor);
			this.nextRow.aavs(BorderSettings2.actz);
			this.Advance();
		}
	}

	private void EnsureRight(float x, BorderSettings2 border)
	{
		if (this.current == null)
		{
			this.current = new BorderShape();
			this.current.aavs(new PointF(x, this.anchor.aavr().Y));
			this.current.aavw(border);
			this.anchor.aavw(this.current);
			this.current.aavv(this.anchor);
		}
	}

	private void InsertLeft(float x, BorderSettings2 border)
	{
		BorderShape node = this.anchor;
		BorderShape previous;
		while (true)
		{
			// The walk stops at the first node that is not more than Tolerance left of x, or at a
			// node where aavu() holds. The branches below then either reuse a node within
			// Tolerance or create one at x.
			if (x - node.aavr().X > Tolerance && !node.aavu())
			{
				node = node.aawb();
				continue;
			}
			if (Math.Abs(x - node.aavr().X) < Tolerance)
			{
				previous = node;
				node = node.aawb();
			}
			else if (x > node.aavr().X)
			{
				previous = node.aavs(x);
				previous.aavw(BorderSettings2.actz);
				node = null;
			}
			else if (node.aavt())
			{
				previous = node.aavw(x);
				node.aavw(BorderSettings2.actz);
			}
			else
			{
				previous = node.aavw(x);
				previous.aavw(node.aavx());
			}
			break;
		}
		this.anchor = previous;
		this.current = node;
	}

	private void InsertRight(float x, BorderSettings2 border)
	{
		BorderShape node = this.current;
		BorderShape previous = this.anchor;
		BorderShape result;
		// Each node the right edge passes over takes the dominant of its own setting and the box's
		// top border, so a shared top edge keeps the stronger border.
		while (node != null && x - node.aavr().X > Tolerance)
		{
			node.aavw(BorderSettings2.SelectDominant(node.aavx(), border));
			previous = node;
			node = node.aawb();
		}
		if (node == null)
		{
			result = previous.aavs(x);
			result.aavw(border);
		}
		else if (Math.Abs(x - node.aavr().X) < Tolerance)
		{
			result = node;
			node.aavw(BorderSettings2.SelectDominant(node.aavx(), border));
		}
		else
		{
			result = previous.aavs(x);
			result.aavw(BorderSettings2.SelectDominant(node.aavx(), border));
		}
		this.current = result;
	}

	private void EnsureBelow(float height, BorderSettings2 border)
	{
		if (this.below == null)
		{
			this.below = new BorderShape();
			this.below.aavs(new PointF(this.anchor.aavr().X, this.anchor.aavr().Y + height));
			this.below.aavs(border);
			this.anchor.aawd(this.below);
			this.below.aavs(this.anchor);
			this.nextRow = this.below;
			return;
		}
		// When a corner from an earlier box is already waiting below, its setting is merged with
		// the left border and no new node is created.
		this.below.aavs(BorderSettings2.SelectDominant(this.below.aavs(), border));
	}

	private BorderShape CreateCorner(BorderSettings2 bottom, BorderSettings2 right)
	{
		BorderShape spr = new BorderShape();
		spr.aavs(new PointF(this.current.aavr().X, this.below.aavr().Y));
		spr.aavw(bottom);
		spr.aavs(right);
		this.current.aawd(spr);
		spr.aavs(this.current);
		this.below.aavw(spr);
		spr.aavv(this.below);
		return spr;
	}

	internal void Render(GroupNode group)
	{
		if (this.HasHead())
		{
			RenderPass pass = new RenderPass(group);
			this.Prepare();
			this.RenderVertical(pass);
			this.RenderHorizontal(pass);
			this.Reset();
		}
	}

	internal void RenderPass(RenderPass pass)
	{
		if (this.HasHead())
		{
			this.Prepare();
			this.RenderVertical(pass);
			this.RenderHorizontal(pass);
			this.Reset();
		}
	}

	internal GroupNode Build()
	{
		// Stays null when no box has been appended since the last reset.
		GroupNode result = null;
		if (this.HasHead())
		{
			result = new GroupNode();
			RenderPass pass = new RenderPass(result);
			this.Prepare();
			this.RenderVertical(pass);
			this.RenderHorizontal(pass);
			this.Reset();
		}
		return result;
	}

	internal void Translate(float dx, float dy)
	{
		BorderShape row = this.head;
		while (row != null)
		{
			for (BorderShape node = row; node != null; node = node.aawb())
			{
				node.aavs(dx, dy);
			}
			// Rows are reached through FindNextRow, which follows the first downward link found in
			// the current row.
			row = FindNextRow(row);
		}
	}

	private static BorderShape FindNextRow(BorderShape row)
	{
		BorderShape node = row;
		BorderShape down;
		do
		{
			down = node.aawd();
			node = node.aawb();
		}
		while (down == null && node != null);
		if (down == null)
		{
			return null;
		}
		return down.aawn();
	}

	private void Prepare()
	{
		this.Normalize();
		BorderShape row = this.head;
		while (row != null)
		{
			for (BorderShape node = row; node != null; node = node.aawb())
			{
				node.aavq();
			}
			row = FindNextRow(row);
		}
	}

	private void Normalize()
	{
		if (this.mode == LayoutMode3.Uniform)
		{
			float val = 2.14748365E+09f;
			float num = -2.14748365E+09f;
			// In Uniform mode, every row reached by following aawd from head gets the same X for
			// its first and second nodes. For rows starting at X 10 and 12 whose second nodes sit
			// at 110 and 108, val becomes 10 and num stays 100, so both rows span 10 to 110.
			for (BorderShape spr = this.head; spr != null; spr = spr.aawd())
			{
				val = Math.Min(val, spr.aavr().X);
				num = Math.Max(num, spr.aawb().aavr().X - val);
			}
			for (BorderShape spr = this.head; spr != null; spr = spr.aawd())
			{
				spr.aavs(new PointF(val, spr.aavr().Y));
				BorderShape spr2 = spr.aawb();
				spr2.aavs(new PointF(val + num, spr.aavr().Y));
			}
		}
	}

	private void Reset()
	{
		this.head = null;
		this.anchor = null;
		this.current = null;
		this.below = null;
		this.nextRow = null;
	}

	private void RenderVertical(RenderPass pass)
	{
		BorderShape row = this.head;
		while (row != null)
		{
			for (BorderShape node = row; node != null; node = node.aawb())
			{
				if (node.aavv())
				{
					BorderShape from = node;
					for (BorderShape to = node.aawd(); to != null; to = to.aawd())
					{
						// A run keeps growing while the next node's aawg() holds and is emitted
						// when it does not; a start node whose setting has no style just moves the
						// start forward.
						if (!from.aavz().HasStyle())
						{
							from = to;
						}
						else if (!to.aawg())
						{
							this.renderer.Initialize(from, to, this.mode == LayoutMode3.Default, true, pass);
							from = to;
						}
					}
				}
			}
			row = FindNextRow(row);
		}
	}

	private void RenderHorizontal(RenderPass pass)
	{
		BorderShape row = this.head;
		while (row != null)
		{
			BorderShape from = row;
			for (BorderShape to = from.aawb(); to != null; to = to.aawb())
			{
				// Same run logic as the vertical pass, using aavy() for the style and aawf() to
				// decide whether the run continues.
				if (!from.aavy().HasStyle())
				{
					from = to;
				}
				else if (!to.aawf())
				{
					this.renderer.Initialize(from, to, this.mode == LayoutMode3.Default, false, pass);
					from = to;
				}
			}
			row = FindNextRow(row);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderShape Head()
	{
		return this.head;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasHead()
	{
		return this.head != null;
	}
}
