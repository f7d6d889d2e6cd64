/*
 * Drives a rich-text style pass: the constructor seeds font, cell-row and width tables and opens
 * the document, then each ProcessNext call either lets HtmlTokenSource drain pending output or
 * pulls one token from FontNameMap and emits it. Before a container is written, pending formatting
 * in Properties is applied whenever Dirty is set. SyncParagraph keeps the open structure in step
 * with Properties, using SetCellCount to change table nesting and CloseParagraph to unwind
 * paragraph-level containers. CurrentCell is shared state: Flags of -1 means no paragraph is open,
 * and the other members hold the values last compared against Properties.
 */
using System;
using RenvoNex.Implementation.Option;
using RenvoNex.Implementation.Option.Import;
using RenvoNex.Implementation.Core;
using RenvoNex.Implementation.IO.Common;
using RenvoNex.Implementation.Core.Utility;
using RenvoNex.Utilities;
using RenvoNex.Implementation.IO.Html;
using RenvoNex.Implementation.IO.Model;
using RenvoNex.Implementation.Formatting;
using RenvoNex.Implementation.IO.Plain;

namespace RenvoNex.Implementation.IO.Rich
{
	internal partial class DocumentStyleApplier : RtfParserBase, IDisposable
	{
		#region fields

		protected short[] CharWidths;
		protected short CharCount;
		protected short LineCount;
		protected short Indent;
		/// <summary>
		/// Row table with room for 128 entries; the constructor fills entries 0 and 1 and counts
		/// them in RowCount.
		/// </summary>
		protected ColumnInfo[] CellRows;
		protected short RowCount;

		/// <summary>
		/// Default font size in twips.
		/// </summary>
		private static readonly short DefaultFontSize = 240;

		/// <summary>
		/// Generic font family names.
		/// </summary>
		private static string[] FontNames = new string[] {
			null, "serif", "sans-serif", "monospace", "cursive", "fantasy", null, null };

		/// <summary>
		/// Starts true, so the first StartContainer call applies Properties before anything is
		/// written.
		/// </summary>
		private bool Dirty = true;
		private byte TargetIndex;
		private int CurrentValue;
		private int[] Values;
		private int ValueCount;
		private int FieldCode;
		private int BorderColor;
		private short FontCode;
		private short IndentLevel;
		private CellPosition CurrentCell;
		private int CellCount;
		private bool IsNumbered;
		private short ListId;
		private short SavedLevel;
		private bool Finished;
		private ApuState NestingStack;
		private bool HasPendingText;
		private FontEntry[] FontEntries;
		private short fontCount;
		private bool HasPendingEnd;
		private bool IsClosed;
		private HeaderFooterWriterBase Source;
		private ApuState WorkingNode;
		private ApuState PendingNode;
		private ApuState TableNode;
		private HtmlTokenSource Stream;
		private FontNameLookup FontNameMap;
		private int elementCount;
		private int fieldResultLevel;
		private int bufferSize = 100;
		private int defaultY = 100;
		private int PendingCellCount;
		private CharBuffer TextBuffer;
		private CharBuffer buffer;
		private FormatState Properties;
		private CellInfo[] Cells;
		private bool IsInTable;
		#endregion

		#region constructor

