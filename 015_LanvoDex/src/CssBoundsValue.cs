/*
 * Parses a CSS value of one or two tokens into a bounds value with an optional start term and end
 * term, or marks it as auto. The list constructor dispatches on the token count and hands each
 * non-auto token to ParseTerm. ParseTerm turns the token into a CssValueTerm holding a string, an
 * integer, or a start or end keyword flag. The text form joins the auto text or Minimum with
 * Maximum, and CreateAuto builds the auto form without any tokens.
 */
using System.Windows;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

internal class CssBoundsValue : CssValue
    {
        /// <summary>
        /// Both terms stay null for the auto form, and Maximum is set only when two tokens are
        /// given.
        /// </summary>
        private CssBoundsValue.CssValueTerm minimum = null;
        private CssBoundsValue.CssValueTerm maximum = null;
        private bool isAuto = false;

        internal CssBoundsValue()
          : base(TokenReader.ᜀ())
        {
        }

        /// <summary>
        /// The base call reads tokens[0], so the list must hold at least one token before the count
        /// is checked.
        /// </summary>
        internal CssBoundsValue(IList<TokenReader> tokens)
          : base(tokens[0])
        {
            switch (tokens.Count)
            {
                case 1:
                    TokenReader token = tokens[0];
                    // Only a lone auto keyword sets isAuto. With two tokens, an auto keyword
                    // reaches ParseTerm and throws, since ParseTerm has no auto case.
                    if (token.ᜅ() == TokenType.KeywordAuto)
                    {
                        this.isAuto = true;
                        break;
                    }
                    this.minimum = CssBoundsValue.ParseTerm(token);
                    break;
                case 2:
                    this.minimum = CssBoundsValue.ParseTerm(tokens[0]);
                    this.maximum = CssBoundsValue.ParseTerm(tokens[1]);
                    break;
                default:
                    // Three or more tokens are rejected, and the exception is tied to the first
                    // extra token, tokens[2].
                    throw new CssParseException(tokens[2]);
            }
        }

        /// <summary>
        /// Any token type other than string, integer, start or end throws CssParseException on that
        /// token, and this includes the auto keyword.
        /// </summary>
        private static CssBoundsValue.CssValueTerm ParseTerm(TokenReader token)
        {
            switch (token.ᜅ())
            {
                case TokenType.String:
                    // Trim strips every leading and trailing single or double quote, so 'abc' and
                    // "'abc'" both become abc.
                    return new CssBoundsValue.CssValueTerm(token.ᜄ().Trim('\'', '"'));
                case TokenType.Integer:
                    int Num = (int)new spr៌(true).ᜀ(token).ᜇ();
                    return new CssBoundsValue.CssValueTerm(Num);
                case TokenType.KeywordEnd:
                    return CssBoundsValue.CssValueTerm.CreateEnd();
                case TokenType.KeywordStart:
                    return CssBoundsValue.CssValueTerm.CreateStart();
                default:
                    throw new CssParseException(token);
            }
        }

        /// <summary>
        /// Minimum and Maximum are appended with no separator, so integer terms 1 and 3 give 13.
        /// StringBuilder.Append of a null object appends nothing, so a missing Maximum adds no
        /// text.
        /// </summary>
        protected override string ᜀ()
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (this.IsAuto)
                stringBuilder.Append(PdfNamedAction.b("", 17));
            else
                stringBuilder.Append((object) this.Minimum);
            if (this.Maximum != null)
                stringBuilder.Append((object) this.Maximum);
            return stringBuilder.ToString();
        }

        ///<summary>
        ///是否为默认值
        ///</summary>
        public bool IsAuto
        {
            get
            {
                return this.isAuto;
            }
        }

        ///<summary>
        ///开始符
        ///</summary>
        public CssBoundsValue.CssValueTerm Minimum
        {
            get
            {
                return this.minimum;
            }
        }

        ///<summary>
        ///结束符
        ///</summary>
        public CssBoundsValue.CssValueTerm Maximum
        {
            get
            {
                return this.maximum;
            }
        }

        ///<summary>
        ///默认值
        ///</summary>
        internal static CssBoundsValue CreateAuto
        {
            // Each read returns a new instance built with the parameterless constructor, with
            // isAuto set and both terms null.
            get
            {
                return new CssBoundsValue() { isAuto = true } ;
            }
        }

        /// <summary>
        /// Exactly one of the four kinds is set on each instance. Each constructor or factory sets
        /// one flag, and the private fields have no setters, so nothing changes it afterwards.
        /// </summary>
        internal class CssValueTerm
        {
            /// <summary>
            /// integerValue stays 0 and stringValue stays null unless the matching has flag is set,
            /// so callers should check HasInteger or HasString before reading the values.
            /// </summary>
            private string stringValue;
            private int integerValue;
            private bool isKeywordStart;
            private bool isKeywordEnd;
            private bool hasString;
            private bool hasInteger;

            private CssValueTerm()
            {
            }

            internal CssValueTerm(string value)
            {
                this.stringValue = value;
                this.hasString = true;
            }

            internal CssValueTerm(int value)
            {
                this.integerValue = value;
                this.hasInteger = true;
            }

            public bool HasInteger
            {
                get
                {
                    return this.hasInteger;
                }
            }

            public bool HasString
            {
                get
                {
                    return this.hasString;
                }
            }

            public bool IsKeywordEnd
            {
                get
                {
                    return this.isKeywordEnd;
                }
            }

            public bool IsKeywordStart
            {
                get
                {
                    return this.isKeywordStart;
                }
            }

            public int IntegerValue
            {
                get
                {
                    return this.integerValue;
                }
            }

            public string StringValue
            {
                get
                {
                    return this.stringValue;
                }
            }

            /// <summary>
            /// Because only one flag is set, only one branch appends, giving the integer digits,
            /// the string, or the keyword text.
            /// </summary>
            public override string ToString()
            {
                StringBuilder stringBuilder = new StringBuilder();
                if (this.HasInteger)
                    stringBuilder.Append(this.IntegerValue);
                if (this.HasString)
                    stringBuilder.Append(this.StringValue);
                if (this.IsKeywordStart)
                    stringBuilder.Append(PdfNamedAction.b("", 16));
                if (this.IsKeywordEnd)
                    stringBuilder.Append(PdfNamedAction.b("", 16));
                return stringBuilder.ToString();
            }

            internal static CssBoundsValue.CssValueTerm CreateStart()
            {
                return new CssBoundsValue.CssValueTerm()
                {
                    isKeywordStart = true
                };
            }

            internal static CssBoundsValue.CssValueTerm CreateEnd()
            {
                return new CssBoundsValue.CssValueTerm()
                {
                    isKeywordEnd = true
                };
            }
        }
    }
