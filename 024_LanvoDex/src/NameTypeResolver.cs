/*
 * Turns a space-separated name into a width calculator. The first non-empty word picks one of
 * seventeen table entries, and that entry decides which calculator kind and converter are built,
 * with all the words passed on. The table is built on first use and kept in
 * OperatorTable.KeywordIndexes, so later calls from any instance reuse it. A name with no words,
 * or with a first word not in the table, throws ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class NameTypeResolver : NameResolverBase
{
	public NameTypeResolver()
	{
	}

	public IWidthCalculator Resolve(string name)
	{
		// name must not be null, since SplitName calls Split on it; a name such as "a  b" yields
		// the parts a and b, and a becomes the key.
		string[] parts = SplitName(name);
		string key = parts[0];
		if (key != null)
		{
			// Built only once. Dictionary.Add throws on a repeated key, so every decoded key
			// string has to differ from the others.
			if (OperatorTable.KeywordIndexes == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(17);
				dictionary.Add(PdfNamedAction.GetString("", 15), 0);
				dictionary.Add(PdfNamedAction.GetString("", 15), 1);
				dictionary.Add(PdfNamedAction.GetString("", 15), 2);
				dictionary.Add(PdfNamedAction.GetString("", 15), 3);
				dictionary.Add(PdfNamedAction.GetString("", 15), 4);
				dictionary.Add(PdfNamedAction.GetString("", 15), 5);
				dictionary.Add(PdfNamedAction.GetString("", 15), 6);
				dictionary.Add(PdfNamedAction.GetString("", 15), 7);
				dictionary.Add(PdfNamedAction.GetString("", 15), 8);
				dictionary.Add(PdfNamedAction.GetString("", 15), 9);
				dictionary.Add(PdfNamedAction.GetString("", 15), 10);
				dictionary.Add(PdfNamedAction.GetString("", 15), 11);
				dictionary.Add(PdfNamedAction.GetString("", 15), 12);
				dictionary.Add(PdfNamedAction.GetString("", 15), 13);
				dictionary.Add(PdfNamedAction.GetString("", 15), 14);
				dictionary.Add(PdfNamedAction.GetString("", 15), 15);
				dictionary.Add(PdfNamedAction.GetString("", 15), 16);
				OperatorTable.KeywordIndexes = dictionary;
			}
			int index;
			if (OperatorTable.KeywordIndexes.TryGetValue(key, out index))
			{
				// Each index pairs one of three calculator kinds (argument, converted or
				// formatted) with its own converter. The parts array passed on still includes the
				// key word itself.
				switch (index)
				{
				case 0:
					return new ArgumentWidthCalculator(parts, new AlphaConverter());
				case 1:
					return new ArgumentWidthCalculator(parts, new BetaConverter());
				case 2:
					return new ArgumentWidthCalculator(parts, new GammaConverter());
				case 3:
					return new ArgumentWidthCalculator(parts, new DeltaConverter());
				case 4:
					return new ConvertedWidthCalculator(parts, new EpsilonConverter());
				case 5:
					return new FormattedWidthCalculator(parts, new ZetaConverter());
				case 6:
					return new ArgumentWidthCalculator(parts, new EtaConverter());
				case 7:
					return new FormattedWidthCalculator(parts, new ThetaConverter());
				case 8:
					return new FormattedWidthCalculator(parts, new IotaConverter());
				case 9:
					return new FormattedWidthCalculator(parts, new KappaConverter());
				case 10:
					return new ArgumentWidthCalculator(parts, new LambdaConverter());
				case 11:
					return new ArgumentWidthCalculator(parts, new MuConverter());
				case 12:
					return new ArgumentWidthCalculator(parts, new NuConverter());
				case 13:
					return new FormattedWidthCalculator(parts, new XiConverter());
				case 14:
					return new ConvertedWidthCalculator(parts, new OmicronConverter());
				case 15:
					return new FormattedWidthCalculator(parts, new PiConverter());
				case 16:
					return new ConvertedWidthCalculator(parts, new ValueConverter());
				}
			}
		}
		// Reached for a key missing from the table, and for any index without a matching case.
		throw new ArgumentOutOfRangeException(PdfNamedAction.GetString("", 15), string.Format(PdfNamedAction.GetString("", 15), key));
	}

	private static string[] SplitName(string name)
	{
		string[] parts = name.Split(new char[] { ' ' });
		parts = RemoveEmpty(parts);
		if (parts.Length == 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.GetString("", 3), string.Format(PdfNamedAction.GetString("", 3), name));
		}
		return parts;
	}

	/// <summary>
	/// Counts first and then copies, so the result is sized exactly and keeps the original order.
	/// </summary>
	private static string[] RemoveEmpty(string[] items)
	{
		int count = 0;
		foreach (string item in items)
		{
			if (StringHelper.IsNotEmpty(item))
			{
				count++;
			}
		}
		string[] result = new string[count];
		int index = 0;
		foreach (string item in items)
		{
			if (StringHelper.IsNotEmpty(item))
			{
				result[index++] = item;
			}
		}
		return result;
	}
}
