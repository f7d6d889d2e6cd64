/*
 * Members are single bits from 0x01 to 0x20 in an Int16 and combine bitwise; zero names no
 * position.
 */
using System;

namespace LanvoDex.General.Paper.Dom
{
    internal enum DocumentPosition : Int16
	{
		Disconnected 	= 0x01,
		Preceding			= 0x02,
		Following		   	= 0x04,
		Contains				= 0x08,
		Contained	    	= 0x10,
		Specific		   	= 0x20
	}
}
