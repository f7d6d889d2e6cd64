/*
 * Font origin flags; None is 0, so test the other flags with bitwise AND.
 */
using System;

namespace LanvoDex.General.Render.ViewLayer.Entities
{
	[Flags]
	internal enum FontFlags
	{
		System = 0x0001,
		Embedded = 0x0002,
		Standart = 0x0004,
		Subset = 0x0008,
		None = 0x0000
	}
}
