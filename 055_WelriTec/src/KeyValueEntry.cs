/// <summary>
/// Holds a key string and a value string as a FormatTarget, through paired get and set methods;
/// both stay null until set.
/// </summary>
internal class KeyValueEntry : FormatTarget
{   
    #region IWDocumentProperty Members
   private string m_sKey;

   private string m_sValue;
   internal string Key()
   {
   	
   	return this.m_sKey;
   }
   internal void Key(string value)
   {
   	
   	this.m_sKey = value;
   }
   internal string Value()
   {
   	
   	return this.m_sValue;
   }
   internal void Value(string value)
   {
   	
   	this.m_sValue = value;
   }
   #endregion
};
