/*
 * Each member is a distinct single bit in a Byte, so members combine bitwise; zero names none.
 */
using System;
using System.Collections.Generic;

namespace LanvoDex.General.Paper.Dom
{
    internal enum DerivationMethods : Byte
	{
		Restriction			= 0x01,
		Extension			= 0x02,
		Union			    = 0x04,
		List         		= 0x08,
	}
}
