/// <summary>
/// Presents one fixed row of a wrapped ArrayRange as a single-row range. Lookups, selection and
/// iteration are pinned to that stored row, while size, root, offset, depth and mode queries go
/// straight to the source. Selection and iteration move the source's cursor, so this view and the
/// source share its position.
/// </summary>
internal class OffsetView : ArrayRange {
    private ArrayRange source;

    private int row;

    private bool started;

    public OffsetView(ArrayRange range, int rowIndex) {
    	source = range;
    	row = rowIndex;
    }

    public int RowCount() {
    	return 1;
    }

    public int Total() {
    	return source.Total();
    }

    public int Extent() {
    	return source.Total();
    }

    public bool IsSingle() {
    	return source.Total() < 2;
    }

    public SlotKind Root() {
    	return source.Root();
    }

    public Expression Find(int rowIndex, int column) {
    	// The rowIndex argument is ignored, so Find(0, c) reads column c of the stored row.
    	return source.Find(row, column);
    }

    public void Reset() {
    	source.Reset();
    	started = false;
    }

    public bool Select(int rowIndex, int column) {
    	if (rowIndex != row)
    	{
    		return false;
    	}
    	started = true;
    	return source.Select(row, column);
    }

    public bool Validate() {
    	// The first call after construction or Reset selects column 0 of the stored row instead of
    	// advancing.
    	if (!started)
    	{
    		started = true;
    		if (!source.Select(row, 0))
    		{
    			return false;
    		}
    	}
    	else if (!source.Validate())
    	{
    		return false;
    	}
    	// The step is valid only while the source's base is at or before the stored row: with row
    	// 3, a base of 4 gives false.
    	return source.Base() <= row;
    }

    public Expression Current() {
    	return source.Current();
    }

    public int Base() {
    	return 0;
    }

    public int Offset() {
    	return source.Offset();
    }

    public ArrayRange Scope(int index) {
    	return this;
    }

    public ArrayRange Narrow(int column) {
    	if (Total() == 1)
    	{
    		return this;
    	}
    	// Find(0, column) resolves to the stored row, so the constant holds that row's cell.
    	return new ConstantExpression(Find(0, column));
    }

    public virtual int Rank() {
    	return 0;
    }

    public virtual int Width() {
    	return 0;
    }

    public virtual int Depth() {
    	return source.Depth();
    }

    public virtual int Mode() {
    	return source.Mode();
    }
}
