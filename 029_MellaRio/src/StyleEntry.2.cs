#region Using
using System;
#endregion

internal partial class StyleEntry
{
	internal int Index;
	internal RecordPayload Payload;
	internal LineFormat Key;

	#region Static
	internal static StyleEntry FromCell(SheetShape xf)
	{
		StyleEntry cfExt = new StyleEntry();
		if(!xf.IsMirrored())
		{
			cfExt.Payload = RecordPayload.acjm(xf);
		}
		else
		{
			cfExt.Key = LineFormat.Build(xf);
		}

		return cfExt;
	}

	internal static bool IsSameEntry(StyleEntry first, StyleEntry second)
	{
		if(first == null && second == null)
			return true;
		if(first == null)
			return false;
		if(second == null)
			return false;

		if(!RecordPayload.acjm(first.Payload, second.Payload))
			return false;

		if(!LineFormat.IsEqualTo(first.Key, second.Key))
			return false;

		return true;
	}
	#endregion  
}
