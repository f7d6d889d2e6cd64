/*
 * A content node whose constructor sets one alternative name and three names from PdfNamedAction
 * strings and installs a single AsciiTextNode child. The reset override gives it a fresh
 * ContentNode3 root before base initialization. When a string operand is an AsciiTextNode, its
 * text and the String type are written into an ObjectWriter handed to Root.rph().lgv; every
 * operand then goes on to the base.
 */
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class StringNode : ContentBase, INodeProcessor
{
	private ContentNode3 root;

	public StringNode(DecodeState A_0, ContentBase A_1)
		: base(A_0, A_1)
	{
		int key = 0;
		altNameBytes = new byte[][] { Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)) };
		nameBytes = new byte[][] { Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)), Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)), Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)) };
		SetChildNodes(new ContentNode2[] { new AsciiTextNode(A_0, this) });
	}

	public ContentNode3 Root
	{
		get
		{
			return root;
		}
		set
		{
			root = value;
		}
	}

	public override void __n0e17daca5f3e175f448bacac()
	{
		root = new ContentNode3();
		base.Initialize();
	}

	protected override void AppendIndex(int A_0)
	{
		base.IncrementCounter(A_0);
	}

	public override void AddStringOperand(object A_0)
	{
		AsciiTextNode text = A_0 as AsciiTextNode;
		if (text != null)
		{
			ObjectWriter writer = new ObjectWriter();
			writer.lgt((object)text.Text);
			writer.lgt(ObjectTypeEnum.String);
			// Root must be set, by the setter or the reset override, before an AsciiTextNode
			// arrives, or this call throws.
			Root.rph().lgv(writer);
		}
		base.__n5feceb66ffc86f38d952786c(A_0);
	}
}
