 /*
  * Holds a name, a string-table slot and a reference count, and reports from its runtime type
  * whether it is a PayloadResource.
  */
 using System;
 
 internal class RecordKey
 {
 	internal string Name;
 
 	// slot in the string table
 	internal int Index;
 
 	// reference count
 	internal int Tag;
 	
 	internal RecordKey()
 	{
 	}
 	
 	internal RecordKey(string name, int refCount)
 	{
 		this.Name = name;
 		this.Tag = refCount;
 	}
 
 	internal bool IsNotRecord() => !(this is PayloadResource);
 
 	internal bool IsRecord() => this is PayloadResource;
 }
