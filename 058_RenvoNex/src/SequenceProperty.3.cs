/*
 * Keeps a SEQUENCE calendar property as an integer, which is zero when built without arguments.
 * String input goes through SetValue, and GetValue writes the number back as text.
 */
using System;

class SequenceProperty : CalendarProperty2
{
    private int value;

    public virtual int Number
    {
        get { return value; }
    }

    public SequenceProperty()
        : base("SEQUENCE")
    {
        this.value = 0;
    }

    public SequenceProperty(String s)
        : base("SEQUENCE")
    {
        this.SetValue(s);
    }

    public SequenceProperty(OptionList list, string s)
        : base("SEQUENCE", list)
    {
        this.SetValue(s);
    }

    public SequenceProperty(int i)
        : base("SEQUENCE")
    {
        this.value = i;
    }

    public SequenceProperty(OptionList list, int i)
        : base("SEQUENCE", list)
    {
        this.value = i;
    }

    protected internal override void SetValue(string s)
    {
        // int.Parse throws FormatException on non-numeric text and OverflowException outside the
        // Int32 range; "7" becomes 7.
        this.value = int.Parse(s);
    }

    protected internal override string GetValue()
    {
        return Convert.ToString(this.Number);
    }


}
