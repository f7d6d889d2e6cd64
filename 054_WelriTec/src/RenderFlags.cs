/*
 * Flags enum of bits 1, 2 and 4 for IRenderSettings; zero has no name.
 */
using System;

[Flags]
internal enum RenderFlags : int
{
	Flag1 = 1,
	Flag2 = 2,
	Flag4 = 4
}
