/*
 * Byte codes for document container kinds, from Root and Document through tables, lists, inline,
 * image and form elements; codes are unique but not contiguous, and declaration order does not
 * follow numeric order.
 */
using System.Collections.Generic;

namespace RenvoNex.Implementation.IO.Common
{
    /// <summary>
	/// Internal value of the container type.
	/// </summary>
	internal enum MetaContainerType : byte
	{
		Null = 0x00,

		Root = 0x01,

		Fragment = 0x02,

		Document = 0x03,

		DocumentTitle = 0x04,

		Block = 0x06,

		Table = 0x07,

		TableCaption = 0x08,

		TableDefinition = 0x9,

		TableColumn = 0x0A,

		TableRow = 0x0D,

		TableCell = 0x0E,

		List = 0x0F,

		ListItem = 0x10,

		Inline = 0x12,

		HyperLink = 0x13,

		Image = 0x14,

		HorizontalLine = 0x16,

		Area = 0x17,

		BaseFont = 0x19,

		Map = 0x18,

		Form = 0x1A,

		Select = 0x1B,

		Option = 0x1C,

		Symbol = 0x20,

		Text = 0x1E,

		PropertyContainer = 0x1F,
	}
}
