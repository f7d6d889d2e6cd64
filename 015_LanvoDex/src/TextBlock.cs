/*
 * Text shape that holds a list of string lines and a font. Its bounds come from measuring each
 * line.
 */
using System.Drawing;
using LanvoDex.Actions;

internal partial class TextBlock : ShapeBase
{

	#region


	static TextBlock()
	{
		// The static constructor resolves a 12-point regular font once and stores it in a field
		// shared by all instances.
		tza = FontResolver.GetInstance().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("\x007fe(2x)s8h:s,", 19), 12F, FontStyle.Regular);
	}
	#endregion

	#region Properties
	/// <summary>
	/// Gets or sets the font of item.
	/// </summary>
	/// <value>The font.</value>
	public FontMetrics Metrics
	{
		get
		{
			return tzd;
		}
		set
		{
			tzd = value;
		}
	}
	public System.Collections.ArrayList Lines
	{
		get { return tzb; }
	}
	public int Margin
	{
		get { return tzc; }
	}
	#endregion

	#region Overrides
	public override RectangleF MeasureBounds
	{
		get
		{
			// Each dimension starts at the font size, so an empty line list still gives a Size +
			// 3.5 by Size box.
			float num = tzd.Size;
			float num2 = tzd.Size;
			for (int i = 0; i < tzb.Count; i++)
			{
				string text = (string)tzb[i];
				SizeF sizeF = tzd.MeasureSize(text);
				if (sizeF.Width > num)
				{
					num = sizeF.Width;
				}

				if (sizeF.Height > num2)
				{
					num2 = sizeF.Height;
				}
			}

			return new RectangleF(kkd(), new SizeF(num + 3.5f, num2));
		}
	}

	public override void Accept(Dispatcher visitor)
	{
		visitor.Visit(this);
	}
	#endregion
}
