using System.Runtime.CompilerServices;
using LanvoDex.Fonts;
using LanvoDex.General.Paper.Uof;
using LanvoDex.Fonts.Font.Opentype.Table.Cff;
using LanvoDex.Fonts.Font.Opentype;

internal class ItemInfo
{
	private int priority;
	private string label;

	internal int Priority
	{
		get
		{
			return this.priority;
		}
		set
		{
			this.priority = value;
		}
	}

	internal string Label
	{
		get
		{
			return this.label;
		}
		set
		{
			this.label = value;
		}
	}
}
