/*
 * Keeps every CSS property definition in two dictionaries, one keyed by PropertyType and one keyed
 * by lowercase name, and attaches to many definitions a filter saying which elements they apply
 * to. Both getters fill the dictionaries on first use by calling InitializeDefinitions when their
 * field is still null, so callers never touch the fields directly. RegisterProperty adds one
 * definition to both maps. Lookup and LookupByName are the public entry points.
 * InitializeProperties fetches definitions through Lookup and sets AppliesTo, so the definitions
 * must already be registered before it runs.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Definitions of the CSS properties supported by the parser, looked up by type or by name.
/// </summary>
internal abstract partial class CssPropertyDefinition
{
	#region Private methods

	/// <summary>
	/// Sets the elements each supported property applies to.
	/// </summary>
	private static void InitializeProperties()
	{
		// One local is reused for every property: each block looks up a definition and then
		// optionally replaces its AppliesTo.
		CssPropertyDefinition property;

		// Lookup uses the Dictionary indexer, so a PropertyType that was never registered throws
		// KeyNotFoundException here and stops all later assignments.
		property = Lookup(PropertyType.BorderCollapse);
		property.AppliesTo = new DisplayFilter(new[] { Display.Table, Display.InlineTable });

		property = Lookup(PropertyType.BorderSpacing);
		property.AppliesTo = new DisplayFilter(new[] { Display.Table, Display.InlineTable });

		property = Lookup(PropertyType.Bottom);
		// Position-based filters test the element's position type, not its display value; here the
		// list holds only Static and is passed to Not.
		property.AppliesTo = Matcher<DomElement>.Not(new PositionTypeCondition(new[] { PositionType.Static }));

		property = Lookup(PropertyType.CaptionSide);
		property.AppliesTo = new DisplayFilter(new[] { Display.TableCaption });

		property = Lookup(PropertyType.Clear);
		property.AppliesTo = new DisplayFilter(new[] { Display.Block, Display.ListItem, Display.Table });

		property = Lookup(PropertyType.Clip);
		// Clip is the only position filter in this method that lists the allowed values directly
		// (Absolute and Fixed) rather than negating Static.
		property.AppliesTo = new PositionTypeCondition(new[] { PositionType.Absolute, PositionType.Fixed });

		// Where a Lookup has no assignment after it, such as Direction, Float, Height, Width,
		// UnicodeBidi and the page-break properties, AppliesTo keeps whatever value the definition
		// already had.
		property = Lookup(PropertyType.Direction);

		property = Lookup(PropertyType.EmptyCells);
		property.AppliesTo = new DisplayFilter(new[] { Display.TableCell });

		property = Lookup(PropertyType.Float);

		property = Lookup(PropertyType.Height);

		property = Lookup(PropertyType.Left);
		// This form calls Not on the condition instance, while Bottom uses the static
		// Matcher<DomElement>.Not; both wrap the same Static-only condition.
		property.AppliesTo = new PositionTypeCondition(new[] { PositionType.Static }).Not();

		property = Lookup(PropertyType.ListStyleImage);
		property.AppliesTo = new DisplayFilter(new[] { Display.ListItem });

		property = Lookup(PropertyType.ListStylePosition);
		property.AppliesTo = new DisplayFilter(new[] { Display.ListItem });

		property = Lookup(PropertyType.ListStyleType);
		property.AppliesTo = new DisplayFilter(new[] { Display.ListItem });

		property = Lookup(PropertyType.ListStyle);
		property.AppliesTo = new DisplayFilter(new[] { Display.ListItem });

		property = Lookup(PropertyType.Margin);
		// The margin shorthand and its four longhands below are given identical display lists,
		// which include None and RunIn but no internal table display values.
		property.AppliesTo = new DisplayFilter(new[] { Display.Block, Display.Inline, Display.InlineBlock, Display.InlineTable, Display.ListItem, Display.None, Display.RunIn, Display.Table, Display.TableCaption });

		property = Lookup(PropertyType.MarginBottom);
		property.AppliesTo = new DisplayFilter(new[] { Display.Block, Display.Inline, Display.InlineBlock, Display.InlineTable, Display.ListItem, Display.None, Display.RunIn, Display.Table, Display.TableCaption });

		property = Lookup(PropertyType.MarginLeft);
		property.AppliesTo = new DisplayFilter(new[] { Display.Block, Display.Inline, Display.InlineBlock, Display.InlineTable, Display.ListItem, Display.None, Display.RunIn, Display.Table, Display.TableCaption });

		property = Lookup(PropertyType.MarginRight);
		property.AppliesTo = new DisplayFilter(new[] { Display.Block, Display.Inline, Display.InlineBlock, Display.InlineTable, Display.ListItem, Display.None, Display.RunIn, Display.Table, Display.TableCaption });

		property = Lookup(PropertyType.MarginTop);
		property.AppliesTo = new DisplayFilter(new[] { Display.Block, Display.Inline, Display.InlineBlock, Display.InlineTable, Display.ListItem, Display.None, Display.RunIn, Display.Table, Display.TableCaption });

		property = Lookup(PropertyType.MaxHeight);
		// The min and max size properties list the table-related display values and wrap that list
		// in Not, so the excluded set is named rather than the allowed one.
		property.AppliesTo = Matcher<DomElement>.Not(new DisplayFilter(new[] { Display.Table, Display.TableCaption, Display.TableColumn, Display.TableColumnGroup, Display.TableFooterGroup, Display.TableHeaderGroup, Display.InlineTable, Display.TableRow, Display.TableRowGroup }));

		property = Lookup(PropertyType.MaxWidth);
		property.AppliesTo = Matcher<DomElement>.Not(new DisplayFilter(new[] { Display.Table, Display.TableCaption, Display.TableColumn, Display.TableColumnGroup, Display.TableFooterGroup, Display.TableHeaderGroup, Display.InlineTable, Display.TableRow, Display.TableRowGroup }));

		property = Lookup(PropertyType.MinHeight);
		property.AppliesTo = Matcher<DomElement>.Not(new DisplayFilter(new[] { Display.Table, Display.TableCaption, Display.TableColumn, Display.TableColumnGroup, Display.TableFooterGroup, Display.TableHeaderGroup, Display.InlineTable, Display.TableRow, Display.TableRowGroup }));

		property = Lookup(PropertyType.MinWidth);
		property.AppliesTo = Matcher<DomElement>.Not(new DisplayFilter(new[] { Display.Table, Display.TableCaption, Display.TableColumn, Display.TableColumnGroup, Display.TableFooterGroup, Display.TableHeaderGroup, Display.InlineTable, Display.TableRow, Display.TableRowGroup }));

		property = Lookup(PropertyType.Orphans);
		property.AppliesTo = new DisplayFilter(new[] { Display.Block, Display.ListItem, Display.Table });

		property = Lookup(PropertyType.Overflow);
		property.AppliesTo = new DisplayFilter(new[] { Display.Block, Display.ListItem, Display.Table });

		property = Lookup(PropertyType.Padding);
		// Padding and its four longhands exclude row, row-group, column and column-group displays;
		// unlike the min and max properties, Table, InlineTable and TableCaption are not in this
		// excluded list.
		property.AppliesTo = new DisplayFilter(new[] { Display.TableRow, Display.TableHeaderGroup, Display.TableFooterGroup, Display.TableRowGroup, Display.TableColumnGroup, Display.TableColumn }).Not();

		property = Lookup(PropertyType.PaddingBottom);
		property.AppliesTo = new DisplayFilter(new[] { Display.TableRow, Display.TableHeaderGroup, Display.TableFooterGroup, Display.TableRowGroup, Display.TableColumnGroup, Display.TableColumn }).Not();

		property = Lookup(PropertyType.PaddingLeft);
		property.AppliesTo = new DisplayFilter(new[] { Display.TableRow, Display.TableHeaderGroup, Display.TableFooterGroup, Display.TableRowGroup, Display.TableColumnGroup, Display.TableColumn }).Not();

		property = Lookup(PropertyType.PaddingRight);
		property.AppliesTo = new DisplayFilter(new[] { Display.TableRow, Display.TableHeaderGroup, Display.TableFooterGroup, Display.TableRowGroup, Display.TableColumnGroup, Display.TableColumn }).Not();

		property = Lookup(PropertyType.PaddingTop);
		property.AppliesTo = new DisplayFilter(new[] { Display.TableRow, Display.TableHeaderGroup, Display.TableFooterGroup, Display.TableRowGroup, Display.TableColumnGroup, Display.TableColumn }).Not();

		property = Lookup(PropertyType.PageBreakAfter);

		property = Lookup(PropertyType.PageBreakBefore);

		property = Lookup(PropertyType.PageBreakInside);

		property = Lookup(PropertyType.Right);
		property.AppliesTo = new PositionTypeCondition(new[] { PositionType.Static }).Not();

		property = Lookup(PropertyType.TableLayout);
		property.AppliesTo = new DisplayFilter(new[] { Display.Table, Display.InlineTable });

		property = Lookup(PropertyType.TextAlign);
		property.AppliesTo = new DisplayFilter(new[] { Display.Block, Display.ListItem, Display.Table, Display.TableCell });

		property = Lookup(PropertyType.TextIndent);
		property.AppliesTo = new DisplayFilter(new[] { Display.Block, Display.ListItem, Display.Table });

		property = Lookup(PropertyType.Top);
		property.AppliesTo = new PositionTypeCondition(new[] { PositionType.Static }).Not();

		property = Lookup(PropertyType.UnicodeBidi);

		property = Lookup(PropertyType.VerticalAlign);
		// VerticalAlign is the only filter here that combines inline display values with
		// TableCell.
		property.AppliesTo = new DisplayFilter(new[] { Display.Inline, Display.InlineTable, Display.InlineBlock, Display.TableCell });

		property = Lookup(PropertyType.TextIndent);
		property.AppliesTo = new DisplayFilter(new[] { Display.Block, Display.ListItem, Display.Table });

		property = Lookup(PropertyType.Widows);
		property.AppliesTo = new DisplayFilter(new[] { Display.Block, Display.ListItem, Display.Table });

		property = Lookup(PropertyType.Width);

		property = Lookup(PropertyType.ZIndex);
		property.AppliesTo = new PositionTypeCondition(new[] { PositionType.Static }).Not();
	}

	#region Property methods

	/// <summary>
	/// Dictionary with PropertyType as key and CssPropertyDefinition as value
	/// </summary>
	private static Dictionary<PropertyType, CssPropertyDefinition> GetPropertiesByType()
	{
		// Lazy start: the first call to either getter or to Lookup triggers InitializeDefinitions;
		// after that the stored dictionary is returned as is.
		if (PropertiesByType == null)
			InitializeDefinitions();

		return PropertiesByType;
	}

	/// <summary>
	/// Dictionary with lowercase property name as key and CssPropertyDefinition as value
	/// </summary>
	private static Dictionary<string, CssPropertyDefinition> GetPropertiesByName()
	{
		// This checks only PropertiesByName, independently of the by-type check above, so each
		// getter looks only at its own field.
		if (PropertiesByName == null)
			InitializeDefinitions();

		return PropertiesByName;
	}

	#endregion

	/// <summary>
	/// Adds a new property to the dictionaries.
	/// </summary>
	private static void RegisterProperty(CssPropertyDefinition propertyDefinition)
	{
		// Dictionary.Add throws ArgumentException on a duplicate key, so each PropertyType and
		// each name can be registered at most once. Both dictionaries must already exist before
		// this is called.
		PropertiesByType.Add(propertyDefinition.GetPropertyKind(), propertyDefinition);
		PropertiesByName.Add(propertyDefinition.GetName(), propertyDefinition);
	}

	#endregion

	#region Internal methods

	/// <summary>
	/// Gets the CssPropertyDefinition identified by the specified type.
	/// </summary>
	/// <param name="propertyType">The type of property definition to get.</param>
	/// <returns>Returns the found CssPropertyDefinition.</returns>
	public static CssPropertyDefinition Lookup(PropertyType propertyType)
	{
		// Going through GetPropertiesByType rather than the field makes the first Lookup set up
		// the definitions; an unknown type throws instead of returning null.
		return GetPropertiesByType()[propertyType];
	}

	/// <summary>
	/// Gets the CssPropertyDefinition identified by the specified property name.
	/// </summary>
	/// <param name="name">The name of the property definition to get.</param>
	/// <returns>Returns the found CssPropertyDefinition or null if the name is not
	///	supported.</returns>
	public static CssPropertyDefinition LookupByName(string name)
	{
		// Only lowercase allowed
		name = name.ToLower();
		// Matching depends on registered names being lowercase. For example, "Margin-Top" becomes
		// "margin-top" and matches only a definition whose GetName returned "margin-top". ToLower
		// uses the current culture, and a null name throws before any lookup.
		if (GetPropertiesByName().ContainsKey(name))
			return GetPropertiesByName()[name];
		// Unknown names give null here rather than an exception, which differs from Lookup.
		return null;
	}

	#endregion

	private partial class TypedCssProperty<T> : CssPropertyDefinition where T : CssProperty
	{
		/// <summary>
		/// Each constructor passes its arguments unchanged to the matching base constructor.
		/// </summary>
		internal TypedCssProperty(PropertyType propertyType, string propertyName, bool isInherited) : base(propertyType, propertyName, isInherited)
		{
		}

		/// <summary>
		/// The params array lets the caller list valid token types inline, for example (type,
		/// "name", false, TokenType.A, TokenType.B); with none given the array is empty rather than
		/// null.
		/// </summary>
		internal TypedCssProperty(PropertyType propertyType, string propertyName, bool isInherited, params TokenType[] validTokenTypes) : base(propertyType, propertyName, isInherited, validTokenTypes)
		{}

		/// <summary>
		/// C# picks this overload over the TokenType one by the element type of the trailing
		/// arguments, so passing PropertyType values declares a shorthand made of those properties.
		/// </summary>
		internal TypedCssProperty(PropertyType propertyType, string propertyName, bool isInherited, params PropertyType[] shorthandProperties)
			: base(propertyType, propertyName, isInherited, shorthandProperties)
		{}

		/// <summary>
		/// When both lists are needed, the shorthand properties must be passed as an explicit
		/// array, because only the final parameter can be params.
		/// </summary>
		internal TypedCssProperty(PropertyType propertyType, string propertyName, bool isInherited, PropertyType[] shorthandProperties, params TokenType[] validTokenTypes)
			: base(propertyType, propertyName, isInherited, shorthandProperties, validTokenTypes)
		{}
	}
}
