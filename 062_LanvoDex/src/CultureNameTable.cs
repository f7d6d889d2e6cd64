/*
 * Maps language IDs to name strings and keeps a set of every registered name, so a table can be
 * compared directly against a string. Register fills both hashtables. It keeps the first text seen
 * for each language and stores each distinct name once. Equals and the == and != operators with a
 * string all reduce to ContainsName, so a table equals any of its registered names.
 * GetLocalizedName picks one name back out and prefers an English language entry.
 */
using System;
using System.Collections;

	/// <remarks>
	/// Summary description for NameTable.
	/// </remarks>
	internal class CultureNameTable
	{
		/// <summary>
		/// Maps each language ID to the first text registered for it; enumeration follows the
		/// hashtable's order, not registration order.
		/// </summary>
		private Hashtable m_byLanguage = new Hashtable();
		/// <summary>
		/// Set of distinct names, each stored as both key and value.
		/// </summary>
		private Hashtable m_names = new Hashtable();

		/// <summary>
		/// Initializes a new instance of the <see cref="T:System.Object"></see> class.
		/// <seealso cref="T:System.Object"></seealso>
		/// </summary>
		public CultureNameTable()
		{
		}

		public CultureNameTable(string name)
		{
			Register( name, LanguageID.English_American);
		}

		internal enum LanguageID
		{
			English_American = 1033,
			English_British = 2057,
			English_Australian = 3081,
			English_Canadian = 4105,
			English_NewZealand = 5129,
		}

		/// <summary>
		/// Duplicates are ignored: Register("Colour", English_British) then Register("Color",
		/// English_British) adds both names but leaves British mapped to "Colour".
		/// </summary>
		public void Register(string strText, LanguageID language)
		{
			if( !m_names.ContainsKey( strText ))
				m_names.Add( strText, strText );
			if( !m_byLanguage.ContainsKey( language ))
				m_byLanguage.Add( language, strText );
		}

		/// <summary>
		/// Determines international equality.  The language key is not evaluated in
		/// the comparison.
		/// </summary>
		/// <param name="strText"></param>
		/// <returns></returns>
		public bool ContainsName(string strText)
		{
			return m_names.ContainsKey( strText );
		}

		/// <summary>
		/// A null table equals only a null string; otherwise the result comes from Equals, which
		/// tests whether the string is a registered name.
		/// </summary>
		public static bool operator== (CultureNameTable objA, string objB)
		{
			if( (object)objA == null )
				return objB == null;
			if( objB == null )
				return false;

			return objA.Equals( objB );
		}
		
		public static bool operator== (string objA, CultureNameTable objB)
		{
			if( (object)objB == null )
				return objA == null;
			if( objA == null )
				return false;

			return objB.Equals( objA );
		}

		public static bool operator!= (CultureNameTable objA, string objB)
		{
			if( (object)objA == null )
				return objB != null;
			if( objB == null )
				return true;

			return !objA.Equals( objB );
		}
		
		public static bool operator!= (string objA, CultureNameTable objB)
		{
			if( (object)objB == null )
				return objA != null;
			if( objA == null )
				return true;

			return !objB.Equals( objA );
		}

		public int GetHashCode5()
		{
			return GetHashCode ();
		}

		public string GetLocalizedName()
		{
			string strResult = String.Empty;
			
			// The first value seen is kept as a fallback for when no key matches the English IDs;
			// the first English ID found returns at once.
			foreach( LanguageID id in m_byLanguage.Keys )
			{
				if( strResult == String.Empty )
					strResult = (string)m_byLanguage[id];

				if( id == LanguageID.English_American
					|| id == LanguageID.English_Australian
					|| id == LanguageID.English_British
					|| id == LanguageID.English_Canadian
					|| id == LanguageID.English_NewZealand )
					return (string)m_byLanguage[id];
			}

			return strResult;
		}

		public string[] GetNames()
		{
			string[] rgstr = new string[ m_names.Keys.Count ];
			int i = 0;

			foreach( string str in m_names.Keys )
				rgstr[i++] = str;

			return rgstr;
		}		

		public override bool Equals(object obj)
		{
			string str = obj as string;
			if( str != null )
				return ContainsName( str );

			else
				return ReferenceEquals (this, obj);
		}
	}
