using System;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts
{
	/// <summary>
	/// All possible chart axis attribute types.
	/// </summary>
	internal enum DmlChartAxisAttr
	{
		/// <summary>
		/// Members follow the order of the section numbers in their comments, not the alphabet.
		/// They take implicit values from 0, so Auto is 0 and TxPr is 28. There is no None member,
		/// so 0 always means Auto.
		/// </summary>
		Auto,						// 5.1.2.1.2 auto (Automatic Category Axis Generation) 
		AxId,						// 5.1.2.1.3 axId (Axis ID) 
		AxPos,						// 5.1.2.1.8 axPos (Axis Position) 
		BaseTimeUnit,				// 5.1.2.1.9 baseTimeUnit (Category Axis Base Time Unit)
		CrossAx,					// 5.1.2.1.11 crossAx (Crossing Axis) 
		CrossBetween,				// 5.1.2.1.12 crossBetween (Value Axis Crossing Between Categories) 
		Crosses,					// 5.1.2.1.13 crosses (Axis Crosses) 
		CrossesAt,					// 5.1.2.1.14 crossesAt (Axis Position Where Axis Crosses) 
		Delete,						// 5.1.2.1.15 delete (Delete Axis) 
		DispUnits,					// 5.1.2.1.18 dispUnits (Value Axis Display Units) 
		LblAlgn,					// 5.1.2.1.19 lblAlgn (Category Axis Label Alignment) 
		LblOffset,					// 5.1.2.1.20 lblOffset (Label Offset) 
		MajorGridlines,				// 5.1.2.1.22 majorGridlines (Major Gridlines)
		MajorTickMark,				// 5.1.2.1.24 majorTickMark (Major Tick Mark Type) 
		MinorGridlines,				// 5.1.2.1.27 minorGridlines (Minor Gridlines)
		MinorTickMark,				// 5.1.2.1.28 minorTickMark (Minor Tick Mark Type)
		MajorTimeUnit,				// 5.1.2.1.30 majorTimeUnit (Date Axis Major Time Unit)
		MajorUnit,					// 5.1.2.1.31 majorUnit (Major Unit)
		MinorTimeUnit,				// 5.1.2.1.32 minorTimeUnit (Date Axis Minor Time Unit)
		MinorUnit,					// 5.1.2.1.33 minorUnit (Minor Unit)
		NoMultiLvlLbl,				// 5.1.2.1.34 noMultiLvlLbl (No Multi-Level Labels)
		/// <summary>
		/// NumFmt is 21 here but 5 in DmlChartDataLabelAttrs, so convert between the two enums by
		/// name, never by casting.
		/// </summary>
		NumFmt,						// 5.1.2.1.37 numFmt (Number Format)
		Scaling,					// 5.1.2.1.39 scaling (Axis Scaling)
		SpPr,						// 5.1.2.1.42 spPr (Shape Properties) 
        TickLblPos,					// 5.1.2.1.44 tickLblPos (Tick Label Position)
        TickLblSkip,				// 5.1.2.1.45 tickLblSkip (Tick Label Skip) 
        TickMarkSkip,				// 5.1.2.1.46 tickMarkSkip (Tick Mark Skip) 
        Title,						// 5.1.2.1.47 title (Title) 
		TxPr,						// 5.1.2.1.48 txPr (Text Properties)
	}
}
