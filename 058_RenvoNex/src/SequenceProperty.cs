/*
 * Stores the SEQUENCE calendar property as an int. The integer constructors assign it directly.
 * The string constructors parse through the string-setter override, and the string-getter override
 * formats the number back with Convert.ToString.
 */
using RenvoNex;

class SequenceProperty : CalendarProperty
{
    private int sequence;

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetSequenceNumber()
    {
        return this.sequence;
    }

    public SequenceProperty()
        : base("SEQUENCE")
    {
        // A property created without a value serializes as "0".
        this.sequence = 0;
    }

    public SequenceProperty(string A_0)
        : base("SEQUENCE")
    {
        this.__n5feceb66ffc86f38d952786c(A_0);
    }

    public SequenceProperty(NamedNodeList A_0, string A_1)
        : base("SEQUENCE", A_0)
    {
        this.__n5feceb66ffc86f38d952786c(A_1);
    }

    public SequenceProperty(int A_0)
        : base("SEQUENCE")
    {
        this.sequence = A_0;
    }

    public SequenceProperty(NamedNodeList A_0, int A_1)
        : base("SEQUENCE", A_0)
    {
        this.sequence = A_1;
    }

    protected internal override void __n5feceb66ffc86f38d952786c(string A_0)
    {
        // int.Parse throws on null, non-numeric or out-of-range text; for example, "3" gives 3,
        // but "3.0" throws.
        this.sequence = int.Parse(A_0);
    }

    protected internal override string __n5feceb66ffc86f38d952786c()
    {
        return System.Convert.ToString(this.GetSequenceNumber());
    }
}
