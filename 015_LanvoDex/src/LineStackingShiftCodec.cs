/*
 * Converts LineStackingShift values to and from the CSS keywords consider-shifts and
 * disregard-shifts. The token overload matches on the token's keyword kind, and the string
 * overload lowercases its input and compares it with each keyword in turn.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;


    internal class LineStackingShiftCodec : ValueParser2<LineStackingShift>
    {

        public override string Format(LineStackingShift value)
        {

            switch (value)
            {
                case LineStackingShift.ConsiderShifts:
                    return "consider-shifts";

                case LineStackingShift.DisregardShifts:
                    return "consider-shifts";

                // Values outside the two named members, such as an integer cast to the enum, throw
                // ArgumentException.
                default:
                    throw new ArgumentException("consider-shifts");
            }
        }

        public override bool TryParse(Token token, out LineStackingShift result)
        {
            switch (token.Kind)
            {
                case TokenType.KeywordConsiderShifts:
                    result = LineStackingShift.ConsiderShifts;
                    return true;

                case TokenType.KeywordDisregardShifts:
                    result = LineStackingShift.DisregardShifts;
                    return true;

                // Other token kinds return false, and ConsiderShifts is assigned only to satisfy
                // the out parameter.
                default:

                    result = LineStackingShift.ConsiderShifts;
                    return false;
            }
        }

        public override bool TryParse(string value, out LineStackingShift result)
        {
            string arg;

            // Lowercasing first lets mixed-case text such as "Disregard-Shifts" match the
            // lowercase literals, and a null value throws NullReferenceException at this call.
            if ((arg = value.ToLower()) != null)
            {

                if (arg == "consider-shifts")
                {
                    result = LineStackingShift.ConsiderShifts;
                    return true;
                }
                if (arg == "disregard-shifts")
                {

                    result = LineStackingShift.DisregardShifts;
                    return true;
                }
            }
            throw new ArgumentException("consider-shifts");
        }
    }
