/*
 * Holds a field character type and a linked CellMargin, and turns them into two BRPrimaryConfig
 * entries with empty names: the type first, then the link.
 */
using System;
using System.Collections;
using System.ComponentModel;

internal class FieldRunBuilder : ElementBase
{
	private CellMargin wfl;

	/// <summary>
	/// Starts as NullValue, so an unset type still yields its entry.
	/// </summary>
	private WfldCharTypeProperty wfldTypeVal = WfldCharTypeProperty.NullValue;

	public WfldCharTypeProperty CharType
	{
		get
		{
			return wfldTypeVal;
		}

		set
		{
			wfldTypeVal = value;
		}
	}

	public CellMargin Link
	{
		get
		{
			return wfl;
		}

		set
		{
			wfl = value;
		}
	}

	public SecDataUnit[] GetMarkers()
	{
		return new SecDataUnit[0];
	}

	public BRPrimaryConfig[] BuildRuns()
	{
		ArrayList arrList = new ArrayList();
		// The casts pick the Enum and ElementBase constructor overloads.
		arrList.Add(new BRPrimaryConfig("", (Enum)wfldTypeVal));
		arrList.Add(new BRPrimaryConfig("", (ElementBase)wfl));

		return (BRPrimaryConfig[]) arrList.ToArray(typeof(BRPrimaryConfig));
	}

	/// <summary>
	/// Delegates to BuildRuns so both calls return the same entries.
	/// </summary>
	BRPrimaryConfig[] ElementBase.GetRuns()
	{
		return BuildRuns();
	}

	internal enum WfldCharTypeProperty
	{
		[Description("begin")]
		Begin = 0,
		[Description("separate")]
		Separate = 1,
		[Description("end")]
		End = 2,
		[Description("null value")]
		NullValue = 3,
	}
}
