/*
 * Recognises vendor prefixes on CSS names and splits them off. A lazily built, shared list pairs
 * each Vendor with one or more case-insensitive regex rules. TryStripVendorPrefix walks that list
 * in order, takes the first matcher whose rule matches, and returns its vendor and the text after
 * the match. When nothing matches, the input comes back unchanged with Vendor.Unkown and false.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Handle default property prefixes
/// </summary>
internal class VendorPrefixFilter
{
    /// <summary>
    /// Stays null until the first read of VendorPrefixes and is then set once, to a fully populated
    /// list.
    /// </summary>
    static IList<VendorMatcher> prefixes;

    static readonly object _lock = new object();

    internal static IList<VendorMatcher> VendorPrefixes
    {
        get
        {
            // Double-checked locking: the outer test skips the lock once the list exists, and the
            // inner test stops a thread that waited on the lock from building a second list.
            if (prefixes == null)
            {
                lock (_lock)
                {
                    if (prefixes == null)
                    {
                        var l = new List<VendorMatcher>();
                        {
                            // List order is match order, since the first matching vendor wins; MS
                            // and Opera carry two rules each.
                            l.Add(
                                new VendorMatcher(Vendor.MS,
                                 @"^\-ms\-",
                                 @"^(?<!\-)ms\-"));
                            l.Add(
                                new VendorMatcher(Vendor.Mozilla,
                                    @"^\-moz\-"));
                            l.Add(
                                new VendorMatcher(Vendor.Opera,
                                    @"^\-o\-",
                                    @"^(?<!\-)o\-"));
                            l.Add(
                                new VendorMatcher(Vendor.Atsc,
                                    @"^\-atsc\-"));
                            l.Add(
                                new VendorMatcher(Vendor.Wap,
                                    @"^\-wap\-"));
                            l.Add(
                                new VendorMatcher(Vendor.Kde,
                                    @"^\-khtml\-"));

                            l.Add(
                                new VendorMatcher(Vendor.Apple,
                                    @"^\-webkit\-"));
                            l.Add(
                                new VendorMatcher(Vendor.YesLogic,
                                    @"^\-xv\-"));

                            l.Add(
                                new VendorMatcher(Vendor.AntennaHouse,
                                    @"^\-ah\-"));

                            l.Add(
                                new VendorMatcher(Vendor.HP,
                                    @"^\-hp\-"));

                            l.Add(
                                new VendorMatcher(Vendor.RealObjects,
                                    @"^\-ro\-"));

                            l.Add(
                                new VendorMatcher(Vendor.RIM,
                                    @"^\-rim\-"));
                        }

                        // Assigned only after every matcher is added, so no reader sees a partial
                        // list.
                        prefixes = l;
                    }
                }
            }
            return prefixes;
        }
    }

    /// <summary>
    /// Return unprefixed PropertyValue
    /// </summary>
    /// <param name="value"></param>
    /// <param name="po"></param>
    /// <param name="unprefixedValue"></param>                
    public static bool TryStripVendorPrefix(string value, out Vendor po, out string unprefixedValue)
    {
        foreach (var item in VendorPrefixes)
        {
            if (item.TryMatchPrefix(value, out unprefixedValue))
            {
                po = item.Vendor;
                return true;
            }
        }

        unprefixedValue = value;
        po = Vendor.Unkown;
        return false;
    }

    internal class VendorMatcher
    {
        /// <summary>
        /// One compiled, case-insensitive Regex per rule string, kept in the order the rules were
        /// passed.
        /// </summary>
        Regex[] hyphenRules;

        /// <summary>
        /// With no rule strings the matcher has an empty array and never matches.
        /// </summary>
        public VendorMatcher(Vendor onlyForVendor, params string[] rules)
        {
            this.Vendor = onlyForVendor;
            hyphenRules = new Regex[rules.Length];
            for (int i = 0; i < rules.Length; i++)
            {
                const string pattern = @"@^";
                string rule = rules[i];
                hyphenRules[i] = new Regex(pattern + rule, RegexOptions.Compiled | RegexOptions.IgnoreCase);
            }
        }

        public Vendor Vendor { get; private set; }

        public bool TryMatchPrefix(string value, out string unprefixedValue)
        {
            // Rules are tried in order, and the first success ends the search.
            foreach (var item in hyphenRules)
            {
                var match = item.Match(value);
                if (match.Success)
                {
                    // The remainder is value with its first match.Length characters removed; the
                    // matched text itself is not returned.
                    unprefixedValue = value.Substring(match.Length);
                    return true;
                }
            }                

            // On failure the out value is null. TryStripVendorPrefix then moves on to the next
            // vendor and, if none match, substitutes the original value.
            unprefixedValue = null;
            return false;
        }
    }        
}
