/*
 * Stack is value 0, so an unset format reads as Stack.
 */
using System.Collections.Generic;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum PictureFormat
	{
		Stack,
		StackScale,
		Stretch
	}
}
