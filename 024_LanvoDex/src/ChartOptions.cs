/*
 * Holds a chart's options, body style and element containers, building each on first read. Values
 * always reads the style sheet of the first container, so the first AddItem before any Items read
 * decides which container supplies it.
 */
using System.Collections;

internal class ChartOptions
{
	private ChartOptionSet options;

	private BodyProperties style;

	private readonly ArrayList
		items = new ArrayList();

	public ChartOptionSet Options
	{
		get
		{
			if (options == null)
			{
				options = new ChartOptionSet();
			}
			return options;
		}
	}

	public BodyProperties Style
	{
		get
		{
			if (style == null)
			{
				style = new BodyProperties();
			}
			return style;
		}
	}

	public StyleValueList Values
	{
		get
		{
			return Items.StyleSheet().Values();
		}
	}

	internal ElementContainer Items
	{
		get
		{
			// If nothing was added yet, an empty container is created and kept, so later AddItem
			// calls append after it rather than replacing it.
			if (items.Count == 0)
			{
				AddItem(new ElementContainer());
			}
			return (ElementContainer)items[0];
		}
	}

	public void AddItem(ElementContainer item)
	{
		items.Add(item);
	}
}
