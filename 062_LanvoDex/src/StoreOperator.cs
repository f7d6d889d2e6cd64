using LanvoDex.Asn.Builders;
using LanvoDex.Asn.Types;
using LanvoDex.Attachments;
using LanvoDex.Barcode;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General.Render.Decode.Tiff.Interfaces;
using LanvoDex.Graphics.Layout;
using LanvoDex.Graphics.Shadings;
using LanvoDex.HtmlConverter.Qt;
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.ColorSpace;
using LanvoDex.General;
using LanvoDex.General.Encrypt;
using LanvoDex.General.Render.Decode.Jbig2.AdaptiveTemplate;
using LanvoDex.General.Render.Decode.Jbig2.Segments;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Images;
using LanvoDex.Lists;
using LanvoDex.Security;

internal class StoreOperator : OperationBase, IOperation
{
	public override void Serialize(Stack<object> stack)
	{
		stack.Push(Math.Ceiling(ConvertToDouble(stack.Pop())));
	}

	void IOperation.Serialize(Stack<object> stack)
	{
		((OperationBase)this).Serialize(stack);
	}
}
