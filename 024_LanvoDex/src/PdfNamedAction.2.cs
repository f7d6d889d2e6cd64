using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

class CodeNameMap : EncodingTable
{
    static readonly Hashtable PdfNamedActionNameForInt = new Hashtable();
    static readonly Hashtable PdfNamedActionIntForName = new Hashtable();

    static CodeNameMap()
    {
        // Load the code/name pairs from the embedded resource
        string resourceName = "";

        System.Reflection.Assembly myAssembly;
        myAssembly = System.Reflection.Assembly.GetExecutingAssembly();

        using (System.IO.Stream myStream = myAssembly.GetManifestResourceStream(resourceName))
        {
            using (System.IO.StreamReader myStreamReader = new System.IO.StreamReader(myStream))
            {
                // Skip the first line
                if (!myStreamReader.EndOfStream)
                {
                    myStreamReader.ReadLine();
                }
                // Read the rest of the file
                while (!myStreamReader.EndOfStream)
                {
                    string fileLine = myStreamReader.ReadLine();
                    CodeEntry2 info = new CodeEntry2(fileLine);

                    int pdfInt = info.Id;

                    int key = EncodingTable.ParseOctal(pdfInt.ToString());
                    string value = info.Name;

                    PdfNamedActionNameForInt.Add(key, value);
                    PdfNamedActionIntForName.Add(value, key);
                }
            }
        }
    }

    /// <summary>
    /// Return the name mapped to the code <b>nameId</b>
    /// </summary>
    /// <param name="nameId">an integer that represents the code</param>
    /// <returns>the name associated with the code, or an empty string</returns>
    public override string GetName(int nameId)
    {
        if (PdfNamedActionNameForInt.ContainsKey(nameId))
        {
            return (string)PdfNamedActionNameForInt[nameId];
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the integer associated with the name <b>name</b>
    /// </summary>
    /// <param name="name">a String that contains a name</param>
    /// <returns> a integer value mapped to the name, or 0</returns>
    public override int GetId(string name)
    {
        if (PdfNamedActionIntForName.ContainsKey(name))
        {
            return (int)PdfNamedActionIntForName[name];
        }
        return 0;
    }
}

class CodeEntry2
{
    #region Private fields
    private string pdfName;
    private int pdfInt;
    #endregion

    public CodeEntry2(string pdfNamedActionInfo)
    {
        string[] infos = pdfNamedActionInfo.Split(new char[] { ' ' });
        if (infos.Length != 2)
        {
            throw new System.ArgumentException(string.Format(@"pdfNamedActionInfo malformed: ""{0}""", pdfNamedActionInfo));
        }
        this.Name = infos[0];
        this.Id = int.Parse(infos[1]);
    }

    /// <summary>
    /// Construct a CodeEntry2 object with a name and a interger
    /// </summary>
    /// <param name="name">a String that contains the name</param>
    /// <param name="valuesInteger">a interger</param>
    public CodeEntry2(string name, int valuesInteger)
    {
        Name = name;
        if (FirstCode == 0)
        {
            throw new System.ArgumentException(@"Name is empty");
        }
        Id = valuesInteger;
    }

    #region Public methodes

    public string Name
    {
        get
        {
            return pdfName;
        }
        private set
        {
            this.pdfName = value;
        }
    }

    public int Id
    {
        get
        {
            return pdfInt;
        }
        private set
        {
            this.pdfInt = value;
        }
    }

    public bool HasMultipleCodes
    {
        get
        {
            return (Codes.Length > 1);
        }
    }

    public int FirstCode
    {
        get
        {
            return Codes[0];
        }
    }

    public int[] Codes
    {
        get
        {
            return ResourceIndex.LookupCodes(Name);
        }
    }
    #endregion
} // CodeEntry2

#region PropertyBag2

/**
 * A PropertyBag2 stores values under string keys
 */
internal class PropertyBag2
{
    #region Private fields
    private Dictionary<string, object> map = new Dictionary<string, object>();
    #endregion

    #region Public methodes

    public Dictionary<string, object> Entries
    {
        get
        {
            return map;
        }
    }

    /**
     * Adds a mapping between a key and a value, unless the key is already present.
     * Keys of font catalogs get a suffix appended when they lack it.
    */

    public void Add(string key, object value)
    {
        if (value is FontCatalog && key.IndexOf(@"/") < 0)
        {
            key += @"/";
        }

        if (string.Equals(key, @"/"))
        {
            return;
        }

        if (map.ContainsKey(key))
        {
            return;
        }
        map.Add(key, value);
    }

    /**
     * Removes the mapping for the specified key.  
     */
    public void Remove(string key)
    {
        map.Remove(key);
    }

    /**
     * Copies the entries of another bag whose keys are not yet present
     * 
     * @param dictionary The bag whose entries will be copied into this bag
     */
    public void CopyFrom(PropertyBag2 dictionary)
    {
        foreach (KeyValuePair<string, object> entry in dictionary.Entries)
        {
            string key = entry.Key;
            object value = entry.Value;
            if (string.Equals(key, ""))
            {
                continue;
            }
            if (!map.ContainsKey(key))
            {
                map.Add(key, value);
            }
        }
    }

    /**
     * Returns true if the given key is contained in this bag.  Returns false otherwise.
     */
    public bool Contains(string key)
    {
        return map.ContainsKey(key);
    }

    /**
     * Returns the the value associated to the given key, or null
     *
     * @param key the key for which we want to get the value
     */
    public object this[string key]
    {
        get
        {
            if (key == null)
            {
                throw new System.ArgumentNullException(@"Get(key) : key cannot be null (PdfDictionaryPlus)");
            }
            if (map.ContainsKey(key))
            {
                return map[key];
            }
            return null;
        }
        set
        {
            if (value == null)
            {
                throw new System.ArgumentNullException(@"Value cannot be null");
            }
            if (key == null)
            {
                throw new System.ArgumentNullException(@"Key cannot be null");
            }
            map[key] = value;

        }
    }
    #endregion
}
#endregion
