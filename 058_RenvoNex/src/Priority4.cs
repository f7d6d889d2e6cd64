using System;

///<summary>
/// Represents the PRIORITY calendar property.
///</summary>
internal partial class Priority4 : CalendarProperty
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Priority4"/> class.
    /// </summary>
    public Priority4() : base("PRIORITY")
    {
        // The new instance copies the current value of the shared jhe instance, 0 unless SetLevel
        // has changed it. It does not share the object itself.
        this.jhi = Priority4.jhe.GetLevel();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Priority4"/> class.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <param name="value">The value as text.</param>
    public Priority4(NamedNodeList parameters, string value) : base("PRIORITY", parameters)
    {
        // Int32.Parse throws on null, on text that is not an integer and on values outside the int
        // range, so a bad PRIORITY value fails here.
        this.jhi = Int32.Parse(value);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Priority4"/> class.
    /// </summary>
    /// <param name="value">The value.</param>
    public Priority4(int value) : base("PRIORITY")
    {
        this.jhi = value;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Priority4"/> class.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <param name="value">The value.</param>
    public Priority4(NamedNodeList parameters, int value) : base("PRIORITY", parameters)
    {

        this.jhi = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public int GetLevel()
    {
        return jhi;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetLevel(int value)
    {
        {
            jhi = value;
        }
    }

    /// <summary>
    /// Sets the value from its string representation.
    /// </summary>
    protected internal override void SetValue(string value)
    {
        // Parsing follows the same rules as the text constructor. On failure the field keeps its
        // previous value.
        this.jhi = Int32.Parse(value);
    }


    /// <summary>
    /// Gets a string representation of this instance.
    /// </summary>

    protected internal override string GetValue()
    {
        // Reads through GetLevel, so "5" comes out for a stored 5 and negative numbers keep their
        // sign.
        return Convert.ToString(GetLevel());
    }
    /// <summary>
    /// Builds four shared instances holding 0, 1, 5 and 9 when the type is first used. The
    /// parameterless constructor reads the first of them, so it starts at 0.
    /// </summary>
    static Priority4()
    {
        jhe = new Priority4(0);
        jhf = new Priority4(1);
        jhg = new Priority4(5);
        jhh = new Priority4(9);
    }
}
