/*
 * Represents a font-size value in one of three forms: an absolute keyword, a relative keyword or a
 * CssLength. Each constructor fills exactly one of the three fields and records which one in
 * sizeType. The Is tests and BuildText branch on that tag, so the other two fields keep their
 * defaults. Keyword forms are formatted by their registered converters.
 */
using System.Linq;
using System.Text;
using LanvoDex.General.Paper.Css.Model;

class FontSizeValue : CssExpression
	{
        private AbsoluteFontSize absoluteFontSize;

        private RelativeFontSize relativeFontSize;

        private CssLength lengthValue;

        private SizeType sizeType;

        internal FontSizeValue(Token source, AbsoluteFontSize absoluteSize)
            : base(source)
        {
            absoluteFontSize = absoluteSize;
            sizeType = SizeType.Absolute;
        }

        internal FontSizeValue(Token source, RelativeFontSize relativeSize)
            : base(source)
        {
            relativeFontSize = relativeSize;
            sizeType = SizeType.Relative;
        }

        internal FontSizeValue(Token source, CssLength length)
            : base(source)
        {
            lengthValue = length;
            sizeType = SizeType.Value;
        }

        public CssLength ValueSize()
        {
            return lengthValue;
        }

        public RelativeFontSize RelativeSize()
        {
            return relativeFontSize;
        }

        public AbsoluteFontSize AbsoluteSize()
        {
            return absoluteFontSize;
        }

        public bool IsAbsolute()
        {
            return this.sizeType == SizeType.Absolute;
        }

        public bool IsRelative()
        {
            return this.sizeType == SizeType.Relative;
        }

        public bool IsValue()
        {
            return this.sizeType == SizeType.Value;
        }

        /// <summary>
        /// The last branch covers SizeType.Value and appends the CssLength through Append(object),
        /// that is, its ToString; a null length appends nothing.
        /// </summary>
        protected override string BuildText()
        {
            StringBuilder sb = new StringBuilder();
            if (this.IsAbsolute())
            {
                sb.Append(CssConverterRegistry.GetConverter<AbsoluteFontSize>().Format(this.AbsoluteSize()));
            }
            else if (this.IsRelative())
            {
                sb.Append(CssConverterRegistry.GetConverter<RelativeFontSize>().Format(this.RelativeSize()));
            }
            else
            {
                sb.Append(this.ValueSize());
            }

            return sb.ToString();
        }

        /// <summary>
        /// The default is the absolute keyword Medium with an empty source token.
        /// </summary>
        public static FontSizeValue CreateDefault()
        {
            return new FontSizeValue(Token.CreateEmpty(), AbsoluteFontSize.Medium);
        }

        /// <summary>
        /// Tag telling which of the three fields carries the value.
        /// </summary>
        private enum SizeType
        {
            Absolute,
            Relative,
            Value
        }
	}
