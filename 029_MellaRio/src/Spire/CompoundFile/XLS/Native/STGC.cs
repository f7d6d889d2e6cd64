/*
 * Storage commit options as a flag set, so values can be combined, for example OVERWRITE with
 * CONSOLIDATE gives 0x9.
 */
using System;

namespace Spire.CompoundFile.XLS.Native
{
    [Flags]
	internal enum STGC
	{
		STGC_DEFAULT                        =	0,
		STGC_OVERWRITE                      =	0x1,
		STGC_ONLYIFCURRENT                  =	0x2,
		STGC_DANGEROUSLYCOMMITMERELYTODISKCACHE =	0x4,
		STGC_CONSOLIDATE                    =	0x8,
	}

}
