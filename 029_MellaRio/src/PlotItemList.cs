/// <summary>
/// Stores items in a CollectionBase list, read back as IRecordReader or cast to ChartView.
/// </summary>
internal class PlotItemList : System.Collections.CollectionBase, ICellCollection
{
	public IRecordReader this[int index]
	{
		get
		{
			return (IRecordReader)InnerList[index];
		}
	}

	internal ChartView GetItem(int index)
	{
		return (ChartView)InnerList[index];
	}

	public void Add(IRecordReader item)
	{
		InnerList.Add(item);
	}
}
