/*
 * Holds one user configuration (a values container, an optional id, a Hashtable of typed entries,
 * and raw XML and binary payloads) and converts it to and from UserConfigurationContract. The
 * internal constructor reads a contract, turning each dictionary entry's kind plus string array
 * into a .NET value through FromDictionaryValue. GetValues does the reverse through
 * ToDictionaryValue, and both envelope builders are fed from it. Entries whose key or value cannot
 * be converted are skipped in both directions, so a round trip can return fewer entries than it
 * started with.
 */
using System;
using System.Collections;

internal sealed class UserConfiguration {
    
    /// <summary>
    /// Assigned only through SetContainer, which rejects null, so it is non-null once either
    /// constructor returns; GetValues relies on this when it calls toh() on it.
    /// </summary>
    private UserConfigurationValues serverField;
    
    private string idField;
    
    /// <summary>
    /// Starts as an empty Hashtable, but SetDictionary may replace it with null, so Items() can
    /// return null and GetValues checks for it.
    /// </summary>
    private System.Collections.Hashtable dictionaryField = new System.Collections.Hashtable();
    
    private byte[] xmlDataField;
    
    private byte[] binaryDataField;
    
    public UserConfiguration(UserConfigurationValues values) {
        this.SetContainer(values);
    }
    
    internal UserConfiguration(UserConfigurationContract configuration) {
        if ((configuration == null)) {
            throw new ArgumentNullException("userConfiguration");
        }
        // The byte payloads are copied only when present, so they stay null rather than becoming
        // empty arrays.
        if ((configuration.BinaryData != null)) {
            this.SetBinaryData(configuration.BinaryData);
        }
        if ((configuration.XmlData != null)) {
            this.SetXmlData(configuration.XmlData);
        }
        this.SetContainer(new UserConfigurationValues(configuration.mka()));
        // The id is taken only when the contract carries an id object with a non-empty Id;
        // otherwise ConfigurationId() returns null.
        if (((configuration.mkc() != null) 
                    && (string.IsNullOrEmpty(configuration.mkc().Id) == false))) {
            this.idField = configuration.mkc().Id;
        }
        if ((configuration.Dictionary != null)) {
            foreach (DictionaryEntry2 item in configuration.Dictionary) {
                // A key that does not convert drops the whole entry. For example, kind Integer32
                // with text "abc" fails int.TryParse, gives null, and the loop moves on.
                object key = FromDictionaryValue(item.Key);
                if ((key == null)) {
                    continue;
                }
                object entryValue = FromDictionaryValue(item.DictionaryValue);
                if ((entryValue == null)) {
                    continue;
                }
                // Hashtable.Add throws ArgumentException on a duplicate key, so two contract
                // entries whose keys convert to equal values make the constructor fail.
                this.dictionaryField.Add(key, entryValue);
            }
        }
    }
    
    public UserConfigurationValues ConfigurationValues() {
        return this.serverField;
    }
    
    public void SetContainer(UserConfigurationValues value) {
        if ((value == null)) {
            throw new System.ArgumentNullException("value");
        }
        this.serverField = value;
    }
    
    public string ConfigurationId() {
        return this.idField;
    }
    
    public void SetUserId(string value) {
        this.idField = value;
    }
    
    public System.Collections.Hashtable Items() {
        return this.dictionaryField;
    }
    
    /// <summary>
    /// No null check here, unlike SetContainer.
    /// </summary>
    public void SetDictionary(System.Collections.Hashtable value) {
        this.dictionaryField = value;
    }
    
    public byte[] XmlData() {
        return this.xmlDataField;
    }
    
    public void SetXmlData(byte[] value) {
        this.xmlDataField = value;
    }
    
    public byte[] BinaryData() {
        return this.binaryDataField;
    }
    
    public void SetBinaryData(byte[] value) {
        this.binaryDataField = value;
    }
    
    /// <summary>
    /// Builds a new contract from the current state through GetValues on every call.
    /// </summary>
    internal UserConfigurationEnvelope ToEnvelope() {
        UserConfigurationEnvelope result = new UserConfigurationEnvelope();
        result.xgl(this.GetValues());
        return result;
    }
    
    internal UserConfigurationXmlEnvelope ToXmlEnvelope() {
        UserConfigurationXmlEnvelope result = new UserConfigurationXmlEnvelope();
        result.pse(this.GetValues());
        return result;
    }
    
