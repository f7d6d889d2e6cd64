/*
 * Maps each page margin-box position to its own style view. The getters look up the position in
 * the dictionary passed in at construction. When a matching entry is found, they wrap its cascaded
 * style set in a new ElementStyle.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class MarginBoxes
{
	/// <summary>
	/// Holds the reference given to the constructor, so later changes to that dictionary show
	/// through the getters. A null dictionary makes every lookup throw.
	/// </summary>
	private Dictionary<MarginBox, CascadedStyleSet> boxes;

	internal MarginBoxes(Dictionary<MarginBox, CascadedStyleSet> A_0)
	{
		this.boxes = A_0;
	}

	/// <summary>
	/// Returns null when the position has no entry. Otherwise it builds a fresh ElementStyle on
	/// each call, so two reads give distinct objects over the same set.
	/// </summary>
	internal ElementStyle GetBox(MarginBox A_0)
	{
		if (this.boxes.ContainsKey(A_0))
		{
			return new ElementStyle(this.boxes[A_0]);
		}
		return null;
	}

	/// <summary>
	/// Each position getter below only forwards its fixed MarginBox key to GetBox and shares its
	/// null result for absent boxes.
	/// </summary>
	public ElementStyle TopLeftCorner
	{
		get
		{
			return this.GetBox(MarginBox.TopLeftCorner);
		}
	}

	public ElementStyle TopLeft
	{
		get
		{
			return this.GetBox(MarginBox.TopLeft);
		}
	}

	public ElementStyle TopCenter
	{
		get
		{
			return this.GetBox(MarginBox.TopCenter);
		}
	}

	public ElementStyle TopRight
	{
		get
		{
			return this.GetBox(MarginBox.TopRight);
		}
	}

	public ElementStyle TopRightCorner
	{
		get
		{
			return this.GetBox(MarginBox.TopRightCorner);
		}
	}

	public ElementStyle BottomLeftCorner
	{
		get
		{
			return this.GetBox(MarginBox.BottomLeftCorner);
		}
	}

	public ElementStyle BottomLeft
	{
		get
		{
			return this.GetBox(MarginBox.BottomLeft);
		}
	}

	public ElementStyle BottomCenter
	{
		get
		{
			return this.GetBox(MarginBox.BottomCenter);
		}
	}

	public ElementStyle BottomRight
	{
		get
		{
			return this.GetBox(MarginBox.BottomRight);
		}
	}

	public ElementStyle BottomRightCorner
	{
		get
		{
			return this.GetBox(MarginBox.BottomRightCorner);
		}
	}

	public ElementStyle LeftTop
	{
		get
		{
			return this.GetBox(MarginBox.LeftTop);
		}
	}

	public ElementStyle LeftMiddle
	{
		get
		{
			return this.GetBox(MarginBox.LeftMiddle);
		}
	}

	public ElementStyle LeftBottom
	{
		get
		{
			return this.GetBox(MarginBox.LeftBottom);
		}
	}

	public ElementStyle RightTop
	{
		get
		{
			return this.GetBox(MarginBox.RightTop);
		}
	}

	public ElementStyle RightMiddle
	{
		get
		{
			return this.GetBox(MarginBox.RightMiddle);
		}
	}

	public ElementStyle RightBottom
	{
		get
		{
			return this.GetBox(MarginBox.RightBottom);
		}
	}
}
