/*
 * Splits a row of bar widths into runs of 17 units, looks each run up in a pattern table, and
 * keeps the inner decoded values as a word. The second value and the second-to-last value become
 * the width and checksum, and the two values at each end are dropped.
 */
using System;
using System.Resources;
using System.Xml.Serialization;

using GaldeVik.WebUI;

using GaldeVik;		

using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design;

internal class CodeWord
{
	private IntList bars;
	private int width;
	private int checksum;

    [System.Runtime.CompilerServices.SpecialName]
    internal IntList Bars() 
	{ return bars; }
    [System.Runtime.CompilerServices.SpecialName]
    internal int Width() 
	{ return width; }
    [System.Runtime.CompilerServices.SpecialName]
    internal int Checksum() 
	{ return checksum; }
	[System.Runtime.CompilerServices.SpecialName]
    internal int Repeats()
	{ return repeats; }
	
	private int repeats = 1;

	private CodeWord(IntList array, int left, int right)
	{
		bars = array;
		width = left;
		checksum = right;
	}

	internal static int Sentinel;

	internal static CodeWord Build(IntList row, float mainWidth, int tableIndex)
	{
		IntList values = new IntList();
		IntList run = new IntList();

		int sum = 0;
		int i = 0;
		while (i < row.Count)
		{
			sum += row.Get(i);
			// A width that pushes the sum past 18 is split. The part that completes 17 goes into
			// the run, the remainder is written back into row, and i is decremented so the
			// remainder is read again. For example, with a sum of 15 and a width of 5, 2 is added,
			// row[i] becomes 3, and that 3 starts the next run. A sum of exactly 18 is kept whole.
			// The caller's row is changed by this method.
			if (sum > 18)
			{
				run.Add(row.Get(i) - sum + 17);
				row.Set(i, sum - 17);
				i--;
			}
			else
			{
				run.Add(row.Get(i));
			}

			if (sum >= 17)
			{
				PatternMatch match = PatternMatch.Find(run, PatternTableSet.GetTables()[tableIndex], 0, BarcodeScanner2.PatternTables[2]);
				int actualValue = match.Get(2);
				if (actualValue == -1)
				{
					values.Add(Sentinel);
				}
				else
				{
					values.Add(actualValue);
				}
				run.Clear();
				sum = 0;
			}
			i++;
		}

		// In practice more than four values are needed: with exactly four, nothing remains after
		// trimming, the loop below never runs, and null is returned.
		if (values.Count < 4)
		{
			return null;
		}

		int left = values.Get(1);
		int right = values.Get(values.Count - 2);

		values.RemoveAt(values.Count - 1);
		values.RemoveAt(values.Count - 1);
		values.RemoveAt(0);
		values.RemoveAt(0);

		bool onlySentinels = true;
		foreach (int value in values)
		{
			if (value != Sentinel)
			{
				onlySentinels = false;
				break;
			}
		}
		if (onlySentinels)
		{
			return null;
		}
		return new CodeWord(values, left, right);
	}

	internal void AddRepeat() { repeats++; }
}
