/// <summary>
/// Groups an outline, fill, border and shadow. Each is created empty on first read if unset, so the
/// getters never return null, even after a null was assigned. ResolveFormat delegates to the
/// shadow's GetCell and ResolveBrush to the fill's Build, so each creates that part on demand.
/// Setters just replace the stored reference.
/// </summary>
internal class ShapeStyle
{
	private LevelResourceHolder outline;

	private TextRunFactory fill;

	private FontCollectionSetting border;

	private IndexedElement shadow;

	public LevelResourceHolder get_Outline()
	{
		if (outline == null)
		{
			outline = new LevelResourceHolder();
		}
		return outline;
	}

	public void set_Outline(LevelResourceHolder value)
	{
		outline = value;
	}

	public TextRunFactory get_Fill()
	{
		if (fill == null)
		{
			fill = new TextRunFactory();
		}
		return fill;
	}

	public void set_Fill(TextRunFactory value)
	{
		fill = value;
	}

	public FontCollectionSetting get_Border()
	{
		if (border == null)
		{
			border = new FontCollectionSetting();
		}
		return border;
	}

	public void set_Border(FontCollectionSetting value)
	{
		border = value;
	}

	public IndexedElement get_Shadow()
	{
		if (shadow == null)
		{
			shadow = new IndexedElement();
		}
		return shadow;
	}

	public void set_Shadow(IndexedElement value)
	{
		shadow = value;
	}

	internal spr᯦ ResolveFormat(ChartElement element)
	{
		return get_Shadow().GetCell(element);
	}

	internal sprᷧ ResolveBrush(ChartElement element)
	{
		return get_Fill().Build(element);
	}
}
