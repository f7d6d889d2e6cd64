/*
 * Holds two strings that must both be non-null. Clone passes the fields back in constructor order,
 * so the copy keeps the same Value and Name. ToString gives the value, a colon and a space, then
 * the name.
 */
using System;

[System.Serializable]
internal class NameValuePair {
    private string name;
    private string value;
    public NameValuePair(string value, string name) {
        if (value == null) {
            throw new System.ArgumentNullException("name");
        }
        if (name == null) {
            throw new System.ArgumentNullException("value");
        }
        this.value = value;
        this.name = name;
    }
    public string Value {
        get {
            return value;
        }
    }
    public string Name {
        get {
            return name;
        }
    }
    public NameValuePair Clone() {
        return new NameValuePair(value, name);
    }
    public override string ToString() {
        return string.Concat(value, ": ", name);
    }
}
