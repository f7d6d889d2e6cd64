/*
 * Holds a calendar PRIORITY property as an integer level, set from a number or parsed text and
 * written back as decimal text; static instances carry levels 0, 1, 5 and 9.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class PriorityProperty : CalendarProperty2
{
    public PriorityProperty() :
        base("PRIORITY")
    {
        // Copies None2's level, so a default instance starts at 0.
        this.level = None2.GetLevel();
    }

    public PriorityProperty(OptionList options, string text) :
        base("PRIORITY", options)
    {
        // int.Parse throws on non-numeric or empty text, and no range is checked.
        this.level = int.Parse(text);
    }

    public PriorityProperty(int value) :
        base("PRIORITY")
    {
        this.level = value;
    }

    public PriorityProperty(OptionList options, int value) :
        base("PRIORITY", options)
    {
        this.level = value;
    }

    [SpecialName]
    public int GetLevel()
    {
        while (true)
        {
            while (true)
            {
                return this.level;
            }
        }
    }

    [SpecialName]
    public void SetLevel(int value)
    {
        while (true)
        {
            while (true)
            {
                this.level = value;
                return;
            }
        }
    }

    protected internal override void SetLevelFromText(string text)
    {
        while (true)
        {
            while (true)
            {
                this.level = int.Parse(text);
                return;
            }
        }
    }

    protected internal override string ToText()
    {
        while (true)
        {
            while (true)
            {
                return Convert.ToString(this.GetLevel());
            }
        }
    }

    static PriorityProperty()
    {
        // Each uses the int constructor, which never reads None2, so creating None2 does not
        // depend on itself.
        None2 = new PriorityProperty(0);
        Low2 = new PriorityProperty(1);
        High2 = new PriorityProperty(5);
        Critical = new PriorityProperty(9);
    }
}
