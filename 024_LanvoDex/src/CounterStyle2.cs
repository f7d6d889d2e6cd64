/*
 * Holds the settings of a named counter style: its type, start value, symbol list, prefix and
 * suffix, a float range, weight/symbol pairs and the name of a fallback style. Symbol text given
 * through AddSymbols or AddAdditiveSymbols is rebuilt only from the hexadecimal escape matches
 * found by a shared compiled regex. SetContext must run before ToPdfAction, because that method
 * looks up styles in the stored ItemCollection3. Clone copies everything except that context.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using LanvoDex.Actions;

internal class CounterStyle2
{
    /// <summary>
    /// A field of this type that is never set holds Repeating, since that is the first member and
    /// the default value.
    /// </summary>
    internal enum CounterStyleType
    {
        Repeating,
        Numeric,
        Alphabetic,
        Symbolic,
        Additive,
        NonRepeating,
        Override,
    }

    #region Class member attributes

    private string name;
    private CounterStyleType counterStyleType;
    private int start;
    private List<string> strings;
    private string prefix;
    private string suffix;
    /// <summary>
    /// The two range bounds start at negative and positive infinity, so a new style has no limit
    /// until SetRangeMin or SetRangeMax is called.
    /// </summary>
    private float minScaleDenominator;
    private float maxScaleDenominator;
    /// <summary>
    /// Weight and symbol pairs, kept in the order they were added.
    /// </summary>
    private List<AdditiveSymbol> pairs;
    /// <summary>
    /// Holds the value that SetFallback stores and GetFallback returns, and ToPdfAction uses it as
    /// a style name for lookup.
    /// </summary>
    private string fixedNumeralSystem;

    private static readonly Regex HexadecimalEscapeSequenceRegex;
    /// <summary>
    /// Stays null until SetContext is called, and Clone does not copy it.
    /// </summary>
    private ItemCollection3 resourceDictionary;

    #endregion

    #region Constructor
    /// <summary> 
    /// 构造一个新的 <see cref="CounterStyle2"/>
    /// </summary>
    /// <param name="name">计数器样式的名称</param>
    public CounterStyle2(string name)
    {
        this.name = name;
        start = 1;
        // The new style starts with an empty symbol list, so AddSymbols can append to it at once.
        SetSymbols(new List<string>());
        minScaleDenominator = float.NegativeInfinity;
        maxScaleDenominator = float.PositiveInfinity;
        this.pairs = new List<AdditiveSymbol>();
    }

    #endregion

    internal void SetContext(ItemCollection3 context)
    {
        resourceDictionary = context;
    }

    /// <summary> 
    /// 获取计数器样式的名称
    /// </summary>
    public string GetName()
    {
        return name;
    }

    internal ItemCollection3 GetContext()
    {
        return resourceDictionary;
    }
    /// <summary> 
    /// 获取计数器样式的类型
    /// </summary>
    /// <value>计数器样式的类型</value>
    public CounterStyleType GetStyleType()
    {
        return counterStyleType;
    }

    /// <summary> 
    /// 设置计数器样式的类型
    /// </summary>
    /// <param name="type">计数器样式的类型</param>
	public void SetStyleType(CounterStyleType type)
    {
        counterStyleType = type;
    }

    /// <summary> 
    /// 获取起始值
    /// </summary>
    public int GetStart()
    {
        return start;
    }

    /// <summary> 
    /// 设置起始值
    /// </summary>
    /// <param name="value">起始值</param>
    public void SetStart(int value)
    {
        start = value;
    }

    /// <summary> 
    /// 设置序列中的符号
    /// </summary>
    /// <param name="symbols">序列中的符号</param>
    internal void AddSymbols(params string[] symbols)
    {
        foreach (var symbol in symbols)
        {
            // Each symbol is stored only after it has been rebuilt from its escape sequences.
            this.strings.Add(HandlePdfRelevantEscapeSequences(symbol));
        }
    }

    private static string HandlePdfRelevantEscapeSequences(string str)
    {
        var builder = new StringBuilder();
        // Only text matched by the regex is kept, and any characters between or around matches are
        // dropped.
        foreach (Match match in HexadecimalEscapeSequenceRegex.Matches(str))
        {
            // The first character of each match is skipped, and the rest is parsed as a hex number
            // and appended as one char.
            builder.Append((char)int.Parse(match.Value.Substring(1), NumberStyles.HexNumber));
        }
        return builder.ToString();
    }

    /// <summary> 
    /// 获取序列中的符号
    /// </summary>
    public List<string> GetSymbols()
    {
        return strings;
    }

    /// <summary> 
    /// 设置序列中的符号
    /// </summary>
    /// <param name="symbols">序列中的符号</param>
    public void SetSymbols(List<string> symbols)
    {
        // The list reference itself is stored, so later AddSymbols calls also change the caller's
        // list, and GetSymbols returns that same live list.
        this.strings = symbols;
    }

    /// <summary> 
    /// 获取一个值 添加到数字或标识符之前
    /// </summary>
    public string GetPrefix()
    {
        return prefix;
    }

    /// <summary> 
    /// 设置一个值 添加到数字或标识符之前
    /// </summary>
    /// <param name="toAdd">添加到数字或标识符之前的值</param>
    public void SetPrefix(string toAdd)
    {
        prefix = toAdd;
    }

    /// <summary> 
    /// 获取一个值 添加到数字或标识符之后
    /// </summary>
    public string GetSuffix()
    {
        return suffix;
    }

    /// <summary> 
    /// 设置一个值 添加到数字或标识符之后
    /// </summary>
    /// <param name="toAdd">添加到数字或标识符之后的值</param>
    public void SetSuffix(string toAdd)
    {
        suffix = toAdd;
    }

    /// <summary> 
    /// 获取范围的最小值
    /// </summary>
    public float GetRangeMin()
    {
        return minScaleDenominator;
    }

    /// <summary> 
    ///  设置范围的最小值
    /// </summary>
    /// <param name="value">范围的最小值</param>
    public void SetRangeMin(float value)
    {
        minScaleDenominator = value;
    }

    /// <summary> 
    /// 获取范围的最大值
    /// </summary>
    public float GetRangeMax()
    {
        return maxScaleDenominator;
    }

    /// <summary> 
    ///  设置范围的最大值
    /// </summary>
    /// <param name="value">范围的最大值</param>
    public void SetRangeMax(float value)
    {
        maxScaleDenominator = value;
    }

    internal void AddAdditiveSymbols(params object[] values)
    {
        // Holds the weight read from the previous argument until the string that follows it
        // arrives.
        int? lower = null;
        foreach (var thing in values)
        {
            if (!lower.HasValue)
            {
                // Arguments must alternate between int and string, and any other type throws
                // InvalidCastException. For example, (5, "a", 1, "b") yields two pairs, with
                // weights 5 and 1, while a trailing int with no string after it is ignored.
                lower = (int)thing;
            }
            else
            {
                // The symbol passes through the same escape handling as AddSymbols before it is
                // paired with its weight.
                pairs.Add(new AdditiveSymbol(lower.Value, HandlePdfRelevantEscapeSequences((string)thing)));
                lower = null;
            }
        }
    }

    /// <summary> 
    /// 获取lower bound/counter value pairs
    /// </summary>
    public List<AdditiveSymbol> GetAdditiveSymbols()
    {
        return pairs;
    }

    /// <summary> 
    /// 获取回退样式的名称
    /// </summary>
    public string GetFallback()
    {
        return fixedNumeralSystem;
    }

    /// <summary> 
    /// 设置回退样式的名称
    /// </summary>
    /// <param name="value">回退样式的名称</param>
    public void SetFallback(string value)
    {
        fixedNumeralSystem = value;
    }

    internal CounterStyle2 Clone()
    {
        // The constructor gives the copy its own empty list and defaults, which the following
        // lines then overwrite.
        var result = new CounterStyle2(name)
                           {
                               counterStyleType = counterStyleType,
                               start = start
                           };
        var strings = new string[this.strings.Count];
        // The symbols are copied into a new list, so changes to either style's list do not reach
        // the other.
        this.strings.CopyTo(strings);
        result.strings.AddRange(strings);
        result.prefix = prefix;
        result.suffix = suffix;
        result.minScaleDenominator = minScaleDenominator;
        result.maxScaleDenominator = maxScaleDenominator;
        foreach (var pair in pairs)
        {
            // Each pair is recreated through Copy, so the clone shares no AdditiveSymbol
            // instances.
            result.pairs.Add(pair.Copy());
        }
        // The context is not copied, so call SetContext on the clone before calling ToPdfAction.
        result.fixedNumeralSystem = fixedNumeralSystem;
        return result;
    }

    public spr2113 ToPdfObject()
    {
        return spr2113.aqyh(this);
    }

    public spr2113 ToPdfAction()
    {
        // The fallback is looked up only when it is non-empty and Contains returns false for it.
        if (!string.IsNullOrEmpty(fixedNumeralSystem) && !GetContext().Contains(fixedNumeralSystem))
        {
            return GetContext().Find(fixedNumeralSystem).ToPdfObject();
        }
        // In every other case, the style is found by a fixed name built with PdfNamedAction.b.
        return GetContext().Find(PdfNamedAction.b("撓搴戠灮戱汬戯汤", 4)).ToPdfObject();
    }

    static CounterStyle2()
    {
        // A single compiled regex instance is shared by every CounterStyle2.
        HexadecimalEscapeSequenceRegex = new Regex(PdfNamedAction.b("撓朼愿樼㠿搵瀷挹爻洯愽渾耿", 9), RegexOptions.Compiled);
    }

    /// <summary>
    /// Pairs a weight with its symbol string, and Copy builds a new instance with the same two
    /// values.
    /// </summary>
    internal class AdditiveSymbol
    {
        int lower;
        string counterValue;
        public AdditiveSymbol(int weight, string symbol)
        {
            this.lower = weight;
            this.counterValue = symbol;
        }
        /// <summary> 
        /// 获取权重值
        /// </summary>
        public int GetWeight()
        {
            return lower;
        }
        /// <summary> 
        /// 获取计数器符号
        /// </summary>
        public string GetSymbol()
        {
            return counterValue;
        }
        internal AdditiveSymbol Copy()
        {
            return new AdditiveSymbol(lower, counterValue);
        }
    }
}
