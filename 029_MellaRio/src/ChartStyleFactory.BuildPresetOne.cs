/*
 * Builds six fixed table styles, one per static method, each returned as a new NamedStyle that is
 * filled with CellFormat7 effects. Every method follows the same path: it creates the effects one
 * by one, stores each in a local array at a running index, and sets up that effect through
 * PatternKind, SetRangeValue, SetCustomValue and Rules().SetEnabled. It then creates the
 * NamedStyle, taking its name from RecordTableEnumerator.GetText, and adds the stored effects in
 * reverse order of creation, each under its own CommentKind. The methods share no state and can be
 * called in any order.
 */
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Class designed with an intent to hold effect lists for the intenal predefined 
/// chart styles.
/// </summary>
internal partial class ChartStyleFactory
{
	#region Static Fields and Methods

	/// <summary>
	/// Creates twelve effects, all tied to theme index 9, and returns a NamedStyle holding all of
	/// them. Unlike the other five methods, it adds no TotalRow entry and instead adds
	/// SecondColumnStripe, FirstTotalCell and FirstColumnSubheading entries. The context passed in
	/// is given to each CellFormat7 constructor and also supplies context.rix() for the NamedStyle,
	/// so the same context must be used for the style and its effects.
	/// </summary>
	internal static NamedStyle BuildPresetOne( WorkbookContext context )
	{
		// Holds the effect currently being set up. It can start as null only because CellFormat7
		// is a reference type, and for the same reason every later call on this variable also
		// changes the object already stored in the array.
		CellFormat7 elementEffect = null;
		// The length of 12 matches exactly the twelve constructions below. Adding a thirteenth
		// "new CellFormat7" without enlarging the array makes elementEffects[j++] throw
		// IndexOutOfRangeException at j = 12.
		CellFormat7[] elementEffects = new CellFormat7[ 12 ];
		// Write cursor for the array. Each construction stores at j and then increments it, so the
		// first effect lands at index 0 and the last at index 11, leaving j at 12.
		int j = 0;

		elementEffect = new CellFormat7( context );
		// The effect goes into the array before any setter is called. This order works only
		// because the array slot and the variable point to the same object.
		elementEffects[ j++ ] = elementEffect;

		// Sets a solid pattern and then fills slots 1 and 2 with the same theme index and the same
		// double. Slot 0 is left unset for this effect.
		elementEffect.PatternKind( FillPattern3.Solid );
		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 9, ( -0.249977111117893d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 9, ( -0.249977111117893d ) );
		// Starts the second effect. No further calls reach the first effect after this point,
		// because the variable now refers to the new object.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		// The second, third, fourth and sixth effects all follow this pattern: rules enabled, plus
		// slot 0 set to theme index 0 with a zero double. Nothing else is configured on them.
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0 );
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0 );
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0 );
		// The fifth effect does not call PatternKind or Rules(). It sets only slot 0, using theme
		// index 9 and a positive double, whereas the rule-enabled effects around it use 0 for both
		// values.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 9,
			( 0.7999816888943144d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0 );
		// The seventh and eighth effects are configured identically: solid pattern, with slots 1
		// and 2 at the same positive double. They are still two separate objects, so a change to
		// one does not affect the other.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.PatternKind(
			FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 9,
			( 0.3999755851924192d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 9,
			( 0.3999755851924192d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.PatternKind(
			FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 9,
			( 0.3999755851924192d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 9,
			( 0.3999755851924192d ) );

		// The ninth effect reuses the negative double from the first effect on slots 1 and 2, with
		// a solid pattern.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.PatternKind(
			FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 9,
			( -0.249977111117893d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 9,
			( -0.249977111117893d ) );

		// The tenth effect is the only rule-enabled one here that also gets a custom value. That
		// value goes into slot 5, with theme index 0 and a zero double.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0 );

		// Declared partway through the method but used four times: by the three SetCustomValue
		// calls and for the style name. Changing it changes the text argument in all four places
		// at once.
		const int num = 6;
		elementEffect.SetCustomValue( 5,
			RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 0, 0 );

		// The eleventh effect combines a solid fill on slots 1 and 2 with a custom value in slot
		// 0. Range slots and custom slots are separate calls, so slot 0 here is not the same
		// setting as a SetRangeValue slot 0.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.PatternKind(
			FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 9,
			( -0.249977111117893d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 9,
			( -0.249977111117893d ) );

		elementEffect.SetCustomValue(
			0, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 0, 0 );

		// The twelfth effect sets range slot 0 before calling PatternKind, then sets slots 1 and 2
		// with a zero offset, and then adds custom slot 8. It is the effect that ends up at index
		// 11.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 9,
			( 0.7999816888943144d ) );

		elementEffect.PatternKind(
			FillPattern3.Solid );

		// The literal 0 is an int, and it converts implicitly to the double parameter, just as the
		// 0d used elsewhere does.
		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 9, ( 0 ) );
		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 9, ( 0 ) );

		elementEffect.SetCustomValue( 8,
			RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 0, 0 );

		// The style is created only after all twelve effects exist. Its name comes from the same
		// GetText call, with the same num, that the custom values use.
		NamedStyle rv = new NamedStyle( context.rix(),
			RecordTableEnumerator.GetText( "", num ) );

		// Entries are added from the highest index down, so the effect created last becomes
		// WholeTable. For example, elementEffects[11] is the effect from the twelfth construction
		// (custom slot 8), and elementEffects[10] is the eleventh. Every entry passes 1 as its
		// second argument.
		rv.AddEntry( CommentKind.WholeTable, 1, elementEffects[ 11 ] );
		rv.AddEntry( CommentKind.FirstHeaderCell, 1, elementEffects[ 10 ] );
		rv.AddEntry( CommentKind.PageFieldItems, 1, elementEffects[ 9 ] );
		rv.AddEntry( CommentKind.SecondColumnStripe, 1, elementEffects[ 8 ] );
		rv.AddEntry( CommentKind.SecondRowStripe, 1, elementEffects[ 7 ] );
		rv.AddEntry( CommentKind.LastColumn, 1, elementEffects[ 6 ] );
		rv.AddEntry( CommentKind.FirstTotalCell, 1, elementEffects[ 5 ] );
		rv.AddEntry( CommentKind.BlankRow, 1, elementEffects[ 4 ] );
		rv.AddEntry( CommentKind.FirstColumnSubheading, 1, elementEffects[ 3 ] );
		rv.AddEntry( CommentKind.ThirdRowSubheading, 1, elementEffects[ 2 ] );
		rv.AddEntry( CommentKind.PageFieldLabels, 1, elementEffects[ 1 ] );
		// Index 0, the first effect created (solid fill, slots 1 and 2), is added last and becomes
		// HeaderRow. Reordering the constructions above moves effects between CommentKinds without
		// any error.
		rv.AddEntry( CommentKind.HeaderRow, 1, elementEffects[ 0 ] );

		// Each call returns a freshly built style. Nothing is cached, so two calls give two
		// independent NamedStyle objects.
		return rv;
	}


	/// <summary>
	/// Creates ten effects tied to theme index 5 and returns them as a NamedStyle under ten
	/// CommentKinds, ending with TotalRow. BuildPresetThree through BuildPresetSix repeat this
	/// exact sequence of calls and offsets, changing only the theme index passed to every colour
	/// call and the value of num. A structural change made here therefore has to be copied into all
	/// four of them.
	/// </summary>
	internal static NamedStyle BuildPresetTwo( WorkbookContext context )
	{
		CellFormat7 elementEffect = null;
		// Ten constructions follow, matching the length of 10. The cursor j ends at 10.
		CellFormat7[] elementEffects = new CellFormat7[ 10 ];
		int j = 0;

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		// In this first effect, range slot 0 uses theme index 0 with zero, while slots 1 and 2 use
		// theme index 5 with a negative double after the solid pattern is set.
		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0d );
		elementEffect.PatternKind( FillPattern3.Solid );
		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 5,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 5,
			( -0.499984740745262d ) );

		// Used for every custom value here and for the style name.
		const int num = 1;
		// Custom slot 7 repeats the same theme index and negative double as range slots 1 and 2.
		elementEffect.SetCustomValue( 7,
			RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 5,
			( -0.499984740745262d ) );

		// The second effect matches the first call for call and adds only
		// Rules().SetEnabled(true). That makes it a separate object with one extra setting.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0d );

		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 5,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 5,
			( -0.499984740745262d ) );

		elementEffect.SetCustomValue( 7, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 5,
			( -0.499984740745262d ) );

		// The third effect enables rules and sets range slot 0 to theme index 1 with zero, and
		// nothing more.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0d );

		// The fourth effect fills slots 1 and 2 with one positive double, then puts a smaller
		// positive double in custom slots 5 and 0. The two groups use different values on purpose
		// of the code, so they are set in separate calls.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0d );

		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 5,
			( 0.7999816888943144d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 5,
			( 0.7999816888943144d ) );

		elementEffect.SetCustomValue( 5, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 5,
			( 0.3999755851924192d ) );

		elementEffect.SetCustomValue( 0, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 5,
			( 0.3999755851924192d ) );

		// The fifth effect enables rules, sets range slot 0 to theme index 1, and sets custom slot
		// 0 to the same positive double the fourth effect used for its fill.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0d );

		elementEffect.SetCustomValue( 0, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 5,
			( 0.7999816888943144d ) );

		// The sixth effect does not call PatternKind, Rules() or SetRangeValue. It sets only
		// custom slots 3 and 4 to the same value.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.SetCustomValue( 3, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 5,
			( 0.7999816888943144d ) );

		elementEffect.SetCustomValue( 4, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 5,
			( 0.7999816888943144d ) );

		// The seventh effect has a solid fill on slots 1 and 2 with the smaller positive double,
		// and sets no slot 0 or custom values.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 5,
			( 0.3999755851924192d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 5,
			( 0.3999755851924192d ) );

		// The eighth and ninth effects share the rule flag, a zero slot 0 and the negative fill on
		// slots 1 and 2. They differ only in the two custom values the ninth adds.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0 );
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 5,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 5,
			( -0.499984740745262d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0 );
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 5,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 5,
			( -0.499984740745262d ) );

		// Custom slot 0 gets a zero offset, and then slot 7 gets the negative offset. The two
		// calls target different slots, so neither overwrites the other.
		elementEffect.SetCustomValue( 0, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 5,
			( 0 ) );

		elementEffect.SetCustomValue( 7,
			RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 5,
			( -0.499984740745262d ) );

		// The tenth effect, stored at index 9, sets range slot 0 to theme index 1 without enabling
		// rules. It uses a middle positive double for the fill and a larger one for custom slot 7.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0 );
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 5,
			( 0.5999938962981048d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 5,
			( 0.5999938962981048d ) );

		elementEffect.SetCustomValue( 7,
			RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 5,
			( 0.7999816888943144d ) );

		// The name is built from num = 1 in the same way the custom values are. Changing num
		// renames the style as well as changing their text.
		NamedStyle rv = new NamedStyle( context.rix(),
			RecordTableEnumerator.GetText( "", num ) );

		// The mapping is again reversed. elementEffects[9], the tenth effect, becomes WholeTable,
		// and elementEffects[0] becomes TotalRow. With ten kinds there are no SecondColumnStripe,
		// FirstTotalCell or FirstColumnSubheading entries.
		rv.AddEntry( CommentKind.WholeTable, 1, elementEffects[ 9 ] );
		rv.AddEntry( CommentKind.FirstHeaderCell, 1, elementEffects[ 8 ] );
		rv.AddEntry( CommentKind.PageFieldItems, 1, elementEffects[ 7 ] );
		rv.AddEntry( CommentKind.SecondRowStripe, 1, elementEffects[ 6 ] );
		rv.AddEntry( CommentKind.LastColumn, 1, elementEffects[ 5 ] );
		rv.AddEntry( CommentKind.BlankRow, 1, elementEffects[ 4 ] );
		rv.AddEntry( CommentKind.ThirdRowSubheading, 1, elementEffects[ 3 ] );
		rv.AddEntry( CommentKind.PageFieldLabels, 1, elementEffects[ 2 ] );
		rv.AddEntry( CommentKind.HeaderRow, 1, elementEffects[ 1 ] );
		rv.AddEntry( CommentKind.TotalRow, 1, elementEffects[ 0 ] );

		// Returns a new style. The local array goes out of scope, and the effects stay reachable
		// only through the entries added to the style.
		return rv;
	}


	/// <summary>
	/// Uses the same ten-effect layout as BuildPresetTwo, but with theme index 6 in every colour
	/// call and num = 6. The offsets, slots, rule flags and CommentKind mapping are unchanged.
	/// </summary>
	internal static NamedStyle BuildPresetThree( WorkbookContext context )
	{
		CellFormat7 elementEffect = null;
		CellFormat7[] elementEffects = new CellFormat7[ 10 ];
		int j = 0;

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0d );
		elementEffect.PatternKind( FillPattern3.Solid );
		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 6,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 6,
			( -0.499984740745262d ) );

		// Has the same value as num in BuildPresetOne and BuildPresetFive, so their GetText calls
		// receive identical arguments.
		const int num = 6;
		elementEffect.SetCustomValue( 7,
			RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 6,
			( -0.499984740745262d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0d );

		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 6,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 6,
			( -0.499984740745262d ) );

		elementEffect.SetCustomValue( 7, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 6,
			( -0.499984740745262d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0d );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0d );

		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 6,
			( 0.7999816888943144d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 6,
			( 0.7999816888943144d ) );

		elementEffect.SetCustomValue( 5, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 6,
			( 0.3999755851924192d ) );

		elementEffect.SetCustomValue( 0, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 6,
			( 0.3999755851924192d ) );

		// As in every preset with this layout, the fifth effect reuses the fourth effect's fill
		// double as its custom slot 0 value.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0d );

		elementEffect.SetCustomValue( 0, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 6,
			( 0.7999816888943144d ) );

		// Sets only custom slots 3 and 4. Like every effect, it is stored at the current j before
		// these calls.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.SetCustomValue( 3, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 6,
			( 0.7999816888943144d ) );

		elementEffect.SetCustomValue( 4, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 6,
			( 0.7999816888943144d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 6,
			( 0.3999755851924192d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 6,
			( 0.3999755851924192d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0 );
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 6,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 6,
			( -0.499984740745262d ) );

		// This is the ninth effect, which ends up mapped to FirstHeaderCell.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0 );
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 6,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 6,
			( -0.499984740745262d ) );

		elementEffect.SetCustomValue( 0, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 6,
			( 0 ) );

		elementEffect.SetCustomValue( 7,
			RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 6,
			( -0.499984740745262d ) );

		// This is the tenth and last effect, which becomes WholeTable below.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0 );
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 6,
			( 0.5999938962981048d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 6,
			( 0.5999938962981048d ) );

		elementEffect.SetCustomValue( 7,
			RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 6,
			( 0.7999816888943144d ) );

		// The style name depends only on num, not on the theme index, so it is independent of the
		// colour changes that set this preset apart from BuildPresetTwo.
		NamedStyle rv = new NamedStyle( context.rix(),
			RecordTableEnumerator.GetText( "", num ) );

		// Same reversed mapping as BuildPresetTwo: index 9 goes to WholeTable and index 0 to
		// TotalRow.
		rv.AddEntry( CommentKind.WholeTable, 1, elementEffects[ 9 ] );
		rv.AddEntry( CommentKind.FirstHeaderCell, 1, elementEffects[ 8 ] );
		rv.AddEntry( CommentKind.PageFieldItems, 1, elementEffects[ 7 ] );
		rv.AddEntry( CommentKind.SecondRowStripe, 1, elementEffects[ 6 ] );
		rv.AddEntry( CommentKind.LastColumn, 1, elementEffects[ 5 ] );
		rv.AddEntry( CommentKind.BlankRow, 1, elementEffects[ 4 ] );
		rv.AddEntry( CommentKind.ThirdRowSubheading, 1, elementEffects[ 3 ] );
		rv.AddEntry( CommentKind.PageFieldLabels, 1, elementEffects[ 2 ] );
		rv.AddEntry( CommentKind.HeaderRow, 1, elementEffects[ 1 ] );
		rv.AddEntry( CommentKind.TotalRow, 1, elementEffects[ 0 ] );

		return rv;
	}


	/// <summary>
	/// Uses the same ten-effect layout as BuildPresetTwo, with theme index 7 in every colour call
	/// and num = 5.
	/// </summary>
	internal static NamedStyle BuildPresetFour( WorkbookContext context )
	{
		CellFormat7 elementEffect = null;
		CellFormat7[] elementEffects = new CellFormat7[ 10 ];
		int j = 0;

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0d );
		elementEffect.PatternKind( FillPattern3.Solid );
		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 7,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 7,
			( -0.499984740745262d ) );

		// Used for all custom values and for the style name in this method.
		const int num = 5;
		elementEffect.SetCustomValue( 7,
			RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 7,
			( -0.499984740745262d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0d );

		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 7,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 7,
			( -0.499984740745262d ) );

		elementEffect.SetCustomValue( 7, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 7,
			( -0.499984740745262d ) );

		// The third effect enables rules and sets only range slot 0 to theme index 1. It becomes
		// PageFieldLabels.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0d );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0d );

		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 7,
			( 0.7999816888943144d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 7,
			( 0.7999816888943144d ) );

		elementEffect.SetCustomValue( 5, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 7,
			( 0.3999755851924192d ) );

		elementEffect.SetCustomValue( 0, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 7,
			( 0.3999755851924192d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0d );

		elementEffect.SetCustomValue( 0, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 7,
			( 0.7999816888943144d ) );

		// Sets only custom slots 3 and 4, and becomes BlankRow in the mapping below.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.SetCustomValue( 3, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 7,
			( 0.7999816888943144d ) );

		elementEffect.SetCustomValue( 4, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 7,
			( 0.7999816888943144d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 7,
			( 0.3999755851924192d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 7,
			( 0.3999755851924192d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0 );
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 7,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 7,
			( -0.499984740745262d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0 );
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 7,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 7,
			( -0.499984740745262d ) );

		elementEffect.SetCustomValue( 0, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 7,
			( 0 ) );

		elementEffect.SetCustomValue( 7,
			RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 7,
			( -0.499984740745262d ) );

		// The tenth effect sets range slot 0 to theme index 1 before the solid pattern, matching
		// the order used in the other presets with this layout.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0 );
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 7,
			( 0.5999938962981048d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 7,
			( 0.5999938962981048d ) );

		elementEffect.SetCustomValue( 7,
			RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 7,
			( 0.7999816888943144d ) );

		// Created only once all ten effects are stored, so every index used below already holds an
		// effect.
		NamedStyle rv = new NamedStyle( context.rix(),
			RecordTableEnumerator.GetText( "", num ) );

		// elementEffects[9] becomes WholeTable and elementEffects[0] becomes TotalRow, as in the
		// other ten-effect presets.
		rv.AddEntry( CommentKind.WholeTable, 1, elementEffects[ 9 ] );
		rv.AddEntry( CommentKind.FirstHeaderCell, 1, elementEffects[ 8 ] );
		rv.AddEntry( CommentKind.PageFieldItems, 1, elementEffects[ 7 ] );
		rv.AddEntry( CommentKind.SecondRowStripe, 1, elementEffects[ 6 ] );
		rv.AddEntry( CommentKind.LastColumn, 1, elementEffects[ 5 ] );
		rv.AddEntry( CommentKind.BlankRow, 1, elementEffects[ 4 ] );
		rv.AddEntry( CommentKind.ThirdRowSubheading, 1, elementEffects[ 3 ] );
		rv.AddEntry( CommentKind.PageFieldLabels, 1, elementEffects[ 2 ] );
		rv.AddEntry( CommentKind.HeaderRow, 1, elementEffects[ 1 ] );
		rv.AddEntry( CommentKind.TotalRow, 1, elementEffects[ 0 ] );

		return rv;
	}


	/// <summary>
	/// Uses the same ten-effect layout as BuildPresetTwo, with theme index 8 in every colour call
	/// and num = 6.
	/// </summary>
	internal static NamedStyle BuildPresetFive( WorkbookContext context )
	{
		CellFormat7 elementEffect = null;
		CellFormat7[] elementEffects = new CellFormat7[ 10 ];
		int j = 0;

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0d );
		elementEffect.PatternKind( FillPattern3.Solid );
		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 8,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 8,
			( -0.499984740745262d ) );

		// Has the same value as in BuildPresetOne and BuildPresetThree.
		const int num = 6;
		elementEffect.SetCustomValue( 7,
			RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 8,
			( -0.499984740745262d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0d );

		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 8,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 8,
			( -0.499984740745262d ) );

		elementEffect.SetCustomValue( 7, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 8,
			( -0.499984740745262d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0d );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0d );

		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 8,
			( 0.7999816888943144d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 8,
			( 0.7999816888943144d ) );

		elementEffect.SetCustomValue( 5, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 8,
			( 0.3999755851924192d ) );

		elementEffect.SetCustomValue( 0, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 8,
			( 0.3999755851924192d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0d );

		elementEffect.SetCustomValue( 0, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 8,
			( 0.7999816888943144d ) );

		// Custom slots 3 and 4 only. There is no PatternKind call here, unlike the effects on
		// either side.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.SetCustomValue( 3, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 8,
			( 0.7999816888943144d ) );

		elementEffect.SetCustomValue( 4, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 8,
			( 0.7999816888943144d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 8,
			( 0.3999755851924192d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 8,
			( 0.3999755851924192d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0 );
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 8,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 8,
			( -0.499984740745262d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0 );
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 8,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 8,
			( -0.499984740745262d ) );

		elementEffect.SetCustomValue( 0, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 8,
			( 0 ) );

		elementEffect.SetCustomValue( 7,
			RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 8,
			( -0.499984740745262d ) );

		// The last effect created here is the one stored at index 9.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0 );
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 8,
			( 0.5999938962981048d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 8,
			( 0.5999938962981048d ) );

		elementEffect.SetCustomValue( 7,
			RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 8,
			( 0.7999816888943144d ) );

		// Both the name and the custom values here come from GetText("", 6).
		NamedStyle rv = new NamedStyle( context.rix(),
			RecordTableEnumerator.GetText( "", num ) );

		// Uses the same reversed ten-entry mapping as the other presets with this layout.
		rv.AddEntry( CommentKind.WholeTable, 1, elementEffects[ 9 ] );
		rv.AddEntry( CommentKind.FirstHeaderCell, 1, elementEffects[ 8 ] );
		rv.AddEntry( CommentKind.PageFieldItems, 1, elementEffects[ 7 ] );
		rv.AddEntry( CommentKind.SecondRowStripe, 1, elementEffects[ 6 ] );
		rv.AddEntry( CommentKind.LastColumn, 1, elementEffects[ 5 ] );
		rv.AddEntry( CommentKind.BlankRow, 1, elementEffects[ 4 ] );
		rv.AddEntry( CommentKind.ThirdRowSubheading, 1, elementEffects[ 3 ] );
		rv.AddEntry( CommentKind.PageFieldLabels, 1, elementEffects[ 2 ] );
		rv.AddEntry( CommentKind.HeaderRow, 1, elementEffects[ 1 ] );
		rv.AddEntry( CommentKind.TotalRow, 1, elementEffects[ 0 ] );

		return rv;
	}


	/// <summary>
	/// Uses the same ten-effect layout as BuildPresetTwo, with theme index 9 in every colour call
	/// and num = 12. It uses the same theme index as BuildPresetOne but a different layout and a
	/// different num.
	/// </summary>
	internal static NamedStyle BuildPresetSix( WorkbookContext context )
	{
		CellFormat7 elementEffect = null;
		CellFormat7[] elementEffects = new CellFormat7[ 10 ];
		int j = 0;

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0d );
		elementEffect.PatternKind( FillPattern3.Solid );
		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 9,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 9,
			( -0.499984740745262d ) );

		// The only preset that uses 12 for num.
		const int num = 12;
		elementEffect.SetCustomValue( 7,
			RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 9,
			( -0.499984740745262d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0d );

		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 9,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 9,
			( -0.499984740745262d ) );

		elementEffect.SetCustomValue( 7, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 9,
			( -0.499984740745262d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0d );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0d );

		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 9,
			( 0.7999816888943144d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 9,
			( 0.7999816888943144d ) );

		elementEffect.SetCustomValue( 5, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 9,
			( 0.3999755851924192d ) );

		elementEffect.SetCustomValue( 0, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 9,
			( 0.3999755851924192d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0d );

		elementEffect.SetCustomValue( 0, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 9,
			( 0.7999816888943144d ) );

		// The sixth effect again sets only custom slots 3 and 4, and ends up at BlankRow.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.SetCustomValue( 3, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 9,
			( 0.7999816888943144d ) );

		elementEffect.SetCustomValue( 4, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 9,
			( 0.7999816888943144d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 9,
			( 0.3999755851924192d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 9,
			( 0.3999755851924192d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0 );
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 9,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 9,
			( -0.499984740745262d ) );

		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;
		elementEffect.Rules().SetEnabled( true );

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 0, 0 );
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 9,
			( -0.499984740745262d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 9,
			( -0.499984740745262d ) );

		elementEffect.SetCustomValue( 0, RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 9,
			( 0 ) );

		elementEffect.SetCustomValue( 7,
			RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 9,
			( -0.499984740745262d ) );

		// The tenth effect, which is mapped to WholeTable.
		elementEffect = new CellFormat7( context );
		elementEffects[ j++ ] = elementEffect;

		elementEffect.SetRangeValue( 0, FormulaErrorKind.Theme, 1, 0 );
		elementEffect.PatternKind( FillPattern3.Solid );

		elementEffect.SetRangeValue( 1, FormulaErrorKind.Theme, 9,
			( 0.5999938962981048d ) );

		elementEffect.SetRangeValue( 2, FormulaErrorKind.Theme, 9,
			( 0.5999938962981048d ) );

		elementEffect.SetCustomValue( 7,
			RecordTableEnumerator.GetText( "", num ), FormulaErrorKind.Theme, 9,
			( 0.7999816888943144d ) );

		// The name comes from GetText with num = 12, with the same empty first argument used
		// everywhere in this class.
		NamedStyle rv = new NamedStyle( context.rix(),
			RecordTableEnumerator.GetText( "", num ) );

		// The reversed mapping puts the tenth effect at WholeTable and the first at TotalRow.
		rv.AddEntry( CommentKind.WholeTable, 1, elementEffects[ 9 ] );
		rv.AddEntry( CommentKind.FirstHeaderCell, 1, elementEffects[ 8 ] );
		rv.AddEntry( CommentKind.PageFieldItems, 1, elementEffects[ 7 ] );
		rv.AddEntry( CommentKind.SecondRowStripe, 1, elementEffects[ 6 ] );
		rv.AddEntry( CommentKind.LastColumn, 1, elementEffects[ 5 ] );
		rv.AddEntry( CommentKind.BlankRow, 1, elementEffects[ 4 ] );
		rv.AddEntry( CommentKind.ThirdRowSubheading, 1, elementEffects[ 3 ] );
		rv.AddEntry( CommentKind.PageFieldLabels, 1, elementEffects[ 2 ] );
		rv.AddEntry( CommentKind.HeaderRow, 1, elementEffects[ 1 ] );
		rv.AddEntry( CommentKind.TotalRow, 1, elementEffects[ 0 ] );

		// Returns a new NamedStyle that no other call shares.
		return rv;
	}

	#endregion
}
