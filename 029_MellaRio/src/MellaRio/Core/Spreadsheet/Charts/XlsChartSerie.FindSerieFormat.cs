/*
 * Maintains a chart serie's internal state: finding the chart format shared by a serie type,
 * rewriting the formula tokens of its value, category and bubble links when cells move, merging
 * error bars, remapping name indexes and writing the serie's records. UpdateFormula drives the
 * link rewrite: for each range that is set, ShiftLinkedRange takes the token array from rco, sends
 * each token through ShiftTokens, passes the new array to rci and resolves a new range from the
 * link. ShiftTokens decides per token whether to keep, drop, offset or trim it, using
 * ShiftOffsetToken and ShiftSingleToken for partial overlaps. Serialization writes its records in
 * a fixed order between a Begin and an End record.
 */
using System;
using System.Collections.Generic;

using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System.Drawing;

namespace MellaRio.Core.Spreadsheet.Charts
{
	/// <summary>
	/// Represent Excel chart serie
	/// </summary>
	public partial class XlsChartSerie : XlsObject, IChartSerie, INamedRange2, IRefreshable
	{
		#region Private methods

		#region SerieType

		/// <summary>
		/// Gets the format of the serie.
		/// </summary>
		/// <param name="chartType">The chart serie type.</param>
		/// <param name="usePrimaryAxis">The axis group the serie must match when <paramref name="isStockFormat"/> is set.</param>
		/// <param name="isStockFormat">if set to <c>true</c> the serie's chart group must also match the axis group.</param>
		/// <returns></returns>
		/*Internal*/
		internal XlsChartFormat FindSerieFormat(ExcelChartType chartType, bool usePrimaryAxis, bool isStockFormat)
		{
			// Types are compared by the name ccp returns, so different types that give the same
			// name count as a match.
			string chartTypeName = XlsChartFormat.ccp(chartType);

			//Holds the serie chart group numbers 
			List<int> seriesInGroup = new List<int>(6);

			// Keeps the last type match even when its axis does not fit, so a stock search with no
			// axis match still returns a format; with no type match at all the result is null.
			XlsChartFormat commonFormat = null;
			for (int index = 0, maxindex = chartSeries.Count; index < maxindex; ++index)
			{
				XlsChartSerie currentSerie = chartSeries[index];
				int currentGroup = currentSerie.ChartGroup;

				//Skip a serie group that was already checked
				if (seriesInGroup.Contains(currentGroup))
					continue;

				if (chartTypeName == XlsChartFormat.ccp(currentSerie.SerieType))
				{
					commonFormat = currentSerie.GetCommonSerieFormat();
					// Without isStockFormat the first type match wins. Example: groups 0 and 1
					// both match, group 0 on the secondary axis and usePrimaryAxis true; group 0
					// only sets commonFormat and group 1's format is returned.
					if (!isStockFormat || usePrimaryAxis == currentSerie.UsePrimaryAxis)
						return commonFormat;
				}

				//Add a serie group 
				seriesInGroup.Add(currentGroup);
			}

			return commonFormat;
		}

		#endregion
				
		#region cell range

		/// <summary>
		/// Modifies all cell reference according to the source range and destination range.
		/// </summary>
		/// <param name="currentIndex">Index to current workbook</param>
		/// <param name="srcIndex">Index of source workbook.</param>
		/// <param name="srcRect">Original range of cells.</param>
		/// <param name="destIndex">Index of destination workbook.</param>
		/// <param name="destRect">Destination range of cells.</param>
		public void UpdateFormula(int currentIndex, int srcIndex, Rectangle srcRect, int destIndex, Rectangle destRect)
		{
			// Each of the three links is rewritten only when its range field is set, and the
			// resolved result replaces the matching property.
			ChartAIRecord link;

			//Values
			if (valuesRange != null)
			{
				link = linkLookup[ChartAIRecord.LinkIndex.LinkToValues];
				Values = ShiftLinkedRange(link, currentIndex, srcIndex, srcRect, destIndex, destRect);

			}
			//CategoryLabels
			if (categoriesRange != null)
			{
				link = linkLookup[ChartAIRecord.LinkIndex.LinkToCategories];
				CategoryLabels = ShiftLinkedRange(link, currentIndex, srcIndex, srcRect, destIndex, destRect);

			}
			//Bubbles
			if (bubblesRange != null)
			{
				link = linkLookup[ChartAIRecord.LinkIndex.LinkToBubbles];
				Bubbles = ShiftLinkedRange(link, currentIndex, srcIndex, srcRect, destIndex, destRect);
			}
		}

