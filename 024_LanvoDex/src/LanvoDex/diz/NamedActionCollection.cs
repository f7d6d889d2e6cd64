/*
 * Presents the children of a DomElement as a collection of NamedAction2 objects. Every lookup
 * delegates to a base-class member and casts with `as`, so a result of any other type comes back
 * as null. Add and Insert first call RegisterNamespaceDeclaration, then hand the action to the
 * base class. Enumeration wraps the base DomNode sequence and casts each item the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LanvoDex.diz
{
	internal class NamedActionCollection : sprỎ, IEnumerable<NamedAction2>
	{
		internal NamedActionCollection(DomElement A_0)
			: base(A_0)
		{
		}

		public bool Contains(string A_0)
		{
			return ᜃ(A_0) != null;
		}

		public NamedAction2 GetByName(string A_0)
		{
			return ᜃ(A_0) as NamedAction2;
		}

		public NamedAction2 Add(NamedAction2 A_0)
		{
			RegisterNamespaceDeclaration(A_0);
			return base.ᜀ(A_0) as NamedAction2;
		}

		public NamedAction2 GetByKey(string A_0)
		{
			return ᜄ(A_0) as NamedAction2;
		}

		public NamedAction2 Remove(NamedAction2 A_0)
		{
			for (int i = 0; i < ᜃ(); i++)
			{
				// The match is by reference, so an equal but distinct instance is never removed;
				// only the first matching index is removed.
				if ((object)ᜂ()[i] == (object)A_0)
				{
					ᜁ(i);
					return A_0;
				}
			}

			// A null return tells the caller the action was not in the collection.
			return null;
		}

		public NamedAction2 GetAt(int A_0)
		{
			return ᜂ(A_0) as NamedAction2;
		}

		public NamedAction2 GetByQualifiedName(string A_0, string A_1)
		{
			return ᜂ(A_0, A_1) as NamedAction2;
		}

		public NamedAction2 Insert(NamedAction2 A_0)
		{
			RegisterNamespaceDeclaration(A_0);
			return base.ᜂ(A_0) as NamedAction2;
		}

		public NamedAction2 FindByQualifiedName(string A_0, string A_1)
		{
			return ᜃ(A_0, A_1) as NamedAction2;
		}

		public IEnumerator<NamedAction2> GetEnumerator()
		{
			return new ActionEnumerator(ᜂ());
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private void RegisterNamespaceDeclaration(NamedAction2 A_0)
		{
			// A namespace is added only when this action value equals the fixed string, and this
			// happens before the base add or insert runs.
			if (A_0.ᜌ().Equals(LanvoDex.Actions.PdfNamedAction.b("", 12)))
			{
				A_0.hbm().rvz().AddNamespace(A_0.ᜄ(), A_0.ᜈ());
			}
		}

		private class ActionEnumerator : IEnumerator<NamedAction2>
		{
			private IEnumerator<DomNode> inner;

			public ActionEnumerator(IEnumerable<DomNode> A_0)
			{
				inner = A_0.GetEnumerator();
			}

			public void Dispose()
			{
				inner.Dispose();
			}

			public bool MoveNext()
			{
				return inner.MoveNext();
			}

			public void Reset()
			{
				inner.Reset();
			}

			NamedAction2 IEnumerator<NamedAction2>.Current
			{
				// A node that is not a NamedAction2 yields null here instead of throwing, so loops
				// over the collection can see null items.
				get { return inner.Current as NamedAction2; }
			}

			object IEnumerator.Current
			{
				get { return ((IEnumerator<NamedAction2>)this).Current; }
			}
		}
	}
}
