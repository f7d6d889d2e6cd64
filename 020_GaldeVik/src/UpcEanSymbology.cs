/*
 * UpcEan pattern table, shared as one instance built on first use and also the base of
 * UpcESymbology, which is why its constructor is protected internal. The constructor passes a
 * layout row and three floats to BarcodeTableBase and sets three-element left and center guards
 * and a five-element value pattern. It fills Parts with twenty patterns and Lines with ten, then
 * appends both to RightGroup. RangeSet builds nothing of its own and returns the ranges of
 * SymbolTable2's instance.
 */
using GaldeVik;

internal partial class UpcEanSymbology : BarcodeTableBase
{
    private static UpcEanSymbology zy;

	// The UPC/EAN patterns are the ones of the shared UPC-E table: the same L and G codes and guards.
	internal override PathList RangeSet()
	{
		return SymbolTable2.GetInstance().RangeSet();
	}

	internal override EncodingMode Orientation()
	{
		return EncodingMode.UpcEan;
	}

	/// <summary>
	/// The instance stored in zy is a plain UpcEanSymbology; UpcESymbology keeps its own in zz, so
	/// the two getters never return the same object.
	/// </summary>
	internal static UpcEanSymbology GetInstance()
	{
		if (zy == null)
		{
			zy = new UpcEanSymbology();
		}
		return zy;
	}

	protected internal UpcEanSymbology()
		: base(new int[8] { 59, 4, 1, 3, 3, 3, 3, 3 }, 4f, 1.7f, 5.2f)
	{
		LeftGroup().Clear();
		LeftGroup().Add(new BarPath(new int[3] { 1, 1, 1 }));
		Values().Clear();
		Values().Add(new BarPath(new int[5] { 1, 1, 1, 1, 1 }));
		CenterGroup().Clear();
		CenterGroup().Add(new BarPath(new int[3] { 1, 1, 1 }));
		Parts().Clear();
		// The first ten Parts equal the ten Lines patterns. The last ten are those same patterns
		// with their elements reversed, for example 3,2,1,1 becomes 1,1,2,3. Every one of the
		// twenty adds up to 7.
		Parts().Add(new BarPath(new int[4] { 3, 2, 1, 1 }));
		Parts().Add(new BarPath(new int[4] { 2, 2, 2, 1 }));
		Parts().Add(new BarPath(new int[4] { 2, 1, 2, 2 }));
		Parts().Add(new BarPath(new int[4] { 1, 4, 1, 1 }));
		Parts().Add(new BarPath(new int[4] { 1, 1, 3, 2 }));
		Parts().Add(new BarPath(new int[4] { 1, 2, 3, 1 }));
		Parts().Add(new BarPath(new int[4] { 1, 1, 1, 4 }));
		Parts().Add(new BarPath(new int[4] { 1, 3, 1, 2 }));
		Parts().Add(new BarPath(new int[4] { 1, 2, 1, 3 }));
		Parts().Add(new BarPath(new int[4] { 3, 1, 1, 2 }));
		Parts().Add(new BarPath(new int[4] { 1, 1, 2, 3 }));
		Parts().Add(new BarPath(new int[4] { 1, 2, 2, 2 }));
		Parts().Add(new BarPath(new int[4] { 2, 2, 1, 2 }));
		Parts().Add(new BarPath(new int[4] { 1, 1, 4, 1 }));
		Parts().Add(new BarPath(new int[4] { 2, 3, 1, 1 }));
		Parts().Add(new BarPath(new int[4] { 1, 3, 2, 1 }));
		Parts().Add(new BarPath(new int[4] { 4, 1, 1, 1 }));
		Parts().Add(new BarPath(new int[4] { 2, 1, 3, 1 }));
		Parts().Add(new BarPath(new int[4] { 3, 1, 2, 1 }));
		Parts().Add(new BarPath(new int[4] { 2, 1, 1, 3 }));
		Lines().Clear();
		Lines().Add(new BarPath(new int[4] { 3, 2, 1, 1 }));
		Lines().Add(new BarPath(new int[4] { 2, 2, 2, 1 }));
		Lines().Add(new BarPath(new int[4] { 2, 1, 2, 2 }));
		Lines().Add(new BarPath(new int[4] { 1, 4, 1, 1 }));
		Lines().Add(new BarPath(new int[4] { 1, 1, 3, 2 }));
		Lines().Add(new BarPath(new int[4] { 1, 2, 3, 1 }));
		Lines().Add(new BarPath(new int[4] { 1, 1, 1, 4 }));
		Lines().Add(new BarPath(new int[4] { 1, 3, 1, 2 }));
		Lines().Add(new BarPath(new int[4] { 1, 2, 1, 3 }));
		Lines().Add(new BarPath(new int[4] { 3, 1, 1, 2 }));
		// RightGroup is not cleared, so the twenty Parts entries come first and the ten Lines
		// entries follow. If RightGroup starts empty, the first Lines pattern sits at index 20.
		foreach (BarPath item in Parts())
		{
			RightGroup().Add(item);
		}
		foreach (BarPath item2 in Lines())
		{
			RightGroup().Add(item2);
		}
	}

	internal override int LeftIndex()
	{
		return 3;
	}

	internal override int LeftPadding()
	{
		return 5;
	}

	internal override int RightPadding()
	{
		return 3;
	}

	internal override int TopPadding()
	{
		return 4;
	}

	internal override int BottomPadding()
	{
		return 7;
	}

	internal override int Revision()
	{
		return 4;
	}
}
