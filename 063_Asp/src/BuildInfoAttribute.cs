/*
 * Assembly-level attribute that stores a string, an int and a bool given to its constructor and
 * exposes each through a read-only property. Nothing changes them after construction.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class BuildInfoAttribute : Attribute {

    private string value;

    private bool flag;

    private int number;

    /// <summary>
    /// Arguments are stored as given with no checks, so a null string is kept and returned by
    /// Value.
    /// </summary>
    public BuildInfoAttribute(string value, int number, bool flag) {
        this.value = value;
        this.number = number;
        this.flag = flag;
    }

    public string Value {
        get {
            return this.value;
        }
    }

    public bool Flag {
        get {
            return this.flag;
        }
    }

    public int Number {
        get {
            return this.number;
        }
    }
}
