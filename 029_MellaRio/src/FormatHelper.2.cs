/*
 * Turns spreadsheet-style number format codes and cell values into display strings.
 * FormatByTypeCode is the entry point: with a non-empty format, Int32 and Double values go through
 * FormatNumberSections and DateTime values through FormatDateSections; otherwise FormatValue picks
 * the output from a built-in format index. On the number path, ParseFormatTokens rewrites the code
 * into .NET custom-format syntax and classifies it, and FormatNumber then hands off to date,
 * fraction, scientific or scaled-number formatting. On the date path, FormatDate uses
 * RewriteFormat and a culture-specific DateTimeFormatInfo. Shared state is limited to static
 * fields: two token fields filled by the static constructor and a Regex built on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;


internal class FormatHelper
{
    /// <summary>
    /// Thirty-three strings produced by CellsColor.b with key 4, filled once by the static
    /// constructor.
    /// </summary>
    internal static readonly string[] DefaultTokens;
    /// <summary>
    /// Regex pattern that MatchesPattern tests case-insensitively against a format with its quoted
    /// text removed.
    /// </summary>
    internal static readonly string DateTokenPattern;
    /// <summary>
    /// Stays null until the first GetRegex call builds it; FormatScaledNumber reaches it only
    /// through GetRegex.
    /// </summary>
    private static System.Text.RegularExpressions.Regex sectionRegex;

    /// <summary>
    /// Runs before any static member is used, so DefaultTokens and DateTokenPattern are already set
    /// when MatchesPattern reads them.
    /// </summary>
    static FormatHelper()
    {
        int key = 4;
        DefaultTokens = new string[] {
            CellsColor.b("", key), CellsColor.b("", key), CellsColor.b("", key), CellsColor.b("", key),
            CellsColor.b("", key), CellsColor.b("", key), CellsColor.b("", key), CellsColor.b("", key),
            CellsColor.b("", key), CellsColor.b("", key), CellsColor.b("", key), CellsColor.b("", key),
            CellsColor.b("", key), CellsColor.b("", key), CellsColor.b("", key), CellsColor.b("", key),
            CellsColor.b("", key), CellsColor.b("", key), CellsColor.b("", key), CellsColor.b("", key),
            CellsColor.b("", key), CellsColor.b("", key), CellsColor.b("", key), CellsColor.b("", key),
            CellsColor.b("", key), CellsColor.b("", key), CellsColor.b("", key), CellsColor.b("", key),
            CellsColor.b("", key), CellsColor.b("", key), CellsColor.b("", key), CellsColor.b("", key),
            CellsColor.b("", key) };
        DateTokenPattern = CellsColor.b("", key);
        // Left null on purpose so that GetRegex builds the expression on its first call rather
        // than here.
        sectionRegex = null;
    }

    internal FormatHelper()
    {
    }

    /// <summary>
    /// Builds sectionRegex on first use and returns the same instance afterwards.
    /// FormatScaledNumber reads groups 1 to 3 of its matches, so the pattern must define at least
    /// three groups.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static System.Text.RegularExpressions.Regex GetRegex() { 
        if (sectionRegex==null)
            sectionRegex=new System.Text.RegularExpressions.Regex(CellsColor.b("",10));
        return sectionRegex;
    } 

    /// <summary>
    /// Quoted literals are removed before matching, so pattern letters inside quotes such as "0
    /// \"days\"" cannot cause a match. A null str throws when UnquoteString reads its Length.
    /// </summary>
    internal static bool MatchesPattern(string str)
    {
        string str2=UnquoteString(str);
        return System.Text.RegularExpressions.Regex.IsMatch(str2,DateTokenPattern,System.Text.RegularExpressions.RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// Drops every quoted run, including both quote marks, for double and single quotes alike. An
    /// unclosed quote drops everything after it. For example, 0.00" kg" becomes 0.00.
    /// </summary>
    internal static string UnquoteString(string str)
    {
        int len=str.Length;
        StringBuilder sb=new StringBuilder(len);
        for (int i=0;i<len;i++){
            char c=str[i];
            // A quote mark opens a run that ends only at the same kind of mark, so a single quote
            // inside double quotes does not close the run.
            if (c=='"' || c=='\''){
                //Skip the quoted text up to the closing mark
                for (i++;i<len && str[i]!=c;i++){ }
            } else if (c=='\\'){
                // For a backslash escape, both the backslash and the next character are copied,
                // and i moves past the escaped character so it is not treated as a quote.
                sb.Append(str[i++]);
                sb.Append(str[i]);
            } else sb.Append(c);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Returns { divisor, format }. The scan runs from the right and skips quoted runs. If it meets
    /// a '#' or '0' before any separator, it returns 1 and the format unchanged. When a run of
    /// separators directly follows a digit placeholder, each separator multiplies the divisor by
    /// 1000 and the run is cut out. Trace of "#,##0,,": the commas at 6 and 5 give 1000000, the '0'
    /// at 4 ends the run, and the result is { 1000000, "#,##0" }.
    /// </summary>
    internal static object[] SplitOnDelimiter(string formatString,char separator)
    {
        int length=formatString.Length;
        int count=1;
        int indexFormat=0;
        object[] args=new object[2];
        args[0]=count;
        args[1]=formatString;
        for (int i=length-1;i>=0;i--){
            char c=formatString[i];
            if (c=='"' || c=='\''){
                // Skips back over the whole quoted run, so digits or separators inside quotes
                // never count.
                for (i--;i>=0 && formatString[i]!=c;i--){ }
                continue;
            }
            if (c=='#' || c=='0')
                return args;
            if (c!=separator)
                continue;
            // count holds the divisor built so far, and indexFormat holds the number of separators
            // that will be cut out.
            count=1000;
            indexFormat=1;
            for (i--;i>=0;i--){
                char previous=formatString[i];
                if (previous=='#' || previous=='0'){
                    args[0]=count;
                    // Keeps everything up to and including the placeholder at i, then skips the
                    // indexFormat separators after it.
                    args[1]=formatString.Substring(0,i+1)+formatString.Substring(i+indexFormat+1);
                    return args;
                }
                // A run that follows something other than a placeholder (for example "0 ,") is not
                // a scaling run. Stepping i forward makes the outer loop's decrement revisit that
                // character.
                if (previous!=separator){
                    i++;
                    count=1;
                    indexFormat=0;
                    break;
                }
                count=count*1000;
                indexFormat=indexFormat+1;
            }
        }
        // This is reached when the scan hits the start of the string. If the separators ran all
        // the way there, the accumulated multiple is returned and the format is left unchanged.
        args[0]=count;
        args[1]=formatString;
        return args;
    }

    /// <summary>
    /// Returns its argument as is; FormatScaledNumber calls it between scaling and regex matching.
    /// </summary>
    internal static string PassThrough(string targetString)
    {
        return targetString;
    }

    /// <summary>
    /// Toggles a single quote at the end of the builder. If the builder already ends in a quote,
    /// that quote is removed; otherwise one is added. Calling it before and after literal text
    /// therefore merges adjacent literals. For example, 0'x' becomes 0'x, then y is appended, then
    /// the quote comes back to give 0'xy'.
    /// </summary>
    internal static void TrimTrailingQuote(StringBuilder sb)
    {
        if (sb.Length>0 && sb[sb.Length-1]=='\'')
            sb.Remove(sb.Length-1,1);
        else
            sb.Append('\'');
    }

    /// <summary>
    /// Makes a single pass over the format. It writes a rewritten copy into result, gathers locale
    /// characters from bracket codes into localeId, and tracks the value kind and whether any
    /// literal text was seen. It returns { string, ValueKind4, bool }, which FormatNumber reads by
    /// position. The kind starts as Unknown; a digit placeholder sets Number only while it is still
    /// Unknown, and later date, scientific, fraction or general markers overwrite it. So "0.00E+00"
    /// ends as Scientific.
    /// </summary>
    internal static object[] ParseFormatTokens(string format,CultureCode culture,bool keepPadding)
    {
        ValueKind4 kind=ValueKind4.Unknown;
        bool hasLiteral=false;
        int length=format.Length;
        StringBuilder result=new StringBuilder(length);
        StringBuilder localeId=new StringBuilder(length);
        int i=0;
        while (i<length){
            char c=format[i];
            switch (c){
                // Copies the whole double-quoted run, both marks included. i stops on the closing
                // mark, and the shared increment at the end of the loop moves past it.
                case '"':
                    hasLiteral=true;
                    result.Append(format[i]);
                    i++;
                    while (i<length && format[i]!='"'){
                        result.Append(format[i]);
                        i++;
                    }
                    if (i<length)
                        result.Append(format[i]);
                    break;
                case '#':
                case '0':
                    if (kind==ValueKind4.Unknown)
                        kind=ValueKind4.Number;
                    result.Append(c);
                    break;
                // Each single quote that follows is copied as a single quote, and a backslash
                // copies the character after it. The first other character closes the run with a
                // double quote, and i steps back so that the next pass handles that character
                // normally.
                case '\'':
                    hasLiteral=true;
                    result.Append(CellsColor.b("",10));
                    for (i++;;i++){
                        if (i>=length){
                            result.Append('"');
                            break;
                        }
                        if (format[i]=='\'')
                            result.Append('\'');
                        else if (format[i]=='\\'){
                            result.Append(format[i+1]);
                            i++;
                        }
                        else{
                            result.Append('"');
                            i--;
                            break;
                        }
                    }
                    break;
                // Only the asterisk is dropped; the fill character after it goes through the
                // switch as an ordinary character on the next pass.
                case '*':
                    break;
                case '/':
                    // A slash counts as a fraction bar only when a '?' sits directly before or
                    // after it, as in "# ?/?".
                    if ((i+1<length && format[i+1]=='?') || (i>0 && format[i-1]=='?'))
                        kind=ValueKind4.Fraction;
                    result.Append(c);
                    break;
                case '@':
                    kind=ValueKind4.General;
                    result.Append(c);
                    break;
                case 'A':
                case 'a':
                    // The inner loop counts this letter plus every lowercase 'a' after position i,
                    // adjacent or not. With three or more, the format is treated as using day
                    // names: one CellsColor.b string is used for exactly three and the other for
                    // more, and i skips count-1 characters.
                    if (length-i>=3){
                        int count=1;
                        for (int j=i+1;j<length;j++)
                            if (format[j]=='a') count++;
                        if (count>=3){
                            kind=ValueKind4.Date;
                            if (count==3)
                                result.Append(CellsColor.b("",10));
                            else
                                result.Append(CellsColor.b("",10));
                            i+=count-1;
                            break;
                        }
                    }
                    // AM/PM needs an uppercase M, slash, P and M directly after the letter. Unless
                    // the German prefix test excludes it, a designator string is appended, and
                    // every 'H' already in result becomes 'h', so hours written before the marker
                    // switch to a 12-hour clock.
                    if (length>i+4 && format[i+1]=='M' && format[i+2]=='/' && format[i+3]=='P' && format[i+4]=='M'){
                        kind=ValueKind4.Date;
                        if (culture!=CultureCode.Germany || !format.StartsWith(CellsColor.b("",10))){
                            result.Append(CellsColor.b("",10));
                            result.Replace('H','h');
                        }
                        i+=4;
                        break;
                    }
                    // Outside the day-name and AM/PM cases, a lone A or a maps to a year letter
                    // for Italy and is copied unchanged for other cultures.
                    if (culture==CultureCode.Italy){
                        kind=ValueKind4.Date;
                        result.Append('y');
                    }
                    else
                        result.Append(c);
                    break;
                case 'D':
                case 'd':
                    kind=ValueKind4.Date;
                    result.Append('d');
                    break;
                case 'E':
                case 'e':
                    // E is an exponent only right after '#', '.' or '0'. A following '+' is
                    // skipped, so "0.00E+00" becomes "0.00E00".
                    if (i>0 && (format[i-1]=='#' || format[i-1]=='.' || format[i-1]=='0')){
                        kind=ValueKind4.Scientific;
                        result.Append('E');
                        if (i+1<length && format[i+1]=='+')
                            i++;
                    }
                    else
                        result.Append(c);
                    break;
                case 'G':
                case 'g':
                    if (culture==CultureCode.Italy){
                        kind=ValueKind4.Date;
                        result.Append('d');
                    }
                    else{
                        result.Append(c);
                        // (ch | 32) lowercases an ASCII letter before it is compared with the
                        // letters of "eneral". When the check passes, the kind becomes General and
                        // the next six characters are copied. FormatNumber then ignores the text
                        // and returns value.ToString().
                        if (i+6<length && ((format[i+1]|32)=='e' || (format[i+2]|32)=='n' || (format[i+3]|32)=='e'
                            || (format[i+4]|32)=='r' || (format[i+5]|32)=='a' || (format[i+6]|32)=='l')){
                            kind=ValueKind4.General;
                            result.Append(format,i+1,6);
                        }
                    }
                    break;
                case 'H':
                case 'h':
                    kind=ValueKind4.Date;
                    // The test looks at the source format, not result. Trace: in "hh:mm" both h's
                    // become H because the second is followed by ':'. In "hh" alone the second h
                    // is dropped, which leaves "H".
                    if (i==0 || format[i-1]!='h' || (i<length-1 && format[i+1]==':'))
                        result.Append('H');
                    break;
                case 'J':
                    if (culture==CultureCode.Germany){
                        kind=ValueKind4.Date;
                        result.Append('y');
                    }
                    else
                        result.Append('J');
                    break;
                case 'M':
                case 'm':
                {
                    kind=ValueKind4.Date;
                    // end moves past lowercase m's only, so in "MM" each M forms its own run of
                    // length one.
                    int end=i+1;
                    while (end<length && format[end]=='m')
                        end++;
                    //Minutes when next to an hour, second or time separator, months otherwise
                    bool minutes=(i>0 && IsDateLetter(format[i-1])) || (end<length && IsDateLetter(format[end]));
                    // The whole run is written as one letter repeated end-i times. The continue
                    // statement skips the shared increment because i already points past the run.
                    result.Append(minutes ? 'm' : 'M',end-i);
                    i=end;
                    continue;
                }
                case 'T':
                    if (culture==CultureCode.Germany){
                        kind=ValueKind4.Date;
                        result.Append('d');
                    }
                    else
                        result.Append('T');
                    break;
                case 'Y':
                case 'y':
                    kind=ValueKind4.Date;
                    result.Append('y');
                    break;
                case '[':
                {
                    bool hasCurrency=false;
                    bool inLocale=false;
                    bool hasText=false;
                    // Reads up to the closing bracket, which the shared increment then skips. A
                    // '-' starts locale collection and the first '$' ends it. Characters after '$'
                    // become quoted literal text, and characters after '-' go to localeId.
                    // Brackets with neither sign, such as [Red], leave nothing in result. localeId
                    // is never cleared, so codes from several brackets run together.
                    for (i++;i<length && format[i]!=']';i++){
                        char ch=format[i];
                        if (ch=='-')
                            inLocale=true;
                        else if (ch=='$' && !hasCurrency){
                            inLocale=false;
                            hasCurrency=true;
                        }
                        else if (inLocale)
                            localeId.Append(ch);
                        else if (hasCurrency){
                            if (!hasText){
                                hasText=true;
                                // The first currency character reopens or starts a quoted literal
                                // in result, so any literal just before it merges with the
                                // currency text.
                                TrimTrailingQuote(result);
                            }
                            result.Append(ch);
                        }
                    }
                    // Closes the currency literal and marks the format as having literal text, so
                    // FormatNumber takes its literal-splitting path.
                    if (hasText){
                        TrimTrailingQuote(result);
                        hasLiteral=true;
                    }
                    break;
                }
                case '\\':
                    // Backslash followed by a single quote keeps both characters and consumes the
                    // quote. Before a space, '-', '/' or an en dash, the backslash is dropped and
                    // the character is copied on the next pass. A trailing backslash is dropped.
                    if (i+1<length){
                        char next=format[i+1];
                        if (next=='\''){
                            result.Append(c);
                            result.Append(next);
                            i++;
                        }
                        else if (next!=' ' && next!='-' && next!='/' && next!='\u2013')
                            result.Append(c);
                    }
                    break;
                case '_':
                    // '_' consumes the next character, which sets padding width. With keepPadding,
                    // that character is kept as a quoted literal. A '_' at the very end is
                    // dropped.
                    if (i!=length-1){
                        if (keepPadding){
                            TrimTrailingQuote(result);
                            result.Append(format[i+1]);
                            TrimTrailingQuote(result);
                        }
                        i++;
                    }
                    break;
                default:
                    result.Append(c);
                    break;
            }
            i++;
        }
        // Except for fraction formats, every occurrence of one CellsColor.b string is removed from
        // the output; fraction formats reach FormatFraction with it kept.
        if (kind!=ValueKind4.Fraction)
            result.Replace(CellsColor.b("",10),"");
        string text=result.ToString();
        string locale=localeId.ToString();
        // Only for Germany with one specific collected locale id is a substring of the output
        // replaced.
        if (culture==CultureCode.Germany && locale==CellsColor.b("",10))
            text=text.Replace(CellsColor.b("",10),CellsColor.b("",10));
        return new object[]{text,kind,hasLiteral};
    }

    /// <summary>
    /// Does the same date-oriented rewriting as ParseFormatTokens, with no kind or literal
    /// tracking. It adds Thai mappings for B/b and U+0E14. It has no case for brackets, digits,
    /// '/', 'E' or '@', so those characters are copied unchanged; FormatDate later looks for its
    /// markers in this output. '_' always drops its padding character. usesDayNames becomes true
    /// only when three or more 'a' letters are found.
    /// </summary>
    internal static string RewriteFormat(string format,CultureCode culture,out bool usesDayNames)
    {
        int length=format.Length;
        StringBuilder result=new StringBuilder(length);
        usesDayNames=false;
        int i=0;
        while (i<length){
            char c=format[i];
            switch (c){
                case '"':
                    result.Append(format[i]);
                    i++;
                    while (i<length && format[i]!='"'){
                        result.Append(format[i]);
                        i++;
                    }
                    if (i<length)
                        result.Append(format[i]);
                    break;
                case '\'':
                    // The single-quote run works exactly as in ParseFormatTokens: an opening
                    // string, copied quotes and escapes, then a closing double quote, with i
                    // stepped back onto the first other character.
                    result.Append(CellsColor.b("",10));
                    for (i++;;i++){
                        if (i>=length){
                            result.Append('"');
                            break;
                        }
                        if (format[i]=='\'')
                            result.Append('\'');
                        else if (format[i]=='\\'){
                            result.Append(format[i+1]);
                            i++;
                        }
                        else{
                            result.Append('"');
                            i--;
                            break;
                        }
                    }
                    break;
                case '*':
                    break;
                case 'A':
                case 'a':
                    if (length-i>=3){
                        int count=1;
                        for (int j=i+1;j<length;j++)
                            if (format[j]=='a') count++;
                        if (count>=3){
                            if (count==3)
                                result.Append(CellsColor.b("",10));
                            else
                                result.Append(CellsColor.b("",10));
                            i+=count-1;
                            usesDayNames=true;
                            break;
                        }
                    }
                    // Same AM/PM handling as in ParseFormatTokens: H letters already written are
                    // lowered to h for a 12-hour clock, unless the German prefix test excludes it.
                    if (length>i+4 && format[i+1]=='M' && format[i+2]=='/' && format[i+3]=='P' && format[i+4]=='M'){
                        if (culture!=CultureCode.Germany || !format.StartsWith(CellsColor.b("",10))){
                            result.Append(CellsColor.b("",10));
                            result.Replace('H','h');
                        }
                        i+=4;
                        break;
                    }
                    if (culture==CultureCode.Italy)
                        result.Append('y');
                    else
                        result.Append(c);
                    break;
                case 'B':
                case 'b':
                    if (culture==CultureCode.Thailand)
                        result.Append('y');
                    else
                        result.Append(c);
                    break;
                case 'D':
                case 'd':
                    result.Append('d');
                    break;
                case 'G':
                case 'g':
                    if (culture==CultureCode.Italy)
                        result.Append('d');
                    else
                        result.Append(c);
                    break;
                case 'H':
                case 'h':
                    // The same hour rule as in ParseFormatTokens: a second h that is not followed
                    // by ':' is dropped, so "hh" becomes "H".
                    if (i==0 || format[i-1]!='h' || (i<length-1 && format[i+1]==':'))
                        result.Append('H');
                    break;
                case 'J':
                    if (culture==CultureCode.Germany)
                        result.Append('y');
                    else
                        result.Append('J');
                    break;
                case 'M':
                case 'm':
                {
                    int end=i+1;
                    while (end<length && format[end]=='m')
                        end++;
                    // Minutes are chosen when an h, s or ':' touches the run on either side;
                    // otherwise the run means months, so "mm/dd" gives "MM".
                    bool minutes=(i>0 && IsDateLetter(format[i-1])) || (end<length && IsDateLetter(format[end]));
                    result.Append(minutes ? 'm' : 'M',end-i);
                    i=end;
                    continue;
                }
                case 'T':
                    if (culture==CultureCode.Germany)
                        result.Append('d');
                    else
                        result.Append('T');
                    break;
                case 'Y':
                case 'y':
                    result.Append('y');
                    break;
                case '\u0E14':
                    if (culture==CultureCode.Thailand)
                        result.Append('M');
                    else
                        result.Append(c);
                    break;
                case '\\':
                    if (i+1<length){
                        char next=format[i+1];
                        // Unlike ParseFormatTokens, the backslash is dropped before a single quote
                        // too, and that quote then opens a single-quote run on the next pass. A
                        // space or en dash keeps the backslash.
                        if (next!='\'' && next!='-' && next!='/')
                            result.Append(c);
                    }
                    break;
                case '_':
                    if (i!=length-1)
                        i++;
                    break;
                default:
                    result.Append(c);
                    break;
            }
            i++;
        }
        string text=result.ToString();
        // For Germany, only formats that start with a given string get a replacement applied.
        if (culture==CultureCode.Germany && text.StartsWith(CellsColor.b("",10)))
            text=text.Replace(CellsColor.b("",10),CellsColor.b("",10));
        return text;
    }

    /// <summary>
    /// Only lowercase h and s and the colon count, so an uppercase H or S next to an m run does not
    /// make it minutes.
    /// </summary>
    internal static bool IsDateLetter(char chatacter)
    {
        return chatacter=='h' || chatacter=='s' || chatacter==':';
    }

    /// <summary>
    /// Picks output by built-in format index. Only Int32 and Double values set number; any other
    /// type leaves it at 0. The casts unbox, so valueTypeCode must match the boxed type exactly.
    /// Indexes not listed, or branches that do not fit the type, return null. The currency symbol
    /// always comes from the current thread culture, not from ci.
    /// </summary>
    internal static string FormatValue(int formatIndex,string format,
        object value,System.TypeCode valueTypeCode,bool isDate1904,CultureCode culture,System.Globalization.CultureInfo ci,bool showThousandSeparator)
    {
            string str=null;
            if (ci==null)
                ci=System.Globalization.CultureInfo.CurrentCulture;
            double number=0d;
            if (valueTypeCode==System.TypeCode.Int32)
                number=(int)value;
            else if (valueTypeCode==System.TypeCode.Double)
                number=(double)value;
            double negated=-number;
            bool isNumber=valueTypeCode==System.TypeCode.Int32 || valueTypeCode==System.TypeCode.Double;
            string currency=System.Globalization.NumberFormatInfo.CurrentInfo.CurrencySymbol;
            switch (formatIndex)
            {
                case 0:
                    if (valueTypeCode==System.TypeCode.Int32)
                        str=((int)value).ToString();
                    else if (valueTypeCode==System.TypeCode.Double)
                    {
                        if (format!=null && format!="")
                            str=FormatNumberSections(format,number,isDate1904,false);
                        else if (number>1e+11)
                            return number.ToString();
                        else if (showThousandSeparator && System.Math.Abs(number)>1d)
                        {
                            // digits is one less than the count of integer digits, plus one for
                            // the minus sign, and the decimals left over are 10-digits. Trace:
                            // 12345.678 gives log10(12345) = 4.09, so digits 4 and decimals 6; for
                            // -12345.678, digits is 5 and decimals 5.
                            int digits=(int)System.Math.Log10((int)System.Math.Abs(number));
                            if (number<0d)
                                digits++;
                            int decimals=10-digits;
                            if (decimals>0)
                            {
                                StringBuilder pattern=new StringBuilder(10);
                                pattern.Append(CellsColor.b("",3));
                                for (int k=0;k<decimals;k++)
                                    pattern.Append(CellsColor.b("",3));
                                return number.ToString(pattern.ToString());
                            }
                            // When no decimals are left over, one fixed pattern is used instead.
                            str=number.ToString(CellsColor.b("",3));
                        }
                        else
                            str=number.ToString(CellsColor.b("",3));
                    }
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 9:
                case 10:
                case 37:
                case 38:
                case 39:
                case 40:
                    str=number.ToString(CellsColor.b("",3));
                    break;
                case 5:
                case 6:
                case 7:
                case 8:
                    // With a format, keepPadding receives showThousandSeparator. Without one, zero
                    // takes the negative branch and is wrapped the same way as negatives.
                    if (format!=null && format!="")
                        str=FormatNumberSections(format,number,isDate1904,showThousandSeparator);
                    else if (number>0d)
                        str=currency+number.ToString(CellsColor.b("",3));
                    else
                        str=CellsColor.b("",3)+currency+negated.ToString(CellsColor.b("",3))+CellsColor.b("",3);
                    break;
                case 11:
                case 48:
                    if (isNumber)
                        str=FormatDouble(number,CellsColor.b("",3),CellsColor.b("",3));
                    break;
                case 12:
                case 13:
                    // Integers are formatted with a fixed pattern; doubles go through
                    // FormatFraction.
                    if (valueTypeCode==System.TypeCode.Int32)
                        str=((int)value).ToString(CellsColor.b("",3));
                    else if (valueTypeCode==System.TypeCode.Double)
                        str=FormatFraction(CellsColor.b("",3),number);
                    break;
                case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                case 27: case 28: case 29: case 30: case 31: case 32: case 33: case 34: case 35: case 36:
                case 45: case 46: case 47:
                case 50: case 51: case 52: case 53: case 54: case 55: case 56: case 57: case 58:
                {
                    System.DateTime date;
                    // Numeric serials become dates through DateConverter.anfe using the 1904 flag.
                    // Any other type is cast directly, and a non-DateTime value throws
                    // InvalidCastException.
                    if (isNumber)
                        date=DateConverter.anfe(number,isDate1904);
                    else
                        date=(System.DateTime)value;
                    switch (formatIndex)
                    {
                        case 14:
                            // Indexes 14 and 22 take their pattern from
                            // NumberFormatter3.GetBuiltInFormat, keyed by the culture's integer
                            // value.
                            return date.ToString(NumberFormatter3.GetBuiltInFormat(14,(int)culture));
                        case 15:
                        case 16:
                        case 18:
                            // Germany formats with the caller's culture; other cultures use the
                            // invariant culture.
                            if (culture==CultureCode.Germany)
                                return date.ToString(CellsColor.b("",3),ci);
                            return date.ToString(CellsColor.b("",3),System.Globalization.CultureInfo.InvariantCulture);
                        case 17:
                        case 19:
                        case 20:
                        case 21:
                            return date.ToString(CellsColor.b("",3),System.Globalization.CultureInfo.InvariantCulture);
                        case 22:
                            return date.ToString(NumberFormatter3.GetBuiltInFormat(22,(int)culture));
                        case 46:
                            // The elapsed-hours part is the date's serial value times 24,
                            // truncated. For example, serial 1.5 gives 36, followed by a separator
                            // and the formatted time.
                            str=string.Concat((int)(DateConverter.anfe(date,isDate1904)*24d),CellsColor.b("",3),date.ToString(CellsColor.b("",3)));
                            break;
                        default:
                            // ToString without a provider uses the current culture.
                            str=date.ToString(CellsColor.b("",3));
                            break;
                    }
                    break;
                }
                case 23:
                case 24:
                case 25:
                case 26:
                    // Zero counts as non-negative here, while the cases below handle zero on its
                    // own.
                    if (number>=0d)
                        str=CellsColor.b("",3)+number.ToString(CellsColor.b("",3));
                    else
                        str=CellsColor.b("",3)+negated.ToString(CellsColor.b("",3))+CellsColor.b("",3);
                    break;
                case 41:
                case 43:
                    // Negatives are shown as their magnitude, and zero gets its own fixed string.
                    if (number>0d)
                        str=number.ToString(CellsColor.b("",3));
                    else if (number!=0d)
                        str=negated.ToString(CellsColor.b("",3));
                    else
                        str=CellsColor.b("",3);
                    break;
                case 42:
                case 44:
                    if (number>0d)
                        str=currency+CellsColor.b("",3)+number.ToString(CellsColor.b("",3));
                    else if (number!=0d)
                        str=currency+CellsColor.b("",3)+negated.ToString(CellsColor.b("",3));
                    else
                        str=CellsColor.b("",3);
                    break;
                case 49:
                    if (valueTypeCode==System.TypeCode.Int32)
                        str=((int)value).ToString();
                    else if (valueTypeCode==System.TypeCode.Double)
                        str=number.ToString(CellsColor.b("",3),ci);
                    break;
            } 
            return str;
    }

    internal static string FormatDateSections(string format,System.DateTime date,CultureCode culture,bool isDate1904)
    {
        // Only the first ';' section is ever used. The split ignores quotes, so a ';' inside a
        // literal also cuts the section. A null format throws at Split, and an empty one yields ""
        // through FormatDate.
        string[] sections=format.Split(new char[]{';'});
        if (sections.Length==1)
            return FormatDate(format,date,culture,isDate1904);
        return FormatDate(sections[0],date,culture,isDate1904);
    }

    /// <summary>
    /// Rewrites the code first and then handles three cases: a whole-format special case, formats
    /// that contain the marker pair, and plain formats formatted with a culture-specific
    /// DateTimeFormatInfo.
    /// </summary>
    private static string FormatDate(string format,System.DateTime date,CultureCode culture,bool isDate1904)
    {
        if (format==null || format=="")
            return "";
        bool usesDayNames;
        format=RewriteFormat(format,culture,out usesDayNames);
        if (format==CellsColor.b("",10))
            return date.ToString(CellsColor.b("",10));
        // start and end are the positions of two different marker strings. If only the opening
        // marker is found, the default DateTime.ToString is returned.
        int start=format.IndexOf(CellsColor.b("",10));
        if (start!=-1){
            int end=format.IndexOf(CellsColor.b("",10));
            if (end==-1)
                return date.ToString();
            // Exactly one h or H between the markers means the hours count up from the serial
            // origin and do not wrap at 24. Text before and after the markers is formatted with
            // the invariant culture.
            if (end-start==2 && (format[start+1]=='h' || format[start+1]=='H')){
                //Elapsed hours
                StringBuilder result=new StringBuilder();
                if (start!=0)
                    result.Append(date.ToString(format.Substring(0,start),System.Globalization.DateTimeFormatInfo.InvariantInfo));
                // Hours are the serial value times 24, truncated. For example, serial 2.25 gives
                // 54.
                int hours=(int)(DateConverter.anfe(date,isDate1904)*24d);
                result.Append(hours.ToString(System.Globalization.DateTimeFormatInfo.InvariantInfo));
                if (end!=format.Length-1)
                    result.Append(date.ToString(format.Substring(end+1),System.Globalization.DateTimeFormatInfo.InvariantInfo));
                return result.ToString();
            }
            // In any other case, the markers and the text between them are removed. One specific
            // tag and remaining-format pair is built by hand from the first character of a
            // formatted string; all others use the current culture.
            string tag=format.Substring(start+1,end-start-1);
            format=format.Remove(start,end-start+1);
            if (tag==CellsColor.b("",10) && format==CellsColor.b("",10))
                return string.Concat(date.ToString(CellsColor.b("",10))[0],CellsColor.b("",10),date.ToString(CellsColor.b("",10)));
            return date.ToString(format,System.Globalization.DateTimeFormatInfo.CurrentInfo);
        }
        System.Globalization.DateTimeFormatInfo info;
        switch (culture){
            case CultureCode.Thailand:
                // These cultures are built with useUserOverride false, so user changes to regional
                // settings do not affect the output. Korea uses its own culture only when day
                // names were found.
                info=new System.Globalization.CultureInfo(CellsColor.b("",10),false).DateTimeFormat;
                break;
            case CultureCode.Korea:
                if (usesDayNames)
                    info=new System.Globalization.CultureInfo(CellsColor.b("",10),false).DateTimeFormat;
                else
                    info=System.Globalization.DateTimeFormatInfo.InvariantInfo;
                break;
            case CultureCode.SaudiArabia:
                info=new System.Globalization.CultureInfo(CellsColor.b("",10),false).DateTimeFormat;
                break;
            case CultureCode.Italy:
                info=new System.Globalization.CultureInfo(CellsColor.b("",10),false).DateTimeFormat;
                break;
            case CultureCode.Germany:
                info=new System.Globalization.CultureInfo(CellsColor.b("",10),false).DateTimeFormat;
                break;
            default:
                info=System.Globalization.DateTimeFormatInfo.InvariantInfo;
                break;
        }
        return date.ToString(format,info);
    }

    /// <summary>
    /// The format and the value both go to NumberFormatter.FormatValue, and value is passed by ref.
    /// FormatNumber therefore receives the section that call returns, together with whatever value
    /// it leaves behind.
    /// </summary>
    internal static string FormatNumberSections(string format,double value,bool isDate1904,bool keepPadding)
    {
        string section=NumberFormatter.FormatValue(ref value,format);
        return FormatNumber(section,value,isDate1904,keepPadding);
    }

    private static string FormatNumber(string format,double value,bool isDate1904,bool keepPadding)
    {
        if (format==null || format=="")
            return "";
        // Tokens are always parsed as UnitedStates, whatever the caller's culture.
        object[] tokens=ParseFormatTokens(format,CultureCode.UnitedStates,keepPadding);
        format=(string)tokens[0];
        ValueKind4 kind=(ValueKind4)tokens[1];
        bool hasLiteral=(bool)tokens[2];
        switch (kind){
            case ValueKind4.General:
                return value.ToString();
            case ValueKind4.Date:
                // For date kinds, the number is converted from a serial to a DateTime and
                // formatted with the rewritten pattern under the current culture.
                return DateConverter.anfe(value,isDate1904).ToString(format);
            case ValueKind4.Fraction:
                return FormatFraction(format,value);
            case ValueKind4.Scientific:
                return value.ToString(format);
            // No placeholder or kind marker was found. The format text is returned with two
            // CellsColor.b strings removed, and the value is not used.
            case ValueKind4.Unknown:
                format=format.Replace(CellsColor.b("",2),null);
                format=format.Replace(CellsColor.b("",2),null);
                return format;
        }
        // For Number kind, a format with no literal text is scaled and formatted in one piece.
        if (!hasLiteral)
            return FormatScaledNumber(format,value,hasLiteral);
        StringBuilder result=new StringBuilder();
        int start=0;
        // Splits on double quotes. Numeric pieces are formatted separately and quoted text is
        // copied without its marks. Trace for 0" kg" with 5: "0" gives 5, then " kg" is copied,
        // giving "5 kg".
        for (int i=0;i<format.Length;i++){
            if (format[i]!='"')
                continue;
            if (start<i)
                result.Append(FormatScaledNumber(format.Substring(start,i-start),value,hasLiteral));
            for (i++;i<format.Length;i++){
                if (format[i]=='"'){
                    start=i+1;
                    break;
                }
                result.Append(format[i]);
            }
        }
        if (start<format.Length){
            // For a negative value, the sign goes to the very front and the final piece is
            // formatted with the magnitude. So "$"0 with -3 gives -$3.
            if (value<0d){
                result.Insert(0,'-');
                result.Append(FormatScaledNumber(format.Substring(start),-value,hasLiteral));
            }
            else
                result.Append(FormatScaledNumber(format.Substring(start),value,hasLiteral));
        }
        return result.ToString();
    }

    /// <summary>
    /// Trailing separators scale the value first. For example, "0.0,," with 1500000 divides by
    /// 1000000 and uses "0.0", giving 1.5. If the section regex does not match, the value is
    /// formatted with the whole format. If it does match, groups 1 and 3 are kept as text around
    /// the value, which is formatted with group 2.
    /// </summary>
    internal static string FormatScaledNumber(string format,double value,bool hasLiteral)
    {
        object[] split=SplitOnDelimiter(format,',');
        int divisor=(int)split[0];
        if (divisor>1){
            value/=divisor;
            format=(string)split[1];
        }
        format=PassThrough(format);
        System.Text.RegularExpressions.Match match=GetRegex().Match(format);
        if (!match.Success)
            return value.ToString(format);
        return match.Groups[1].Value+value.ToString(match.Groups[2].Value)+match.Groups[3].Value;
    }

    private static string FormatFraction(string format,double value)
    {
        // The first space splits a whole-number format from the fraction format. Without a space,
        // value is not reduced, so the numerator covers the whole value and the result is an
        // improper fraction.
        int space=format.IndexOf(' ');
        string wholeFormat=null;
        double whole=System.Math.Floor(value);
        double fraction=value-whole;
        if (space!=-1){
            wholeFormat=format.Substring(0,space);
            format=format.Substring(space+1);
        }
        StringBuilder result=new StringBuilder();
        // Whole numbers skip the fraction part entirely and use the whole-number format, or a
        // fixed one when there is none.
        if (whole==value){
            if (wholeFormat==null)
                return value.ToString(CellsColor.b("",10));
            return value.ToString(wholeFormat);
        }
        if (wholeFormat!=null){
            result.Append(whole.ToString(wholeFormat));
            result.Append(' ');
            value-=whole;
        }
        string[] parts=format.Split(new char[]{'/'});
        if (parts.Length==1)
            return result.ToString();
        int numerator;
        int denominator=2;
        if (parts[1].IndexOf('?')!=-1){
            //Pick the denominator that brings the fraction closest to a whole numerator
            int limit=(int)System.Math.Pow(10d,parts[1].Length);
            double bestError=1d;
            for (int candidate=2;candidate<limit;candidate++){
                double error=fraction*candidate;
                error-=(int)error;
                if (error>=0.5)
                    error=1d-error;
                if (error<bestError){
                    bestError=error;
                    denominator=candidate;
                }
            }
            numerator=(int)(value*denominator+0.5);
            // A numerator that rounds to zero returns a fixed string, which discards any whole
            // part already written.
            if (numerator==0)
                return CellsColor.b("",10);
            result.Append(numerator);
            result.Append(CellsColor.b("",10));
            result.Append(denominator);
            return result.ToString();
        }
        // A fixed denominator must parse as an integer, or int.Parse throws FormatException. The
        // text of parts[1] is written out as given.
        denominator=int.Parse(parts[1]);
        numerator=(int)(value*denominator+0.5);
        // When rounding reaches the denominator, the next whole number is returned instead. For
        // 0.99 with "# ?/8", the numerator rounds to 8, so the result is 1.
        if (numerator==denominator)
            return (whole+1d).ToString(wholeFormat);
        if (numerator==0)
            return result.ToString();
        result.Append(numerator);
        result.Append(CellsColor.b("",10));
        result.Append(parts[1]);
        return result.ToString();
    }

    internal static string FormatByTypeCode(int formatIndex,string format,object value,bool isDate1904,CultureCode culture,System.Globalization.CultureInfo ci,bool showThousandSeparator)
    {
        // value must not be null, because GetType is called on it. Int32 values are widened to
        // double, and types other than the three listed fall through to FormatValue.
        System.TypeCode typeCode=System.Type.GetTypeCode(value.GetType());
        if (format!=null && format!=""){
            switch (typeCode){
                case System.TypeCode.Int32:
                    return FormatNumberSections(format,(int)value,isDate1904,showThousandSeparator);
                case System.TypeCode.Double:
                    return FormatNumberSections(format,(double)value,isDate1904,showThousandSeparator);
                case System.TypeCode.DateTime:
                    return FormatDateSections(format,(System.DateTime)value,culture,isDate1904);
            }
        }
        return FormatValue(formatIndex,format,value,typeCode,isDate1904,culture,ci,showThousandSeparator);
    }

    /// <summary>
    /// Only strFormat is applied, and it is formatted under the current culture.
    /// </summary>
    internal static string FormatDouble(double value,string strFormat,string dateTimeFormat) { return value.ToString(strFormat); } 
}
