/*
 * Property-spec kinds on a uint, where INVALID is uint's maximum value.
 */
using System;

namespace Spire.CompoundFile.XLS.Native
{
	[CLSCompliant(false)]
	internal enum PRSPEC : uint
	{
		PRSPEC_INVALID	= unchecked((uint)-1),
		PRSPEC_LPWSTR   = 0,
		PRSPEC_PROPID	= 1
	}

}
