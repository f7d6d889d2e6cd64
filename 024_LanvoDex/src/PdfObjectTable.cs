/*
 * Keeps an ordered, index-addressed table of PDF primitives, each optionally paired with an
 * OptionalContentMembership reference. Entries live in a list, and a dictionary maps each
 * reference to its list position, so reference lookups are constant-time while object lookups scan
 * the list. Objects enter either with no reference (Add, which later TryRegister can complete) or
 * with one (AddReference). Wrapper objects are unwrapped to their element before being stored, so
 * searches must use the element. Dispose empties both collections together so they never disagree.
 */
using System;
using System.Collections.Generic;
using LanvoDex.IO;
using LanvoDex.Actions;

internal class FormatErrors
{
	public const string InvalidFormat = "Invalid/Unknown/Unsupported format";
}
internal class PdfObjectTable : IDisposable
{
	/// <summary>
	/// Pairs one primitive with at most one reference and tracks whether it counts as modified.
	/// </summary>
	internal class RegistryEntry
	{
		private bool isModified;

		private IStatusHolder primitive;

		private OptionalContentMembership reference;

		/// <summary>
		/// True if the entry's own flag is set or the primitive reports IModifiable.GetStatus() as
		/// true.
		/// </summary>
		internal bool IsModified
		{
			get
			{
				bool result = isModified;
				if (Primitive is IModifiable modifiable)
				{
					result |= modifiable.GetStatus();
				}
				return result;
			}
		}

