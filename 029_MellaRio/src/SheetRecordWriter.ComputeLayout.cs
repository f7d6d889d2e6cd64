using System.Collections;

internal partial class SheetRecordWriter
{
	private void ComputeLayout()
	{
		int a = context.BaseIndex;
		int b = context.BaseColumn;

		if (IsCompact)
		{
			context.FirstRow = a + 13;
			context.ColumnSpan = b + 6;
			context.AnchorLeft = context.AnchorRight = a + 1;
			context.AnchorBottom = b + 1;
			return;
		}

		int c = a + 1;
		if (ResolveKindCode() == 0 || !context.Enabled)
		{
			c = a;
		}
		else if (context.Rows().Count() == 1 && context.Rows().anyq(0).index == -2 && context.AllowCopy && !context.IsLocked2())
		{
			c = a;
		}

		if (!IsMerged)
		{
			if (context.Values().Count() == 0 && !context.ExpandedState())
			{
				context.FirstRow = a + 13;
				context.AnchorLeft = context.AnchorRight = c;
				context.AnchorBottom = b + indexStep;
				context.ColumnSpan = b + 5 + indexStep;
				return;
			}

			context.AnchorBottom = b + indexStep;
			context.AnchorLeft = c;
			context.ColumnSpan = context.AnchorBottom + (context.Values().Count() == 0 ? 0 : context.Values().Count() - 1);
			context.AnchorRight = a + 1;

			if (context.Columns().Count() == 0)
			{
				context.FirstRow = context.AnchorRight;
			}
			else
			{
				context.FirstRow = context.AnchorRight + context.Lines.Count - 1;
			}
			return;
		}

		if (context.Values().Count() == 0 && !context.ExpandedState())
		{
			context.FirstRow = a + 13;
			context.ColumnSpan = b + indexStep + 5;
			context.AnchorLeft = c;
			int rowCount = context.Rows().Count();
			context.AnchorRight = a + (rowCount == 0 ? 1 : rowCount);
			context.AnchorBottom = b + indexStep;
			return;
		}

		context.AnchorBottom = b + indexStep;

		if (context.Rows().Count() == 0
			&& (context.IsLocked2()
				// the workbook's pivot layout adby (compact, outline or tabular) is held nowhere
#if MELLARIO_UNSETTLED_WORKBOOK_PIVOTLAYOUT
				|| context.Book.rob.jvg().adby() == Session.Compact
#endif
				)
			&& (context.CurrentAnchor() == null || context.CurrentAnchor().kind != MellaRio.AxisTypes.Row))
		{
			context.AnchorLeft = c + 1;
		}
		else
		{
			context.AnchorLeft = c;
		}

		if (context.Rows().Count() != 0)
		{
			context.ColumnSpan = context.AnchorBottom + context.ColumnFields.Count - 1;
			if (context.ColumnFields.Count == 0)
			{
				context.ColumnSpan = context.AnchorBottom + context.Rows().Count() - 1;
			}

			if (!context.Enabled)
			{
				context.AnchorRight = a + context.Rows().Count();
			}
			else if (context.CurrentAnchor() == null || context.Rows().Count() > 1)
			{
				context.AnchorRight = a + context.Rows().Count() + 1;
			}
			else if (!context.AllowCopy && context.Rows().Count() == 1 && context.CurrentAnchor().kind == MellaRio.AxisTypes.Column)
			{
				context.AnchorRight = a + context.Rows().Count() + 1;
			}
			else
			{
				context.AnchorRight = a + context.Rows().Count();
			}
		}
		else
		{
			if (context.Values().Count() == 0 && context.IsLocked2())
			{
				context.ColumnSpan = context.AnchorBottom + 6;
			}
			else
			{
				context.ColumnSpan = context.AnchorBottom;
			}

			// the workbook's pivot layout adby (compact, outline or tabular) is held nowhere
#if MELLARIO_UNSETTLED_WORKBOOK_PIVOTLAYOUT
			if (!context.IsLocked2()
				&& (context.Book.rob.jvg().adby() == Session.Outline || context.Book.rob.jvg().adby() == Session.Tabular))
			{
				context.AnchorRight = c;
			}
			else
#endif
			if (context.CurrentAnchor() != null && context.CurrentAnchor().kind == MellaRio.AxisTypes.Row)
			{
				context.AnchorRight = c;
			}
			else
			{
				context.AnchorRight = c + 1;
			}
		}

		if (context.Columns().Count() != 0)
		{
			context.FirstRow = context.AnchorRight + context.Lines.Count - 1;
		}
		else if (context.Values().Count() != 0)
		{
			context.FirstRow = context.AnchorRight;
		}
		else
		{
			context.FirstRow = context.AnchorRight + 13;
		}
	}

