/*
 * Represents the drop-initial-size property as a DropInitialSizeValue, built from parsed terms or
 * from a ready value. CreateDropInitialSize uses DropInitialSizeValue.CreateDefault() for the
 * default.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class DropInitialSizeProperty : PropertyBase<DropInitialSizeValue>
{
	internal DropInitialSizeProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.DropInitialSize, term, terms)
	{
	}

	internal DropInitialSizeProperty(DropInitialSizeValue value) : base(PropertyType.DropInitialSize, value)
	{
	}

	private DropInitialSizeProperty()
	{
	}

	internal override DropInitialSizeValue ParseValue(IList<CssTerm> terms)
	{
		ComponentValueReader reader = new ComponentValueReader(this.GetSourceTerm(), terms);
		// Wraps the reader's current term as constructed, with no ReadNext and no SetInitial call.
		return new DropInitialSizeValue(reader.GetCurrent());
	}

	protected override PropertyBase<DropInitialSizeValue> CreateEmpty()
	{
		// Supplies a blank instance of the same type to the base class through the private
		// constructor.
		return new DropInitialSizeProperty();
	}

	[SpecialName]
	public static DropInitialSizeProperty CreateDropInitialSize()
	{
		return new DropInitialSizeProperty(DropInitialSizeValue.CreateDefault());
	}
}
