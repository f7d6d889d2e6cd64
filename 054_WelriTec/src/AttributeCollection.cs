using System;
using System.Collections;
using WelriTec;

internal class AttributeCollection : IEnumerable
{
	private Hashtable hashtable = new Hashtable();

	internal AttributeValue4 this[FootnoteId A_0]
	{
		get
		{
			return (AttributeValue4)hashtable[A_0];
		}
		set
		{
			hashtable[A_0] = value;
		}
	}

#if ATTRIBUTECOLLECTION_CLONEFORDOCUMENT_UNUSED // AttributeCollection is named by nothing; AttributeValue4.SetDocument is held nowhere and its twin FootnoteSeparatorCollection.cs:28 (out) names it ams
	internal AttributeCollection CloneForDocument(Document A_0)
	{
		AttributeCollection clone = (AttributeCollection)MemberwiseClone();
		clone.hashtable = new Hashtable();

		IDictionaryEnumerator enumerator=hashtable.GetEnumerator();
		try	{
			while (enumerator.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
				AttributeValue4 obj = (AttributeValue4)dictionaryEntry.Value;
				AttributeValue4 copy = (AttributeValue4)obj.Clone();
				copy.SetDocument(A_0);
				clone.hashtable.Add(dictionaryEntry.Key, copy);
			}
		}finally{
			if (enumerator is IDisposable)
				(enumerator as IDisposable).Dispose();
		}

		return clone;
	}
#endif

	internal int Count()
	{
		return hashtable.Count;
	}

	public IEnumerator GetEnumerator()
	{
		return hashtable.Values.GetEnumerator();
	}
}
