/*
 * Updates a viewport from the given bounds and, when the document can receive commands, sends each
 * element the viewport holds to that document by the element's runtime type. Elements of any other
 * type are skipped.
 */
using System;
using System.Collections;

internal class ElementVisitor : VisitorBase
{
	public ElementVisitor(Document3 A_0)
		: base(A_0)
	{
	}

	protected override void Visit(Bounds4 A_0, Viewport A_1, Document3 A_2)
	{
		A_1.ᜀ(A_0);
		A_1.ᜀ(A_0.ᜀ(), A_0.ᜁ());
		// If the document is not an ICommandSink, the viewport is still updated but nothing is
		// dispatched.
		ICommandSink sink = A_2 as ICommandSink;
		if (sink == null)
		{
			return;
		}
		IEnumerator enumerator = A_1.ᜀ().ᜀ().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Element5 element = (Element5)enumerator.Current;
				CommandA commandA;
				Cell cell;
				CommandC commandC;
				// The type tests run in order, so the first match decides which sink method
				// receives the element.
				if ((commandA = element as CommandA) != null)
				{
					sink.Execute(commandA);
				}
				else if ((cell = element as Cell) != null)
				{
					sink.Submit(cell);
				}
				else if ((commandC = element as CommandC) != null)
				{
					sink.Enqueue(commandC);
				}
				else if (element is ArcElement)
				{
					sink.Flush();
				}
			}
		}
		finally
		{
			// A non-generic enumerator need not be disposable, so it is disposed only when it is,
			// as foreach would do.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
}
