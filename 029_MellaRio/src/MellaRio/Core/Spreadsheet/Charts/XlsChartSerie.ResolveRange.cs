/*
 * Turns a chart record's formula tokens into the range a chart series refers to. With several
 * tokens, ResolveRange gathers each resolved range into one ranges collection; otherwise it
 * resolves only the first token. ResolvePtgRange does the per-token work against the series'
 * workbook.
 */
using System;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Charts;


namespace MellaRio.Core.Spreadsheet.Charts
{
	/// <summary>
	/// Serie of data in a chart.
	/// </summary>
	public partial class XlsChartSerie : XlsObject, IChartSerie, INamedRange2, IRefreshable
	{
		internal IXLSRange ResolveRange(ChartAIRecord array)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			if (array.rco() != null && array.rco().Length > 1)
			{
				IXLSRanges result2 = null;
				int num = 0;
				int length = array.rco().Length;
				while (num < length)
				{
					Ptg array2 = array.rco()[num];
					// Tokens that are not IRangeResolver are skipped here, whereas ResolvePtgRange
					// would throw on them.
					if (array2 is IRangeResolver)
					{
						IXLSRange result = this.ResolvePtgRange(array2);
						if (result != null)
						{
							// The collection comes from the worksheet of the first range that sits
							// on an XlsWorksheet, and ranges resolved before that point are not
							// added.
							if (result2 == null)
							{
								IWorksheet sheet = result.Worksheet;
								if (sheet != null && sheet is XlsWorksheet)
								{
									result2 = ((XlsWorksheet)result.Worksheet).aaf();
								}
							}
							if (result2 != null)
							{
								((XlsRangesCollection)result2).Add(result);
							}
						}
					}
					num++;
				}
				// Null rather than an empty collection is returned when no token yielded a range.
				if (result2 == null || result2.Count == 0)
				{
					return null;
				}
				return result2;
			}
			// A single token is resolved only when the reference type is Worksheet or rco() is
			// non-null.
			if (array.rcj() != ChartAIRecord.ReferenceType.Worksheet && array.rco() == null)
			{
				return null;
			}
			return this.ResolvePtgRange(array.rco()[0]);
		}
		
		private IXLSRange ResolvePtgRange(Ptg array)
		{
			
			bool flag = array == null;
			if (flag)
			{
				throw new ArgumentNullException("array");
			}
			bool flag2 = !(array is IRangeResolver);
			if (flag2)
			{
				throw new FormulaArgumentException("#Value");
			}
			// Non-operation tokens whose formula text contains "#Value" resolve to null instead of
			// being passed to GetRange.
			bool flag3 = !array.IsOperation && array.ToString(this.workbook.FormulaUtil, 0, 0, false).IndexOf("#Value") != -1;
			IXLSRange result;
			if (flag3)
			{
				result = null;
			}
			else
			{
				result = (array as IRangeResolver).GetRange(this.workbook, null) as IXLSRange;
			}
			return result;
		}
	}
}
