/*
 * Divides the second value on the stack by the top one and pushes the quotient, so the stack
 * shrinks by one.
 */
using LanvoDex.Asn.Builders;
using LanvoDex.Asn.Types;
using LanvoDex.Attachments;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General.Render.Decode.Tiff.Interfaces;
using LanvoDex.Graphics.Layout;
using LanvoDex.Graphics.Revisions;
using LanvoDex.Graphics.Shadings;
using LanvoDex.HtmlConverter.Qt;
using LanvoDex.Actions;
using LanvoDex.Barcode;
using LanvoDex.Forms.Fields;
using LanvoDex.General;
using LanvoDex.General.Encrypt;
using LanvoDex.General.Render.Decode.Jbig2.AdaptiveTemplate;
using LanvoDex.General.Render.Decode.Jbig2.Segments;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Fonts;
using LanvoDex.Lists;
using LanvoDex.Security;

internal class LineOperator : OperationBase, IOperation
{
	public override void Serialize(System.Collections.Generic.Stack<object> stack)
	{
		// The top of the stack is the divisor. Pushing 6 and then 3 leaves 2. A zero divisor
		// follows double rules and gives infinity or NaN, not an exception.
		double divisor = ConvertToDouble(stack.Pop());
		double dividend = ConvertToDouble(stack.Pop());
		stack.Push(dividend / divisor);
	}

	void IOperation.Serialize(System.Collections.Generic.Stack<object> stack)
	{
		((OperationBase)this).Serialize(stack);
	}
}
