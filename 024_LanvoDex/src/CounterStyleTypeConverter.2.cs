/*
 * Converts the CounterStyleType enumeration to text and parses text into it; unlike the other
 * converters, this one does not offer token-based parsing and throws NotSupportedException for it.
 * Parsing uses a keyword-to-index Dictionary cached in the static KeywordTables.LookupTable076
 * field, which is built on the first call and reused after that. A switch then turns each index
 * into an enum member, so the table entries and the switch cases must stay in step.
 */
using System;

internal class CounterStyleTypeConverter : CssValueConverter<CounterStyle2.CounterStyleType>
{
        /// <summary>
        /// Covers seven members: Repeating, Numeric, Alphabetic, Symbolic, Additive, NonRepeating
        /// and Override; any other value reaches the ArgumentException.
        /// </summary>
        public override string __n5feceb66ffc86f38d952786c(CounterStyle2.CounterStyleType value)
        {
            switch (value)
            {
                case CounterStyle2.CounterStyleType.Repeating:
                    return LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/belsarel866.cs", 5);
                case CounterStyle2.CounterStyleType.Numeric:
                    return LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/belsarel866.cs", 5);
                case CounterStyle2.CounterStyleType.Alphabetic:
                    return LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/belsarel866.cs", 5);
                case CounterStyle2.CounterStyleType.Symbolic:
                    return LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/belsarel866.cs", 5);
                case CounterStyle2.CounterStyleType.Additive:
                    return LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/belsarel866.cs", 5);
                case CounterStyle2.CounterStyleType.NonRepeating:
                    return LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/belsarel866.cs", 5);
                case CounterStyle2.CounterStyleType.Override:
                    return LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/belsarel866.cs", 5);
            }
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/belsarel866.cs", 5));
        }

        public override bool __n5feceb66ffc86f38d952786c(CssTokenReader reader, out CounterStyle2.CounterStyleType result)
        {
            // Callers holding a CssTokenReader cannot parse this type through it and must call the
            // string overload instead.
            throw new System.NotSupportedException();
        }

        public override bool __n5feceb66ffc86f38d952786c(string value, out CounterStyle2.CounterStyleType result)
        {
            // Lowercasing comes before the lookup because the dictionary uses the default ordinal
            // string comparer, so a key matches only text identical to it after lowercasing.
            string keyword = value.ToLower();
            if (keyword != null)
            {
                // The table is built only while the cached field is still null, so later calls go
                // straight to the lookup.
                if (KeywordTables.LookupTable076 == null)
                {
                    // A capacity of 7 matches the seven entries added next, so the table never has
                    // to grow while it is filled.
                    System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(7);
                    // The integer stored with each keyword is the index that the switch below
                    // turns into a member; indices 0 to 6 follow the alphabetical order of the
                    // member names.
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/belsarel866.cs", 6), 0);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/belsarel866.cs", 6), 1);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/belsarel866.cs", 6), 2);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/belsarel866.cs", 6), 3);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/belsarel866.cs", 6), 4);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/belsarel866.cs", 6), 5);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/belsarel866.cs", 6), 6);
                    // Storing the table in the static field after all seven Add calls lets the
                    // next call find it ready and skip rebuilding it.
                    KeywordTables.LookupTable076 = table;
                }
                int index;
                if (KeywordTables.LookupTable076.TryGetValue(keyword, out index))
                {
                    // For example, text whose lowercased form is the key stored with 3 gives index
                    // 3, which this switch turns into Numeric before returning true.
                    switch (index)
                    {
                        case 0:
                            result = CounterStyle2.CounterStyleType.Additive;
                            return true;
                        case 1:
                            result = CounterStyle2.CounterStyleType.Alphabetic;
                            return true;
                        case 2:
                            result = CounterStyle2.CounterStyleType.NonRepeating;
                            return true;
                        case 3:
                            result = CounterStyle2.CounterStyleType.Numeric;
                            return true;
                        case 4:
                            result = CounterStyle2.CounterStyleType.Override;
                            return true;
                        case 5:
                            result = CounterStyle2.CounterStyleType.Repeating;
                            return true;
                        case 6:
                            result = CounterStyle2.CounterStyleType.Symbolic;
                            return true;
                    }
                }
            }
            // Text that is not in the table throws ArgumentException rather than returning false,
            // so this overload never returns false.
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/belsarel866.cs", 6));
        }
}
