/*
 * Wraps an integer font weight in a comparable, formattable value. Ordering and equality all go
 * through Compare, which looks only at the integer, so two separate instances with the same weight
 * are equal. Text output asks WeightParser for a name and falls back to the plain number.
 */
#region NameSpace

using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Markup;

#endregion

namespace Spire.DorveLioer.Wpf.Graphics
{
    [DebuggerDisplay("'{Weight}'")]
    class FontWeight2 : IFormattable
    {
        int weight;

        internal FontWeight2(int weight)
        {
            this.weight = weight;
        }

        public int Weight
        {
            get
            {
                return weight;
            }
        }

        /// <summary>
        /// Returns the difference of the two weights, so only the sign matters: 700 against 400
        /// gives 300, meaning left is heavier.
        /// </summary>
        public static int Compare(FontWeight2 left, FontWeight2 right)
        {
            return left.weight - right.weight;
        }

        public static bool operator <(FontWeight2 left, FontWeight2 right)
        {
            return Compare(left, right) < 0;
        }

        public static bool operator <=(FontWeight2 left, FontWeight2 right)
        {
            return Compare(left, right) <= 0;
        }

        public static bool operator >(FontWeight2 left, FontWeight2 right)
        {
            return Compare(left, right) > 0;
        }

        public static bool operator >=(FontWeight2 left, FontWeight2 right)
        {
            return Compare(left, right) >= 0;
        }

        public static bool operator ==(FontWeight2 left, FontWeight2 right)
        {
            return Compare(left, right) == 0;
        }

        public static bool operator !=(FontWeight2 left, FontWeight2 right)
        {
            return !(left == right);
        }

        public bool Equals(FontWeight2 obj)
        {
            return this == obj;
        }

        /// <summary>
        /// Objects that are not FontWeight2 return false before any cast is attempted.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is FontWeight2)
            {
                return this == (FontWeight2) obj;
            }
            return false;
        }

        /// <summary>
        /// Returning the weight keeps hashing consistent with ==, since equal weights give equal
        /// hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Weight;
        }

        public override string ToString()
        {
            return this.ToString(null, null);
        }

        string IFormattable.ToString(string format, IFormatProvider formatProvider)
        {
            return this.ToString(format, formatProvider);
        }

        /// <summary>
        /// The format string is ignored, and the provider is used only for unnamed weights: 700
        /// yields "Bold", while 650 yields "650" formatted with formatProvider.
        /// </summary>
        private string ToString(string format, IFormatProvider formatProvider)
        {
            string returnValue;
            if (!WeightParser.TryGetWeightName(this.Weight, out returnValue))
            {
                return this.Weight.ToString(formatProvider);
            }
            return returnValue;
        }
    }
}
