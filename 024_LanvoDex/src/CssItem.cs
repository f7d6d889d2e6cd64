/*
 * Abstract base for CSS model items that stores a read-only FunctionType and requires subclasses
 * to implement ToString.
 */
using LanvoDex.General.Paper.Css.Model.Functions;

internal abstract class CssItem
{
	private FunctionType functionType;

	public FunctionType FunctionType
	{
		get
		{
			return this.functionType;
		}
	}

	public abstract override string ToString();

	protected CssItem(FunctionType functionType)
	{
		this.functionType = functionType;
	}
}
