/*
 * Ties the box-shadow property type to BoxShadowValue, turning parsed component lists into values
 * and supplying blank and default instances through the shared property base.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Impl.Value;

internal class BoxShadowProperty:PropertyBase<BoxShadowValue>
{

    internal BoxShadowProperty(ComponentValue2 A_0, IList<ComponentValue2> A_1)
		: base(PropertyType.BoxShadow, A_0, A_1)
	{
    }

	internal BoxShadowProperty(BoxShadowValue A_0)
        : base(PropertyType.BoxShadow, A_0)
	{
	}

    private BoxShadowProperty()
    {
    }

    internal override BoxShadowValue Create(IList<ComponentValue2> A_0)
    {
        // An empty component list is rejected with a TokenException; otherwise the whole list goes
        // to BoxShadowValue unchanged.
        if (A_0.Count == 0)
        {
            throw new TokenException(GetEmptyValueMessage());
        }
        return new BoxShadowValue(A_0);
    }
    /// <summary>
    /// Builds a blank instance through the private parameterless constructor.
    /// </summary>
    protected override PropertyBase<BoxShadowValue> Create()
    {
        return new BoxShadowProperty();
    }
    /// <summary>
    /// Wraps BoxShadowValue's own default value.
    /// </summary>
    public static BoxShadowProperty CreateDefault()
    {
        return new BoxShadowProperty(BoxShadowValue.CreateDefault());
    }
}