		internal DocumentStyleApplier(FontNameLookup fontNameMap, HtmlTokenSource stream, HeaderFooterWriterBase source, bool isInTable)
		{
			IsInTable = isInTable;
			FontNameMap = fontNameMap;
			Source = source;
			Stream = stream;
			// The token source is bound to this document before any node is created, so output
			// produced later has a target.
			Stream.Initialize(GetDocument(), DataFormat.Rtf, null);

			Properties = default(FormatState);
			Properties.Reset();

			Values = new int[64];
			FontEntries = new FontEntry[32];
			CellRows = new ColumnInfo[128];
			CharWidths = new short[128];

			// Slot 0 of the font table is always filled here, and fontCount goes to 1 to match.
			FontEntries[0] = new FontEntry("Times New Roman");
			fontCount++;
			ResolveFont((short)0);

			// Row 0 repeats the pattern 2, 3, 5 three times; Kind records its nine pairs.
			CellRows[0].Pairs = new CellSpec[]
			{
				new CellSpec { Value = 2, Delay = 1 },
				new CellSpec { Value = 3, Delay = 1 },
				new CellSpec { Value = 5, Delay = 1 },
				new CellSpec { Value = 2, Delay = 1 },
				new CellSpec { Value = 3, Delay = 1 },
				new CellSpec { Value = 5, Delay = 1 },
				new CellSpec { Value = 2, Delay = 1 },
				new CellSpec { Value = 3, Delay = 1 },
				new CellSpec { Value = 5, Delay = 1 }
			};
			CellRows[0].Kind = 9;
			RowCount++;

			// Row 1 holds nine pairs of value 1, again with Kind set to the pair count.
			CellRows[1].Pairs = new CellSpec[]
			{
				new CellSpec { Value = 1, Delay = 1 },
				new CellSpec { Value = 1, Delay = 1 },
				new CellSpec { Value = 1, Delay = 1 },
				new CellSpec { Value = 1, Delay = 1 },
				new CellSpec { Value = 1, Delay = 1 },
				new CellSpec { Value = 1, Delay = 1 },
				new CellSpec { Value = 1, Delay = 1 },
				new CellSpec { Value = 1, Delay = 1 },
				new CellSpec { Value = 1, Delay = 1 }
			};
			CellRows[1].Kind = 9;
			RowCount++;

			// Width slot 0 is zero and is counted, so later entries start at index 1.
			CharWidths[0] = 0;
			CharCount++;

			Properties.ResetFont();
			StartDocument();

			ContainerNode node = DocumentNode();
			// The two default document properties are set from Properties after ResetFont and
			// StartDocument have run, so they reflect the reset state.
			node.SetProperty(PropertyPrecedence.Default, (ushort)22, FontEntries[(int)Properties.FontSize].Value);
			DocumentNode().SetProperty(PropertyPrecedence.Default, (ushort)21, new PropertyValue(LengthUnits.Twips, (int)Properties.Kerning));

			// -1 marks that no paragraph is open; SetCellCount and CloseParagraph rely on this
			// sentinel.
			CurrentCell.Flags = -1;
			IsNumbered = true;

			if (Source != null)
			{
				Source.HasHeaderText();
			}
		}
		#endregion

		#region properties

		private bool CanAdvance
		{
			get
			{
				return Stream.CanContinue();
			}
		}
		#endregion

		#region RtfParserBase members

		/// <summary>
		/// Performs one processing step, then reports completion only when input is finished and no
		/// output is still waiting.
		/// </summary>
		public override bool IsDone()
		{
			ProcessNext();
			if (Finished)
			{
				return !HasPendingOutput();
			}
			return false;
		}

		/// <summary>
		/// Pending output takes priority: while it remains, no new token is read, and the stream
		/// advances only if it reports it can continue.
		/// </summary>
		public override void ProcessNext()
		{
			ushort token;

			if (HasPendingOutput())
			{
				if (CanAdvance)
				{
					TryAdvanceStream();
				}
				return;
			}

			if (Finished)
			{
				return;
			}

			token = FontNameMap.ReadToken();
			// A zero token produces no node.
			if (token != 0)
			{
				EmitNode(token);
			}
		}
		#endregion

		#region IDisposable members

		/// <summary>
		/// Both character buffers are cleared, and the font lookup is disposed only when it
		/// implements IDisposable, then dropped.
		/// </summary>
		void IDisposable.Dispose()
		{
			this.TextBuffer.Clear();
			this.buffer.Clear();

			if (FontNameMap != null)
			{
				if (this.FontNameMap is IDisposable)
				{
					((IDisposable)this.FontNameMap).Dispose();
				}
			}

			this.FontNameMap = null;
			GC.SuppressFinalize(this);
		}
		#endregion

		#region container members

		/// <summary>
		/// Write a new container.
		/// </summary>
		internal void StartContainer()
		{
			// Pending formatting goes into the properties before the container opens, so the
			// container picks it up.
			if (Dirty)
			{
				ApplyProperties();
			}
			OpenContainer(1);
		}

		internal void AddToken(int value)
		{
			WriteToken(value);
		}

		internal void AddText(char[] text, int index, int count, TextMapping mapping)
		{
			WriteText(text, index, count);
		}

		/// <summary>
		/// Write a new leaf element.
		/// </summary>
		internal void AddLeaf(int type)
		{
			WriteLeaf(type);
		}

		/// <summary>
		/// Writes to output a new container with a specific type.
		/// </summary>
		internal void StartContainer(int type)
		{
			if (Dirty)
			{
				ApplyProperties();
			}
			WriteContainer(type);
		}
		#endregion

		#region worker methods

