/*
 * Represents the text-combine-horizontal property as a CssValueList2, built from parsed values or
 * from a default list.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Message;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Values;
using LanvoDex.General.Paper.Css.Values.List;


namespace LanvoDex.General.Paper.Css.Keyword
{
	internal class TextCombineHorizontalProperty : CssProperty<CssValueList2>
	{
	   	internal TextCombineHorizontalProperty(CssValue parent, IList<CssValue> cssValues) : base(PropertyType.TextCombineHorizontal, parent, cssValues)
		{
		}


		internal TextCombineHorizontalProperty(CssValueList2 cssList) : base(PropertyType.TextCombineHorizontal, cssList)
		{
		}

        private TextCombineHorizontalProperty()
       	{
       	}
		
		internal override CssValueList2 Build(IList<CssValue> values)
		{
			// An empty value list throws a CssParseException; one or more values are wrapped as
			// given.
			if(values.Count == 0)
				throw new CssParseException(CssErrorMessage.ARGUMENT);
			
		   	return new CssValueList2(values);
		}

		protected override CssProperty<CssValueList2> CreateEmpty()
		{
		    // Uses the private parameterless constructor, so no property type or values are
		    // passed.
		    return new TextCombineHorizontalProperty();
		}

	    public static TextCombineHorizontalProperty CreateDefault()
	    {
	        // The default wraps the list returned by CssValueList2.toCssList().
	        return new TextCombineHorizontalProperty(CssValueList2.toCssList());
	    }
	}
}