    /// <summary>
    /// Every scalar kind reads only the first string of Value and ignores any others. For example,
    /// Boolean with {"true", "x"} gives true. A null or empty array, a failed parse, or an unlisted
    /// kind gives null, and the caller treats null as "skip this entry".
    /// </summary>
    private static object FromDictionaryValue(DictionaryKeyValue value) {
        switch (value.GetValueKind()) {
            case RecurrenceKind2.DateTime: {
                System.DateTime result;
                // DateTime.TryParse uses the current culture, and the result is not converted back
                // to UTC here, although ToDictionaryValue writes UTC text.
                if (((value.Value != null) 
                            && ((value.Value.Length > 0) 
                            && System.DateTime.TryParse(value.Value[0], out result)))) {
                    return result;
                }
                return null;
            }
            case RecurrenceKind2.Boolean: {
                bool result;
                if (((value.Value != null) 
                            && ((value.Value.Length > 0) 
                            && bool.TryParse(value.Value[0], out result)))) {
                    return result;
                }
                return null;
            }
            case RecurrenceKind2.Byte: {
                byte result;
                if (((value.Value != null) 
                            && ((value.Value.Length > 0) 
                            && byte.TryParse(value.Value[0], out result)))) {
                    return result;
                }
                return null;
            }
            // The first element is returned as is, so an empty string is a valid value and is not
            // treated as missing.
            case RecurrenceKind2.String:
                if (((value.Value != null) 
                            && (value.Value.Length > 0))) {
                    return value.Value[0];
                }
                return null;
            case RecurrenceKind2.Integer32: {
                int result;
                if (((value.Value != null) 
                            && ((value.Value.Length > 0) 
                            && int.TryParse(value.Value[0], out result)))) {
                    return result;
                }
                return null;
            }
            case RecurrenceKind2.UnsignedInteger32: {
                uint result;
                if (((value.Value != null) 
                            && ((value.Value.Length > 0) 
                            && uint.TryParse(value.Value[0], out result)))) {
                    return result;
                }
                return null;
            }
            case RecurrenceKind2.Integer64: {
                long result;
                if (((value.Value != null) 
                            && ((value.Value.Length > 0) 
                            && long.TryParse(value.Value[0], out result)))) {
                    return result;
                }
                return null;
            }
            case RecurrenceKind2.UnsignedInteger64: {
                ulong result;
                if (((value.Value != null) 
                            && ((value.Value.Length > 0) 
                            && ulong.TryParse(value.Value[0], out result)))) {
                    return result;
                }
                return null;
            }
            // The contract's own array is returned, so an empty array stays an empty array rather
            // than becoming null.
            case RecurrenceKind2.StringArray:
                if ((value.Value != null)) {
                    return value.Value;
                }
                return null;
            case RecurrenceKind2.ByteArray: {
                if ((value.Value == null)) {
                    return null;
                }
                // The result is a byte[] built from the parsed items. Items that do not parse
                // are dropped, so it can be shorter than the input.
                System.Collections.ArrayList bytes = new System.Collections.ArrayList();
                // An empty input array gives an empty byte[], not null.
                foreach (string item in value.Value) {
                    byte parsed;
                    if (byte.TryParse(item, out parsed)) {
                        bytes.Add(parsed);
                    }
                }
                return ((byte[])(bytes.ToArray(typeof(byte))));
            }
            default:
                return null;
        }
    }
    
