/*
 * Picks up to three text pieces from _formula for one value and forwards them, with width
 * arguments, to a Calculate overload. The getters used depend on index and _isLocalCoord. How many
 * pieces are present decides what is passed on. _formula must be assigned before Calculate runs,
 * since the constructor does not set it.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class ValueFormatter
{
	private PageMargins2 _formula;
	private Workbook3 _workbook;
	private SheetContext _context;
	private Hashtable _cache;
	private double _widthRatio;
	private bool _isLocalCoord;
	internal Canvas3 Options;
	private PrintLayout _printLayout;
	private SheetReader2 _reader;
	internal ValueFormatter(Workbook3 workbook, Canvas3 options)
	{
		_workbook = workbook;
		_cache = new Hashtable();
		Options = options;
	}
	private void Calculate(int index, int p, PlotLayout layout)
	{
		string first = "";
		string second = "";
		string third = "";
		string[] subArray = null;
		string[] args = null;
		int count = 0;
		// Branch order matters: index 1 takes the first case when tyw() holds, even indexes take
		// the second when tyv() holds, and everything else uses the default triple.
		if (_formula.tyw() && index == 1)
		{
			if (_isLocalCoord)
			{
				first = _formula.tyq(0);
				second = _formula.tyq(1);
				third = _formula.tyq(2);
			}
			else
			{
				first = _formula.txw(0);
				second = _formula.txw(1);
				third = _formula.txw(2);
			}
		}
		else if (_formula.tyv() && index % 2 == 0)
		{
			if (_isLocalCoord)
			{
				first = _formula.txx(0);
				second = _formula.txx(1);
				third = _formula.txx(2);
			}
			else
			{
				first = _formula.txd(0);
				second = _formula.txd(1);
				third = _formula.txd(2);
			}
		}
		else
		{
			if (_isLocalCoord)
			{
				first = _formula.txb(0);
				second = _formula.txb(1);
				third = _formula.txb(2);
			}
			else
			{
				first = _formula.txp(0);
				second = _formula.txp(1);
				third = _formula.txp(2);
			}
		}
		// The third piece counts only with at least two characters.
		if (first != null)
			count++;
		if (second != null)
			count++;
		if (third != null && third.Length >= 2)
			count++;
		if (count == 0)
			return;
		// With one piece, later checks overwrite earlier ones, and the whole _widthRatio goes as
		// one invariant-culture argument.
		if (count == 1)
		{
			string[] str = null;
			if (first != null)
			{
				str = new string[] { first };
				subArray = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
			}
			if (second != null)
			{
				str = new string[] { second };
				subArray = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
			}
			if (third != null)
			{
				str = new string[] { third };
				subArray = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
			}
			string formula = _widthRatio.ToString(NumberFormatInfo.InvariantInfo);
			args = new string[] { formula };
			Calculate(str, subArray, args, index, p, layout);
			return;
		}
		// Two pieces split the ratio evenly. A ratio of 1.5 gives 0.75 for each side, rounded to
		// two decimals.
		if (count == 2 && first != null && third != null)
		{
			string[] pair = new string[] { first, third };
			subArray = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
			double hd = Math.Round(_widthRatio / 2, 2);
			args = new string[] { hd.ToString(NumberFormatInfo.InvariantInfo), hd.ToString(NumberFormatInfo.InvariantInfo) };
			Calculate(pair, subArray, args, index, p, layout);
			return;
		}
		// Any other mix, including first and second only, forwards all three strings with args
		// still null.
		subArray = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
		string[] formulaConst = new string[] { first, second, third };
		Calculate(formulaConst, subArray, args, index, p, layout);
	}
}
