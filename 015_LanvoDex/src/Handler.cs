/*
 * Supplies empty virtual overloads for each argument type, so a subclass overrides only the cases
 * it needs.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

internal class Handler
{
	public virtual void Handle(AcceptingElement element)
	{
	}

	public virtual void Process(AcceptingElement element)
	{
	}

	public virtual void Process(VisitableNode node)
	{
	}

	public virtual void Handle(VisitableNode node)
	{
	}

	public virtual void Handle(ColorTriplet color)
	{
	}
}
