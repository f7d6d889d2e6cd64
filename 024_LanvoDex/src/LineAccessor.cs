/// <summary>
/// Returns entry index from qvd().wmo(), offset by qvd().wmn(), when index falls inside that list's
/// range; otherwise delegates to qvd().wmq().qvd(index).
/// </summary>
internal class LineAccessor : LineList
{
	public LineAccessor(ConverterContext document) : base(document)
	{
	}

	public override string __n5feceb66ffc86f38d952786c(int index)
	{
		if (index >= this.qvd().wmn() && index < this.qvd().wmo().Count + this.qvd().wmn())
			return this.qvd().wmo()[index - this.qvd().wmn()];
		return this.qvd().wmq().qvd(index);
	}
}
