/*
 * Provides the base for media-query feature objects and a factory that turns a feature token, with
 * or without a value token, into a concrete feature object. Callers test a feature with Accepts,
 * print it with ToString, and compose features through Wrap and Combine, both of which return new
 * objects. CssValueFactory keeps the feature token and the optional value token for printing, and
 * chooses the concrete subclass from the lowercased feature name. A name with no match in either
 * factory method ends in a CssParseException that carries the feature token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


internal abstract class MediaFeatureBase : IMediaFeature
{
    /// <summary>
    /// Decides whether the feature holds for the given candidate; every subclass must supply this.
    /// </summary>
    public abstract bool Accepts(Candidate candidate);


    /// <summary>
    /// Redeclared as abstract so that each subclass must give its own text instead of inheriting
    /// object.ToString.
    /// </summary>
    public abstract override string ToString();


    public MediaFeatureBase Wrap()
    {
        // Returns a new sprℋ that holds a reference to this feature.
        return new sprℋ(this);
    }


    public MediaFeatureBase Combine(IMediaFeature other)
    {
        // Builds an AndCondition with this feature first and other second; other may be any
        // IMediaFeature, so it does not have to derive from this class.
        return new AndCondition(this, other);
    }


    protected MediaFeatureBase()
    {
    }
}



/// <summary>
/// Stores the feature token and the optional value token shared by concrete features, and its
/// static Create methods pick which concrete feature to build.
/// </summary>
internal abstract class CssValueFactory : MediaFeatureBase
{
    private TokenReader feature;

    /// <summary>
    /// Stays null when the one-argument constructor is used, and ToString checks it to decide
    /// whether to print a value part.
    /// </summary>
    private TokenReader value;

    public CssValueFactory(TokenReader feature)
    {
        this.feature = feature;
    }


    public CssValueFactory(TokenReader feature, TokenReader value)
    {
        this.feature = feature;
        this.value = value;
    }


    /// <summary>
    /// Builds the text from a fixed prefix, then the feature's text, then the value's text placed
    /// through a format string only when a value exists, and finally a fixed suffix.
    /// </summary>
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 11));
        stringBuilder.Append(feature.ᜄ());
        if (value != null)
        {
            stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 11), value.ᜄ());
        }
        stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 11));
        return stringBuilder.ToString();
    }


    /// <summary>
    /// Handles features given without a value. The name is lowercased and tested against four
    /// strings in turn, and the first match decides which type is built.
    /// </summary>
    public static CssValueFactory Create(TokenReader feature)
    {
        string name;
        if ((name = feature.ᜄ().ToLower()) != null)
        {
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 6))
            {
                return new sprᣆ(feature);
            }
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 6))
            {
                return new EqualCountFilter(feature);
            }
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 6))
            {
                return new sprῇ(feature);
            }
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 6))
            {
                return new ParseConstraint(feature);
            }
        }
        // Reached when no name matched, so an unknown feature without a value stops parsing.
        throw new CssParseException(feature);
    }


    public static CssValueFactory Create(TokenReader feature, TokenReader value)
    {
        string name;
        int num;
        if ((name = feature.ᜄ().ToLower()) != null)
        {
            // The name table is built once, on the first call that finds the shared
            // CharacterMaps.Lookup still null, and every later call reuses it.
            if (CharacterMaps.Lookup == null)
            {
                // The capacity of 25 matches the 25 entries, indexes 0 to 24, that the switch
                // below maps to types.
                Dictionary<string, int> strs = new Dictionary<string, int>(25)
                {
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 0 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 1 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 2 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 3 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 4 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 5 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 6 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 7 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 8 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 9 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 10 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 11 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 12 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 13 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 14 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 15 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 16 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 17 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 18 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 19 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 20 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 21 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 22 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 23 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 24 }
                };
                CharacterMaps.Lookup = strs;
            }
            // Lookup uses the dictionary's default, case-sensitive comparer on the already
            // lowercased name. A miss skips the switch and falls through to the throw.
            if (CharacterMaps.Lookup.TryGetValue(name, out num))
            {
                // Indexes 15, 18, 19 and 24 build the same types that the one-argument Create
                // returns, but here they are also given the value token.
                switch (num)
                {
                    case 0:
                        {
                            return new adg(feature, value);
                        }
                    case 1:
                        {
                            return new adi(feature, value);
                        }
                    case 2:
                        {
                            return new adj(feature, value);
                        }
                    case 3:
                        {
                            return new sprᶷ(feature, value);
                        }
                    case 4:
                        {
                            return new cdp(feature, value);
                        }
                    case 5:
                        {
                            return new auo(feature, value);
                        }
                    case 6:
                        {
                            return new nj(feature, value);
                        }
                    case 7:
                        {
                            return new sprᣠ(feature, value);
                        }
                    case 8:
                        {
                            return new adk(feature, value);
                        }
                    case 9:
                        {
                            return new sprₚ(feature, value);
                        }
                    case 10:
                        {
                            return new sprℸ(feature, value);
                        }
                    case 11:
                        {
                            return new sprẅ(feature, value);
                        }
                    case 12:
                        {
                            return new OrientationMatcher(feature, value);
                        }
                    case 13:
                        {
                            return new AspectRatioMediaFeature(feature, value);
                        }
                    case 14:
                        {
                            return new AspectRatioConstraint(feature, value);
                        }
                    case 15:
                        {
                            return new sprᣆ(feature, value);
                        }
                    case 16:
                        {
                            return new axv(feature, value);
                        }
                    case 17:
                        {
                            return new axw(feature, value);
                        }
                    case 18:
                        {
                            return new EqualCountFilter(feature, value);
                        }
                    case 19:
                        {
                            return new sprῇ(feature, value);
                        }
                    case 20:
                        {
                            return new TypeSelector(feature, value);
                        }
                    case 21:
                        {
                            return new GreaterEqualFilter(feature, value);
                        }
                    case 22:
                        {
                            return new sprᵥ(feature, value);
                        }
                    case 23:
                        {
                            return new ScanTypeMatcher(feature, value);
                        }
                    case 24:
                        {
                            return new ParseConstraint(feature, value);
                        }
                }
            }
        }
        // Unknown names end here, and the exception carries the feature token, not the value
        // token.
        throw new CssParseException(feature);
    }
}