    /// <summary>
    /// Picks the kind from the runtime type of value and writes it as strings; this is the inverse
    /// of FromDictionaryValue. short is stored as Integer32 and ushort as UnsignedInteger32, so
    /// they come back as int and uint. Any other type, such as float or char, returns null and the
    /// entry is left out.
    /// </summary>
    private static DictionaryKeyValue ToDictionaryValue(object value) {
        DictionaryKeyValue returnValue = new DictionaryKeyValue();
        if ((value is System.DateTime)) {
            returnValue.SetValueKind(RecurrenceKind2.DateTime);
            // ToUniversalTime treats Unspecified and Local values as local time. The "u" pattern
            // then writes the UTC value with a trailing Z, with no fraction of a second, so
            // sub-second precision is lost.
            returnValue.Value = new string [] {
                    ((System.DateTime)(value)).ToUniversalTime().ToString("u")};
        }
        else if ((value is bool)) {
            returnValue.SetValueKind(RecurrenceKind2.Boolean);
            // bool.ToString gives "True" or "False", which is lowered here; bool.TryParse accepts
            // either case when the value is read back.
            returnValue.Value = new string [] {
                    value.ToString().ToLower()};
        }
        else if ((value is byte)) {
            returnValue.SetValueKind(RecurrenceKind2.Byte);
            returnValue.Value = new string [] {
                    value.ToString()};
        }
        else if ((value is string)) {
            returnValue.SetValueKind(RecurrenceKind2.String);
            returnValue.Value = new string [] {
                    ((string)(value))};
        }
        else if (((value is int) 
                    || (value is short))) {
            returnValue.SetValueKind(RecurrenceKind2.Integer32);
            returnValue.Value = new string [] {
                    value.ToString()};
        }
        else if (((value is uint) 
                    || (value is ushort))) {
            returnValue.SetValueKind(RecurrenceKind2.UnsignedInteger32);
            returnValue.Value = new string [] {
                    value.ToString()};
        }
        else if ((value is long)) {
            returnValue.SetValueKind(RecurrenceKind2.Integer64);
            returnValue.Value = new string [] {
                    value.ToString()};
        }
        else if ((value is ulong)) {
            returnValue.SetValueKind(RecurrenceKind2.UnsignedInteger64);
            returnValue.Value = new string [] {
                    value.ToString()};
        }
        else if ((value is string[])) {
            returnValue.SetValueKind(RecurrenceKind2.StringArray);
            // The caller's array reference is stored without copying it, so later changes to that
            // array show up in the contract.
            returnValue.Value = ((string[])(value));
        }
        else if ((value is byte[])) {
            returnValue.SetValueKind(RecurrenceKind2.ByteArray);
            byte[] binValue = ((byte[])(value));
            // Each byte becomes its decimal text. For example, bytes 10 and 255 become {"10",
            // "255"}, which the ByteArray case in FromDictionaryValue parses back one item at a
            // time.
            returnValue.Value = new string [binValue.Length];
            int i = 0;
            while ((i < binValue.Length)) {
                returnValue.Value[i] = binValue[i].ToString();
                i = (i + 1);
            }
        }
        else {
            return null;
        }
        return returnValue;
    }
    
    /// <summary>
    /// Builds the wire contract that both envelope methods wrap. Null payloads and an empty id are
    /// left unset rather than sent as empty values.
    /// </summary>
    private UserConfigurationContract GetValues() {
        UserConfigurationContract value = new UserConfigurationContract();
        if ((this.binaryDataField != null)) {
            value.BinaryData = this.binaryDataField;
        }
        if ((this.xmlDataField != null)) {
            value.XmlData = this.xmlDataField;
        }
        value.mkb(this.serverField.toh());
        // When an id is present, a fresh ItemId is passed to mkb, and its Id is then set through
        // mkc().
        if ((string.IsNullOrEmpty(this.idField) == false)) {
            value.mkb(new ItemId());
            value.mkc().Id = this.idField;
        }
        // Entries are added in Hashtable order, which is not insertion order, and pairs that do
        // not convert are skipped.
        if (((this.dictionaryField != null) 
                    && (this.dictionaryField.Count > 0))) {
            System.Collections.ArrayList configurationElementArray = new System.Collections.ArrayList();
            foreach (System.Collections.DictionaryEntry kvp in this.dictionaryField) {
                DictionaryEntry2 configurationElement = new DictionaryEntry2();
                configurationElement.Key = ToDictionaryValue(kvp.Key);
                if ((configurationElement.Key == null)) {
                    continue;
                }
                configurationElement.DictionaryValue = ToDictionaryValue(kvp.Value);
                if ((configurationElement.DictionaryValue == null)) {
                    continue;
                }
                configurationElementArray.Add(configurationElement);
            }
            // If no pair converts, Dictionary is left unset instead of being set to an empty
            // array.
            if ((configurationElementArray.Count > 0)) {
                value.Dictionary = ((DictionaryEntry2[])(configurationElementArray.ToArray(typeof(DictionaryEntry2))));
            }
        }
        return value;
    }
}
