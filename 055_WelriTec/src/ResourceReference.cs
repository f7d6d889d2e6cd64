/*
 * Pairs a fixed key with a label and target that can be changed later; every constructor and
 * setter path rejects null, so all three values stay non-null.
 */
using System;

internal class ResourceReference
{
    private readonly string key = "";
  
    private string label = "";
   
    private string target = "";
  
    public ResourceReference(string key , string label , string target)
    {
        if (key == null)
        {
            throw new ArgumentNullException("key");
        }
        this.key = key;
        this.Label(label);
        this.Target(target);
    }
  
    [System.Runtime.CompilerServices.SpecialName]
    public string Key()
    {
        return key;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public string Label()
    {
        return label;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Label(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        label = value;
    }
   
    [System.Runtime.CompilerServices.SpecialName]
    public string Target()
    {
        return target;
    }
   
    [System.Runtime.CompilerServices.SpecialName]
    public void Target(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        target = value;
    }
   
    /// <summary>
    /// MemberwiseClone makes a shallow copy, but because all fields are immutable strings, changing
    /// the copy's label or target leaves the original untouched.
    /// </summary>
    internal ResourceReference Duplicate()
    {
        return (ResourceReference)MemberwiseClone();
    }
}
