/*
 * Holds one shared bag of default text body values. The static constructor builds it once and
 * Instance returns it. Keys 0 through 14 each get a starting value.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class DefaultTextBodyProperties : PropertyBag
{
	private static DefaultTextBodyProperties _instance;

	private DefaultTextBodyProperties()
	{
		SetItem(0, DmlTextAnchoringType.Top);
		SetItem(1, false);
		SetItem(2, false);
		SetItem(3, 1);
		SetItem(4, DmlTextColumnOrder.LeftToRight);
		SetItem(5, false);
		SetItem(6, false);
		SetItem(7, false);
		SetItem(8, new AffineTransform());
		SetItem(9, 0);
		SetItem(10, DmlTextHorizontalOverflowType.Overflow);
		SetItem(11, DmlTextVerticalOverflowType.Overflow);
		SetItem(12, DmlTextVerticalType.Horizontal);
		SetItem(13, DmlTextWrappingType.Square);
		SetItem(14, false);
	}

	public static DefaultTextBodyProperties Instance()
	{
		return _instance;
	}

	/// <summary>
	/// Runs before the first access to the type, so Instance never returns null.
	/// </summary>
	static DefaultTextBodyProperties()
	{
		_instance = new DefaultTextBodyProperties();
	}
}
