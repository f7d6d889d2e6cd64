/*
 * Holds style settings: an opacity where -1 means unset, blend layers and a color matrix created
 * on first read, and a brush range. Append methods extend the layers or combine matrices in place.
 */
using System;

internal class ShapeStyle2
{
	private float opacity = -1f;

	private BlendLayer[] items;

	private ColorMatrix3 transform;

	private ColorRange brush;

	public bool IsOpacityValid
	{
		get
		{
			// Only 0 to 1 inclusive counts as valid, so the -1 default reports false.
			if (opacity >= 0f)
			{
				return opacity <= 1f;
			}
			return false;
		}
	}

	public float Opacity
	{
		get
		{
			return opacity;
		}
		set
		{
			opacity = value;
		}
	}

	public BlendLayer[] Items
	{
		get
		{
			if (items == null)
			{
				items = new BlendLayer[0];
			}
			return items;
		}
		set
		{
			items = value;
		}
	}

	public ColorMatrix3 Transform
	{
		get
		{
			if (transform == null)
			{
				transform = new ColorMatrix3();
			}
			return transform;
		}
		set
		{
			transform = value;
		}
	}

	public ColorRange Brush
	{
		get
		{
			return brush;
		}
		set
		{
			brush = value;
		}
	}

	public void AppendItems(BlendLayer[] newItems)
	{
		if (newItems == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("\u202a‪\u202a", 11));
		}
		if (newItems.Length == 0)
		{
			return;
		}
		if (Items.Length == 0)
		{
			// With no layers yet, the caller's array is stored as is.
			Items = newItems;
			return;
		}
		// Example: 2 existing plus 3 new layers give 5 slots, new ones from index 2.
		BlendLayer[] array = new BlendLayer[Items.Length + newItems.Length];
		Items.CopyTo(array, 0);
		newItems.CopyTo(array, Items.Length);
		Items = array;
	}

	public void AppendTransform(ColorMatrix3 other)
	{
		int a = 16;
		if (other == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("\u202a‪\u202a", a));
		}
		// Combines the current matrix, created on first read if unset, with the argument.
		Transform = ColorMatrix3.Multiply(Transform, other);
	}

	public void ResetOpacity()
	{
		opacity = -1f;
	}
}
