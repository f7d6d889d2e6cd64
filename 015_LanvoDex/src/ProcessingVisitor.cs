/*
 * Runs an array of element processors over an element tree. Apply creates a visitor only when
 * processors exist, and every visited path or data element goes to each processor in array order.
 */
using System;

internal class ProcessingVisitor : IElementVisitor
{
	private readonly ElementProcessor[] processors;

	private ProcessingVisitor(ElementProcessor[] processors)
	{
		if (processors == null)
		{
			throw new ArgumentNullException();
		}
		this.processors = processors;
	}

	internal static void Apply(ContentElement element, ElementProcessor[] processors)
	{
		// A null or empty array leaves the element untouched and unvisited.
		if (processors != null && processors.Length != 0)
		{
			ProcessingVisitor visitor = new ProcessingVisitor(processors);
			element.Accept(visitor);
		}
	}

	public override void Visit(ShapePath path)
	{
		for (int i = 0; i < processors.Length; i++)
		{
			processors[i].Process(path);
		}
	}

	public override void Visit(DataElement element)
	{
		using (DataBuffer buffer = new DataBuffer(element.GetData()))
		{
			for (int i = 0; i < processors.Length; i++)
			{
				processors[i].Process(buffer);
			}
			// All processors work on one shared buffer, which is flushed before its result is
			// stored back with SetData.
			buffer.Flush();
			element.SetData(buffer.ToData());
		}
	}
}
