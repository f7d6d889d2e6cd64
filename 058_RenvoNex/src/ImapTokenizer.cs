/*
 * Splits a reply line into tokens, treating CR, LF, space, parentheses and square brackets as
 * separators and a double-quoted run as one token. MoveNext moves the start and end markers, and
 * both Current properties cut out the text between them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class ImapTokenizer : IEnumerator<string>, IDisposable, IEnumerator
{
	private int start;

	private int end;

	private readonly string input;

	string IEnumerator<string>.Current
	{
		get
		{
			string text = input.Substring(start, end - start);
			// Surrounding quotes are dropped only when something lies between them, so an empty
			// quoted string stays as two quote characters.
			if (text.Length > 2 && text[0] == '"' && text[text.Length - 1] == '"')
			{
				return text.Substring(1, text.Length - 2);
			}
			return text;
		}
	}

	object IEnumerator.Current
	{
		get
		{
			string text = input.Substring(start, end - start);
			if (text.Length > 2 && text[0] == '"' && text[text.Length - 1] == '"')
			{
				return text.Substring(1, text.Length - 2);
			}
			return text;
		}
	}

	public ImapTokenizer(string value)
	{
		start = 0;
		end = 0;
		input = value;
	}

	public char PeekChar() => input[end];

	public char PeekAt(int offset) => input[end + offset];

	/// <summary>
	/// Fills tokens from index 0 and returns how many were read, which is below count when the
	/// input runs out first.
	/// </summary>
	public int ReadTokens(int count, string[] tokens)
	{
		int num = 0;
		while (count > 0 && MoveNext())
		{
			tokens[num] = ((IEnumerator<string>)this).Current;
			count--;
			num++;
		}
		return num;
	}

	private bool IsSeparator(char c)
	{
		switch (c)
		{
		case '\n':
		case '\r':
		case ' ':
		case '(':
		case ')':
		case '[':
		case ']':
			return true;
		default:
			return false;
		}
	}

	public bool MoveNext()
	{
		// Scanning resumes at the previous end; for example, on A (B) the calls yield A, then B
		// after skipping the space and bracket, then false.
		start = end++;
		while (start < input.Length && IsSeparator(input[start]))
		{
			start++;
		}
		if (start >= input.Length)
		{
			return false;
		}
		end = start + 1;
		if (input[start] != '"')
		{
			while (end < input.Length && !IsSeparator(input[end]))
			{
				end++;
			}
		}
		else
		{
			while (end < input.Length && input[end] != '"')
			{
				end++;
			}
			if (end < input.Length)
			{
				end++;
			}
		}
		return true;
	}

	public void Reset()
	{
		start = 0;
		end = 0;
	}

	public void Dispose()
	{
	}
}
