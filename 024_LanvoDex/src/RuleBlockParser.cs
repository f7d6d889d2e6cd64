/*
 * Parses one block of rules. RuleListParser first yields the conditions, and one StyleRule is
 * built for each of them. Declarations and their values are then read repeatedly until a closing
 * brace or the end of input. Each declaration is copied into every rule. A CssParseException is
 * logged and recorded in the context, and parsing continues with the next declaration.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class RuleBlockParser {
	private ParseContext context;

	public RuleBlockParser(ParseContext context) {
		this.context = context;
	}

	public IList<CssRule> ParseRules(ParserInput input) {
			IList<IMediaCondition> conditions = new RuleListParser().aaqy(input);
			IList<CssRule> rules = new List<CssRule>();

			foreach (IMediaCondition condition in conditions) {
				rules.Add(new StyleRule(condition));
			}

			// The same two filter calls run again in the finally block, so every pass of the loop
			// starts with the same filtering.
			TokenFilter.aitu(input, TokenFilter.Use.Rules);
			TokenFilter.aitu(input, new TokenType[] { TokenType.RigthCurlyBracket });

			while (input.aond(true)) {
				TokenType type = input.__ne7f6c011776e8db7cd330b54().ykk();
				if (TokenType.Invalid == type) {
					throw new CssParseException(input.__ne7f6c011776e8db7cd330b54());
				}

				switch (type) {
				case TokenType.Comment:
				case TokenType.BadComment:
				case TokenType.Cdo:
				case TokenType.Cdc:
					continue;
				case TokenType.RigthCurlyBracket:
					// The closing brace ends the block; reaching the end of input also returns the
					// rules collected so far.
					return rules;
				}

				try {
					IList<ActionName> declarations = new DeclarationParser().ivx(input);
					IList<AnimationItem> values = new ValueParser2(context).aont(input);

					foreach (CssRule rule in rules) {
						foreach (ActionName declaration in declarations) {
							// A new holder is made for each rule, so rules never share a holder.
							DeclarationHolder holder = new DeclarationHolder(declaration);
							holder.lmz().__n6b86b273ff34fce19d6b804e(values);
							rule.adcw().__n4e07408562bedb8b60ce05c1(holder);
						}
					}
				} catch (CssParseException exception) {
					ErrorLog.sih(exception);
					context.aomq().aaqw(new ErrorEntry(exception.aiua()));
					// Recovery calls aonc with the closing-brace type before the loop continues.
					input.aonc(new TokenType[] { TokenType.RigthCurlyBracket });
				} finally {
					TokenFilter.aitu(input, TokenFilter.Use.Rules);
					TokenFilter.aitu(input, new TokenType[] { TokenType.RigthCurlyBracket });
				}
			}

			return rules;
		}

}
