/*
 * Rewrites text in rounds with regex passes for arithmetic runs, MIN(...) calls and parenthesised
 * groups, until the whole text is one number match. That match is then summed and parsed into a
 * double. AnchoredPoint pairs a PointF with an AnchorType and compares by value.
 */
using System;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Documents;
using System.Text.RegularExpressions;


    internal static class NumberFieldParser
    {
        static Regex arithmeticRegex = new Regex(@"[\d.,]+[+\-*/]+[\d.,]+([+\-*/]+[\d.,]+)*");
        /// <summary>
        /// Matches the literal MIN( followed by two number runs split by a comma and a closing
        /// parenthesis; matches are handed to SumValues.
        /// </summary>
        static Regex minRegex = new Regex(@"MIN\([\d.,]+\,[\d.,]+\)");
        /// <summary>
        /// Uses .NET balancing groups to match the text inside the outermost parentheses; the
        /// lookarounds keep the parentheses out of the match.
        /// </summary>
        static Regex parenthesesRegex = new Regex(@"(?<=\()(?>[^()]+|(?<o>\()|(?<c-o>\)))+(?(o)(?!))(?=\))");
        static Regex numberRegex = new Regex(@"\+*-*[\d.,]*/*[\d.,]*\*{0,1}[\d.,]*\+*-*([\d.]+|0.[\d]+)*");
        static Regex hexRegex = new Regex(@"[\da-fA-Fx]+");

        internal static bool TryParseNumber(string text, out double result)
        {
            #region remove unicode
            text = text.Replace("\u0002", "").Replace("\u0002", "").Replace("\u0002", "").Replace("\u0002", "").Replace("\u0002", "");
            #endregion
            result = 0;
            // Any text containing a digit, a letter a to f or A to F, or x matches, so the method
            // returns false with result 0.
            if (hexRegex.IsMatch(text))
                return false;

            while (true)
            {
                // Counts how many of the three rewrite patterns found nothing in this round.
                int misses = 0;

                if (arithmeticRegex.IsMatch(text))
                    text = arithmeticRegex.Replace(text, new MatchEvaluator(EvaluateArithmetic));
                else
                    ++misses;

                if (minRegex.IsMatch(text))
                    text = minRegex.Replace(text, new MatchEvaluator(SumValues));
                else
                    ++misses;

                if (parenthesesRegex.IsMatch(text))
                    text = parenthesesRegex.Replace(text, new MatchEvaluator(StripOuterCharacters));
                else
                    ++misses;

                // The first number match must cover the entire text before parsing is tried.
                if (numberRegex.Match(text).Value == text)
                    return double.TryParse(numberRegex.Replace(text, new MatchEvaluator(SumValues)), out result);

                // The loop ends only when none of the three patterns matched; any replacement
                // starts another round, with no round limit.
                if (misses == 3)
                    return false;
            }
        }

        private static string EvaluateArithmetic(Match match)
        {
            int id = 0;
            string temp = match.Value;

            // The sign comes from the count of '-' characters: "-2*-3" has two, so the result
            // stays positive.
            bool positive = true;
            foreach (char c in temp)
            {
                if (c == '-')
                    positive = !positive;
            }

            temp = temp.Replace("\u0002", "");
            temp = temp.Replace("\u0002", "");
            temp = temp.Replace("\u0002", "");
            temp = temp.Replace("\u0002", "");
            temp = temp.Replace("\u0002", "");
            temp = temp.Replace("\u0002", "");
            // The first comma piece gives the starting magnitude; later pieces starting with * or
            // / apply in order, and others are ignored. Example: "6", "*2", "/3" gives 4.
            String[] arry = temp.Split(',');

            double first = System.Convert.ToDouble(arry[0]);
            double value = first >= 0 ? first : -first;

            for (int ib = 1; ib < arry.Length; ib++)
            {
                if (arry[ib] == "")
                    continue;

                char op = arry[ib][0];
                if (op == '*')
                    value *= System.Convert.ToDouble(arry[ib].Substring(1, arry[ib].Length - 1));
                else if (op == '/')
                    value /= System.Convert.ToDouble(arry[ib].Substring(1, arry[ib].Length - 1));
            }

            if (!positive)
                value = -value;

            // Non-negative results get the BookmarkStart.b("", 0) text in front; negative ones are
            // returned bare.
            if (value >= 0)
                return BookmarkStart.b("", id) + value.ToString();
            return value.ToString();
        }

        private static string SumValues(Match match)
        {
            int id = 12;
            string index = match.Value;
            index = index.Replace("\u0002", "");
            index = index.Replace("\u0002", "");
            index = index.Replace("\u0002", "");
            index = index.Replace("\u0002", "");
            index = index.Replace("\u0002", "");
            index = index.Replace("\u0002", "");
            index = index.Replace("\u0002", "");
            index = index.Replace("\u0002", "");
            // Adds every non-empty comma piece using the current culture's number format; "1" and
            // "2.5" give 3.5.
            var lt = index.Split(',');
            double sum = 0;
            foreach (string item in lt)
            {
                if (item != "")
                    sum += System.Convert.ToDouble(item);
            }

            if (sum >= 0)
                return BookmarkStart.b("", id) + sum.ToString();
            return sum.ToString();
        }

        private static string StripOuterCharacters(Match match)
        {
            // Removes the first and last characters of the match.
            return match.Value.Substring(1, match.Value.Length - 2);
        }

    }
    /// <summary>
    /// Equality covers both anchor and location.
    /// </summary>
    internal class AnchoredPoint
    {
        private AnchorType anchor;
        private System.Drawing.PointF location;

        internal AnchoredPoint(System.Drawing.PointF pos)
            : this(pos, default(AnchorType))
        {

        }
        internal AnchoredPoint(System.Drawing.PointF position, AnchorType anchor)
        {

            Location = position;
            Anchor = anchor;
        }
        internal AnchorType Anchor
        {
            get
            {
                return this.anchor;
            }
            set
            {
                this.anchor = value;
            }
        }

        internal System.Drawing.PointF Location
        {
            get { return this.location; }
            set { this.location = value; }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The exact type is required, so instances of a derived type never compare equal.
            if (obj.GetType() != typeof(AnchoredPoint))
                return false;
            return this.Equals((AnchoredPoint)obj);
        }

        public bool Equals(AnchoredPoint other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            if (!object.Equals(other.anchor, this.anchor))
                return false;
            return other.location.Equals(this.location);
        }
		
        public override int GetHashCode()
        {
            // Uses the same two fields as Equals, so equal points share a hash code.
            return ((int)this.anchor * 397) ^ this.location.GetHashCode();
        }

        public override string ToString()
        {
            int id = 1;
            // Joins the anchor, the BookmarkStart.b("", 1) text and the location.
            return this.anchor + BookmarkStart.b("", id) + this.location;
        }
    }
