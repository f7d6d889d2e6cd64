/*
 * Holds twenty-eight CountedFlag slots, moves them to and from a binary stream, and answers
 * yes-or-no queries by testing whether a chosen slot's ᜁ value is above zero. Load and Save call ᜀ
 * on Slot01 through Slot28 in the same fixed order, so that order is the stream layout. Each query
 * looks at one to three slots and returns true as soon as any of them is positive. Many slots are
 * used by no query and, within this class, are only carried through Load and Save.
 */
using System.IO;
using System.Runtime.CompilerServices;

internal class FlagSet
{
    private CountedFlag Slot01 = new CountedFlag();
    private CountedFlag Slot02 = new CountedFlag();
    private CountedFlag Slot03 = new CountedFlag();
    private CountedFlag Slot04 = new CountedFlag();
    /// <summary>
    /// Internal slots like this one can be reached by other code in the assembly, unlike the
    /// private slots, which are touched only by this class.
    /// </summary>
    internal CountedFlag Slot05 = new CountedFlag();
    private CountedFlag Slot06 = new CountedFlag();
    internal CountedFlag Slot07 = new CountedFlag();
    internal CountedFlag Slot08 = new CountedFlag();
    private CountedFlag Slot09 = new CountedFlag();
    internal CountedFlag Slot10 = new CountedFlag();
    internal CountedFlag Slot11 = new CountedFlag();
    private CountedFlag Slot12 = new CountedFlag();
    private CountedFlag Slot13 = new CountedFlag();
    private CountedFlag Slot14 = new CountedFlag();
    private CountedFlag Slot15 = new CountedFlag();
    private CountedFlag Slot16 = new CountedFlag();
    private CountedFlag Slot17 = new CountedFlag();
    private CountedFlag Slot18 = new CountedFlag();
    internal CountedFlag Slot19 = new CountedFlag();
    internal CountedFlag Slot20 = new CountedFlag();
    private CountedFlag Slot21 = new CountedFlag();
    private CountedFlag Slot22 = new CountedFlag();
    private CountedFlag Slot23 = new CountedFlag();
    private CountedFlag Slot24 = new CountedFlag();
    private CountedFlag Slot25 = new CountedFlag();
    private CountedFlag Slot26 = new CountedFlag();
    private CountedFlag Slot27 = new CountedFlag();
    private CountedFlag Slot28 = new CountedFlag();

    public FlagSet()
    {
    }

    /// <summary>
    /// True when Slot09's ᜁ is above zero, so a zero or negative value counts as unset.
    /// </summary>
    [SpecialName]
    internal bool HasSeventh()
    {
        return (this.Slot09.ᜁ > 0);
    }

    /// <summary>
    /// True when either Slot04 or Slot03 has ᜁ above zero; Slot04 is checked first and
    /// short-circuits the second test.
    /// </summary>
    [SpecialName]
    internal bool HasExtra()
    {
        if (this.Slot04.ᜁ > 0)
        {
            return true;
        }
        return (this.Slot03.ᜁ > 0);
    }

    /// <summary>
    /// True when Slot25's ᜁ is above zero.
    /// </summary>
    [SpecialName]
    internal bool HasFourth()
    {
        return (this.Slot25.ᜁ > 0);
    }

    /// <summary>
    /// Any-of test over Slot16, Slot17 and Slot18 in that order; it returns false only when all
    /// three are zero or less.
    /// </summary>
    [SpecialName]
    internal bool HasSixth()
    {
        if (this.Slot16.ᜁ > 0)
        {
            return true;
        }
        if (this.Slot17.ᜁ > 0)
        {
            return true;
        }
        return (this.Slot18.ᜁ > 0);
    }

    /// <summary>
    /// The same any-of test, over Slot13, Slot14 and Slot15.
    /// </summary>
    [SpecialName]
    internal bool HasFifth()
    {
        if (this.Slot13.ᜁ > 0)
        {
            return true;
        }
        if (this.Slot14.ᜁ > 0)
        {
            return true;
        }
        return (this.Slot15.ᜁ > 0);
    }

    [SpecialName]
    internal bool IsFirstSet()
    {
        return (this.Slot06.ᜁ > 0);
    }

    [SpecialName]
    internal bool IsSecondSet()
    {
        return (this.Slot06.ᜁ > 0);
    }

    /// <summary>
    /// Reads each slot from the current reader position, in Slot01 to Slot28 order. The data must
    /// have been written by Save with the same slot order, or values land in the wrong slots.
    /// </summary>
    internal void Load(BinaryReader reader)
    {
        this.Slot01.ᜀ(reader);
        this.Slot02.ᜀ(reader);
        this.Slot03.ᜀ(reader);
        this.Slot04.ᜀ(reader);
        this.Slot05.ᜀ(reader);
        this.Slot06.ᜀ(reader);
        this.Slot07.ᜀ(reader);
        this.Slot08.ᜀ(reader);
        this.Slot09.ᜀ(reader);
        this.Slot10.ᜀ(reader);
        this.Slot11.ᜀ(reader);
        this.Slot12.ᜀ(reader);
        this.Slot13.ᜀ(reader);
        this.Slot14.ᜀ(reader);
        this.Slot15.ᜀ(reader);
        this.Slot16.ᜀ(reader);
        this.Slot17.ᜀ(reader);
        this.Slot18.ᜀ(reader);
        this.Slot19.ᜀ(reader);
        this.Slot20.ᜀ(reader);
        this.Slot21.ᜀ(reader);
        this.Slot22.ᜀ(reader);
        this.Slot23.ᜀ(reader);
        this.Slot24.ᜀ(reader);
        this.Slot25.ᜀ(reader);
        this.Slot26.ᜀ(reader);
        this.Slot27.ᜀ(reader);
        this.Slot28.ᜀ(reader);
    }

    /// <summary>
    /// Writes the slots in exactly the order Load reads them, so a slot must be added, removed or
    /// moved in both methods at once.
    /// </summary>
    internal void Save(BinaryWriter writer)
    {
        this.Slot01.ᜀ(writer);
        this.Slot02.ᜀ(writer);
        this.Slot03.ᜀ(writer);
        this.Slot04.ᜀ(writer);
        this.Slot05.ᜀ(writer);
        this.Slot06.ᜀ(writer);
        this.Slot07.ᜀ(writer);
        this.Slot08.ᜀ(writer);
        this.Slot09.ᜀ(writer);
        this.Slot10.ᜀ(writer);
        this.Slot11.ᜀ(writer);
        this.Slot12.ᜀ(writer);
        this.Slot13.ᜀ(writer);
        this.Slot14.ᜀ(writer);
        this.Slot15.ᜀ(writer);
        this.Slot16.ᜀ(writer);
        this.Slot17.ᜀ(writer);
        this.Slot18.ᜀ(writer);
        this.Slot19.ᜀ(writer);
        this.Slot20.ᜀ(writer);
        this.Slot21.ᜀ(writer);
        this.Slot22.ᜀ(writer);
        this.Slot23.ᜀ(writer);
        this.Slot24.ᜀ(writer);
        this.Slot25.ᜀ(writer);
        this.Slot26.ᜀ(writer);
        this.Slot27.ᜀ(writer);
        this.Slot28.ᜀ(writer);
    }
}
