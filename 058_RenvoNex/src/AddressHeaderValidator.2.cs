/*
 * Checks an address header value against mailbox, group and address syntax, and returns either
 * null or an error message. ValidateHeader trims the value and passes it to Tokenize. Tokenize
 * cuts it into atoms, quoted strings, domain literals and escaped pairs, and drops comments.
 * ParseAngleAddresses then folds each <...> run into one angle-address node, and
 * ValidateAddressList splits the result at ',', ';' and ':' into mailboxes and groups. Each
 * mailbox goes through the address, local-part, domain and atom checks, which report failure by
 * throwing FormatException; ValidateHeader turns that exception into its return value. All state
 * is local to each call, and the only shared data are read-only character tables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

/// <summary>
/// Helps to parse and validate address related strings.
/// <para>See RFC 2822, 3.4.</para>
/// </summary>
internal static class AddressHeaderValidator
{
	#region Static methods

	/// <summary>
	/// Passed to string.Format as the first argument, so each message keeps a literal quoted {0}
	/// slot and can itself serve as a format string; e.g. the empty-header message reads "{0}"
	/// header is empty.
	/// </summary>
	private const string HeaderPlaceholder = "\"{0}\"";

	/// <summary>
	/// Characters that may not appear inside a bare atom (the RFC 2822 specials), checked by
	/// ValidateAtomText.
	/// </summary>
	private static readonly char[] SpecialChars = new char[] { '(', ')', '<', '>', '@', ',', ';', ':', '\\', '"', '.', '[', ']' };
	/// <summary>
	/// Trimmed off the whole value and off every text slice cut from an atom, so slices lose
	/// surrounding line breaks and tabs before they are checked.
	/// </summary>
	private static readonly char[] WhiteSpaceChars = new char[] { ' ', '\t', '\r', '\n' };

	/// <summary>
	/// Validates a header value that may hold only one mailbox or group.
	/// </summary>
	/// <param name="address">Header value to validate.</param>
	/// <returns>Returns null if the value is valid, otherwise the error message.</returns>
	/// <exception cref="ArgumentException"><paramref name="address"/> is null or empty.</exception>
	internal static string ValidateMailboxHeader(string address)
	{
		// Passing false makes ValidateAddressList accept one entry only: any text left after the
		// separator of the first non-empty entry fails.
		return ValidateHeader(address, false);
	}

	/// <summary>
	/// Validates a header value that may hold a list of mailboxes and groups.
	/// </summary>
	/// <param name="address">Header value to validate.</param>
	/// <returns>Returns null if the value is valid, otherwise the error message.</returns>
	/// <exception cref="ArgumentException"><paramref name="address"/> is null or empty.</exception>
	internal static string ValidateStrictMailboxHeader(string address)
	{
		// Passing true lets ValidateAddressList validate every comma- or semicolon-separated entry
		// in turn.
		return ValidateHeader(address, true);
	}

	/// <summary>
	/// Shared body of both entry points. A null or empty argument is a caller error and throws,
	/// while a value of only whitespace is reported through the returned message. The three parsing
	/// steps depend on this order: ParseAngleAddresses works on the atoms that Tokenize produced,
	/// and ValidateAddressList needs angle addresses as single nodes so that a ',' inside
	/// &lt;...&gt; does not split entries. Only FormatException is turned into a return value;
	/// other exceptions pass to the caller.
	/// </summary>
	private static string ValidateHeader(string address, bool allowList)
	{
		if (string.IsNullOrEmpty(address))
		{
			throw new ArgumentException("Address is not specified.");
		}
		address = address.Trim(WhiteSpaceChars);
		if (string.IsNullOrEmpty(address))
		{
			return string.Format("{0} header is empty.", HeaderPlaceholder);
		}

		try
		{
			List<FormattedNode> addressTokens = Tokenize(address);
			addressTokens = ParseAngleAddresses(addressTokens);
			ValidateAddressList(addressTokens, allowList);
		}
		catch (FormatException x)
		{
			return x.Message;
		}

		return null;
	}

	#region Utility

	/// <summary>
	/// Walks the tokens and tracks where the current entry starts as a token index plus a character
	/// offset into that token (startIndex, startOffset), because a separator can sit in the middle
	/// of an atom. Each ',' or ';' closes a mailbox. A ':' opens a group: its phrase is checked,
	/// and its members up to the next ';' are validated recursively as a list. Whatever remains
	/// after the loop is the final mailbox. Only atoms are searched, so separators inside quoted
	/// strings, domain literals or angle addresses never split entries.
	/// </summary>
	private static void ValidateAddressList(IList<FormattedNode> addressTokens, bool allowList)
	{
		if (addressTokens == null)
		{
			throw new ArgumentNullException("addressTokens");
		}

		int startOffset = 0;
		int startIndex = 0;
		int index = 0;
		// Offset of the last separator found in the current atom; -1 means search from its start.
		// A failed IndexOfAny also returns -1, which restarts the search at the next atom.
		int position = -1;
		char[] separators = new char[] { ',', ';', ':' };
		bool done = false;

		while (index < addressTokens.Count)
		{
			if (addressTokens[index].Kind() != LevelCode2.Atom)
			{
				index++;
				continue;
			}
			position = addressTokens[index].Text().IndexOfAny(separators, position + 1);
			if (position < 0)
			{
				index++;
				continue;
			}

			// The entry is the tail of the atom where it began (after the previous separator), any
			// whole tokens in between, and the head of this atom up to the separator.
			List<FormattedNode> mailboxTokens = new List<FormattedNode>();
			if (startIndex < index)
			{
				if (startOffset > 0)
				{
					if (startOffset < addressTokens[startIndex].Text().Length)
					{
						string rest = addressTokens[startIndex].Text().Substring(startOffset, addressTokens[startIndex].Text().Length - startOffset).Trim(WhiteSpaceChars);
						if (!string.IsNullOrEmpty(rest))
						{
							mailboxTokens.Add(new FormattedNode(LevelCode2.Atom, rest));
						}
					}
					startIndex++;
				}
				while (startIndex < index)
				{
					mailboxTokens.Add(addressTokens[startIndex]);
					startIndex++;
				}
				startOffset = 0;
			}
			if (position > startOffset)
			{
				string part = addressTokens[index].Text().Substring(startOffset, position - startOffset).Trim(WhiteSpaceChars);
				if (!string.IsNullOrEmpty(part))
				{
					mailboxTokens.Add(new FormattedNode(LevelCode2.Atom, part));
				}
			}

			char separator = addressTokens[index].Text()[position];
			if (separator == ',' || separator == ';')
			{
				// index is not advanced, so the next pass looks for another separator later in the
				// same atom.
				startOffset = position + 1;
				// An empty entry, as in a@b,,c@d or after a leading comma, is skipped without
				// validation. Because this continue also bypasses the single-entry break below,
				// such an entry does not count as the one allowed entry.
				if (mailboxTokens.Count < 1)
				{
					continue;
				}
				ValidateMailbox(mailboxTokens);
			}
			else if (separator == ':')
			{
				// The text before ':' is the group's display name and must be a valid phrase.
				ValidatePhrase(mailboxTokens);
				startOffset = position + 1;
				startIndex = index;
				// When ':' ends its atom, the member scan starts at the next token from offset 0.
				if (startOffset == addressTokens[index].Text().Length)
				{
					startOffset = 0;
					position = -1;
					index++;
					startIndex++;
				}

				// Looks for the ';' that closes the group. position carries on from the colon
				// within the same atom, and a miss returns -1, which restarts the search at the
				// next atom.
				while (index < addressTokens.Count)
				{
					if (addressTokens[index].Kind() == LevelCode2.Atom)
					{
						position = addressTokens[index].Text().IndexOf(";", position + 1);
						if (position >= 0)
						{
							List<FormattedNode> memberTokens = new List<FormattedNode>();
							if (startIndex < index)
							{
								if (startOffset > 0)
								{
									if (startOffset < addressTokens[startIndex].Text().Length)
									{
										string rest = addressTokens[startIndex].Text().Substring(startOffset, addressTokens[startIndex].Text().Length - startOffset).Trim(WhiteSpaceChars);
										if (!string.IsNullOrEmpty(rest))
										{
											memberTokens.Add(new FormattedNode(LevelCode2.Atom, rest));
										}
									}
									startIndex++;
								}
								while (startIndex < index)
								{
									memberTokens.Add(addressTokens[startIndex]);
									startIndex++;
								}
								startOffset = 0;
							}
							if (position > startOffset)
							{
								string part = addressTokens[index].Text().Substring(startOffset, position - startOffset).Trim(WhiteSpaceChars);
								if (!string.IsNullOrEmpty(part))
								{
									memberTokens.Add(new FormattedNode(LevelCode2.Atom, part));
								}
							}
							if (memberTokens.Count > 0)
							{
								// Members are validated as a list whatever allowList is, so team:
								// a@b, c@d; passes even in single-entry mode.
								ValidateAddressList(memberTokens, true);
							}
							startOffset = position + 1;
							// Marks the group as closed; if the scan reaches the end with no ';',
							// the check below throws.
							done = true;
							break;
						}
					}
					else
					{
						index++;
						continue;
					}
					index++;
				}

				if (!done)
				{
					throw new FormatException(string.Format("{0} header contains group \"{1}\".", HeaderPlaceholder, new FormattedNode(LevelCode2.Phrase, mailboxTokens)));
				}
			}

			// In single-entry mode the loop ends after the first completed entry, and done tells
			// the tail check that a separator was seen.
			if (!allowList)
			{
				done = true;
				break;
			}
		}

		// Gathers the tokens after the last separator, or the whole input when there was none, as
		// the final mailbox. An empty tail, as after a trailing ',' or a closed group, needs no
		// check.
		List<FormattedNode> lastTokens = new List<FormattedNode>();
		if (startOffset > 0)
		{
			if (startOffset < addressTokens[startIndex].Text().Length)
			{
				string rest = addressTokens[startIndex].Text().Substring(startOffset, addressTokens[startIndex].Text().Length - startOffset).Trim(WhiteSpaceChars);
				if (!string.IsNullOrEmpty(rest))
				{
					lastTokens.Add(new FormattedNode(LevelCode2.Atom, rest));
				}
			}
			startIndex++;
		}
		while (startIndex < addressTokens.Count)
		{
			lastTokens.Add(addressTokens[startIndex]);
			startIndex++;
		}

		if (lastTokens.Count <= 0)
		{
			return;
		}
		// Rejects a second entry in single-entry mode, e.g. a@b, c@d with allowList false.
		if (!allowList && done)
		{
			throw new FormatException("\"{0}\" header email list contains only a single email address.");
		}
		// Trace: for [QuotedString, AngleAddress, Atom ", a@b"], the ',' at offset 0 closes the
		// first two tokens as one mailbox and leaves startOffset 1, so the tail is a@b.
		ValidateMailbox(lastTokens);
	}

	/// <summary>
	/// Chooses between the two mailbox forms. Without an angle address, the tokens must form either
	/// a bare address or a phrase. With one, only comments may follow it, and the tokens before it
	/// must form a phrase. The angle contents were already checked in ParseAngleAddresses.
	/// </summary>
	private static void ValidateMailbox(List<FormattedNode> mailboxTokens)
	{
		if (mailboxTokens == null)
		{
			throw new ArgumentNullException("mailboxTokens");
		}
		if (mailboxTokens.Count < 1)
		{
			return;
		}

		int angleIndex = mailboxTokens.FindIndex(token => token.Kind() == LevelCode2.AngleAddress);
		FormattedNode mailbox = new FormattedNode(LevelCode2.Mailbox, mailboxTokens);
		// The address check runs first and the phrase check second, so a bare word such as John
		// fails ValidateAddrSpec for lacking '@' but passes as a phrase. If both checks fail, the
		// reported reason is the phrase check's message.
		if (angleIndex < 0)
		{
			try
			{
				ValidateAddrSpec(mailboxTokens);
			}
			catch (FormatException)
			{
				try
				{
					ValidatePhrase(mailboxTokens);
				}
				catch (FormatException x)
				{
					throw new FormatException(string.Format("{0} header contains invalid address \"{1}\": {2}", HeaderPlaceholder, mailbox.ToString(), x.Message));
				}
			}
			return;
		}

		// FindIndex starts after the angle address, so any match is at least 1, and "> 0" means
		// some non-comment token follows it, including a second angle address.
		if (mailboxTokens.FindIndex(angleIndex + 1, token => token.Kind() != LevelCode2.Comment) > 0)
		{
			throw new FormatException(string.Format("{0} header contains invalid address \"{1}\": {2}", HeaderPlaceholder, mailbox.ToString(), "phrase can not be placed after global address."));
		}

		// Only the tokens before the first angle address form the display name; an empty name
		// passes ValidatePhrase.
		List<FormattedNode> phraseTokens = new List<FormattedNode>();
		for (int i = 0; i < angleIndex; i++)
		{
			phraseTokens.Add(mailboxTokens[i]);
		}
		ValidatePhrase(phraseTokens);
	}

	/// <summary>
	/// Accepts atoms, quoted strings and comments, and rejects quoted pairs, domain literals and
	/// angle addresses.
	/// </summary>
	private static void ValidatePhrase(List<FormattedNode> phraseTokens)
	{
		if (phraseTokens == null)
		{
			throw new ArgumentNullException("phraseTokens");
		}

		foreach (FormattedNode token in phraseTokens)
		{
			switch (token.Kind())
			{
				case LevelCode2.Atom:
					// Spaces become '_' so that words separated by spaces pass the atom check;
					// e.g. Jane Doe is checked as Jane_Doe. A '.' or other special still fails,
					// and a tab fails as a control character.
					ValidateAtomText(token.Text().Replace(' ', '_'));
					break;
				// Quoted strings and comments are accepted without looking at their contents.
				case LevelCode2.QuotedString:
				case LevelCode2.Comment:
					break;
				default:
					throw new FormatException(string.Format("{0} address contains invalid phrase \"{1}\".", HeaderPlaceholder, new FormattedNode(LevelCode2.Phrase, phraseTokens).ToString()));
			}
		}
	}

	#endregion Utility

	#region Parsing

	private static List<FormattedNode> Tokenize(string address)
	{
		if (string.IsNullOrEmpty(address))
		{
			throw new ArgumentException("Address is not specified.");
		}

		List<FormattedNode> addressTokens = new List<FormattedNode>();
		char[] delimiters = new char[] { '\\', '"', '(', ')', '[', ']' };
		int start = 0;
		int position;

		while ((position = address.IndexOfAny(delimiters, start)) >= 0)
		{
			if (position > start)
			{
				string text = address.Substring(start, position - start).Trim(WhiteSpaceChars);
				if (!string.IsNullOrEmpty(text))
				{
					addressTokens.Add(new FormattedNode(LevelCode2.Atom, text));
				}
			}

			switch (address[position])
			{
				case '"':
					start = ParseEnclosed(address, position, LevelCode2.QuotedString, addressTokens);
					break;
				case '(':
					start = ParseEnclosed(address, position, LevelCode2.Comment, addressTokens);
					break;
				case '[':
					start = ParseEnclosed(address, position, LevelCode2.DomainLiteral, addressTokens);
					break;
				// A backslash outside an enclosed run escapes the next character and is stored as
				// a two-character quoted pair. A backslash at the very end has nothing to escape
				// and throws.
				case '\\':
					if (position == address.Length - 1)
					{
						throw new FormatException("\"{0}\" address contains unescaped character \"\\\".");
					}
					addressTokens.Add(new FormattedNode(LevelCode2.QuotedPair, "\\" + address[position + 1]));
					start = position + 2;
					break;
				// A closer reached here has no opener, because ParseEnclosed consumes the closers
				// that are matched.
				case ')':
				case ']':
					throw new FormatException(string.Format("{0} header contains unescaped unpaired character '{1}'.", HeaderPlaceholder, address[position]));
			}
		}

		// The text after the last delimiter becomes the final atom.
		if (start < address.Length)
		{
			string rest = address.Substring(start, address.Length - start).Trim(WhiteSpaceChars);
			if (!string.IsNullOrEmpty(rest))
			{
				addressTokens.Add(new FormattedNode(LevelCode2.Atom, rest));
			}
		}

		return addressTokens;
	}

	/// <summary>
	/// Reads the enclosed run that starts at the opener at startIndex and appends one node of the
	/// given kind, whose children are the inner atoms and quoted pairs. Comments are read and
	/// checked but not appended. Returns the index just after the closer. delimiters[0] is the
	/// character reported as unpaired when no closer is found.
	/// </summary>
	private static int ParseEnclosed(string address, int startIndex, LevelCode2 kind, List<FormattedNode> tokens)
	{
		if (string.IsNullOrEmpty(address))
		{
			throw new ArgumentException("Address is not specified.");
		}
		if (startIndex < 0 || startIndex >= address.Length)
		{
			throw new ArgumentOutOfRangeException("startIndex");
		}
		if (tokens == null)
		{
			throw new ArgumentNullException("tokens");
		}

		char[] delimiters;
		switch (kind)
		{
			case LevelCode2.QuotedString:
				delimiters = new char[] { '"', '\\' };
				break;
			case LevelCode2.Comment:
				delimiters = new char[] { '(', ')', '\\' };
				break;
			case LevelCode2.DomainLiteral:
				delimiters = new char[] { '[', ']', '\\' };
				break;
			default:
				throw new InvalidEnumArgumentException("Invalid char.");
		}

		// depth counts open parentheses, so a nested comment such as (a (b) c) closes only at the
		// last ')': depth goes 1, then 2 at the inner '(', back to 1, then 0.
		int depth = 1;
		int position = startIndex;
		// From here on, startIndex marks the start of the inner text not yet emitted as an atom.
		startIndex++;
		List<FormattedNode> innerTokens = new List<FormattedNode>();

		while (true)
		{
			position = address.IndexOfAny(delimiters, position + 1);
			if (position < 0)
			{
				throw new FormatException(string.Format("{0} header contains unescaped unpaired character '{1}'.", HeaderPlaceholder, delimiters[0]));
			}

			char current = address[position];
			// The text before the escape is emitted first, so inner tokens keep their order. The
			// extra position++ together with the loop's position + 1 skips the escaped character,
			// so it is never read as a delimiter.
			if (current == '\\')
			{
				if (position > startIndex)
				{
					string text = address.Substring(startIndex, position - startIndex).Trim(WhiteSpaceChars);
					if (!string.IsNullOrEmpty(text))
					{
						innerTokens.Add(new FormattedNode(LevelCode2.Atom, text));
					}
				}
				if (position == address.Length - 1)
				{
					throw new FormatException("\"{0}\" address contains unescaped character \"\\\".");
				}
				innerTokens.Add(new FormattedNode(LevelCode2.QuotedPair, "\\" + address[position + 1]));
				startIndex = position + 2;
				position++;
				continue;
			}
			// Only the comment scan lists '(', so nesting applies only to comments.
			if (current == '(')
			{
				depth++;
				continue;
			}
			// Only the domain-literal scan lists '[', so a nested '[' inside a domain literal is
			// rejected.
			if (current == '[')
			{
				throw new FormatException("Invlaid \"{0}\" header , character '['.");
			}
			if (current != '"' && current != ')' && current != ']')
			{
				continue;
			}

			depth--;
			if (depth != 0)
			{
				continue;
			}

			if (position > startIndex)
			{
				string text = address.Substring(startIndex, position - startIndex).Trim(WhiteSpaceChars);
				if (!string.IsNullOrEmpty(text))
				{
					innerTokens.Add(new FormattedNode(LevelCode2.Atom, text));
				}
			}
			// CR is refused only in inner atom text; an escaped CR sits in a quoted pair and is
			// not checked.
			ValidateNoCarriageReturn(innerTokens, kind);
			if (kind != LevelCode2.Comment)
			{
				tokens.Add(new FormattedNode(kind, innerTokens));
			}
			return position + 1;
		}
	}

	private static List<FormattedNode> ParseAngleAddresses(IList<FormattedNode> addressTokens)
	{
		if (addressTokens == null)
		{
			throw new ArgumentNullException("addressTokens");
		}

		int startIndex = 0;
		int index = 0;
		int openPosition = -1;
		int position = 0;
		char[] brackets = new char[] { '<', '>' };
		List<FormattedNode> result = new List<FormattedNode>();

		while (index < addressTokens.Count)
		{
			if (addressTokens[index].Kind() != LevelCode2.Atom)
			{
				index++;
				continue;
			}

			if ((openPosition = addressTokens[index].Text().IndexOfAny(brackets, position)) < 0)
			{
				// After a closed angle address, position points past '>', so the rest of that atom
				// is copied out and the token is marked as consumed. At position 0 the whole atom
				// stays pending and is copied at the next '<' or at the end.
				if (position > 0)
				{
					if (position < addressTokens[index].Text().Length)
					{
						string rest = addressTokens[index].Text().Substring(position, addressTokens[index].Text().Length - position).Trim(WhiteSpaceChars);
						if (!string.IsNullOrEmpty(rest))
						{
							result.Add(new FormattedNode(LevelCode2.Atom, rest));
						}
					}
					startIndex = index + 1;
					position = 0;
				}
				index++;
				continue;
			}

			// A '>' met before any '<' has no opener.
			if (addressTokens[index].Text()[openPosition] == '>')
			{
				throw new FormatException(string.Format("{0} header contains unescaped unpaired character '{1}'.", HeaderPlaceholder, '>'));
			}

			// Copies everything pending before the atom that holds '<', then the text in front of
			// '<'.
			while (startIndex < index)
			{
				result.Add(addressTokens[startIndex]);
				startIndex++;
			}
			if (openPosition > position)
			{
				string text = addressTokens[index].Text().Substring(position, openPosition - position).Trim(WhiteSpaceChars);
				if (!string.IsNullOrEmpty(text))
				{
					result.Add(new FormattedNode(LevelCode2.Atom, text));
				}
			}
			position = openPosition;

			// Finds the matching '>', crossing tokens if needed. A second '<' before it throws.
			// Running out of tokens leaves openPosition set for the check after the loop.
			while (index < addressTokens.Count)
			{
				if (addressTokens[index].Kind() == LevelCode2.Atom)
				{
					position = addressTokens[index].Text().IndexOfAny(brackets, position + 1);
					if (position >= 0)
					{
						if (addressTokens[index].Text()[position] == '<')
						{
							throw new FormatException("\"{0}\" address is invalid: no match bracket ('>').");
						}
						break;
					}
				}
				index++;
			}
			if (index >= addressTokens.Count)
			{
				break;
			}

			List<FormattedNode> angleTokens = new List<FormattedNode>();
			// Steps past '<'. When the brackets are in different atoms, the content is the tail of
			// the opening atom, the whole tokens in between, and the closing atom from offset 0.
			openPosition++;
			if (index > startIndex)
			{
				if (openPosition != 0)
				{
					if (openPosition < addressTokens[startIndex].Text().Length)
					{
						string text = addressTokens[startIndex].Text().Substring(openPosition, addressTokens[startIndex].Text().Length - openPosition).Trim(WhiteSpaceChars);
						if (!string.IsNullOrEmpty(text))
						{
							angleTokens.Add(new FormattedNode(LevelCode2.Atom, text));
						}
					}
				}
				else
				{
					angleTokens.Add(addressTokens[startIndex]);
				}
				startIndex++;
				while (startIndex < index)
				{
					angleTokens.Add(addressTokens[startIndex]);
					startIndex++;
				}
				openPosition = 0;
			}

			// The text from just after '<', or from the start of the closing atom, up to '>'.
			string inner = addressTokens[index].Text().Substring(openPosition, position - openPosition).Trim(WhiteSpaceChars);
			if (!string.IsNullOrEmpty(inner))
			{
				angleTokens.Add(new FormattedNode(LevelCode2.Atom, inner));
			}
			ValidateAngleAddress(angleTokens);
			result.Add(new FormattedNode(LevelCode2.AngleAddress, angleTokens));
			// position moves past '>' and openPosition is cleared, so the next pass searches the
			// same atom for another '<'.
			position++;
			openPosition = -1;
		}

		// openPosition is reset to -1 after each completed angle address, so a positive value here
		// is a '<' that found no '>'.
		if (openPosition > 0)
		{
			throw new FormatException(string.Format("{0} header contains unescaped unpaired character '{1}'.", HeaderPlaceholder, '>'));
		}

		// Copies the tokens still pending after the last angle address.
		if (startIndex < addressTokens.Count)
		{
			if (position > 0)
			{
				if (position < addressTokens[startIndex].Text().Length)
				{
					string rest = addressTokens[startIndex].Text().Substring(position + 1, addressTokens[startIndex].Text().Length - position - 1).Trim(WhiteSpaceChars);
					if (!string.IsNullOrEmpty(rest))
					{
						result.Add(new FormattedNode(LevelCode2.Atom, rest));
					}
				}
				startIndex++;
			}
			while (startIndex < index)
			{
				result.Add(addressTokens[startIndex]);
				startIndex++;
			}
		}

		return result;
	}

	/// <summary>
	/// Scans only atom text for CR; kind names the enclosing construct in the message.
	/// </summary>
	private static void ValidateNoCarriageReturn(IEnumerable<FormattedNode> sequence, LevelCode2 kind)
	{
		if (sequence == null)
		{
			throw new ArgumentNullException("sequence");
		}

		foreach (FormattedNode token in sequence)
		{
			if (token.Kind() != LevelCode2.Atom)
			{
				continue;
			}

			for (int i = 0; i < token.Text().Length; i++)
			{
				if (token.Text()[i] == '\r')
				{
					throw new FormatException(string.Format("Invalid {0} address , {1} can not contain CR char.", HeaderPlaceholder, kind));
				}
			}
		}
	}

	/// <summary>
	/// Checks the inside of &lt;...&gt;. The first atom with a ':' past its first character splits
	/// a leading route from the address. The route is every token before that atom plus the text
	/// before ':', and the address is the text after ':' plus every following token. Without such a
	/// colon, the whole content must be one address.
	/// </summary>
	private static void ValidateAngleAddress(List<FormattedNode> addressTokens)
	{
		if (addressTokens == null)
		{
			throw new ArgumentNullException("addressTokens");
		}
		// Empty brackets <> are accepted.
		if (addressTokens.Count < 1)
		{
			return;
		}

		int index = 0;
		while (index < addressTokens.Count)
		{
			if (addressTokens[index].Kind() != LevelCode2.Atom)
			{
				index++;
				continue;
			}

			int colon = addressTokens[index].Text().IndexOf(':', 0);
			if (colon <= 0)
			{
				index++;
				continue;
			}

			List<FormattedNode> routeTokens = new List<FormattedNode>();
			for (int i = 0; i < index; i++)
			{
				routeTokens.Add(addressTokens[i]);
			}
			string route = addressTokens[index].Text().Substring(0, colon).Trim(WhiteSpaceChars);
			if (!string.IsNullOrEmpty(route))
			{
				routeTokens.Add(new FormattedNode(LevelCode2.Atom, route));
			}
			ValidateRoute(routeTokens);

			colon++;
			List<FormattedNode> specTokens = new List<FormattedNode>();
			if (colon < addressTokens[index].Text().Length)
			{
				string rest = addressTokens[index].Text().Substring(colon).Trim(WhiteSpaceChars);
				if (!string.IsNullOrEmpty(rest))
				{
					specTokens.Add(new FormattedNode(LevelCode2.Atom, rest));
				}
			}
			while (++index < addressTokens.Count)
			{
				specTokens.Add(addressTokens[index]);
			}

			if (specTokens.Count < 1)
			{
				throw new FormatException(string.Format("Invalid {0} address is invalid, a global address is expected after ':' character in {1}.", HeaderPlaceholder, new FormattedNode(LevelCode2.AngleAddress, addressTokens).ToString()));
			}
			ValidateAddrSpec(specTokens);
			return;
		}

		ValidateAddrSpec(addressTokens);
	}

	private static void ValidateRoute(List<FormattedNode> routeTokens)
	{
		if (routeTokens == null)
		{
			throw new ArgumentNullException("routeTokens");
		}
		if (routeTokens.Count < 1)
		{
			throw new FormatException("At least 1 domain must be in the route before ':'.");
		}
		if (routeTokens[0].Kind() != LevelCode2.Atom || routeTokens[0].Text()[0] != '@')
		{
			throw new FormatException(string.Format("Invalid route \"{1}\"  in {0} address , domain start with '@' character.", HeaderPlaceholder, new FormattedNode(LevelCode2.Phrase, routeTokens).ToString()));
		}

		int startIndex = 0;
		int startOffset = 1;
		int position = 1;
		int index = 0;

		while (index < routeTokens.Count)
		{
			if (routeTokens[index].Kind() != LevelCode2.Atom)
			{
				index++;
				continue;
			}

			position = routeTokens[index].Text().IndexOf('@', position);
			// A miss in one atom restarts the search at offset 0 of the next.
			if (position < 0)
			{
				position = 0;
				index++;
				continue;
			}

			List<FormattedNode> domainTokens = new List<FormattedNode>();
			if (startIndex < index)
			{
				if (startOffset > 0)
				{
					if (startOffset < routeTokens[startIndex].Text().Length)
					{
						string rest = routeTokens[startIndex].Text().Substring(startOffset, routeTokens[startIndex].Text().Length - startOffset).Trim(WhiteSpaceChars);
						if (!string.IsNullOrEmpty(rest))
						{
							domainTokens.Add(new FormattedNode(LevelCode2.Atom, rest));
						}
					}
					startIndex++;
				}
				while (startIndex < index)
				{
					domainTokens.Add(routeTokens[startIndex]);
					startIndex++;
				}
				startOffset = 0;
			}
			if (position > 0)
			{
				string part = routeTokens[index].Text().Substring(startOffset, position - startOffset).Trim(WhiteSpaceChars);
				if (!string.IsNullOrEmpty(part))
				{
					domainTokens.Add(new FormattedNode(LevelCode2.Atom, part));
				}
			}

			// Two '@' in a row, as in @@a, leave an empty domain and fail.
			if (domainTokens.Count < 1)
			{
				throw new FormatException("Invalid route in \"{0}\" address.");
			}
			ValidateDomain(domainTokens);
			// Both markers move past the '@' just handled, and the loop continues in the same
			// atom.
			position++;
			startOffset = position;
		}

		// The text after the last '@' is the final domain and must not be empty, so @a@ fails.
		List<FormattedNode> lastDomainTokens = new List<FormattedNode>();
		if (startOffset > 0)
		{
			if (startOffset < routeTokens[startIndex].Text().Length)
			{
				string rest = routeTokens[startIndex].Text().Substring(startOffset, routeTokens[startIndex].Text().Length - startOffset).Trim(WhiteSpaceChars);
				if (!string.IsNullOrEmpty(rest))
				{
					lastDomainTokens.Add(new FormattedNode(LevelCode2.Atom, rest));
				}
			}
			startIndex++;
		}
		while (startIndex < index)
		{
			lastDomainTokens.Add(routeTokens[startIndex]);
			startIndex++;
		}

		if (lastDomainTokens.Count < 1)
		{
			throw new FormatException("Invalid route in \"{0}\" address.");
		}
		ValidateDomain(lastDomainTokens);
	}

	/// <summary>
	/// Splits an address at the first atom that contains '@'. The local part is every token before
	/// it plus the text before '@', and the domain is the text after '@' plus every token after it.
	/// Only the first '@' splits, so a further '@' lands in the domain, where it fails as a special
	/// character. Errors from the parts are wrapped again with the whole address in the message.
	/// </summary>
	private static void ValidateAddrSpec(List<FormattedNode> addressTokens)
	{
		if (addressTokens == null)
		{
			throw new ArgumentNullException("addressTokens");
		}
		if (addressTokens.Count < 1)
		{
			throw new FormatException("Invalid \"{0}\" address , empty global address.");
		}

		// Built only to show the whole address in error messages.
		FormattedNode address = new FormattedNode(LevelCode2.Mailbox, addressTokens);
		for (int index = 0; index < addressTokens.Count; index++)
		{
			if (addressTokens[index].Kind() != LevelCode2.Atom)
			{
				continue;
			}

			// E.g. for [QuotedString, Atom "@x.com"] the '@' is at offset 0, so the local part is
			// just the quoted string, which ValidateLocalSubpart accepts.
			int at = addressTokens[index].Text().IndexOf('@', 0);
			if (at < 0)
			{
				continue;
			}

			List<FormattedNode> localPartTokens = new List<FormattedNode>();
			for (int i = 0; i < index; i++)
			{
				localPartTokens.Add(addressTokens[i]);
			}
			if (at > 0)
			{
				string localPart = addressTokens[index].Text().Substring(0, at).Trim(WhiteSpaceChars);
				if (!string.IsNullOrEmpty(localPart))
				{
					localPartTokens.Add(new FormattedNode(LevelCode2.Atom, localPart));
				}
			}

			if (localPartTokens.Count < 1)
			{
				throw new FormatException(string.Format("Invalid address \"{1}\" in {0} header , No local-part", HeaderPlaceholder, address.ToString()));
			}
			try
			{
				ValidateLocalPart(localPartTokens);
			}
			catch (FormatException x)
			{
				throw new FormatException(string.Format("{0} header contains invalid address \"{1}\": {2}", HeaderPlaceholder, address.ToString(), x.Message));
			}

			at++;
			List<FormattedNode> domainTokens = new List<FormattedNode>();
			if (at < addressTokens[index].Text().Length)
			{
				// The domain text is not trimmed here; ValidateDomain trims its slices.
				string domain = addressTokens[index].Text().Substring(at, addressTokens[index].Text().Length - at);
				if (!string.IsNullOrEmpty(domain))
				{
					domainTokens.Add(new FormattedNode(LevelCode2.Atom, domain));
				}
			}
			for (int i = index + 1; i < addressTokens.Count; i++)
			{
				domainTokens.Add(addressTokens[i]);
			}

			if (domainTokens.Count < 1)
			{
				throw new FormatException(string.Format("Invalid address \"{1}\" in {0} header : No domain", HeaderPlaceholder, address.ToString()));
			}
			try
			{
				ValidateDomain(domainTokens);
			}
			catch (FormatException x)
			{
				throw new FormatException(string.Format("{0} header contains invalid address \"{1}\": {2}", HeaderPlaceholder, address.ToString(), x.Message));
			}
			return;
		}

		// Reached only when no atom holds '@'.
		throw new FormatException(string.Format("Invalid address \"{1}\" in {0} header : No '@'.", HeaderPlaceholder, address.ToString()));
	}

	/// <summary>
	/// Splits a domain at '.' into subdomains and checks each with ValidateSubdomain. The cursor is
	/// a token index plus an offset, and dot keeps its place inside the current atom, so several
	/// dots in one atom are found in turn. Empty segments are rejected, so a leading, doubled or
	/// trailing dot fails with "No subdomain.". Trace for x.com: the '.' at 1 yields x, startOffset
	/// becomes 2, no further dot is found, and the tail yields com.
	/// </summary>
	private static void ValidateDomain(IList<FormattedNode> domainTokens)
	{
		if (domainTokens == null)
		{
			throw new ArgumentNullException("domainTokens");
		}

		int startIndex = 0;
		int startOffset = 0;
		int dot = -1;
		int index = 0;

		while (index < domainTokens.Count)
		{
			if (domainTokens[index].Kind() != LevelCode2.Atom)
			{
				index++;
				continue;
			}

			dot = domainTokens[index].Text().IndexOf('.', dot + 1);
			if (dot < 0)
			{
				index++;
				continue;
			}

			// The segment is the tail of the atom where it began, any whole tokens after that, and
			// the head of this atom up to '.'.
			List<FormattedNode> subdomainTokens = new List<FormattedNode>();
			if (startIndex < index)
			{
				if (startOffset >= 0 && startOffset < domainTokens[startIndex].Text().Length)
				{
					string rest = domainTokens[startIndex].Text().Substring(startOffset, domainTokens[startIndex].Text().Length - startOffset).Trim(WhiteSpaceChars);
					if (!string.IsNullOrEmpty(rest))
					{
						subdomainTokens.Add(new FormattedNode(LevelCode2.Atom, rest));
					}
				}
				startOffset = 0;
				startIndex++;
				while (startIndex < index)
				{
					subdomainTokens.Add(domainTokens[startIndex]);
					startIndex++;
				}
			}
			if (dot > 0)
			{
				string part = domainTokens[index].Text().Substring(startOffset, dot - startOffset).Trim(WhiteSpaceChars);
				if (!string.IsNullOrEmpty(part))
				{
					subdomainTokens.Add(new FormattedNode(LevelCode2.Atom, part));
				}
			}

			if (subdomainTokens.Count < 1)
			{
				throw new FormatException("No subdomain.");
			}
			ValidateSubdomain(subdomainTokens);
			startOffset = dot + 1;
			// A dot that ends its atom moves the scan to the next token from its start.
			if (startOffset == domainTokens[index].Text().Length)
			{
				dot = -1;
				index++;
			}
		}

		// The last segment runs from after the final dot to the end; for x.com. it is empty and
		// throws.
		List<FormattedNode> lastTokens = new List<FormattedNode>();
		if (startOffset > 0)
		{
			if (startOffset < domainTokens[startIndex].Text().Length)
			{
				string rest = domainTokens[startIndex].Text().Substring(startOffset, domainTokens[startIndex].Text().Length - startOffset).Trim(WhiteSpaceChars);
				if (!string.IsNullOrEmpty(rest))
				{
					lastTokens.Add(new FormattedNode(LevelCode2.Atom, rest));
				}
			}
			startIndex++;
		}
		while (startIndex < domainTokens.Count)
		{
			lastTokens.Add(domainTokens[startIndex]);
			startIndex++;
		}

		if (lastTokens.Count < 1)
		{
			throw new FormatException("No subdomain.");
		}
		ValidateSubdomain(lastTokens);
	}

	/// <summary>
	/// A subdomain is either a single domain literal, accepted without inspection, or atoms only.
	/// </summary>
	private static void ValidateSubdomain(IList<FormattedNode> subdomainTokens)
	{
		if (subdomainTokens == null)
		{
			throw new ArgumentNullException("subdomainTokens");
		}
		if (subdomainTokens.Count == 1 && subdomainTokens[0].Kind() == LevelCode2.DomainLiteral)
		{
			return;
		}
		ValidateAtoms(subdomainTokens);
	}

	/// <summary>
	/// Applies the same dot-splitting as ValidateDomain to the local part and checks each piece
	/// with ValidateLocalSubpart, so a..b or .a fails with "Invalid local-part.".
	/// </summary>
	private static void ValidateLocalPart(IList<FormattedNode> localPartTokens)
	{
		if (localPartTokens == null)
		{
			throw new ArgumentNullException("localPartTokens");
		}

		int startIndex = 0;
		int startOffset = 0;
		int dot = -1;
		int index = 0;

		while (index < localPartTokens.Count)
		{
			if (localPartTokens[index].Kind() != LevelCode2.Atom)
			{
				index++;
				continue;
			}

			dot = localPartTokens[index].Text().IndexOf('.', dot + 1);
			if (dot < 0)
			{
				index++;
				continue;
			}

			List<FormattedNode> subpartTokens = new List<FormattedNode>();
			if (startIndex < index)
			{
				if (startOffset >= 0 && startOffset < localPartTokens[startIndex].Text().Length)
				{
					string rest = localPartTokens[startIndex].Text().Substring(startOffset, localPartTokens[startIndex].Text().Length - startOffset).Trim(WhiteSpaceChars);
					if (!string.IsNullOrEmpty(rest))
					{
						subpartTokens.Add(new FormattedNode(LevelCode2.Atom, rest));
					}
				}
				startOffset = 0;
				startIndex++;
				while (startIndex < index)
				{
					subpartTokens.Add(localPartTokens[startIndex]);
					startIndex++;
				}
			}
			if (dot > 0)
			{
				string part = localPartTokens[index].Text().Substring(startOffset, dot - startOffset).Trim(WhiteSpaceChars);
				if (!string.IsNullOrEmpty(part))
				{
					subpartTokens.Add(new FormattedNode(LevelCode2.Atom, part));
				}
			}

			if (subpartTokens.Count < 1)
			{
				throw new FormatException("Invalid local-part.");
			}
			ValidateLocalSubpart(subpartTokens);
			startOffset = dot + 1;
			if (startOffset == localPartTokens[index].Text().Length)
			{
				dot = -1;
				index++;
			}
		}

		List<FormattedNode> lastTokens = new List<FormattedNode>();
		if (startOffset > 0)
		{
			if (startOffset < localPartTokens[startIndex].Text().Length)
			{
				string rest = localPartTokens[startIndex].Text().Substring(startOffset, localPartTokens[startIndex].Text().Length - startOffset).Trim(WhiteSpaceChars);
				if (!string.IsNullOrEmpty(rest))
				{
					lastTokens.Add(new FormattedNode(LevelCode2.Atom, rest));
				}
			}
			startIndex++;
		}
		while (startIndex < localPartTokens.Count)
		{
			lastTokens.Add(localPartTokens[startIndex]);
			startIndex++;
		}

		if (lastTokens.Count < 1)
		{
			throw new FormatException("Invalid local-part.");
		}
		ValidateLocalSubpart(lastTokens);
	}

	/// <summary>
	/// A piece is either a lone quoted string, accepted as is, or atoms only; a quoted string next
	/// to other tokens fails in ValidateAtoms.
	/// </summary>
	private static void ValidateLocalSubpart(IList<FormattedNode> localSubpart)
	{
		if (localSubpart == null)
		{
			throw new ArgumentNullException("localSubpart");
		}
		if (localSubpart.Count == 1 && localSubpart[0].Kind() == LevelCode2.QuotedString)
		{
			return;
		}
		ValidateAtoms(localSubpart);
	}

	/// <summary>
	/// Validates that the tokens are atoms only.
	/// </summary>
	/// <param name="atomTokens">Tokens to validate.</param>
	/// <exception cref="ArgumentNullException"><paramref name="atomTokens"/> is null.</exception>
	private static void ValidateAtoms(IEnumerable<FormattedNode> atomTokens)
	{
		if (atomTokens == null)
		{
			throw new ArgumentNullException("atomTokens");
		}

		foreach (FormattedNode token in atomTokens)
		{
			// Any non-atom token, such as a quoted pair, a domain literal or a quoted string among
			// other tokens, is reported as a misplaced special character.
			if (token.Kind() != LevelCode2.Atom)
			{
				throw new FormatException(string.Format("{0} character in unexpected position.", "Special"));
			}
			ValidateAtomText(token.Text());
		}
	}

	/// <summary>
	/// Checks, in this order, for specials, spaces and code points below 0x20, so text with both a
	/// '.' and a space reports the special. Tab, CR and LF fall in the last group. Empty text
	/// passes.
	/// </summary>
	private static void ValidateAtomText(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		if (text.IndexOfAny(SpecialChars) >= 0)
		{
			throw new FormatException(string.Format("{0} character in unexpected position.", "Special"));
		}
		if (text.IndexOf(' ') >= 0)
		{
			throw new FormatException(string.Format("{0} character in unexpected position.", "Space"));
		}
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] < ' ')
			{
				throw new FormatException(string.Format("{0} character in unexpected position.", "Control"));
			}
		}
	}

	#endregion Parsing

	#endregion Static methods
}
