/*
 * Reads the four padding sides from the wrapped CSS style. Each getter passes that side's property
 * type and a fresh default length to GetProperty, then converts the resulting length to a
 * PaddingValue.
 */
using System.Web;
using Spire.License;
using System.Data;
using LanvoDex.Widget;
using System.Drawing.Imaging;
using System.Windows.Forms;
using LanvoDex.FormFields;
using System.Reflection;

internal class PaddingProperties : BoxPropertyBase
{
	internal PaddingProperties(CssStyle style)
		: base(style)
	{
	}

	public PaddingValue GetPaddingTop()
	{
		// The default is built on every call, before GetProperty runs, even when the style
		// supplies its own value.
		return this.GetProperty<TopLength>(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingTop, TopLength.CreateDefault()).GetValue().ToPaddingValue();
	}

	public PaddingValue GetPaddingRight()
	{
		return this.GetProperty<RightLength>(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingRight, RightLength.CreateDefault()).GetValue().ToPaddingValue();
	}

	public PaddingValue GetPaddingBottom()
	{
		return this.GetProperty<BottomLength>(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingBottom, BottomLength.CreateDefault()).GetValue().ToPaddingValue();
	}

	public PaddingValue GetPaddingLeft()
	{
		return this.GetProperty<LeftLength>(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingLeft, LeftLength.CreateDefault()).GetValue().ToPaddingValue();
	}
}
