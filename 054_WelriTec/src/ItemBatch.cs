/*
 * Bundles point segments with a label, size and weight; a null or empty array reports zero items.
 */
using System.Drawing;

internal class ItemBatch
{
	public PointSegment[] Items;

	public string Label;

	public SizeF Size;

	public float Weight;

	public bool IsEmpty
	{
		get
		{
			return Items == null || Items.Length == 0;
		}
	}

	public int ItemCount
	{
		get
		{
			if (IsEmpty)
			{
				return 0;
			}
			return Items.Length;
		}
	}
}
