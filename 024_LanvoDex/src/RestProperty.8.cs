/*
 * Splits a shorthand into a RestBeforeProperty and a RestAfterProperty child: one term sets both
 * children, two terms set them in order, and any other count throws CssParseException.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// This class is used to create RestProperty.
/// </summary>
internal class RestProperty : CssPropertyBase
{
	#region Constructors
	/// <summary>
	/// Initialise with css code.
	/// </summary>
	internal RestProperty(CssTerm name, IList<CssTerm> value)
		: base(PropertyType.Rest, name, value)
	{
	}
    #endregion

    private RestProperty() : base() { } //constructor for CreateInstance()

    #region Protected methods

    protected override CssComponentList ExpandChildren(IList<CssTerm> values,
		CssComponentList subProperties)
	{
		switch (values.Count)
		{
			// An empty list has no term to report, so the error uses isr() instead.
			case 0:
				{
					throw new CssParseException(isr());
				}
            // The single term is used for both the before child and the after child.
            case 1:
                {
                    subProperties.Add(new RestBeforeProperty(isr(), new CssTerm[] { values[0] }));
                    subProperties.Add(new RestAfterProperty(isr(), new CssTerm[] { values[0] }));
                    break;
                }

			case 2:
				{
					subProperties.Add(new RestBeforeProperty(isr(), new CssTerm[] { values[0] }));
					subProperties.Add(new RestAfterProperty(isr(), new CssTerm[] { values[1] }));
					break;
				}
			// Three or more terms throw, and the error points at the third term, the first one
			// that is not allowed.
			default:
                {
                    throw new CssParseException(values[2]);
                }
		}

		return subProperties;
	}

	/// <summary>
	/// The default children come from each child property's own static factory.
	/// </summary>
	protected override CssComponentList GetDefaultChildren()
	{
		CssComponentList subProperties = new CssComponentList();
		subProperties.Add(RestBeforeProperty.itf());
		subProperties.Add(RestAfterProperty.aicj());
		return subProperties;
	}
    protected override CssProperty<CssPropertyValue> CreateInstance()
    {
        return new RestProperty();
    }
	#endregion
}
