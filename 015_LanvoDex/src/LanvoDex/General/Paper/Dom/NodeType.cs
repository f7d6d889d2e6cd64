/*
 * Thirteen Byte values run explicitly from 1 to 13. Values 1–12 follow the DOM node type numbers,
 * Declaration takes 13 after them, and 0 names no type.
 */
using System;

namespace LanvoDex.General.Paper.Dom
{
    internal enum NodeType : Byte
	{
		Element						= 0x01,

		Attribute					= 0x02,

		Text						= 0x03,

		CDATA					 	= 0x04,

		EntityReference				= 0x05,

		Entity						= 0x06,

		ProcessingInstruction		= 0x07,

		Comment						= 0x08,

		Document					= 0x09,

		DocumentType				= 0x0A,

		DocumentFragment		   	= 0x0B,

		Notation					= 0x0C,

		Declaration					= 0x0D
	}
}
