/*
 * Keeps a chart element's line color, mode, visibility and LayoutSettings, tied to its host view.
 * A mode of None hides the color without erasing it. ApplyColor and IsSameAs build their rules on
 * that mode and on the settings' theme and offset.
 */
using System;
using System.Xml.Serialization;
using System.Drawing;

internal partial class ElementStyle : BorderWriter
{
	private ChartView host;

	private Color lineColor;

	private LayoutSettings segments;

	private TextAlign mode;

	private bool visible;

	internal ElementStyle(ChartView host)
	{
		this.visible = true;
		this.mode = TextAlign.Automatic;
		this.host = host;
		this.lineColor = Color.Black;
		this.segments = new LayoutSettings();
	}

	internal ChartView GetHost()
	{
		return this.host;
	}

	public BrushBuilderBase GetBrushBuilder()
	{
		return null;
	}

	/// <summary>
	/// The stored color is kept, so setting a mode again brings it back.
	/// </summary>
	public Color GetColor()
	{
		if (this.mode == TextAlign.None)
		{
			return Color.Empty;
		}
		return this.lineColor;
	}

	public void LineColor(Color value)
	{
		this.lineColor = value;
	}

	public bool HasMode()
	{
		return this.mode != TextAlign.None;
	}

	internal LayoutSettings GetSegments()
	{
		return this.segments;
	}

	public IPageLayout GetPageLayout()
	{
		return this.segments;
	}

	public TextAlign GetMode()
	{
		return this.mode;
	}

	public void SetMode(TextAlign value)
	{
		this.mode = value;
	}

	public bool GetVisible()
	{
		return this.visible;
	}

	public void SetVisible(bool value)
	{
		this.visible = value;
	}

	/// <summary>
	/// Automatic mode always accepts the color. Otherwise the element needs to be visible and have
	/// a mode other than None, so a visible style in None mode keeps its color.
	/// </summary>
	internal void ApplyColor(Color value)
	{
		if (this.mode == TextAlign.Automatic || (this.GetVisible() && this.GetMode() != TextAlign.None))
		{
			this.LineColor(value);
		}
	}

	/// <summary>
	/// Two styles without a mode count as equal whatever their colors. When both have one, the
	/// mode, theme, color and offset must all match.
	/// </summary>
	public bool IsSameAs(ElementStyle other)
	{
		return this.HasMode() == other.HasMode() && (!this.HasMode() || !other.HasMode() || (this.GetMode() == other.GetMode() && this.GetPageLayout().Theme() == other.GetPageLayout().Theme() && this.GetColor().Equals(other.GetColor()) && this.GetPageLayout().Offset() == other.GetPageLayout().Offset()));
	}
}
