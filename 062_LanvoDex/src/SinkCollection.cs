using System;
using System.Collections;

	// A copy of the glyph outline store 015 PathEntryCollection (Add, indexer); the name is aliased to it (RenamedTypes.PdfCore.cs), this copy is not built.
#if LANVODEX_062_DUPLICATE_COPIES
	/// <summary>
	/// Provides a collection like object to hold sinks.
	/// </summary>
	internal class SinkCollection:CollectionBase
	{
	  /// <summary>
	  /// Indexer for internal use to access members of the collection.
	  /// </summary>
	  public ICloneableSink this[int index]
	  {
		get
		{
		  return (ICloneableSink)List[index];
		}
	  }	// end indexer

	  #region public_methods
	  /// <summary>
	  /// Add a sink to the collection
	  /// </summary>
	  public void Add(ICloneableSink sink)
	  {
		List.Add(sink);
	  }	// end method Add
	  #endregion public_methods
	}	// end class SinkCollection
#endif

	/// <summary>
	/// Provides a collection like object to hold token rule entries.
	/// </summary>
	internal class TokenRuleCollection:CollectionBase
	{
	  /// <summary>
	  /// Indexer for internal use to access members of the collection.
	  /// </summary>
	  public Entry2 this[int index]
	  {
		get
		{
		  return (Entry2)List[index];
		}
	  }	// end indexer

	  #region public_methods
	  /// <summary>
	  /// Add an entry to the collection
	  /// </summary>
	  public void Add(Entry2 entry)
	  {
		List.Add(entry);
	  }	// end method Add

      public bool ContainsType(Type type)
      {
          bool rv = false;
          foreach (Entry2 obj in List)
          {
              if (obj.GetType() == type)
              {
                  rv = true;
                  break;
              }
          }
          return rv;
      }
	  #endregion public_methods
	}	// end class TokenRuleCollection

	/// <summary>
	/// A list of token rule collections.
	/// </summary>
	internal class TokenRuleCollectionList:CollectionBase
	{
	  /// <summary>
	  /// Indexer for internal use to access members of the collection.
	  /// </summary>
	  public TokenRuleCollection this[int index]
	  {
		get
		{
		  return (TokenRuleCollection)List[index];
		}
	  }	// end indexer

	  #region public_methods
	  /// <summary>
	  /// Add a token rule collection to the list
	  /// </summary>
	  public void Add(TokenRuleCollection collection)
	  {
		List.Add(collection);
	  }	// end method Add
	  #endregion public_methods
	}	// end class TokenRuleCollectionList
