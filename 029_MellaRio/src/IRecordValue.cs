/*
 * Pairs a read-only double value with its BIFF record type code.
 */
using MellaRio.Core.Parser.Biff_Records;

internal interface IRecordValue
{
	double Value
	{
		get;
	}

	TBIFFRecord TypeCode
	{
		get;
	}
}
