/*
 * Splits a string into left-to-right and right-to-left runs so that right-to-left words come out
 * in visual order. IsRtlText checks for characters in the Hebrew or Arabic Unicode ranges;
 * SplitRuns applies it first to the whole string and then to each space-separated word, reversing
 * right-to-left words onto a stack that PopAll empties into one run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.Actions;

internal class TextRunParser
{
	/// <summary>
	/// Pairs a piece of text with a flag telling whether it was built from reversed right-to-left
	/// words.
	/// </summary>
	internal class TextRun
	{
		private string text;

		private bool isRtl;

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}

		public bool IsRtl
		{
			get
			{
				return isRtl;
			}
			set
			{
				isRtl = value;
			}
		}

		internal TextRun(string text, bool isRtl)
		{
			this.text = text;
			this.isRtl = isRtl;
		}
	}

	/// <summary>
	/// Returns true at the first Hebrew, Arabic or Arabic presentation-form character; text must
	/// not be null, and an empty string gives false.
	/// </summary>
	public static bool IsRtlText(string text)
	{
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c >= 0x0600 && c <= 0x06FF)
			{
				return true;
			}
			if (c >= 0x0750 && c <= 0x077F)
			{
				return true;
			}
			if (c >= 0x0590 && c <= 0x05FF)
			{
				return true;
			}
			if (c >= 0xFE70 && c <= 0xFEFF)
			{
				return true;
			}
			if (c >= 0xFB50 && c <= 0xFDFF)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Pops the last pushed word first, which reverses the order of the stacked words.
	/// </summary>
	private static string PopAll(Stack stack)
	{
		StringBuilder stringBuilder = new StringBuilder();
		while (stack.Count > 0)
		{
			stringBuilder.Append(stack.Pop());
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Example: for words A R1 R2 B with R1 and R2 right-to-left, the runs are A plus separator,
	/// then one right-to-left run of separator, reversed R2, separator, reversed R1, then B.
	/// </summary>
	internal static ArrayList SplitRuns(string text)
	{
		ArrayList runs = new ArrayList();
		if (!IsRtlText(text))
		{
			runs.Add(new TextRun(text, false));
			return runs;
		}
		Stack stack = new Stack();
		string[] words = text.Split(' ');
		for (int i = 0; i < words.Length; i++)
		{
			StringBuilder stringBuilder = new StringBuilder();
			if (IsRtlText(words[i]))
			{
				if (i != words.Length - 1)
				{
					stringBuilder.Append(PdfNamedAction.b(string.Empty, 2));
				}
				// Characters are appended backwards so each right-to-left word reads in visual
				// order.
				for (int j = words[i].Length - 1; j >= 0; j--)
				{
					stringBuilder.Append(words[i][j]);
				}
				stack.Push(stringBuilder.ToString());
			}
			else
			{
				stringBuilder.Append(words[i]);
				if (i != words.Length - 1)
				{
					stringBuilder.Append(PdfNamedAction.b(string.Empty, 2));
				}
				// A left-to-right word first flushes pending right-to-left words so they come
				// before it.
				if (stack.Count > 0)
				{
					runs.Add(new TextRun(PopAll(stack), true));
				}
				runs.Add(new TextRun(stringBuilder.ToString(), false));
			}
		}
		// Flushes right-to-left words that end the text.
		if (stack.Count > 0)
		{
			runs.Add(new TextRun(PopAll(stack), true));
		}
		return runs;
	}
}
