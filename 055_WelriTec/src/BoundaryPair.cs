/// <summary>
/// Cell index
/// </summary>
internal class BoundaryPair
{

	/// <summary>
	/// column index
	/// </summary>
	private Boundary nextColl;
	/// <summary>
	/// Row index
	/// </summary>
	private Boundary prevRow;

	/// <summary>
	/// Constructs an initialized cell index
	/// </summary>
	/// <param name="row">Row index</param>
	/// <param name="col">column index</param>
	internal BoundaryPair(Boundary row, Boundary col)
	{
		this.prevRow = row;
		this.nextColl = col;
	}

	/// <summary>
	/// Gets or Sets the row index.
	/// </summary>
	internal Boundary Start()
	{
		return prevRow;
	}
	internal void SetStart(Boundary value)
	{
		prevRow = value;
	}
	/// <summary>
	/// Gets or Sets the column index.
	/// </summary>
	internal Boundary End()
	{
		return nextColl;
	}
	internal void SetEnd(Boundary value)
	{
		nextColl = value;
	}
	/// <summary>
	/// Gets the cell data
	/// </summary>
	/// <returns>The cell data</returns>
	public string ToString2()
	{
		return string.Format("R:{0} C:{1}", this.Start().ToString(), this.End().ToString());
	}

	public override string ToString()
	{
		return this.ToString2();
	}
}
