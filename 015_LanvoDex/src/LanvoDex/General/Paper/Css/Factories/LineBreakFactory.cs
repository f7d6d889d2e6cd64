/*
 * Converts the line-break enumeration between its four members, Normal, Strict, Auto and Loose,
 * and their CSS keywords. Format maps a member to its PropertyNames string. The string TryParse
 * lowercases its input and compares it against those same strings. The node TryParse maps the
 * token symbol of a syntax-tree node onto the matching member.
 */
using System;
using System.Windows;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Seal;
using LanvoDex.General.Paper.Css.Model;

namespace LanvoDex.General.Paper.Css.Factories
{
    /// <summary>
    /// The factory to create the line-break instances.
    /// </summary>
    class LineBreakFactory : Factory<LineBreak>
    {
        #region Methods

        public override String Format(LineBreak value)
        {
            // Any value outside the four named members, such as an integer cast to LineBreak,
            // leaves the switch and reaches the throw.
            switch (value)
            {
                case LineBreak.Normal:
                    return PropertyNames.LineBreakNormal;

                case LineBreak.Strict:
                    return PropertyNames.LineBreakStrict;

                case LineBreak.Auto:
                    return PropertyNames.LineBreakAuto;

                case LineBreak.Loose:
                    return PropertyNames.LineBreakLoose;
            }

            throw new ArgumentException("Invalid value for line-break specified.");
        }

        public override Boolean TryParse(String value, out LineBreak instance)
        {
            // Lowercasing first means the equality checks below see the input only in lower-case
            // form.
            value = value.ToLower();

            if (value == PropertyNames.LineBreakNormal)
            {
                instance = LineBreak.Normal;
                return true;
            }
            else if (value == PropertyNames.LineBreakStrict)
            {
                instance = LineBreak.Strict;
                return true;
            }
            else if (value == PropertyNames.LineBreakAuto)
            {
                instance = LineBreak.Auto;
                return true;
            }
            else if (value == PropertyNames.LineBreakLoose)
            {
                instance = LineBreak.Loose;
                return true;
            }

            throw new ArgumentException("Invalid value for line-break specified.");
        }

        public override Boolean TryParse(SyntaxTreeNode node, out LineBreak instance)
        {
            // The keyword cases below are listed in a different order from Format. That has no
            // effect, because each case returns as soon as it matches.
            var token = node.GetSymbol();

            switch (token)
            {
                case TokenType.KeywordNormal:
                    instance = LineBreak.Normal;
                    return true;

                case TokenType.KeywordStrict:
                    instance = LineBreak.Strict;
                    return true;

                case TokenType.KeywordLoose:
                    instance = LineBreak.Loose;
                    return true;

                case TokenType.KeywordAuto:
                    instance = LineBreak.Auto;
                    return true;
            }

            // An unrecognised token leaves the out value as Auto, which is also the result for the
            // auto keyword. Callers must therefore rely on the false return, not on the value, to
            // detect a rejected node.
            instance = LineBreak.Auto;
            return false;
        }

        #endregion
    }
}
