/*
 * Values run 1–5 in sequence; Deleted equals Cloned|Imported, so these are not flags.
 */
using System;

namespace LanvoDex.General.Paper.Dom
{
    internal enum OperationType : Byte
	{
		Cloned			= 0x01,
		Imported		   	= 0x02,
		Deleted				= 0x03,
		Renamed				= 0x04,
		Adopted		     	= 0x05
	}
}
