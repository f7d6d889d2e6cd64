using System;

internal partial class Priority : CalendarProperty
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Priority"/> class.
    /// </summary>
    public Priority() : base("PRIORITY")
    {
        // Reads the static Undefined instance, so the static constructor must have assigned it
        // before any instance is created; the value is 0.
        _priority = Undefined.GetLevel();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Priority"/> class.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <param name="text">The text.</param>
    public Priority(ParameterList parameters, string text) : base("PRIORITY", parameters)
    {
        // Parses with the current culture; empty, non-numeric or out-of-range text throws instead
        // of falling back to Undefined.
        _priority = int.Parse(text);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Priority"/> class.
    /// </summary>
    /// <param name="value">The value.</param>
    public Priority(int value) : base("PRIORITY")
    {
        _priority = value;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Priority"/> class.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <param name="value">The value.</param>
    public Priority(ParameterList parameters, int value) : base("PRIORITY", parameters)
    {
        _priority = value;
    }

    /// <summary>
    /// Value.
    /// </summary>
    /// <returns></returns>
    public int GetLevel()
    {
        return this._priority;
    }

    /// <summary>
    /// Sets the specified value.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetLevel(int value)
    {
        this._priority = value;
    }

    /// <summary>
    /// Text.
    /// </summary>
    /// <param name="text">The text.</param>
    protected internal override void SetValue(string text)
    {
        this._priority = int.Parse(text);
    }

    /// <summary>
    /// Text of this instance.
    /// </summary>
    /// <returns></returns>
    protected internal override string GetValue()
    {
        // Writes the plain integer, so parsing this text again gives back the same value, for
        // example 5 becomes "5".
        return Convert.ToString(GetLevel());
    }

    static Priority()
    {
        // Fixed levels are 0 for undefined, 1 for high, 5 for normal and 9 for low; other integers
        // are stored unchanged.
        Undefined = new Priority(0);
        High = new Priority(1);
        Normal = new Priority(5);
        Low = new Priority(9);
    }
}
