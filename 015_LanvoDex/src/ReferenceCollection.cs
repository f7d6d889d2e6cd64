/*
 * Keeps an ordered list of entries, each pairing a primitive with an optional indirect reference,
 * and searches it linearly from the end, so the most recently added match wins. Primitives are
 * matched by object identity and references by IndirectReference.AreEqual. AddPrimitive creates a
 * direct entry with no reference, and AssignObject can attach a reference to it later, but only
 * once. Elements implementing IProvider2 are replaced by their Content before storage, so later
 * lookups match only that content object, not the wrapper.
 */
using System;
using System.Collections.Generic;
using LanvoDex.IO;

/// <summary>
/// Lightweight storage of primitives and their indirect references.
/// </summary>
/// <remarks>
/// Uses a simple List and linear search.
///</remarks>
internal class ReferenceCollection 
{		
	internal ReferenceEntry this[int index]
	{
		get
		{
			if (index < 0 || index > this.items.Count)
				throw new ArgumentOutOfRangeException("index");
			return this.items[index];
		}
	}

	internal int Count
	{
		get{return this.items.Count;}
	}

	internal void AddPrimitive(IEnabledState element)
	{
		if (element == null)
			throw new ArgumentNullException("element");
		// Unwrapping happens before the entry is made, so the Status change below applies to the
		// content, not to the wrapper passed in.
		if (element is IProvider2)
			element = (element as IProvider2).Content();
		this.items.Add(new ReferenceEntry(element));
		// Records the index of the entry just added; for example, after three adds it holds 2.
		this.nextPosition = this.items.Count - 1;
		// this element is part of the file
		element.Status = PrimitiveStatus.Referenced;
	}

	internal void AddReference(IEnabledState element, IndirectReference reference)
	{
		if (element == null)
			throw new ArgumentNullException("element");
		if (IndirectReference.AreEqual(reference, null))
			throw new ArgumentNullException("reference");
		if (element is IProvider2)
			element = (element as IProvider2).Content();
		// Unlike AddPrimitive, this entry does not start direct, the element's Status is not
		// changed, and nextPosition is left as it was.
		this.items.Add(new ReferenceEntry(element, reference));
	}

	internal bool Contains(IEnabledState element)
	{
		return this.FindPrimitiveIndex(element) >= 0;
	}

	internal bool Contains(IndirectReference reference)
	{
		return this.FindObjectIndex(reference) >= 0;
	}

	internal IndirectReference ObjectAt(int index)
	{
		ReferenceEntry item = this.items[index];

		return item.ObjectValue;
	}

	/// <summary>
	/// A null result is ambiguous on its own. With isMissing true the element is absent; with
	/// isMissing false it is stored but has no reference assigned yet.
	/// </summary>
	internal IndirectReference FindObject(IEnabledState element, out bool isMissing)
	{
		IndirectReference result = null;

		int index = this.FindPrimitiveIndex(element);

		if (index >= 0)
		{
			isMissing = false;

			ReferenceEntry item = this.items[index];

			result = item.ObjectValue;
		}
		else
		{
			isMissing = true;

			result = null;
		}

		return result;
	}

	internal IEnabledState PrimitiveAt(int index)
	{
		return this.items[index].Primitive;
	}

	/// <summary>
	/// With duplicate references the highest matching index is returned. When nothing matches, -1
	/// is returned and also left in nextPosition.
	/// </summary>
	internal int IndexOfObject(IndirectReference reference)
	{
		this.nextPosition = -1;

		for (int i = this.items.Count - 1; i >= 0 ; i--)
		{
			ReferenceEntry item = this.items[i];

			if (IndirectReference.AreEqual(item.ObjectValue, reference))
			{
				this.nextPosition = i;
				break;
			}
		}

		return this.nextPosition;
	}

	/// <summary>
	/// Returns true only when the element is present and had no reference. Otherwise found tells
	/// the cases apart: false means absent, true means a reference was already set.
	/// </summary>
	internal bool AssignObject(IEnabledState element, IndirectReference reference, out bool found)
	{
		if (element == null)
			throw new ArgumentNullException("element");
		if (IndirectReference.AreEqual(reference, null))
			throw new ArgumentNullException("reference");

		bool result = true;
		found = true;
		this.nextPosition = this.FindPrimitiveIndex(element);

		if (this.nextPosition >= 0 && this.nextPosition < this.items.Count)
		{
			ReferenceEntry item = this.items[this.nextPosition];

			// Checking first means an existing reference makes this return false instead of
			// letting SetObjectValue throw.
			if (!IndirectReference.AreEqual(item.ObjectValue, null))
				result = false;
			else
				item.SetObjectValue(reference);
		}
		else
		{
			result = false;
			found = false;
		}

		return result;
	}

