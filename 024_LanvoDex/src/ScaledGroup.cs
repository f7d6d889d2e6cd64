/*
 * Holds only SpacedGroup children and writes them out after a writer call that carries its scale
 * and attributes, followed by writer.Save() once all children are written.
 */
using System;
using System.Collections;

internal class ScaledGroup : ElementList2
{
	private readonly float scale;

	internal ScaledGroup(float scale)
	{
		this.scale = scale;
	}

	internal override void Add(ElementList2 element)
	{
		// Null fails the type test too, so it throws like any non-SpacedGroup element.
		if (!(element is SpacedGroup))
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("鴂ʅሶᐓ䵝┦夣㭋愫㱭ቯᒱ䑳㵵ᑷ丹㹻浽ു", 5));
		}
		else
		{
			base.Add(element);
			return;
		}
	}

	internal override void __n5feceb66ffc86f38d952786c(IPageWriter writer)
	{
		writer.__n5feceb66ffc86f38d952786c(this.scale, this.AttributeSet());
		IEnumerator enumerator = base.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementList2 child = (ElementList2)enumerator.Current;
				child.__n5feceb66ffc86f38d952786c(writer);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// Reached only after every child has written, so the child output sits between the two
		// writer calls.
		writer.Save();
	}
}
