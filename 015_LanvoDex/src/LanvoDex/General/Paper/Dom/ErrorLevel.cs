/*
 * Three severities rise from 1 to 3, but Fatal equals Warning|Error, so these are not flags.
 */
using System;

namespace LanvoDex.General.Paper.Dom
{
    internal enum ErrorLevel : Byte
	{
		Warning			= 0x01,
		Error			   	= 0x02,
		Fatal				= 0x03
	}
}
