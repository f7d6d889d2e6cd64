/*
 * Record with address, caption, label, detail, comment, rank and target style, plus a list of
 * names searched by exact match.
 */
using System.Collections;

internal partial class ReferenceRecord
{
	internal string Address;

	internal string Caption;

	internal string Label;

	internal string Detail;

	internal string Comment;

	internal int Rank;

	internal CellStyle8 Target;

	internal ArrayList Names = new ArrayList();

	/// <summary>
	/// Case-sensitive ordinal comparison; an empty list returns false.
	/// </summary>
	internal bool ContainsName(string A_0)
	{
		int count = Names.Count;
		for (int i = 0; i < count; i++)
		{
			string text = (string)Names[i];
			if (text == A_0)
			{
				return true;
			}
		}
		return false;
	}
}
