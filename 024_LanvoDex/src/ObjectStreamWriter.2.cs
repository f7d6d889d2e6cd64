/*
 * Acts as an object-stream sink that writes name and string tokens through a TokenWriter and
 * passes every item on to the base stream. The constructor sets three keyword byte arrays and no
 * secondary keywords. It installs a NameToken node over the context's name table followed by two
 * StringToken nodes. Initialize must run before WriteItem, because it creates the writer and the
 * object stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
internal class ObjectStreamWriter : ObjectStream, IObjectSink, IBufferWriter
{
	private TokenWriter writer;
	private Stack objectStack;
	public ObjectStreamWriter(WriterContext context, ObjectStream parent) : base(context, parent)
	{
		ArrayList nodes;
		int key = 15;
		SecondaryKeywords = new byte[0][];
		Keywords = new byte[][]
		{
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)),
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)),
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key))
		};
		nodes = new ArrayList(new StreamNode[]
		{
			new NameToken(this, context.NameTable()),
			new StringToken(context, this)
		});
		nodes.Add(new StringToken(context, this));
		SetNodes((StreamNode[])nodes.ToArray(typeof(StreamNode)));
	}
	public TokenWriter Writer
	{
		get
		{
			return writer;
		}
		set
		{
			writer = value;
		}
	}
	public Stack ObjectStack
	{
		get
		{
			return objectStack;
		}
		set
		{
			objectStack = value;
		}
	}
	/// <summary>
	/// The first node, the NameToken, is activated before base.Start begins processing.
	/// </summary>
	public override void Initialize()
	{
		writer = new TokenWriter();
		objectStack = new Stack();
		((NameToken)Nodes()[0]).SetActive(true);
		base.Start();
	}
	/// <summary>
	/// Reports the full requested length as read but hands back an empty buffer.
	/// </summary>
	protected override bool ReadChunk(int length, out byte[] buffer, out int count)
	{
		count = length;
		buffer = new byte[0];
		return true;
	}
	protected override void SkipBytes(int count)
	{
		base.Skip(count);
	}
	/// <summary>
	/// A name writes its name. A string writes its text followed by the String type marker. Any
	/// other item is only emitted to the base.
	/// </summary>
	public override void WriteItem(object item)
	{
		NameToken name = item as NameToken;
		if (name != null)
		{
			writer.Write(name.Name());
		}
		else
		{
			StringToken text = item as StringToken;
			if (text != null)
			{
				writer.Write((object)text.Text());
				writer.Write(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum.String);
			}
		}
		base.Emit(item);
	}
}