	internal int IndexOf(IEnabledState element)
	{
		return this.FindPrimitiveIndex(element);
	}

	internal void SetPrimitiveAt(int index, IEnabledState element)
	{
		if (element == null)
			throw new ArgumentNullException("element");
		if (index < 0 || index > this.Count)
			throw new ArgumentOutOfRangeException("index");

		ReferenceEntry item = this.items[index];

		item.SetPrimitive(element);
	}

	/// <summary>
	/// The entry keeps its position and its reference; only the primitive stored in it is swapped.
	/// </summary>
	internal void ReplacePrimitive(IEnabledState oldElement, IEnabledState newElement)
	{
		if (oldElement == null)
			throw new ArgumentNullException("oldElement");
		if (newElement == null)
			throw new ArgumentNullException("newElement");

		int index = this.IndexOf(oldElement);

		if (index < 0)
			throw new ArgumentException("The element is not in the collection.", "oldElement");

		this.SetPrimitiveAt(index, newElement);
	}

	private int FindPrimitiveIndex(IEnabledState element)
	{
		int result = -1;

		for (int i = this.Count - 1; i >= 0 ; i--)
		{
			ReferenceEntry item = this.items[i];

			// Identity comparison means two distinct objects with equal values are treated as
			// different primitives.
			if ((object)item.Primitive == (object)element)
			{
				result = i;
				break;
			}
		}

		return result;
	}

	private int FindObjectIndex(IndirectReference reference)
	{
		int result = -1;

		for (int i = this.Count - 1; i >= 0 ; i--)
		{
			ReferenceEntry item = this.items[i];

			if (IndirectReference.AreEqual(item.ObjectValue, reference))
			{
				result = i;
				break;
			}
		}

		return result;
	}

	internal class ReferenceEntry 
	{
		internal ReferenceEntry(IEnabledState element)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			this.element = element;
			this.isDirect = true;
		}

		/// <summary>
		/// An entry built with a reference starts not direct until MarkAsDirect is called.
		/// </summary>
		internal ReferenceEntry(IEnabledState element, IndirectReference reference)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			if (IndirectReference.AreEqual(reference, null))
				throw new ArgumentNullException("reference");
			this.element = element;
			this.reference = reference;
		}

		internal bool IsDirect
		{
			get
			{
				bool result = this.isDirect;
				// The flag is read on every call, so the result follows the primitive's current
				// state. The entry is direct if it was created or marked direct, or if its
				// primitive reports IsFlagged.
				IFlagged flagged = this.Primitive as IFlagged;
				if (flagged != null)
					result |= flagged.IsFlagged;
				return result;
			}
		}

		internal IndirectReference ObjectValue
		{
			get { return this.reference; }
		}

		internal IEnabledState Primitive
		{
			get { return this.element; }
		}

		internal void SetPrimitive(IEnabledState element)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			this.element = element;
		}

		public void MarkAsDirect()
		{
			this.isDirect = true;
		}

		internal void SetObjectValue(IndirectReference reference)
		{
			if (IndirectReference.AreEqual(reference, null))
				throw new ArgumentNullException("reference");
			// A reference can be assigned at most once; replacing it requires a new entry.
			if (!IndirectReference.AreEqual(this.reference, null))
				throw new ArgumentException("The reference is already set.", "reference");
			this.reference = reference;
		}

		public override string ToString()
		{
			// An entry without a reference renders as a leading space followed by the primitive's
			// type name, for example " Foo".
			string text = !IndirectReference.AreEqual(this.reference, null) ? this.reference.ToString() : string.Empty;
			return string.Concat(text, " ", this.Primitive.GetType().Name);
		}

		public static bool Equal(ReferenceEntry left, object right)
		{
			// A null left side gives false even when right is also null.
			if ((object)left == null)
				return false;
			return left.Equals(right);
		}

		public static bool NotEqual(ReferenceEntry left, object right)
		{
			return !Equal(left, right);
		}

		/// <summary>
		/// Equality depends only on primitive identity, whether compared with a bare primitive or
		/// another entry; the references play no part.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			IEnabledState primitive = obj as IEnabledState;
			ReferenceEntry entry = obj as ReferenceEntry;

			if (primitive != null)
				return (object)this.Primitive == (object)primitive;
			if ((object)entry != null)
				return (object)entry.Primitive == (object)this.Primitive;
			return false;
		}

		#region Fields

		private bool isDirect;
		private IEnabledState element;
		private IndirectReference reference;

		#endregion
	}

	#region Fields

	/// <summary>
	/// Index of the entry last added, assigned or searched for through IndexOfObject, or -1 after a
	/// failed search.
	/// </summary>
	private int nextPosition;
	private List<ReferenceEntry> items = new List<ReferenceEntry>();

	#endregion
}
