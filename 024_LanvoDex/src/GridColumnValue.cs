internal partial class GridColumnValue : CssValueNode {
	/// <summary>
	/// Used by CreateAuto, which then sets the auto flag; the node token comes from CssToken.zcy().
	/// </summary>
	internal GridColumnValue() : base(CssToken.zcy()) {
	}

	/// <summary>
	/// One token: KeywordAuto sets the auto flag atjg, and any other token becomes the first line
	/// atje. Two tokens fill atje and atjf in order. Three or more tokens throw ParseException2
	/// naming the third token. Because tokens[0] is read in the base call before the count check,
	/// an empty list fails there.
	/// </summary>
	internal GridColumnValue(System.Collections.Generic.IList<CssToken> tokens) : base(tokens[0]) {
		if (tokens.Count == 1) {
			CssToken token = tokens[0];
			if (token.zcw() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto) {
				atjg = true;
				return;
			}

			atje = ParseLine(token);
			return;
		}

		if (tokens.Count == 2) {
			atje = ParseLine(tokens[0]);
			atjf = ParseLine(tokens[1]);
			return;
		}

		throw new ParseException2(tokens[2]);
	}

	/// <summary>
	/// Maps one token to a GridLineValue. A String token keeps its text with leading and trailing
	/// single and double quotes trimmed, so 'left' becomes left. An Integer token is evaluated by
	/// CssExpressionParser and cast to int. KeywordEnd and KeywordStart give the flagged forms, and
	/// any other type throws.
	/// </summary>
	private static GridColumnValue.GridLineValue ParseLine(CssToken token) {
		LanvoDex.General.Paper.Css.Parser.TokenType type = token.zcw();
		if (type == LanvoDex.General.Paper.Css.Parser.TokenType.String) {
			return new GridColumnValue.GridLineValue(token.zct().Trim(new char[] {'\'', '"'}));
		}

		if (type == LanvoDex.General.Paper.Css.Parser.TokenType.Integer) {
			return new GridColumnValue.GridLineValue((int)new CssExpressionParser(true).__n5feceb66ffc86f38d952786c(token).kcf());
		}

		switch (type) {
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEnd:
				return GridColumnValue.GridLineValue.CreateEnd();
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStart:
				return GridColumnValue.GridLineValue.CreateStart();
		}

		throw new ParseException2(token);
	}

	/// <summary>
	/// Auto writes a fixed string. Otherwise the first line's text is appended, followed directly
	/// by the second when it is set, and both go through GridLineValue.ToString.
	/// </summary>
	protected override string Serialize() {
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		if (IsAuto()) {
			builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 4));
		} else {
			builder.Append(FirstValue());
			if (SecondValue() != null) {
				builder.Append(SecondValue());
			}
		}

		return builder.ToString();
	}

	public bool IsAuto() {
		return atjg;
	}

	public GridColumnValue.GridLineValue FirstValue() {
		return atje;
	}

	public GridColumnValue.GridLineValue SecondValue() {
		return atjf;
	}

	internal static GridColumnValue CreateAuto() {
		GridColumnValue value = new GridColumnValue();
		value.atjg = true;
		return value;
	}

	internal partial class GridLineValue {
		private GridLineValue() {
		}

		internal GridLineValue(string value) {
			atjm = value;
			atjq = true;
		}

		internal GridLineValue(int value) {
			atjn = value;
			atjr = true;
		}

		public bool HasInt() {
			return atjr;
		}

		public bool HasString() {
			return atjq;
		}

		public bool IsEnd() {
			return atjp;
		}

		public bool IsStart() {
			return atjo;
		}

		public int IntValue() {
			return atjn;
		}

		public string StringValue() {
			return atjm;
		}

		/// <summary>
		/// Checks the int flag first, then the string flag, then start, so any instance with none
		/// of these set takes the last branch.
		/// </summary>
		public string ToText() {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			if (HasInt()) {
				builder.Append(IntValue());
			} else if (HasString()) {
				builder.Append(StringValue());
			} else if (IsStart()) {
				builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 17));
			} else {
				builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 17));
			}

			return builder.ToString();
		}

		public override string ToString() {
			return ToText();
		}

		internal static GridColumnValue.GridLineValue CreateStart() {
			GridColumnValue.GridLineValue value = new GridColumnValue.GridLineValue();
			value.atjo = true;
			return value;
		}

		internal static GridColumnValue.GridLineValue CreateEnd() {
			GridColumnValue.GridLineValue value = new GridColumnValue.GridLineValue();
			value.atjp = true;
			return value;
		}

	}

}
