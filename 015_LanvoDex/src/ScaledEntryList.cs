/*
 * Collects outline points as WindowState entries. Each coordinate is multiplied by the scale and
 * passed through UnitConverter.PointsToTwipsRounded, while currentX and currentY keep the running
 * position.
 */
using System.Collections;

internal class ScaledEntryList
{
	private readonly ArrayList items;

	private readonly float scale;

	private int currentX;

	private int currentY;

	public ScaledEntryList()
		: this(1f)
	{
	}

	public ScaledEntryList(float scale)
	{
		items = new ArrayList();
		this.scale = scale;
	}

	/// <summary>
	/// Out-of-range indexes return null instead of throwing, which lets Last give null for an empty
	/// list.
	/// </summary>
	public WindowState this[int index]
	{
		get
		{
			if (index >= 0 && index < items.Count)
			{
				return (WindowState)items[index];
			}
			return null;
		}
	}

	public int Count
	{
		get
		{
			return items.Count;
		}
	}

	private WindowState Last
	{
		get
		{
			return this[items.Count - 1];
		}
	}

	/// <summary>
	/// An absolute value becomes a step from the running position; for example, with currentX 100
	/// and a converted value of 150, stepX is 50. An Enabled entry right after another Enabled
	/// entry is dropped, but the running position still moves.
	/// </summary>
	public void AddEntry(int valueX, int valueY, bool visible, bool enabled, bool absolute)
	{
		int stepX;
		int stepY;
		if (absolute)
		{
			stepX = UnitConverter.PointsToTwipsRounded(valueX * scale) - currentX;
			stepY = UnitConverter.PointsToTwipsRounded(valueY * scale) - currentY;
		}
		else
		{
			stepX = UnitConverter.PointsToTwipsRounded(valueX * scale);
			stepY = UnitConverter.PointsToTwipsRounded(valueY * scale);
		}
		currentX += stepX;
		currentY += stepY;
		WindowState entry = new WindowState(stepX, stepY, currentX, currentY, visible, enabled);
		if (Last == null || !Last.Enabled || !entry.Enabled)
		{
			items.Add(entry);
		}
	}
}
