using System;

internal class NodeEventArgs : EventArgs
{
	private ElementNode node;

	private Document2 document;

	internal NodeEventArgs(ElementNode node, Document2 document)
	{
		this.node = node;
		this.document = document;
	}

	internal ElementNode Node
	{
		get
		{
			return node;
		}
	}

	internal Document2 Document
	{
		get
		{
			return document;
		}
	}
}
