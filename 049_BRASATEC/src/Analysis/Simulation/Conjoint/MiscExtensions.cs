/*
 * Small helpers for the conjoint simulator: a report title for each simulation method, splitting a
 * flat utility vector into per-attribute groups, fixed-point number text, a subset test and a
 * conversion from culture to XmlLanguage.
 */
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Data.Conjoint;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Markup;

namespace BRASATEC.Analysis.Simulation.Conjoint
{
    internal static class MiscExtensions
    {
        /// <summary>
        /// The two buy methods use their enum descriptions as titles; any other value gives "Shares
        /// of Preference".
        /// </summary>
        public static string ToReportTitle(this SimulationMethod method)
        {
            switch (method)
            {
                case SimulationMethod.BuyThenChoose:
                    return EnumerationExtensions.ToDescription(SimulationMethod.BuyThenChoose);

                case SimulationMethod.BuyThenFollow:
                    return EnumerationExtensions.ToDescription(SimulationMethod.BuyThenFollow);

                default:
                    return "Shares of Preference";
            }
        }

        /// <summary>
        /// Walks utilities with one running index. Categorical and Ordered attributes take one
        /// value per level; PartWorth, Linear and LogLinear take a single value. A 3-level
        /// Categorical attribute followed by a Linear one over [a,b,c,d] gives [[a,b,c],[d]]. A
        /// coding method not listed leaves its slot null and consumes nothing. utilities must hold
        /// at least as many values as are consumed, or the indexer throws.
        /// </summary>
        public static double[][] GetMainEffectsByAttribute(this double[] utilities, IAttributeModel model)
        {
            double[][] Effects = new double[model.AttributeCount][];

            int uidx = 0;
            for (int aidx = 0; aidx < model.AttributeCount; aidx++)
            {
                AttributeCodingMethod code = model.GetAttributeCodingMethod(aidx);
                switch (code)
                {
                    case AttributeCodingMethod.Categorical:
                    case AttributeCodingMethod.Ordered:
                        var localeffects = new List<double>();
                        for (int idx = 0; idx < model.GetAttributeLevelCount(aidx); idx++)
                        {
                            localeffects.Add(utilities[uidx]);
                            uidx++;
                        }
                        Effects[aidx] = localeffects.ToArray();
                        break;

                    case AttributeCodingMethod.PartWorth:
                    case AttributeCodingMethod.Linear:
                    case AttributeCodingMethod.LogLinear:
                        Effects[aidx] = new double[] { utilities[uidx] };
                        uidx++;
                        break;
                }
            }

            return Effects;
        }

        /// <summary>
        /// The custom format never switches to exponent form and keeps up to 16 decimals, so
        /// 1.5E-05 becomes "0.000015"; NaN becomes "0". Without a provider the current culture's
        /// separators apply.
        /// </summary>
        public static string NoScientificNotation(this double d, IFormatProvider formatprovider = null)
        {
            if (formatprovider != null)
            {
                if (!double.IsNaN(d))
                    return d.ToString("#####0.################", formatprovider);
                else
                    return "0";
            }
            else
            {
                if (!double.IsNaN(d))
                    return d.ToString("#####0.################");
                else
                    return "0";
            }
        }

        /// <summary>
        /// True when every element of lookupList occurs in containingList. Except works on distinct
        /// values, so duplicates don't matter, and an empty lookupList gives true.
        /// </summary>
        public static bool ContainsAll<T>(this IEnumerable<T> containingList, IEnumerable<T> lookupList)
        {
            return !lookupList.Except(containingList).Any();
        }

        /// <summary>
        /// Builds the language from the IETF tag, so a culture such as en-US maps to "en-US".
        /// </summary>
        public static XmlLanguage ToXmlLanguage(this CultureInfo locale)
        {
            return XmlLanguage.GetLanguage(locale.IetfLanguageTag);
        }

    }
}
