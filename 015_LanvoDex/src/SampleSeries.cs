/// <summary>
/// Series of doubles of which only the first count are used; ToString joins those with tabs,
/// without a trailing tab.
/// </summary>
internal class SampleSeries
{
	private double[] values;

	private int count;

	public override string ToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < count; i++)
		{
			stringBuilder.Append(values[i]);
			if (i != count - 1)
			{
				stringBuilder.Append('\t');
			}
		}
		return stringBuilder.ToString();
	}

	internal int GetCount()
	{
		return count;
	}

	internal double GetValue(int index)
	{
		return values[index];
	}
}
