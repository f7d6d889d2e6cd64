/*
 * Event data pairing the node that raised the event with the document it dispatched; both are set
 * once, in the constructor.
 */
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

	// The document under the names the handlers read it by.
	internal Document2 ᜀ() { return document; }
	/// <summary>
	/// Like ᜀ, this and the five methods below return the same field as the Document property.
	/// </summary>
	internal Document2 GetDocument() { return document; }
	internal Document2 GetItems() { return document; }
	internal Document2 GetContent() { return document; }
	internal Document2 GetCodes() { return document; }
	internal Document2 GetResult() { return document; }
	internal Document2 Source() { return document; }
}
