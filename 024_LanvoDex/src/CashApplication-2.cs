/*
 * Holds one binary record type and a few small CSS model types. OffsetRecord2 reads and writes a
 * fixed sequence of fields through a BinaryReader or BinaryWriter, and two nested objects handle
 * their own part of that sequence. RatioExpression evaluates to the quotient of its two operand
 * expressions. The two CSS property classes each turn a list of component values into their own
 * value type with a token reader, and each can build a default instance.
 */
using System;
using System.IO;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

#region Unknown
/// <summary>
/// A record of two offsets, two short values and two nested objects, serialized in a set order.
/// </summary>
internal class OffsetRecord2 : RecordBase2
    {
        /// <summary>
        /// Created when the record is constructed, so Read can fill it in place rather than
        /// replacing it.
        /// </summary>
        private OffsetRecord range = new OffsetRecord();

        private Span extents = new Span();

        private long startOffset;

        private long endOffset;

        public long StartOffset()
        {
            return this.startOffset;
        }

        public void StartOffset(long A_0)
        {
            this.startOffset = A_0;
        }

        internal OffsetRecord Range()
        {
            return this.range;
        }

        internal Span Extents()
        {
            return this.extents;
        }

        public long EndOffset()
        {
            return this.endOffset;
        }

        public void EndOffset(long A_0)
        {
            this.endOffset = A_0;
        }

        private short flags;

        public short Flags()
        {
            return this.flags;
        }

        public void Flags(short A_0)
        {
            this.flags = A_0;
        }

        private short mode;

        public short Mode()
        {
            return this.mode;
        }

        public void Mode(short A_0)
        {
            this.mode = A_0;
        }

        public OffsetRecord2()
        {
        }

        /// <summary>
        /// The field order here must match Write, because moving any step would shift every later
        /// field in the stream.
        /// </summary>
        protected override void Read(BinaryReader A_0)
        {
            this.StartOffset(BinaryCodec.hmx(A_0));
            // The nested objects read from the same reader, so their bytes sit between the start
            // and end offsets.
            this.Range().__n19581e27de7ced00ff1ce50b(A_0);
            this.Extents().__n19581e27de7ced00ff1ce50b(A_0);
            this.EndOffset(BinaryCodec.hmx(A_0));
            this.Flags(BinaryCodec.hmw(A_0));
            this.Mode(BinaryCodec.hmw(A_0));
        }

        protected override void Write(BinaryWriter A_0)
        {
            BinaryCodec.hmw(A_0, this.StartOffset());
            this.Range().__n19581e27de7ced00ff1ce50b(A_0);
            this.Extents().__n19581e27de7ced00ff1ce50b(A_0);
            BinaryCodec.hmw(A_0, this.EndOffset());
            BinaryCodec.hmw(A_0, this.Flags());
            BinaryCodec.hmw(A_0, this.Mode());
        }
    }
#endregion

#region Unknown
internal class RatioExpression : ActionExpression
    {
        public RatioExpression(NumericBase A_0, NumericBase A_1) : base(A_0, A_1)
        {
        }

        /// <summary>
        /// Evaluates both operands against the same render context and divides the first result by
        /// the second.
        /// </summary>
        protected internal override double __n5feceb66ffc86f38d952786c(RenderContext2 A_0)
        {
            return this.kwi().kwd(A_0) / this.kwj().kwd(A_0);
        }

        public override string __n5feceb66ffc86f38d952786c()
        {
            string text = string.Empty;
            // The text form is the two operands' string forms joined with text between them.
            return string.Concat(this.kwi(), text, this.kwj());
        }
    }
#endregion
    

#region Unknown
internal class RestAfterProperty : CssProperty<CssValue4>
{
    internal RestAfterProperty(ComponentValue2 A_0, IList<ComponentValue2> A_1) : base(PropertyType.RestAfter, A_0, A_1)
    {
    }

    internal RestAfterProperty(CssValue4 A_0) : base(PropertyType.RestAfter, A_0)
    {
    }

    private RestAfterProperty()
    {
    }

    /// <summary>
    /// Builds a reader from ilz() and the token list, and calls aaoy() on it before reading the
    /// value with aaow(), a step InlineBoxAlignProperty leaves out.
    /// </summary>
    internal override CssValue4 __n5feceb66ffc86f38d952786c(IList<ComponentValue2> A_0)
    {
        CssTokenReader reader = new CssTokenReader(ilz(), A_0);
        reader.aaoy();
        return new CssValue4(reader.aaow());
    }

    /// <summary>
    /// Returns a fresh instance from the private constructor, which sets no property type or value
    /// in this class.
    /// </summary>
    protected override CssProperty<CssValue4> __n5feceb66ffc86f38d952786c()
    {
        return new RestAfterProperty();
    }

    /// <summary>
    /// The default property wraps the value returned by CssValue4.ims().
    /// </summary>
    public static RestAfterProperty CreateDefault()
    {
        return new RestAfterProperty(CssValue4.ims());
    }
}
#endregion

#region Unknown
internal class InlineBoxAlignProperty : CssProperty<AlignValue>
{
    internal InlineBoxAlignProperty(ComponentValue2 A_0, IList<ComponentValue2> A_1) : base(PropertyType.InlineBoxAlign, A_0, A_1)
    {
    }

    internal InlineBoxAlignProperty(AlignValue A_0) : base(PropertyType.InlineBoxAlign, A_0)
    {
    }

    private InlineBoxAlignProperty()
    {
    }

    /// <summary>
    /// Reads the value straight away with aaow(), without the extra reader call that
    /// RestAfterProperty makes first.
    /// </summary>
    internal override AlignValue __n5feceb66ffc86f38d952786c(IList<ComponentValue2> A_0)
    {
        CssTokenReader reader = new CssTokenReader(ilz(), A_0);
        return new AlignValue(reader.aaow());
    }

    protected override CssProperty<AlignValue> __n5feceb66ffc86f38d952786c()
    {
        return new InlineBoxAlignProperty();
    }

    /// <summary>
    /// The default property wraps the value returned by AlignValue.ahie().
    /// </summary>
    public static InlineBoxAlignProperty CreateDefault()
    {
        return new InlineBoxAlignProperty(AlignValue.ahie());
    }
}
#endregion
