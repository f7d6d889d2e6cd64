/*
 * Turns a sequence of bar-width patterns into CodeWord objects and then flattens them back into
 * one list of values. Each EncodeSegment call builds a word with CodeWord.Build. A word identical
 * to the one added just before it only raises that word's repeat count, so each run of consecutive
 * duplicates is stored once. CollectCodeWords is called after the segments are fed in and appends
 * every stored word's bars to a target list, either front to back or back to front.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Reflection;
using System.Xml.Serialization;

using GaldeVik.WebUI;

using GaldeVik;		

using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design;

[DefaultMember("Item")]
internal class BarcodeEncoder9
{
	private float ratio;
	private CodeWordList words;
	private CodeWord lastWord;
	private int PendingCount;

	#region Properties

	[System.Runtime.CompilerServices.SpecialName]
    internal float Ratio()
	{ return ratio; }

	[System.Runtime.CompilerServices.SpecialName]
    internal int SegmentCount()
	{ return words.Count; }

	[System.Runtime.CompilerServices.SpecialName]
    internal CodeWord GetWord(int index)
	{ return words.GetWord(index); }

	#endregion

	internal BarcodeEncoder9(float width)
	{
		ratio = width;
		words = new CodeWordList();
	}

	internal bool EncodeSegment(IntList pattern, int minWidth)
	{
		// Build returns null when the pattern yields too few values or only sentinels; the segment
		// is then rejected and nothing is stored.
		CodeWord temp = CodeWord.Build(pattern, Ratio(), minWidth);
		if (temp != null)
		{
			// Only the immediately preceding word is compared, so the sequence A, B, A stores
			// three words, while A, A stores one word with two repeats.
			if (lastWord != null && AreEqual(lastWord, temp))
			{
				lastWord.AddRepeat();
			}
			else
			{
				AddWord(temp);
			}
			return true;
		}
		return false;
	}

	private void AddWord(CodeWord item)
	{
		PendingCount += item.Bars().Count;
		words.Add(item);
		lastWord = item;
	}

	private bool AreEqual(CodeWord left, CodeWord right)
	{
		if (!(left.Width() == right.Width() && left.Checksum() == right.Checksum()))
		{
			return false;
		}

		bool result;
		if (left.Bars().Count == right.Bars().Count)
		{
			result = true;
			int i = 0;
			while (i < left.Bars().Count)
			{
				if (left.Bars().Get(i) != right.Bars().Get(i))
				{
					result = false;
					break;
				}
				i++;
			}
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Appends the bars of all code words to the target, in reverse order when
	/// the fourth word precedes the first one.
	/// </summary>
	/// <returns></returns>
	internal bool CollectCodeWords(IntList target)
	{
		bool reversed = false;
		if (SegmentCount() > 3)
		{
			// Reversal needs at least four words. For example, if word 0 has width 5 and word 3
			// has width 4, the order is reversed even when the checksums rise.
			if (words.GetWord(3).Width() < words.GetWord(0).Width()
				|| words.GetWord(3).Checksum() < words.GetWord(0).Checksum())
			{
				reversed = true;
			}
		}

		if (reversed)
		{
			int i = SegmentCount() - 1;
			while (i >= 0)
			{
				target.AddRange(words.GetWord(i).Bars());
				i--;
			}
		}
		else
		{
			int j = 0;
			while (j < SegmentCount())
			{
				target.AddRange(words.GetWord(j).Bars());
				j++;
			}
		}
		return true;
	}
}
