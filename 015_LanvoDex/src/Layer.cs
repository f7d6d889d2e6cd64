/// <summary>
/// Holds a layer's node pairs, header and opacity, creating an empty item array or a default header
/// on first read. Opacity starts at -1, which marks it unset, and counts as valid only from 0 to 1
/// inclusive. Reset returns it to -1.
/// </summary>
internal class Layer {
	private NodePair[] items;
	private LayerHeader header;
	private ColorKeyRange owner;
	private float opacity = -1f;

	public bool IsOpacityValid
	{
		get
		{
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

	public NodePair[] Items
	{
		get
		{
			if (items == null)
			{
				items = new NodePair[0];
			}
			return items;
		}
		set
		{
			items = value;
		}
	}

	public LayerHeader Header
	{
		get
		{
			if (header == null)
			{
				header = new LayerHeader();
			}
			return header;
		}
		set
		{
			header = value;
		}
	}

	public ColorKeyRange Owner
	{
		get
		{
			return owner;
		}
		set
		{
			owner = value;
		}
	}

	public void AppendItems(NodePair[] newItems)
	{
		if (newItems == null)
		{
			throw new System.ArgumentNullException(null);
		}
		if (newItems.Length == 0)
		{
			return;
		}
		// With no existing items the incoming array is adopted as is, not copied, so the caller's
		// array becomes the layer's storage.
		if (Items.Length == 0)
		{
			Items = newItems;
			return;
		}
		// For example, 3 existing pairs and 2 new ones give a 5-slot array, with the new pairs at
		// indexes 3 and 4.
		NodePair[] array = new NodePair[Items.Length + newItems.Length];
		Items.CopyTo(array, 0);
		newItems.CopyTo(array, Items.Length);
		Items = array;
	}

	public void CombineHeaders(LayerHeader other)
	{
		if (other == null)
		{
			throw new System.ArgumentNullException(null);
		}
		Header = LayerHeader.Multiply(Header, other);
	}

	public void Reset()
	{
		opacity = -1f;
	}
}
