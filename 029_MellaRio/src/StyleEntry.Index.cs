#region Using
using System;
#endregion

internal partial class StyleEntry
{
	internal int Index;
#if MELLARIO_SHEETSHAPE_UNUSED // the CF extension payload (RecordPayload, declared nowhere), set only by FromCell (under #if)
	internal RecordPayload Payload;
#endif
	internal LineFormat Key;

	#region Static
#if MELLARIO_SHEETSHAPE_UNUSED // reads the cell format SheetShape (out, reached by nothing built); its one caller RecordWriter.WriteRecords is under #if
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
#endif

#if MELLARIO_SHEETSHAPE_UNUSED // compares the payload above; called by no file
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
#endif
	#endregion  
}
