using System.Collections;
internal class KeywordCollection:ArrayList{public new Keyword this[int index]{get{return(Keyword)base[index];}}internal Keyword Last{get{return this[Count-1];}}
/// <summary>
/// Returns the total length of the texts of all keywords in this collection
/// </summary>
/// <returns> The total length of the texts of all keywords in this collection</returns>
internal int TotalTextLength(){int length=0;for(int i=0;i<Count;i++){length+=this[i].ᜅ().Length;}return length;}internal ByteContainer BuildGroup(){return Last.ᜆ().ᜁ().ᜁ();}}
