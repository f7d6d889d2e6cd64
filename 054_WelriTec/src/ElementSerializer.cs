/*
 * Writes one value as an XML element whose name is fixed at construction; both Write overloads
 * pick a single value from the node and pass it to the virtual WriteElement, which builds the
 * element through the context.
 */
using System.Xml;

internal class ElementSerializer : IValueSerializer, INodeWriter
{
	private readonly string elementName;

	private readonly string attribute;

	/// <summary>
	/// With a null attribute, WriteElement skips the method_31 step.
	/// </summary>
	public ElementSerializer(string elementName)
		: this(elementName, (string)null)
	{
	}

	public ElementSerializer(string elementName, string attribute)
	{
		this.elementName = elementName;
		this.attribute = attribute;
	}

	public virtual void Write(SerializationContext context, XmlElement parent, BranchNode node)
	{
		// Only the first item of the branch is written.
		WriteElement(context, parent, node.Items[0]);
	}

	public virtual void Write(SerializationContext context, XmlElement parent, SimpleNode node)
	{
		WriteElement(context, parent, node.Tail);
	}

	protected internal virtual void WriteElement(SerializationContext context, XmlElement parent, IValue value)
	{
		XmlElement element = context.method_17(parent, elementName);
		if (attribute != null)
		{
			context.method_31(element, new string[] { attribute });
		}
		// The value's method_0 result goes into the element that method_17 returned.
		context.method_11(element, value.method_0(), true);
	}
}