		/// <summary>
		/// Maps 0 through 4 to 2, 6, 5, 4, 3; any other value, negative included, gives 1. For
		/// example, 3 gives 4.
		/// </summary>
		private static byte MapKind(int value)
		{
			switch (value)
			{
				case 0:
					return 2;
				case 1:
					return 6;
				case 2:
					return 5;
				case 3:
					return 4;
				case 4:
					return 3;
				default:
					return 1;
			}
		}

		private void SyncParagraph()
		{
			// Table depth is brought into line first, so the paragraph comparison below runs
			// inside the right cell.
			if (this.PendingCellCount != this.CellCount)
			{
				SetCellCount(this.PendingCellCount);
			}

			// Any difference between the current formatting and the snapshot in CurrentCell closes
			// the open paragraph.
			if (this.Properties.LineSpacing != this.CurrentCell.Flags
				|| this.Properties.GetListLevel() != this.CurrentCell.Mode
				|| this.Properties.GetOutline() != this.CurrentCell.Rate
				|| this.Properties.FirstLineIndent != this.CurrentCell.Start
				|| this.Properties.RightIndent != this.CurrentCell.Stop
				|| this.Properties.Indent != this.CurrentCell.Step
				|| this.Properties.IsInTable != this.CurrentCell.IsEnabled)
			{
				CloseParagraph();
			}

			// A LineSpacing of -1 means no paragraph formatting is pending, so nothing is read.
			if (this.Properties.LineSpacing != -1)
			{
				ReadFormattingOperation();
			}
		}

		private void SetCellCount(int target)
		{
			// An open paragraph is closed first, so its containers do not get caught inside the
			// cell changes.
			if (-1 != this.CurrentCell.Flags)
			{
				CloseParagraph();
			}

			// Inline containers are closed innermost first: hyperlink, then symbol, then block.
			// Each is checked once, so at most one of each is closed.
			if (CurrentContainer().GetContainerType() == MetaContainerType.HyperLink)
			{
				CloseContainer();
			}

			if (CurrentContainer().GetContainerType() == MetaContainerType.Symbol)
			{
				CloseContainer();
			}

			if (CurrentContainer().GetContainerType() == MetaContainerType.Block)
			{
				CloseContainer();
			}

			// Going deeper: one cell is added per pass until the count reaches target. For
			// example, going from 1 to 3 runs the loop twice.
			if (this.CellCount < target)
			{
				if (CurrentContainer().GetContainerType() == MetaContainerType.Table)
				{
					EndCurrentCell();
				}

				// When a row is already open, the count is raised before the loop so the new cells
				// nest below it.
				if (CurrentContainer().GetContainerType() == MetaContainerType.TableRow)
				{
					IncrementCellCount();
				}

				do
				{
					AddCell();
					EndCurrentCell();
					IncrementCellCount();
				}
				while (this.CellCount < target);

				this.IsNumbered = false;
				return;
			}

			// Shallower nesting: cells and rows are closed and their metadata flushed on each
			// pass, until CellCount comes down to target.
			do
			{
				if (CurrentContainer().GetContainerType() == MetaContainerType.TableCell)
				{
					CloseCell();
				}

				if (CurrentContainer().GetContainerType() == MetaContainerType.TableRow)
				{
					LayoutRows(true);
				}

				FlushRowMetadata();
			}
			while (this.CellCount > target);
		}

		private void CloseCell()
		{
			CloseContainer();
			// Clears the slot of the innermost cell, so CellCount must be at least 1 here.
			this.Cells[this.CellCount - 1].Tertiary = ContainerNode.Empty;
		}

		private void CloseParagraph()
		{
			if (CurrentContainer().GetContainerType() == MetaContainerType.HyperLink)
			{
				CloseContainer();
			}

			if (CurrentContainer().GetContainerType() == MetaContainerType.Symbol)
			{
				CloseContainer();
			}

			if (CurrentContainer().GetContainerType() == MetaContainerType.Block)
			{
				CloseContainer();
			}

			// After the inline containers, a list item and then its list are closed, and resetting
			// Flags to -1 marks that no paragraph is open.
			if (CurrentContainer().GetContainerType() == MetaContainerType.ListItem)
			{
				CloseContainer();
			}

			if (CurrentContainer().GetContainerType() == MetaContainerType.List)
			{
				CloseContainer();
			}

			this.CurrentCell.Flags = -1;
		}
		#endregion
	}
}
