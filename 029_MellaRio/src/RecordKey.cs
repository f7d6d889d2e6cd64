 using System;
 
 internal class RecordKey
 {
 	internal string Name;
 
 	internal int Index;
 
 	internal int Tag;
 	
 	internal RecordKey()
 	{
 	}
 	
 	internal RecordKey(string name, int index)
 	{
 		this.Name = name;
 		this.Index = index;
 	}
 
 	internal bool IsNotRecord() => !(this is PayloadResource);
 
 	internal bool IsRecord() => this is PayloadResource;
 }