		internal OptionalContentMembership Reference
		{
			get
			{
				return reference;
			}
			// The reference is write-once: null is rejected, and setting it a second time throws
			// even with the same value.
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(PdfNamedAction.DecodeString("ࠦ\u0897ਙ଍ྩ\u17da\u0daf\u0a61\ueb71啣ឳ࡯\u17e0ধࡃම積㯣㠸㿃䥹⥳㾠ᓪ\u0b3d搿恵⸷㳻㳏㉭\u0b3bㄫⲬ为䘶䠽㖩⏪\u17eb࣭㷦㳝ឯᴹӽҔ\u0379䖲◩", 17));
				}
				if (reference != null)
				{
					throw new ArgumentException(PdfNamedAction.DecodeString("\u088bਙ଍ྙ\u17da\u0db1\u0a55檯\ue343組ឳ࡯\u17e0ধࡃලᖏ㯷㠼㿇䥼⦮㾠ᓜ෋攏急⹷㲻㲇㉮ê\u200bⱸเᜍ⣷䘸䠻㖏⏮\u17ed࣫㸢ჰᴳ࣑ᱨঐᖋ", 17), PdfNamedAction.DecodeString("\u088bਙ଍ྙ\u17da\u0db1\u0a55檯\ue343組ឳ࡯\u17e0ধࡃලᖏ㯷㠼㿇䥼⦮㾠ᓜ෋攏急⹷㲻㲇㉮ê\u200bⱸเᜍ⣷䘸䠻㖏⏮\u17ed࣫㸢ჰᴳ࣑ᱨঐᖋ", 17));
				}
				reference = value;
			}
		}

		internal IStatusHolder Primitive
		{
			get
			{
				return primitive;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(PdfNamedAction.DecodeString("\u0376\u00f5à´ࣲਯࢱࠫ\u0a65\u09ce఻ࡺ࡮\u0b39ଜ඀ຆ", 16));
				}
				primitive = value;
			}
		}

		/// <summary>
		/// Entries created without a reference start out marked as modified.
		/// </summary>
		internal RegistryEntry(IStatusHolder obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecodeString("࠰ؓથࡺ\u0a56࠶࠰ಢܮ\u161fৼঘᲩ\u0a65දଡ଼ଏછ匲⨱梱", 18));
			}
			primitive = obj;
			isModified = true;
		}

		/// <summary>
		/// Entries created with a reference start unmodified, since isModified keeps its default
		/// false.
		/// </summary>
		internal RegistryEntry(IStatusHolder obj, OptionalContentMembership objReference)
		{
			if (obj == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecodeString("ࠟ\u0891\u0a6aຌࢨୈᇌᲩ\u0a65打෹\u0bdbᳱ\u0d45ඟबᆋថ", 12));
			}
			if (objReference == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecodeString("ࠟ\u0891\u0a6aຌࢨୈᇌᲩ\u0a65打෹\u0bdbᳱ\u0d45ඟबᆋថ", 12));
			}
			primitive = obj;
			reference = objReference;
		}

		public void MarkStandalone()
		{
			isModified = true;
		}

		public override string ToString()
		{
			string text = (reference != null) ? reference.ToString() : string.Empty;
			return text + PdfNamedAction.DecodeString("悠㛋", 11) + Primitive.GetType().Name;
		}

		/// <summary>
		/// When the left side is null this returns false even if the other side is also null, so
		/// comparing a null entry with null yields false.
		/// </summary>
		public static bool operator ==(RegistryEntry entry, object other)
		{
			if ((object)entry != null)
			{
				return entry.Equals(other);
			}
			return false;
		}

		public static bool operator !=(RegistryEntry entry, object other)
		{
			return !(entry == other);
		}

		/// <summary>
		/// Matches either a primitive or another entry, in both cases by reference identity of the
		/// stored primitive, because == on interface-typed values compares references.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			IStatusHolder holder = obj as IStatusHolder;
			RegistryEntry entry = obj as RegistryEntry;
			if (holder != null)
			{
				return Primitive == holder;
			}
			if (entry != null)
			{
				return entry.Primitive == Primitive;
			}
			return false;
		}
	}

	/// <summary>
	/// Holds the position last produced by Add, IndexOfReference or TryRegister, and is -1 after a
	/// failed lookup.
	/// </summary>
	private int currentIndex;

	private List<RegistryEntry> entries = new List<RegistryEntry>();

	/// <summary>
	/// Maps each reference to its entry's index. Registering the same reference again overwrites
	/// the earlier index.
	/// </summary>
	private Dictionary<OptionalContentMembership, int> referenceIndex = new Dictionary<OptionalContentMembership, int>();

	internal RegistryEntry this[int index]
	{
		get
		{
			if (index < 0 || index >= entries.Count)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString("ᜰ\u0903\ue50b蜭༅\ue4c4꜏휑\u0085ऑ\ue5a4", 5));
			}
			return entries[index];
		}
	}

	internal int Count => entries.Count;

	internal RegistryEntry ᜀ(int index)
	{
		return this[index];
	}

	/// <summary>
	/// Wrappers are unwrapped first, so both the stored entry and the Referenced status apply to
	/// the inner element.
	/// </summary>
	internal void Add(IStatusHolder obj)
	{
		if (obj == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("ᠻᤥ䱏䰆\u0e72͒࿥\ue125\ue470ԩ䶤ᣬ᫭ʨᮤ\ua996洒\uf8c6\u0fc3ᙥ\u2bd8\u2fe6⺷捛缍€", 1));
		}
		if (obj is IPdfWrapper)
		{
			obj = ((IPdfWrapper)obj).Element;
		}
		entries.Add(new RegistryEntry(obj));
		currentIndex = entries.Count - 1;
		obj.SetStatus(PrimitiveStatus.Referenced);
	}

	/// <summary>
	/// Unlike Add, this neither updates currentIndex nor changes the object's status.
	/// </summary>
	internal void AddReference(IStatusHolder obj, OptionalContentMembership objReference)
	{
		if (obj == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("ᠻᤥ䱏䰆\u0e72͒࿥\ue125\ue470ԩ䶤ᣬ᫭ʨᮤ\ua996洒\uf8c6\u0fc3ᙥ\u2bd8\u2fe6⺷捛缍€", 9));
		}
		if (objReference == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("\u0815෥قࢻ৙ह允\ue462醔䊴ጸ\uf78a᜚ၖอ篌䶟ᡗ꺝⠒䵆⒜僪", 9));
		}
		if (obj is IPdfWrapper)
		{
			obj = ((IPdfWrapper)obj).Element;
		}
		RegistryEntry item = new RegistryEntry(obj, objReference);
		entries.Add(item);
		if (objReference != null)
		{
			referenceIndex[objReference] = entries.Count - 1;
		}
	}

	internal bool Contains(IStatusHolder obj)
	{
		return FindIndex(obj) >= 0;
	}

	internal bool ContainsReference(OptionalContentMembership objReference)
	{
		return FindIndex(objReference) >= 0;
	}

	/// <summary>
	/// No bounds check here. An invalid index throws from the list itself.
	/// </summary>
	internal OptionalContentMembership GetReferenceAt(int index)
	{
		return entries[index].Reference;
	}

	/// <summary>
	/// isNew is true only when the object is absent. A present object with no reference yet returns
	/// null with isNew false.
	/// </summary>
	internal OptionalContentMembership FindReference(IStatusHolder obj, out bool isNew)
	{
		int index = FindIndex(obj);
		if (index >= 0)
		{
			isNew = false;
			return entries[index].Reference;
		}
		isNew = true;
		return null;
	}

	internal IStatusHolder GetObjectAt(int index)
	{
		return entries[index].Primitive;
	}

	/// <summary>
	/// A null reference throws from the dictionary lookup.
	/// </summary>
	internal int IndexOfReference(OptionalContentMembership objReference)
	{
		currentIndex = -1;
		if (referenceIndex.ContainsKey(objReference))
		{
			currentIndex = referenceIndex[objReference];
		}
		return currentIndex;
	}

	/// <summary>
	/// Outcomes: object missing gives found=false and returns false. Object present with a
	/// reference already gives found=true and returns false. Otherwise the reference is attached
	/// and indexed, and the method returns true. The object is searched as given, without
	/// unwrapping.
	/// </summary>
	internal bool TryRegister(IStatusHolder obj, OptionalContentMembership objReference, out bool found)
	{
		if (obj == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("¹ᄲ뤤ഏ඀ᣓ\uf4c5꽬敜ᳱ何丶\u0947⥽\ud93a\udfc7ผ徽Ν\u0b38ຽ羽懿ע\ue2de鋺\u2149厄\u2ea6喱\u19de㝉ꨋᔓࣘኲ簁匕⍖荸ݿᗂᘭ\u0c93罌捂㈤㹗⍸፣ҀᎡ㦦ʜⰯ缐〙⏿浶堞㤎䓮֗⟵灴唻졗ἰᗔъწ㛒\ue44c蚮箕箑姤ⱎ㙎", 7));
		}
		if (objReference == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("¹ᄲ뤤ഏ඀ᣓ\uf4c5꽬敜ᳱ何丶\u0947⥽\ud93a\udfc7ผ徽Ν\u0b38ຽ羽懿ע\ue2de鋺\u2149厄\u2ea6喱\u19de㝉ꨋᔓࣘኲ簁匕⍖荸ݿᗂᘭ\u0c93罌捂㈤㹗⍸፣ҀᎡ㦦ʜⰯ缐〙⏿浶堞㤎䓮֗⟵灴唻졗ἰᗔъწ㛒\ue44c蚮箕箑姤ⱎ㙎", 7));
		}
		found = true;
		currentIndex = FindIndex(obj);
		if (currentIndex < 0 || currentIndex >= entries.Count)
		{
			found = false;
			return false;
		}
		RegistryEntry item = entries[currentIndex];
		if (item.Reference != null)
		{
			return false;
		}
		item.Reference = objReference;
		referenceIndex[objReference] = currentIndex;
		return true;
	}

	internal int IndexOf(IStatusHolder obj)
	{
		return FindIndex(obj);
	}

	/// <summary>
	/// Only the primitive changes. The entry's reference, its modified flag and the dictionary
	/// mapping stay as they were.
	/// </summary>
	internal void SetObjectAt(int index, IStatusHolder obj)
	{
		if (obj == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("⣿⟡㔹ܶ᷄ᜓዿ䚨椸ᭂёⅵؔ☗⃄\uec7f\ud8c3邅쏘", 13));
		}
		if (index < 0 || index >= Count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString("甯ൡ蜟喙怗悋ᜠઐ兡ᳶ狑忐㔏ư⃈叵喿᳹\u0aca∰ᙛߗ㲼虗᠗ᒙ矾彃䳮Ŭ仨", 13));
		}
		entries[index].Primitive = obj;
	}

	/// <summary>
	/// When the old object appears more than once, only the most recently added occurrence is
	/// replaced.
	/// </summary>
	internal void Replace(IStatusHolder oldObj, IStatusHolder newObj)
	{
		if (oldObj == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("乁٥㑓噕讑㱋\\\u007f槵\u0605䄧ゑ\ue7f8", 1));
		}
		if (newObj == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("乁٥㑓噕讑㱋\\\u007f槵\u05fa䅺㤃6䄧ゑ\ue7f8", 1));
		}
		int index = IndexOf(oldObj);
		if (index < 0)
		{
			throw new ArgumentException(PdfNamedAction.DecodeString("乁٥㑓噕讑㱋\\\u007f槵\u0605䄧ゑ\ue7f8繃䔶죜ছ䙥䚿", 1), PdfNamedAction.DecodeString("乁٥㑓噕讑㱋\\\u007f槵\u0605䄧ゑ\ue7f8繃䔶죜ছ䙥䚿", 1));
		}
		SetObjectAt(index, newObj);
	}

	/// <summary>
	/// Scans from the end, so with duplicates the newest entry wins. For example, if the same
	/// object sits at indexes 1 and 4, this returns 4. Cost grows linearly with the table size.
	/// </summary>
	private int FindIndex(IStatusHolder obj)
	{
		for (int i = Count - 1; i >= 0; i--)
		{
			if (entries[i].Primitive == obj)
			{
				return i;
			}
		}
		return -1;
	}

	private int FindIndex(OptionalContentMembership objReference)
	{
		int result = -1;
		if (referenceIndex.ContainsKey(objReference))
		{
			result = referenceIndex[objReference];
		}
		return result;
	}

	public void Dispose()
	{
		referenceIndex.Clear();
		entries.Clear();
	}
}
