// The Symbol and MacExpert built-in encodings as EncodingMaps, named as 024 TextOperandParser.Encoding (CreateEncoding) makes them
// (062 LanvoDex.Asp.3 names them NamedActionSequence / MacExpertEncodingTable); no table of either is held by any file. The Symbol
// map holds the PDF Reference's Symbol encoding (Annex D, Symbol Set and Encoding: codes 040-176 and 240-376); the MacExpert map
// starts empty: GetName answers .notdef, GetCode 0 (TextOperandParser.EncodingNames keeps a Symbol font's codes as they are). Written from the callers.
internal class StandardEncoding2 : EncodingMap
{
    // Codes 040-176.
    private static readonly string[] lowNames = new string[]
    {
        "space", "exclam", "universal", "numbersign", "existential", "percent", "ampersand", "suchthat",
        "parenleft", "parenright", "asteriskmath", "plus", "comma", "minus", "period", "slash",
        "zero", "one", "two", "three", "four", "five", "six", "seven",
        "eight", "nine", "colon", "semicolon", "less", "equal", "greater", "question",
        "congruent", "Alpha", "Beta", "Chi", "Delta", "Epsilon", "Phi", "Gamma",
        "Eta", "Iota", "theta1", "Kappa", "Lambda", "Mu", "Nu", "Omicron",
        "Pi", "Theta", "Rho", "Sigma", "Tau", "Upsilon", "sigma1", "Omega",
        "Xi", "Psi", "Zeta", "bracketleft", "therefore", "bracketright", "perpendicular", "underscore",
        "radicalex", "alpha", "beta", "chi", "delta", "epsilon", "phi", "gamma",
        "eta", "iota", "phi1", "kappa", "lambda", "mu", "nu", "omicron",
        "pi", "theta", "rho", "sigma", "tau", "upsilon", "omega1", "omega",
        "xi", "psi", "zeta", "braceleft", "bar", "braceright", "similar"
    };

    // Codes 240-376 (360 is not encoded).
    private static readonly string[] highNames = new string[]
    {
        "Euro", "Upsilon1", "minute", "lessequal", "fraction", "infinity", "florin", "club",
        "diamond", "heart", "spade", "arrowboth", "arrowleft", "arrowup", "arrowright", "arrowdown",
        "degree", "plusminus", "second", "greaterequal", "multiply", "proportional", "partialdiff", "bullet",
        "divide", "notequal", "equivalence", "approxequal", "ellipsis", "arrowvertex", "arrowhorizex", "carriagereturn",
        "aleph", "Ifraktur", "Rfraktur", "weierstrass", "circlemultiply", "circleplus", "emptyset", "intersection",
        "union", "propersuperset", "reflexsuperset", "notsubset", "propersubset", "reflexsubset", "element", "notelement",
        "angle", "gradient", "registerserif", "copyrightserif", "trademarkserif", "product", "radical", "dotmath",
        "logicalnot", "logicaland", "logicalor", "arrowdblboth", "arrowdblleft", "arrowdblup", "arrowdblright", "arrowdbldown",
        "lozenge", "angleleft", "registersans", "copyrightsans", "trademarksans", "summation", "parenlefttp", "parenleftex",
        "parenleftbt", "bracketlefttp", "bracketleftex", "bracketleftbt", "bracelefttp", "braceleftmid", "braceleftbt", "braceex",
        null, "angleright", "integral", "integraltp", "integralex", "integralbt", "parenrighttp", "parenrightex",
        "parenrightbt", "bracketrighttp", "bracketrightex", "bracketrightbt", "bracerighttp", "bracerightmid", "bracerightbt"
    };

    public StandardEncoding2()
    {
        for (int i = 0; i < lowNames.Length; i++)
            Add(0x20 + i, lowNames[i]);
        for (int i = 0; i < highNames.Length; i++)
        {
            if (highNames[i] != null)
                Add(0xA0 + i, highNames[i]);
        }
    }
}

internal class ActionSetup : EncodingMap
{
    public ActionSetup()
    {
    }
}
