/*
 * A stack of mixed operands kept in parallel arrays. The types array holds each entry's kind at
 * the overall top, while reals, integers and strings each keep their values under their own top.
 * Pops do not check the kind, so callers consult PeekType first, as PopNumber does.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using LanvoDex.General.Paper.Font.PostScript.Objects;

class PostScriptStack
{
    #region Variables
    
    double[] reals;
    int realTop;
    int[] integers;
    int integerTop;
    string[] strings;
    int stringTop;
    PSObjectTypeEnum[] types;
    int top;

    #endregion
    #region Constructors

    public PostScriptStack()
    {
        // The starting sizes are 10 strings and 100 of each other kind; Reset then marks all four
        // stacks empty.
        strings = new string[10];
        reals = new double[100];
        integers = new int[100];
        types = new PSObjectTypeEnum[100];
        this.Reset();
    }

    #endregion
    #region Property

    public int Count
    {
        get
        {
            // top is -1 when the stack is empty, so Count is 0.
            return (top + 1);
        }
    }
    
    #endregion

    #region Methods
    public void Reset()
    {
        realTop = -1;
        integerTop = -1;
        stringTop = -1;
        top = -1;
    }

    public void PushReal(double value)
    {
        // This must run before the increments so that reals and types have room at the new tops.
        this.EnsureRealCapacity();

        top++;
        realTop++;
        reals[realTop] = value;
        types[top] = PSObjectTypeEnum.Real;
    }

    public PSObjectTypeEnum PeekType()
    {
        // On an empty stack top is -1, and the array access throws IndexOutOfRangeException.
        return types[top];
    }

    public PSObjectTypeEnum PeekTypeAt(int depth)
    {
        // depth counts down from the top; with top at 3, depths 0 to 2 return a type and depth 3
        // or more throws.
        if (top - depth <= 0)
        {
            throw new IndexOutOfRangeException();
        }
        return types[top - depth];
    }

    public double PopNumber()
    {
        switch (this.PeekType())
        {
            case PSObjectTypeEnum.Int:
                return (double)this.PopInteger();

            case PSObjectTypeEnum.Real:
                return this.PopReal();

            case PSObjectTypeEnum.Name:
                throw new ParsingException(spr166.b(new long[] { -776953561083561716L, 8789702239930956983L }, 1325991992, -69458842));
        }
        // Any type other than Int, Real or Name also throws, with a different message.
        throw new ParsingException(spr166.b(new long[] { -776953561083561716L, 8880165634922424260L }, 1325991992, -69491010));
    }

    public int PopInteger()
    {
            top--;
            return this.integers[this.stringTop--];
    }



    public double PopReal()
    {
            top--;
            return this.reals[this.realTop--];
    }
    public string PopString()
    {
            top--;
            return this.strings[this.stringTop--];
    }

    void EnsureRealCapacity()
    {
            if (this.realTop + 1 < this.reals.Length)
            {
                return;
            }
            // The array doubles when the 101st real is pushed, from 100 to 200, and types then
            // grows to match so every new real has a type slot.
            double[] numArray2 = new double[this.reals.Length * 2];
            int index = 0;
            while (index < (this.reals.Length))
            {
                numArray2[index] = this.reals[index];
                index++;
            }
            this.reals = numArray2;
            this.EnsureTypeCapacity(this.reals.Length);
    }
    void EnsureTypeCapacity(int capacity)
    {
            if (capacity <= this.types.Length)
            {
                return;
            }
            PSObjectTypeEnum[] objectTypeEnumArray = new PSObjectTypeEnum[capacity];
            int index = 0;
            while (index < (this.types.Length))
            {
                objectTypeEnumArray[index] = this.types[index];
                index++;
            }
            this.types = objectTypeEnumArray;
    }
    #endregion
}
