/*
 * Gap is value 0, so an unset value reads as Gap.
 */
using System;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum DisplayBlanksAs
	{
		Gap,
		Span,
		Zero
	}
}
