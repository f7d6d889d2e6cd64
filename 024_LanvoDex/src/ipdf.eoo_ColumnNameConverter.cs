using System.Text;

internal class ColumnNameConverter : LineList
{
	public ColumnNameConverter(ConverterContext context) : base(context)
	{
	}

	public override string __n5feceb66ffc86f38d952786c(int index)
	{
		if(index <= 0)
		return this.qvd().wmq().qvd(index);
		StringBuilder builder = new StringBuilder();
		int count = this.qvd().wmo().Count;
		int position = index % count;
		int repeat = (index - 1) / count;
		do
		{
			builder.Append(this.qvd().wmo()[position]);
			repeat--;
		}
		while(repeat >= 0);
		return builder.ToString();
	}
}
