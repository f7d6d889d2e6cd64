/*
 * Converts parsed border settings into cell borders and names the page-break and three-valued
 * options the HTML importer uses. ApplyCellBorders checks cases in priority order: a uniform
 * width, then a uniform style, then a uniform color, then per-side settings when a top style is
 * set, and last, colors inherited from BaseSpec. Only the first case that applies writes anything,
 * so a set AllWidth hides AllColor, for example. Per-side writes go through ApplySingleBorder,
 * which falls back to width 1 and Silver.
 */
using System;
using System.Drawing;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;
using WelriTec.Settings;
using WelriTec.Bookmarks;
using WelriTec.Reporting;
using WelriTec.Actions;
using WelriTec.Fields.OMath;

using Spire.CompoundFile.Doc;
using WelriTec;

internal partial class HtmlImporter : FormatterBase, IDisposable
{
	internal partial class BorderProperties
	{
		internal void ApplyCellBorders(WelriTec.Formatting.CellFormat A_0)
		{
			// -1 marks an unset width; a set width also forces the Outset style on all borders.
			if (this.AllWidth != -1f)
			{
				this.SetBorderWidth(A_0.Borders, this.AllWidth);
				this.SetBorderStyle(A_0.Borders, WelriTec.Documents.BorderStyle.Outset);
			}
			else
			{
				if (this.AllBorderStyle != WelriTec.Documents.BorderStyle.None)
				{
					this.SetBorderStyle(A_0.Borders, this.AllBorderStyle);
					// A uniform style always gets Silver, and AllColor is ignored.
					this.SetBorderColor(A_0.Borders, Color.Silver);
				}
				else
				{
					if (this.AllColor != Color.Empty)
					{
						this.SetBorderColor(A_0.Borders, this.AllColor);
					}
					else
					{
						// Only TopBorderStyle selects this case; the other three sides are applied
						// with whatever style they hold, None included.
						if (this.TopBorderStyle != WelriTec.Documents.BorderStyle.None)
						{
							this.ApplySingleBorder(A_0.Borders.Top, this.TopBorderStyle, this.TopWidth, this.TopColor);
							this.ApplySingleBorder(A_0.Borders.Bottom, this.BottomBorderStyle, this.BottomWidth, this.BottomColor);
							this.ApplySingleBorder(A_0.Borders.Left, this.LeftBorderStyle, this.LeftWidth, this.LeftColor);
							this.ApplySingleBorder(A_0.Borders.Right, this.RightBorderStyle, this.RightWidth, this.RightColor);
						}
						else
						{
							// With neither a top style nor a BaseSpec, the cell borders stay
							// unchanged.
							if (this.BaseSpec != null)
							{
								// Passing style None makes ApplySingleBorder set width 1, ignoring
								// the side width, and keep the resolved color.
								Color topColor = this.ResolveBorderColor(this.TopColor, this.BaseSpec.TopColor, this.BaseSpec.AllColor);
								this.ApplySingleBorder(A_0.Borders.Top, WelriTec.Documents.BorderStyle.None, this.TopWidth, topColor);
								Color bottomColor = this.ResolveBorderColor(this.BottomColor, this.BaseSpec.BottomColor, this.BaseSpec.AllColor);
								this.ApplySingleBorder(A_0.Borders.Bottom, WelriTec.Documents.BorderStyle.None, this.BottomWidth, bottomColor);
								Color leftColor = this.ResolveBorderColor(this.LeftColor, this.BaseSpec.LeftColor, this.BaseSpec.AllColor);
								this.ApplySingleBorder(A_0.Borders.Left, WelriTec.Documents.BorderStyle.None, this.LeftWidth, leftColor);
								Color rightColor = this.ResolveBorderColor(this.RightColor, this.BaseSpec.RightColor, this.BaseSpec.AllColor);
								this.ApplySingleBorder(A_0.Borders.Right, WelriTec.Documents.BorderStyle.None, this.RightWidth, rightColor);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the first non-empty color, or A_2 even when it is empty; for example, Empty,
		/// Red, Blue gives Red.
		/// </summary>
		private Color ResolveBorderColor(Color A_0, Color A_1, Color A_2)
		{
			if (A_0 != Color.Empty)
			{
				return A_0;
			}
			if (A_1 != Color.Empty)
			{
				return A_1;
			}
			return A_2;
		}

		private void ApplySingleBorder(WelriTec.Formatting.Border A_0, WelriTec.Documents.BorderStyle A_1, float A_2, Color A_3)
		{
			// None or an unset width gives 1; for example, Dot with 2.5 keeps 2.5, while None with
			// 2.5 becomes 1.
			if (A_1 == WelriTec.Documents.BorderStyle.None || A_2 == -1f)
			{
				A_0.LineWidth = 1f;
			}
			else
			{
				A_0.LineWidth = A_2;
			}
			// A real style replaces A_3 with Silver; only None lets the given color through, with
			// Silver when it is empty.
			if (A_1 != WelriTec.Documents.BorderStyle.None)
			{
				A_0.BorderType = A_1;
				A_0.Color = Color.Silver;
			}
			else
			{
				if (A_3 != Color.Empty)
				{
					A_0.Color = A_3;
				}
				else
				{
					A_0.Color = Color.Silver;
				}
			}
		}

		/// <summary>
		/// These three setters each write the whole Borders object plus its Horizontal and Vertical
		/// inner borders.
		/// </summary>
		private void SetBorderWidth(WelriTec.Documents.Borders A_0, float A_1)
		{
			A_0.LineWidth = A_1;
			A_0.Horizontal.LineWidth = A_1;
			A_0.Vertical.LineWidth = A_1;
		}

		private void SetBorderColor(WelriTec.Documents.Borders A_0, Color A_1)
		{
			A_0.Color = A_1;
			A_0.Horizontal.Color = A_1;
			A_0.Vertical.Color = A_1;
		}

		private void SetBorderStyle(WelriTec.Documents.Borders A_0, WelriTec.Documents.BorderStyle A_1)
		{
			A_0.BorderType = A_1;
			A_0.Horizontal.BorderType = A_1;
			A_0.Vertical.BorderType = A_1;
		}

		/// <summary>
		/// Looks A_0 up in AlignmentLookup.wgh; null, unknown names, index 8 or 9, and any index
		/// outside 0 to 9 all give None.
		/// </summary>
		private WelriTec.Documents.BorderStyle ParseBorderStyle(string A_0)
		{
			if (A_0 != null)
			{
				int num;
				if (AlignmentLookup.wgh.TryGetValue(A_0, out num))
				{
					switch (num)
					{
					case 0:
						return WelriTec.Documents.BorderStyle.DashLargeGap;
					case 1:
						return WelriTec.Documents.BorderStyle.Dot;
					case 2:
						return WelriTec.Documents.BorderStyle.Double;
					case 3:
						return WelriTec.Documents.BorderStyle.Engrave3D;
					case 4:
						return WelriTec.Documents.BorderStyle.Inset;
					case 5:
						return WelriTec.Documents.BorderStyle.Outset;
					case 6:
						return WelriTec.Documents.BorderStyle.Emboss3D;
					case 7:
						return WelriTec.Documents.BorderStyle.Single;
					case 8:
					case 9:
						return WelriTec.Documents.BorderStyle.None;
					}
				}
			}
			return WelriTec.Documents.BorderStyle.None;
		}
	}

	/// <summary>
	/// If a page break occurs before the paragraph and this property is set to Always, a new page
	/// begins before the paragraph.
	/// See CSS 2.1 '5.5 Page breaks'
	/// </summary>
	internal enum HtmlPageBreak
	{
		/// <summary>
		/// No constraint on one or more page box before the equivalent rendering of the node.
		/// </summary>
		Auto,
		/// <summary>
		/// This value causes a page break to occur before the content of this node and exactly
		/// one page box to be generated for this node.
		/// The next page box generated will contain the rendering of this node.
		/// </summary>
		Always,
		Avoid,
		Left,
		Right
	}

	/// <summary>
	/// Unknown lets a setting stay distinct from both False and True.
	/// </summary>
	internal enum ThreeState
	{
		False,
		True,
		Unknown
	}
}