	private void InitializeState()
	{
		loopCount = 0;
		keyCounter = 0;
		rowLabels = new Hashtable();
		columnLabels = new Hashtable();
		CollectKeys(primaryState, context.Columns(), 0);
		WriteNode(secondaryState, context.Rows(), 0);
	}

	private void CollectKeys(ReceiveState node, RecordList2 fields, int depth)
	{
		if (node == null || node.Completed == null || node.Completed.Count == 0) return;

		int stringKey = 2;
		for (int i = 0; i < node.Completed.Count; i++)
		{
			ReceiveState child = (ReceiveState)node.Completed[i];

			if (depth + 1 == fields.Count())
			{
				string refBit = (string)rowLabels[loopCount];
				if (refBit != null && refBit.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
				{
					rowLabels[loopCount] = refBit + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + (depth + 1);
				}
				else
				{
					rowLabels[loopCount] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + (depth + 1);
				}
				loopCount++;
			}
			else if (child.Request.IsVisible())
			{
				string refBit = (string)rowLabels[loopCount];
				if (refBit != null && refBit.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
				{
					rowLabels[loopCount] = refBit + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + (depth + 1);
				}
				else
				{
					rowLabels[loopCount] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + (depth + 1);
				}
				excludedIndexes.Add(loopCount);
				loopCount++;

				PivotField2 field = fields.anyq(depth);
				if (field.IsOption64Set())
				{
					rowLabels[loopCount] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
					loopCount++;
				}
			}
			else
			{
				PivotField2 field = fields.anyq(depth);
				string refBit = (string)rowLabels[loopCount];
				if (refBit != null && refBit.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
				{
					rowLabels[loopCount] = refBit + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + (depth + 1);
				}
				else
				{
					rowLabels[loopCount] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + (depth + 1);
				}

				if (field.IsOption32Set())
				{
					loopCount++;
				}
				CollectKeys(child, fields, depth + 1);
			}
		}

		if (depth == 0)
		{
			if (!context.IsOptionOneSet()) return;

			if (mode != MellaRio.AxisTypes.Row)
			{
				rowLabels[loopCount] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
				loopCount++;
				return;
			}

			if (context.Columns().Count() <= 1) return;

			int valueCount = context.Values().Count();
			for (int n = 0; n < valueCount; n++)
			{
				rowLabels[loopCount] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
				loopCount++;
			}
			return;
		}

		if (depth + 1 > fields.Count()) return;

		PivotField2 parent = fields.anyq(depth - 1);

		if (!parent.IsLocked2())
		{
			int recordIndex = parent.GetRecordIndex();
			if (mode != MellaRio.AxisTypes.Row || recordIndex > this.recordIndex)
			{
				if (!parent.IsOption32Set() || !parent.IsOption128Set())
				{
					rowLabels[loopCount] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + depth;
					loopCount++;
				}
			}
			else if (recordIndex - this.recordIndex < -1)
			{
				int valueCount = context.Values().Count();
				for (int s = 0; s < valueCount; s++)
				{
					rowLabels[loopCount] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + depth;
					loopCount++;
				}
			}
		}

		if (parent.IsOption64Set())
		{
			string previous = (string)rowLabels[loopCount - 1];
			if (previous != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
			{
				rowLabels[loopCount] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
				loopCount++;
			}
		}
	}
}