		private IXLSRange ShiftLinkedRange(ChartAIRecord link, int currentIndex, int srcIndex, Rectangle srcRect, int destIndex, Rectangle destRect)
		{
			// A missing link yields null, which the caller then assigns to the property.
			if (link == null)
				return null;

			MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] formula = link.rco();
			List<MellaRio.Core.Parser.Biff_Records.Formula.Ptg> gs = new List<Ptg>();
			// Each token becomes zero or one tokens, so the rebuilt formula can be shorter than
			// the original.
			for (int index = 0, maxindex = formula.Length; index < maxindex; ++index)
			{
				var cur = formula[index];
				var offfs = ShiftTokens(cur, currentIndex, srcIndex, srcRect, destIndex, destRect);
				gs.AddRange(offfs);
			}

			link.rci(gs.ToArray());
			return ResolveRange(link);
		}

		private MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] ShiftTokens(MellaRio.Core.Parser.Biff_Records.Formula.Ptg ptg, int currentIndex, int srcIndex, Rectangle srcRect, int destIndex, Rectangle destRect)
		{
			if (ptg == null)
				throw new ArgumentNullException("formula");

			ExternalReferencePtg externPtg = ptg as ExternalReferencePtg;
			// Only external reference tokens can move; every other token is kept as is.
			if (externPtg == null)
				return new Ptg[] { ptg };

			int sheetIndex = externPtg.Identifier;
			// A reference already on the destination sheet but not on the source sheet is left
			// alone.
			if (sheetIndex != srcIndex && sheetIndex == destIndex)
				return new Ptg[] { ptg };

			IBoundsProvider boundsPtg = ptg as IBoundsProvider;
			if (boundsPtg == null)
				return new Ptg[] { ptg };

			Rectangle bounds = boundsPtg.GetBounds();
			if (sheetIndex == srcIndex)
			{
				// A reference wholly inside the source block moves with it through the token's own
				// Offset; the presolved output is not used.
				if (srcRect.Contains(bounds))
				{
					return new Ptg[] { ptg.Offset(currentIndex, -1, -1, srcIndex, srcRect, destIndex, destRect, out bool presolved, workbook) };
				}

				// Partial overlap with the source block is only adjusted when source and
				// destination are the same sheet.
				if (srcIndex == destIndex && UtilityMethods.Intersects(srcRect, bounds))
				{
					Ptg ppg = ShiftOffsetToken(ptg, srcIndex, bounds, srcRect, destRect);
					return new Ptg[1] { ppg };
				}
			}

			if (sheetIndex != destIndex)
				return new Ptg[] { ptg };

			// Reaching this point needs source, destination and token sheet to be the same and the
			// bounds not to intersect srcRect. A reference wholly inside the destination block is
			// dropped from the formula.
			if (destRect.Contains(bounds))
				return new Ptg[0];

			if (!UtilityMethods.Intersects(destRect, bounds))
				return new Ptg[] { ptg };

			// A reference partly covered by the destination is trimmed.
			return new Ptg[1] { ShiftSingleToken(ptg, sheetIndex, bounds, srcRect, destRect) };
		}

		private MellaRio.Core.Parser.Biff_Records.Formula.Ptg ShiftOffsetToken(MellaRio.Core.Parser.Biff_Records.Formula.Ptg ptg, int sheetIndex, Rectangle originRect, Rectangle srcRect, Rectangle destRect)
		{
			// Only the top-left and bottom-right corners are tested; if neither lies in the source
			// block the token is returned unchanged.
			bool topContains = UtilityMethods.Contains(srcRect, originRect.Left, originRect.Top);
			bool bottomContains = UtilityMethods.Contains(srcRect, originRect.Right, originRect.Bottom);
			if (!topContains
				&& !bottomContains)
				return ptg;

			int offsetH = destRect.Left - srcRect.Left;
			int offsetV = destRect.Top - srcRect.Top;

			// A single-row reference is stretched only for a purely horizontal move. Example:
			// columns 2 to 6, srcRect.Left 2 and Right 3, destRect.Left 10, so offsetH is 8; the
			// top corner is inside, left = min(10, 4) = 4 and right = max(10, 6) = 10, giving
			// columns 4 to 10.
			if (originRect.Height == 0
				&& offsetV == 0)
			{
				int left, right;
				if (topContains)
				{
					left = Math.Min(originRect.Left + offsetH, srcRect.Right + 1);
					right = Math.Max(originRect.Left + offsetH, originRect.Right);
				}
				else
				{
					left = Math.Min(originRect.Right + offsetH, originRect.Left);
					right = Math.Max(originRect.Right + offsetH, srcRect.Left - 1);
				}
				// A new token is built with the same token code, with arguments in the order
				// sheet, top, left, bottom, right.
				return FormulaUtil.CreatePtg(ptg.TokenCode, new object[] {
					sheetIndex,
					originRect.Top, left,
					originRect.Bottom, right,
					(byte)0, (byte)0
				});
			}

			// Apart from the single-row case, only a single-column reference moved purely
			// vertically is changed; all other shapes are returned as they were.
			if (originRect.Width != 0
				|| offsetH != 0)
				return ptg;

			int top, bottom;
			if (topContains)
			{
				top = Math.Min(originRect.Top + offsetV, srcRect.Bottom + 1);
				bottom = Math.Max(originRect.Top + offsetV, originRect.Bottom);
			}
			else
			{
				top = Math.Min(originRect.Bottom + offsetV, originRect.Top);
				bottom = Math.Max(originRect.Bottom + offsetV, srcRect.Top - 1);
			}
			return FormulaUtil.CreatePtg(ptg.TokenCode, new object[] {
				sheetIndex,
				top, originRect.Left,
				bottom, originRect.Right,
				(byte)0, (byte)0
			});
		}

		private MellaRio.Core.Parser.Biff_Records.Formula.Ptg ShiftSingleToken(MellaRio.Core.Parser.Biff_Records.Formula.Ptg ptg, int sheetIndex, Rectangle rect, Rectangle srcRect, Rectangle destRect)
		{
			if (ptg == null)
				throw new ArgumentNullException("formula");

			// If the top-left corner is covered, the start moves just past the destination block,
			// otherwise the end moves just before it. Example: a single-column reference over rows
			// 3 to 9 with destRect rows 1 to 5 becomes rows 6 to 9.
			bool leftContains = UtilityMethods.Contains(destRect, rect.Left, rect.Top);
			bool rightContains = UtilityMethods.Contains(destRect, rect.Right, rect.Bottom);
			if (!leftContains
				&& !rightContains)
				return ptg;

			int top = rect.Top;
			int bottom = rect.Bottom;
			int left = rect.Left;
			int right = rect.Right;

			if (rect.Left == rect.Right)
			{
				if (leftContains)
					top = destRect.Bottom + 1;
				else
					bottom = destRect.Top - 1;
			}
			else if (rect.Top == rect.Bottom)
			{
				if (leftContains)
					left = destRect.Right + 1;
				else
					right = destRect.Left - 1;
			}

			// A reference spanning several rows and columns keeps its coordinates but is still
			// rebuilt as a new token.
			return FormulaUtil.CreatePtg(ptg.TokenCode, new object[] {
				sheetIndex,
				top, left,
				bottom, right,
				(byte)0, (byte)0
			});
		}

		#endregion

		#region GetCommonSerieFormat

		/*Internal*/
		/// <summary>
		/// Gets the common serie format.
		/// </summary>
		/// <returns>Common format of the series</returns>
		public XlsChartFormat GetCommonSerieFormat()
		{
			// The secondary formats are checked first for this serie's group index, and the
			// primary formats are used otherwise.
			if (chart.SecondaryFormats.ContainsIndex(chartGroupValue))
				return chart.SecondaryFormats[chartGroupValue];
			else
				return chart.PrimaryFormats[chartGroupValue];
		}

		#endregion

		#region CoerceValues

		/*Internal*/
		internal void ApplyFlags(bool[] arrProcLinkFlag)
		{
			//All linked values are processed
			foreach (ChartAIRecord link in linkLookup.Values)
				FormulaUtil.MarkNameReferences(link.rco(), arrProcLinkFlag);

			// Error bars and labels add their own token references to the same flag array as the
			// links.
			if (xErrorBars != null)
				xErrorBars.FillTokenFlags(arrProcLinkFlag);

			if (yErrorBars != null)
				yErrorBars.FillTokenFlags(arrProcLinkFlag);

			if (serieLabels != null)
				serieLabels.FillTokenFlags(arrProcLinkFlag);
		}

		#endregion

		internal void ApplyIndexes(int[] prevIndex)
		{
			foreach (ChartAIRecord linkrecords in linkLookup.Values)
			{
				var t = linkrecords.rco();
				// A link's tokens are written back only when RemapNameIndexes returns true.
				if (FormulaUtil.RemapNameIndexes(t, prevIndex))
				{
					linkrecords.rci(t);
				}
			}

			if (xErrorBars != null)
				xErrorBars.ApplyTokenIndexes(prevIndex);

			if (yErrorBars != null)
				yErrorBars.ApplyTokenIndexes(prevIndex);

			if (serieLabels != null)
				serieLabels.ApplyTokenIndexes(prevIndex);
		}

		#endregion

		#region ErrorBars

		/// <summary>
		/// Merges curr into target; when target is null it simply takes the same instance.
		/// </summary>
		private void CopyErrorBars(ErrorBars curr, ref ErrorBars target)
		{
			if (curr == null)
			{
				throw new System.ArgumentNullException("curr");
			}
			if (target == null)
			{
				target = curr;
				return;
			}
			// Non-custom source bars copy no ranges and only widen target to include both
			// directions.
			if (((IChartErrorBars)curr).Type != ErrorBarType.Custom)
			{
				((IChartErrorBars)target).Include = ErrorBarIncludeType.Both;
				return;
			}
			// Custom source bars can only be merged into custom target bars; anything else throws.
			if (((IChartErrorBars)target).Type != ErrorBarType.Custom)
			{
				throw new System.ApplicationException();
			}

			IXLSRange firstRange = ((IChartErrorBars)curr).PlusRange;
			IXLSRange secondRange = ((IChartErrorBars)curr).MinusRange;
			// Each range is copied only when the source has it, so an existing target range is not
			// cleared by a null.
			if (secondRange != null)
			{
				((IChartErrorBars)target).MinusRange = secondRange;
			}
			if (firstRange != null)
			{
				((IChartErrorBars)target).PlusRange = firstRange;
			}

			// A Minus part meeting a Plus part, in either order, combines into Both; other
			// combinations keep target's setting.
			if ((((IChartErrorBars)curr).Include == ErrorBarIncludeType.Minus)
						&& (((IChartErrorBars)target).Include == ErrorBarIncludeType.Plus))
			{
				((IChartErrorBars)target).Include = ErrorBarIncludeType.Both;
				return;
			}
			if ((((IChartErrorBars)curr).Include == ErrorBarIncludeType.Plus)
						&& (((IChartErrorBars)target).Include == ErrorBarIncludeType.Minus))
			{
				((IChartErrorBars)target).Include = ErrorBarIncludeType.Both;
			}
		}

		#endregion

		#region Serialize

		public void __n5feceb66ffc86f38d952786c(
			RecordArrayList records)
		{
			if (records == null)
			{
				throw new System.ArgumentNullException("records");
			}
			// Data counts come before Begin, then links, data points, the chart group record and
			// legend entries, closed by End.
			WriteDataCounts(records);
			records.AddRecord(RecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Begin));
			WriteSeriesLinks(records);
			m_dataPoints.bsh(records);
			ChartSeriesToGroupRecord groupRecord = (ChartSeriesToGroupRecord)RecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ChartSertocrt);
			groupRecord.ChartGroupIndex = (ushort)this.ChartGroup;
			records.AddRecord(groupRecord);
			WriteLegendEntries(records);
			records.AddRecord(RecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.End));

			// Record indexes are set after the block is written, and only for non-empty lists.
			if (valueRecords.Count != 0)
			{
				SetRecordIndexes(valueRecords);
			}
			if (categoryRecords.Count != 0)
			{
				SetRecordIndexes(categoryRecords);
			}
			if (bubbleRecords.Count != 0)
			{
				SetRecordIndexes(bubbleRecords);
			}
			// Y error bars are written before X error bars, and labels are written last, all into
			// the series' shared TrendErrorList.
			if (HasErrorBarsY)
			{
				yErrorBars.Serialize(chartSeries.TrendErrorList);
			}
			if (HasErrorBarsX)
			{
				xErrorBars.Serialize(chartSeries.TrendErrorList);
			}
			serieLabels.Serialize(chartSeries.TrendErrorList);
		}

		#endregion
	}
}
