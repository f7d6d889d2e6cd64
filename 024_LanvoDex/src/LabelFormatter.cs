/*
 * Builds two kinds of label string for one element node: a raw label from the element's name and a
 * value attribute, and a formatted label from the name and a condition string. GetConvertHanlder
 * picks a nested subclass from the upper-cased element name, and each subclass overrides
 * GetCondition to read its own attributes. Names with no match get the base class, whose empty
 * condition makes GetFormattedLabel return null. Each attribute that is present is appended
 * through a PfMFormat format string in a fixed order, so the order of the checks sets the order of
 * the parts in the result.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

using LanvoDex.General.Paper.Uof;
using LanvoDex.General.Paper.Uof.Ling;
using LanvoDex.General.Paper.Dom;

internal class LabelFormatter
{
	/// <summary>
	/// Set once by the constructor and read by every subclass's GetCondition.
	/// </summary>
	private Element4 node;

	/// <summary>
	/// Protected, so instances come from GetConvertHanlder or from the nested subclasses'
	/// constructors.
	/// </summary>
	protected LabelFormatter(Element4 fieldObj)		
	{
		node = fieldObj;
	}

	/// <summary>
	/// Returns null when GetValue yields an empty string, for example when the attribute is absent.
	/// Otherwise the value is wrapped as name, splitter, value, splitter, so a splitter also closes
	/// the label.
	/// </summary>
	public LabelResult GetRawLabel()
	{
		string value = GetValue();
		if (string.IsNullOrEmpty(value))
		{
			return null;
		}
		StringBuilder builder = new StringBuilder();
		builder.Append(node.GetName())
			.Append(TokenPatterns.GetXPathSplitter)
			.Append(value)
			.Append(TokenPatterns.GetXPathSplitter);
		return new RawLabel(builder.ToString());
	}
	
	/// <summary>
	/// The empty default means a plain LabelFormatter never produces a formatted label.
	/// </summary>
	protected virtual string GetCondition()
	{
		return string.Empty;
	}

	/// <summary>
	/// Also returns null when a subclass finds none of its attributes, because its builder then
	/// stays empty.
	/// </summary>
	public LabelResult GetFormattedLabel()
	{
		string condition = GetCondition();
		if (string.IsNullOrEmpty(condition))
		{
			return null;
		}
        StringBuilder builder = new StringBuilder();
		builder.Append(node.GetName())
			.Append(TokenPatterns.GetValueCondition)
			.Append(condition)
			.Append(TokenPatterns.GetValueCondition);
		return new FormattedLabel(builder.ToString());

	}

	/// <summary>
	/// Reads the attribute named by GetValueAtt and replaces every occurrence of that same token
	/// inside the value with GetValueCallBackAtt. A missing attribute gives an empty string, which
	/// GetRawLabel treats as no label.
	/// </summary>
	private string GetValue()
	{
		string attValue = node.GetAttValue(TokenPatterns.GetValueAtt);
		if (attValue != null)
		{
			return attValue.Replace(TokenPatterns.GetValueAtt, TokenPatterns.GetValueCallBackAtt);
		}
		return string.Empty;
	}

	public static LabelFormatter GetConvertHanlder(Element4 fieldObj)
	{
		// Upper-casing the name means "mid", "Mid" and "MID" all select the numeric formatter.
		switch (fieldObj.GetName().ToUpper())
		{
            case "MID":
            case "COUNTER":
                return new NumericLabelFormatter(fieldObj);
            case "REQ":
                return new HexLabelFormatter(fieldObj);
            case "DIVIDEDBY":
            case "MULTI":
                return new MultiLevelLabelFormatter(fieldObj);
            case "TEXTBOX":
                return new AlphabeticLabelFormatter(fieldObj);
		}
		return new LabelFormatter(fieldObj);
	}

	#region MethodClass

    private class NumericLabelFormatter : LabelFormatter
    {

        internal NumericLabelFormatter(Element4 fieldObj):base(fieldObj)
        {
            
        }

        protected override string GetCondition()
        {
            StringBuilder builder = new StringBuilder();
            string value = node.GetAttValue("FirstV");
            if (!string.IsNullOrEmpty(value))
            {
                // If FirstV matches the PfMFormat.g pattern, only the matched text goes into
                // format h. Otherwise the whole value goes into format o.
                Regex r = new Regex(PfMFormat.g, RegexOptions.Compiled);
                Match mh = r.Match(value);
                if (mh.Success)
                {
                    builder.AppendFormat(PfMFormat.h, mh.Value);
                }
                else
                {
                    builder.AppendFormat(PfMFormat.o, value);
                }
            }
            value = node.GetAttValue("SecondV");
            if (!string.IsNullOrEmpty(value))
            {
                // Only the first number token in SecondV is used. A leading '-' or '+' marks it as
                // relative and shifts the position by 3, so a token that converts to 2 maps to
                // position 5. If no token is found, the raw SecondV text goes into format t
                // unchanged.
                TokenSequence matches = TokenPatterns.CreateNumberPattern(value, TokenPatterns.NumberType.Number);
                if (matches.MoveNext())
                {
                    bool relative = matches.GetCurrent().GetText()[0].Equals('-')
                        || matches.GetCurrent().GetText()[0].Equals('+');
                    // The cast to int drops any fractional part of the converted number.
                    int pointNum = (int)new ExpressionReader(true).Convert(matches.GetCurrent()).GetNumber();
                    if (relative)
                    {
                        value = GetXPathPosition(3 + pointNum);
                    }
                    else
                    {
                        value = GetXPathPosition(pointNum);
                    }
                }
                builder.AppendFormat(PfMFormat.t, value);
            }
            value = node.GetAttValue("Value");
            if (!string.IsNullOrEmpty(value))
            {
                builder.AppendFormat(PfMFormat.p, value);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Positions 1 to 7 each map to their own format. Any position above 7 gives p, and zero or
        /// a negative position gives u.
        /// </summary>
        private static string GetXPathPosition(int position)
        {
            switch (position)
            {
                case 1:
                    return PfMFormat.w;
                case 2:
                    return PfMFormat.k;
                case 3:
                    return PfMFormat.x;
                case 4:
                    return PfMFormat.c;
                case 5:
                    return PfMFormat.n;
                case 6:
                    return PfMFormat.r;
                case 7:
                    return PfMFormat.q;
                default:
                    if (position >= 1)
                    {
                        return PfMFormat.p;
                    }
                    return PfMFormat.u;

            }
        }
    }

	private class HexLabelFormatter : LabelFormatter
	{
		internal HexLabelFormatter(Element4 fieldObj): base(fieldObj)
		{
			
		}

		protected override string GetCondition()
		{
			StringBuilder builder = new StringBuilder();
			string value = node.GetAttValue("DestProperty");
			if (!string.IsNullOrEmpty(value))
			{
				builder.AppendFormat(PfMFormat.p, value);
			}
			value = node.GetAttValue("Divisor");
			if (!string.IsNullOrEmpty(value))
			{
				int destSelectFrom;
				// A Divisor that is not an integer falls back to 1. An explicit "0" is kept as 0.
				if (!int.TryParse(value, out destSelectFrom))
				{
					destSelectFrom = 1;
				}
				builder.AppendFormat(PfMFormat.m, destSelectFrom);
			}
			value = node.GetAttValue("Value");
			if (!string.IsNullOrEmpty(value))
			{
				// A value of exactly three or six characters that are all hex digits gets the
				// PfMFormat.b prefix. "0A0" qualifies, "12G" does not, and a four-character value
				// is never checked.
				if (value.Length == 3 || value.Length == 6)
				{
					bool isHex = true;
					foreach (char ch in value)
					{
						// The loop stops at the first non-hex character, which leaves isHex false.
						isHex = (ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F');
						if (!isHex)
						{
							break;
						}
					}
					if (isHex)
					{
						value = PfMFormat.b + value;
					}
				}
				builder.AppendFormat(PfMFormat.e, value);
			}
			value = node.GetAttValue("Name");
			if (!string.IsNullOrEmpty(value))
			{
				// A Name adds two parts: format j with the name, then format n filled with f.
				builder.AppendFormat(PfMFormat.j, value);
				builder.AppendFormat(PfMFormat.n, PfMFormat.f);
			}
			value = node.GetAttValue("DataType");
			if (!string.IsNullOrEmpty(value))
			{
				// The comparison is made on the lowercased value, so "ABS" also appends l. Any
				// other DataType adds nothing.
				value = value.ToLower();
				if (value == "abs")
				{
					builder.AppendFormat(PfMFormat.l);
				}
			}
			return builder.ToString();
		}

	}

	private class MultiLevelLabelFormatter : LabelFormatter
	{
		internal MultiLevelLabelFormatter(Element4 fieldObj): base(fieldObj)
		{
			
		}

		protected override string GetCondition()
		{
			StringBuilder builder = new StringBuilder();
			// Walks up at most three ancestors looking for a WithRsv element. The walk stops early
			// at a parent that is null or not an element, and the first match ends it.
			int depth = 3;
			TreeNode current = node;
			string value;
			while (depth > 0)
			{
				if (current.GetParent() == null || current.GetParent().GetNodeType() != NodeType.Element)
				{
					break;
				}
				current = current.GetParent();
				if (string.Equals(current.GetName(), "WithRsv", StringComparison.OrdinalIgnoreCase))
				{
					// The parent was checked to be an element node before the step up, so this
					// cast targets that node.
					Element4 parent = (Element4)current;
					value = parent.GetAttValue("MltName");
					if (!string.IsNullOrEmpty(value))
					{
						int level;
						// An MltName that is not an integer falls back to level 1. A level of zero
						// uses format d with no argument instead of format a.
						if (!int.TryParse(value, out level))
						{
							level = 1;
						}
						if (level != 0)
						{
							builder.AppendFormat(PfMFormat.a, level);
						}
						else
						{
							builder.AppendFormat(PfMFormat.d);
						}
					}
					value = parent.GetAttValue("Name");
					if (!string.IsNullOrEmpty(value))
					{
						builder.AppendFormat(PfMFormat.p, value);
						builder.AppendFormat(PfMFormat.n, PfMFormat.f);
					}
					break;
				}
				depth--;
			}

			// The node's own attributes are appended after any ancestor parts, and each is passed
			// through without parsing.
			value = node.GetAttValue("FirstV");
			if (!string.IsNullOrEmpty(value))
			{
				builder.AppendFormat(PfMFormat.h, value);
			}
			value = node.GetAttValue("SecondV");
			if (!string.IsNullOrEmpty(value))
			{
				builder.AppendFormat(PfMFormat.t, value);
			}
			value = node.GetAttValue("DataType");
			if (!string.IsNullOrEmpty(value))
			{
				builder.AppendFormat(PfMFormat.s, value);
			}
			value = node.GetAttValue("Divisor");
			if (!string.IsNullOrEmpty(value))
			{
				builder.AppendFormat(PfMFormat.o, value);
			}
			value = node.GetAttValue("DestProperty");
			if (!string.IsNullOrEmpty(value))
			{
				// Here the hex-prefix check applies to DestProperty, whereas the hex formatter
				// applies it to Value.
				if (value.Length == 3 || value.Length == 6)
				{
					bool isHex = true;
					foreach (char ch in value)
					{
						isHex = (ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F');
						if (!isHex)
						{
							break;
						}
					}
					if (isHex)
					{
						value = PfMFormat.b + value;
					}
				}
				builder.AppendFormat(PfMFormat.e, value);
			}
			return builder.ToString();
		}

	}

    private class AlphabeticLabelFormatter : LabelFormatter
    {
        internal AlphabeticLabelFormatter(Element4 fieldObj)
            : base(fieldObj)
        {

        }

        protected override string GetCondition()
        {
            StringBuilder builder = new StringBuilder();

            // Only the Value attribute is read. It gets the same three-or-six-hex-digit prefix
            // rule before format e.
            string attValue = node.GetAttValue("Value");
            if (!string.IsNullOrEmpty(attValue))
            {
                if (attValue.Length == 3 || attValue.Length == 6)
                {
                    bool isHex = true;
                    foreach (char ch in attValue)
                    {
                        isHex = (ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F');
                        if (!isHex)
                        {
                            break;
                        }
                    }
                    if (isHex)
                    {
                        attValue = PfMFormat.b + attValue;
                    }
                }
                builder.AppendFormat(PfMFormat.e, attValue);
            }
            return builder.ToString();
        }
    }


	#endregion
}
