/*
 * Holds a byte array behind a read-write property and reports its length, treating a missing array
 * as having length zero.
 */
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Converter.Office.DrawingML;
using MellaRio.Core.Converter.Official;
using MellaRio.Core.Converter.Office.OMath;
using MellaRio.Core.Converter.Spreadsheet.XLS;
using MellaRio.Core.Converter.Office.Common;
using MellaRio.Core.Converter.Office.CtrlProp;
using System.Runtime.CompilerServices;
using MellaRio.Core.Converter.Office.Security;
using MellaRio.Core.Converter.Office.DrawingML.Diagram;
using MellaRio.Core.Converter.Spreadsheet.NonStandard;

internal partial class ByteBuffer
{
	private byte[] data;

	internal byte[] Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	/// <summary>
	/// Returns 0 when no array is set, so callers can read a length without checking for null
	/// first.
	/// </summary>
	internal int DataLength
	{
		get
		{
			if (Data != null)
			{
				return Data.Length;
			}
			return 0;
		}
	}
}
