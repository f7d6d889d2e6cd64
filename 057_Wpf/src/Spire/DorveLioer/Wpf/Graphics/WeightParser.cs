/*
 * Converts between font weight text and FontWeight2 values in both directions. TryParseWeight maps
 * a known weight name, or failing that an integer string, to a FontWeight2. TryGetWeightName maps
 * a small set of integer weights back to one name each, which FontWeight2.ToString uses for
 * display. Several names share one weight, so parsing and then formatting does not always give
 * back the original name. The WeightNNN properties build a new instance on each read.
 */
#region NameSpace

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;

#endregion

namespace Spire.DorveLioer.Wpf.Graphics
{
    static class WeightParser
    {
        /// <summary>
        /// Returns true and sets result on a match; on failure result is left as the caller passed
        /// it, which the ref parameter allows. Matching is case-insensitive through ToLower, which
        /// uses the current culture, and needs the exact name with no surrounding spaces.
        /// </summary>
        internal static bool TryParseWeight(string s, IFormatProvider formatProvider, ref FontWeight2 result)
        {
            switch (s.ToLower())
            {
                case "black":
                    result = Weight900;
                    return true;

                case "bold":
                    result = Weight700;
                    return true;

                // Several names are synonyms: demibold and semibold give 600, extrabold and
                // ultrabold 800, extralight and ultralight 200, black and heavy 900, extrablack
                // and ultrablack 950, normal and regular 400.
                case "demibold":
                    result = Weight600;
                    return true;

                case "semibold":
                    result = Weight600Alt;
                    return true;

                case "extrablack":
                    result = Weight950;
                    return true;

                case "extrabold":
                    result = Weight800;
                    return true;

                case "extralight":
                    result = Weight200;
                    return true;

                case "heavy":
                    result = Weight900Alt;
                    return true;

                case "light":
                    result = Weight300;
                    return true;

                case "medium":
                    result = Weight500;
                    return true;

                case "normal":
                    result = Weight400;
                    return true;

                case "regular":
                    result = Weight400Alt;
                    return true;

                case "thin":
                    result = Weight100;
                    return true;

                case "ultrablack":
                    result = Weight950Alt;
                    return true;

                case "ultrabold":
                    result = Weight800Alt;
                    return true;

                case "ultralight":
                    result = Weight200Alt;
                    return true;
            }

            // Any integer the provider accepts under NumberStyles.Integer is taken as a weight,
            // including surrounding whitespace, a leading sign and values outside the named range,
            // so " 700 " or "1200" succeed while "bold " fails both checks.
            int weight;
            if (int.TryParse(s, NumberStyles.Integer, formatProvider, out weight))
            {
                result = new FontWeight2(weight);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only 100 through 900 in steps of 100, plus 950, have names; any other value returns
        /// false with returnValue set to null. Each value has one name, so "Black" parses to 900
        /// and formats back as "Heavy", and "Normal" comes back as "Regular".
        /// </summary>
        internal static bool TryGetWeightName(int value, out string returnValue)
        {
            switch (value)
            {
                case 100:
                    returnValue = "Thin";
                    return true;

                case 200:
                    returnValue = "ExtraLight";
                    return true;

                case 300:
                    returnValue = "Light";
                    return true;

                case 400:
                    returnValue = "Regular";
                    return true;

                case 500:
                    returnValue = "Medium";
                    return true;

                case 600:
                    returnValue = "DemiBold";
                    return true;

                case 700:
                    returnValue = "Bold";
                    return true;

                case 800:
                    returnValue = "ExtraBold";
                    return true;

                case 900:
                    returnValue = "Heavy";
                    return true;

                case 950:
                    returnValue = "ExtraBlack";
                    return true;
            }

            returnValue = null;
            return false;
        }

        /// <summary>
        /// Each getter allocates a new FontWeight2, so two reads give different objects; they still
        /// compare equal through == because comparison uses the weight, and each Alt property
        /// equals its unsuffixed partner, for example Weight900Alt == Weight900.
        /// </summary>
        public static FontWeight2 Weight100
        {
            get
            {
                return new FontWeight2(100);
            }
        }

        public static FontWeight2 Weight200Alt
        {
            get
            {
                return new FontWeight2(200);
            }
        }

        public static FontWeight2 Weight200
        {
            get
            {
                return new FontWeight2(200);
            }
        }

        public static FontWeight2 Weight300
        {
            get
            {
                return new FontWeight2(300);
            }
        }

        public static FontWeight2 Weight400
        {
            get
            {
                return new FontWeight2(400);
            }
        }

        public static FontWeight2 Weight400Alt
        {
            get
            {
                return new FontWeight2(400);
            }
        }

        public static FontWeight2 Weight500
        {
            get
            {
                return new FontWeight2(500);
            }
        }

        public static FontWeight2 Weight600
        {
            get
            {
                return new FontWeight2(600);
            }
        }

        public static FontWeight2 Weight600Alt
        {
            get
            {
                return new FontWeight2(600);
            }
        }

        public static FontWeight2 Weight700
        {
            get
            {
                return new FontWeight2(700);
            }
        }

        public static FontWeight2 Weight800Alt
        {
            get
            {
                return new FontWeight2(800);
            }
        }

        public static FontWeight2 Weight800
        {
            get
            {
                return new FontWeight2(800);
            }
        }

        public static FontWeight2 Weight900Alt
        {
            get
            {
                return new FontWeight2(900);
            }
        }

        public static FontWeight2 Weight900
        {
            get
            {
                return new FontWeight2(900);
            }
        }

        public static FontWeight2 Weight950Alt
        {
            get
            {
                return new FontWeight2(950);
            }
        }

        public static FontWeight2 Weight950
        {
            get
            {
                return new FontWeight2(950);
            }
        }
    }
}
