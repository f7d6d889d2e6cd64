internal partial class BytecodeCompiler : BaseCodec, System.IDisposable {
    private void Emit(bool suppressClose) {
        BytecodeCompiler.ChannelState2 state;
        // When more than one element is open, the pending FreeNode is taken and cleared so it is
        // used only once. At the outermost level Candidate is read and left in place.
        if (ElementCount != 1) {
            state = FreeNode;
            FreeNode = null;
        } else {
            state = Candidate;
        }
        // The element being finished is the top of the stack, so ElementCount must be at least 1
        // here.
        int index = ElementCount - 1;
        bool finished = false;
        if (state != null) {
            finished = state.Finished;
            TreeCursor brushSpan = Elements[index].Brush.GetSpan();
            TreeCursor penSpan = Elements[index].Pen.GetSpan();
            // Value 37 is written on the pen span only for a nonzero Position.
            if (state.Position != 0) {
                penSpan.AssignValue((ushort)37, new Operand(ImportanceScore.Normal, (int)state.Position));
            }
            // A Ready element has no layers yet and builds them from the state. Otherwise the
            // state is reconciled against the layers already stored, but only if Left and Top
            // still match.
            if (Elements[index].Ready) {
                if (state.Pending != 0) {
                    brushSpan.AssignValue((ushort)28, new Operand(ImportanceScore.Normal, (int)state.Pending));
                }
                // Top is Offset minus Pending, so Offset 10 with Pending 3 stores 7 both here and
                // in Top below.
                brushSpan.AssignValue((ushort)36, new Operand(ImportanceScore.Normal, state.Offset - state.Pending));
                // The layer array must cover both the nodes in the state and the Tail index. For
                // example, Used 3 with Tail 4 gives 5 slots.
                short layerCount = System.Math.Max(state.Used, (short)(Elements[index].Tail + 1));
                Elements[index].Locked = state.Reading;
                Elements[index].Left = state.Pending;
                Elements[index].Top = (short)(state.Offset - state.Pending);
                if (state.Mode == 2) {
                    Elements[index].Right = state.Remaining;
                }
                Elements[index].Limit = state.Threshold;
                Elements[index].Alt = state.byteCountersA;
                Elements[index].Bytes = state.byteCountersB;
                Elements[index].Ints = state.intCounters;
                Elements[index].EnsureCapacity((int)layerCount);
                // Cells are walked in step with state.Nodes. The walk stops when the nodes run out
                // or the cursor reaches a root.
                TreeCursor cell = penSpan.PreviousSibling();
                int layer = 0;
                int previousMark = Elements[index].Left;
                int node = 0;
                while (node < state.Used && !cell.IsRoot()) {
                    // The next sibling is captured first because the current cell may be removed
                    // below.
                    TreeCursor next = cell.NextSibling();
                    Elements[index].Layers[layer].Mark = state.Nodes[node].Counter;
                    // Weight is the distance from the previous mark, starting at Left. For
                    // example, Left 2 with counters 5 and 9 gives weights 3 and 4.
                    Elements[index].Layers[layer].Weight = (short)(state.Nodes[node].Counter - previousMark);
                    if (state.Nodes[node].Shift == 2) {
                        Elements[index].Layers[layer].Depth = state.Nodes[node].Countdown;
                    }
                    // An active node other than the first is folded into its successor cell. The
                    // layer inherits the previous layer's limit, the cell's children move to the
                    // successor, the cell is removed, and the successor's value 44 (default 1)
                    // grows by one.
                    if (node != 0 && state.Nodes[node].Active) {
                        // Layer and node advance together in this loop, so node - 1 is the
                        // previous layer.
                        Elements[index].Layers[layer].Limit = Elements[index].Layers[node - 1].Limit;
                        TreeCursor target = cell.Successor();
                        while (!cell.PreviousSibling().IsRoot()) {
                            TreeCursor moved = cell.PreviousSibling();
                            moved.Remove();
                            target.AddChild(moved);
                        }
                        cell.Remove();
                        int span = 1;
                        Operand spanValue = target.Lookup((ushort)44);
                        if (!spanValue.IsEmpty()) {
                            span = spanValue.ToInt32();
                        }
                        target.AssignValue((ushort)44, new Operand((byte)7, span + 1));
                        // A folded layer keeps no cell of its own.
                        Elements[index].Layers[layer].Source = TreeCursor.Empty;
                    } else {
                        Elements[index].Layers[layer].Limit = state.Nodes[node].Period;
                        Elements[index].Layers[layer].Source = cell;
                        // A period of 16777215 is not written as a colour.
                        if (state.Nodes[node].Period != 16777215) {
                            cell.AssignValue((ushort)25, new Operand(new Color((uint)state.Nodes[node].Period)));
                        }
                    }
                    previousMark = state.Nodes[node].Counter;
                    layer++;
                    cell = next;
                    node++;
                }
                // Count is the number of nodes actually consumed, which can be less than Used if
                // cells run out first.
                Elements[index].Count = (short)node;
            } else if (state.Pending == Elements[index].Left && state.Offset - state.Pending == Elements[index].Top) {
                TreeCursor cell = penSpan.PreviousSibling();
                int start = 0;
                int node = 0;
                while (node < state.Used && !cell.IsRoot() && start < Elements[index].Count) {
                    int end = start;
                    // Layers whose Mark lies below the node's counter are absorbed into this
                    // cell's range. Every layer skipped past start loses its Source.
                    while (end < Elements[index].Count && state.Nodes[node].Counter > Elements[index].Layers[end].Mark) {
                        end++;
                        if (end < Elements[index].Count) {
                            Elements[index].Layers[end].Source = TreeCursor.Empty;
                        }
                    }
                    // When the counter falls strictly inside layer end, that layer is split at the
                    // counter. In each brush column, the item whose cumulative width crosses end
                    // then gets one more unit of value 44, so the columns stay aligned with the
                    // new layer.
                    if (end < Elements[index].Count && state.Nodes[node].Counter < Elements[index].Layers[end].Mark) {
                        Elements[index].SplitLayer(end, state.Nodes[node].Counter);
                        TreeCursor column = brushSpan.PreviousSibling();
                        while (TreeCursor.IsNotSameAs(column, brushSpan.FirstChild())) {
                            TreeCursor item = column.PreviousSibling();
                            int covered = 0;
                            while (!item.IsRoot()) {
                                int width = 1;
                                Operand widthValue = item.Lookup((ushort)44);
                                if (!widthValue.IsEmpty()) {
                                    width = widthValue.ToInt32();
                                }
                                // Widths accumulate until an item passes end. With widths 1, 2, 1
                                // and end 2, covered goes 0 to 1, then 1 + 2 > 2, so the second
                                // item becomes 3.
                                if (covered + width > end) {
                                    item.AssignValue((ushort)44, new Operand((byte)7, width + 1));
                                    break;
                                }
                                covered += width;
                                item = item.NextSibling();
                            }
                            column = column.NextSibling();
                        }
                    }
                    // The following cell is captured before this cell can be removed.
                    TreeCursor following = cell.NextSibling();
                    if (node != 0 && state.Nodes[node].Active) {
                        Elements[index].Layers[start].Source = TreeCursor.Empty;
                        TreeCursor target = cell.Successor();
                        while (!cell.PreviousSibling().IsRoot()) {
                            TreeCursor moved = cell.PreviousSibling();
                            moved.Remove();
                            target.AddChild(moved);
                        }
                        cell.Remove();
                        int span = 1;
                        Operand spanValue = target.Lookup((ushort)44);
                        if (!spanValue.IsEmpty()) {
                            span = spanValue.ToInt32();
                        }
                        // The successor absorbs every layer this cell spanned, which is end -
                        // start + 1.
                        target.AssignValue((ushort)44, new Operand((byte)7, span + (end - start + 1)));
                    } else {
                        if (end != start) {
                            // Value 44 is written only when the cell covers more than one layer.
                            cell.AssignValue((ushort)44, new Operand((byte)7, end - start + 1));
                        }
                        // A restarting node does not claim the layer. Instead it flags the cell
                        // with value 16, and the layer's existing source cell, if there is one,
                        // has its value 45 (default 1) incremented.
                        if (!state.Nodes[node].Restart) {
                            Elements[index].Layers[start].Source = cell;
                            if (state.Nodes[node].Period != 16777215) {
                                cell.AssignValue((ushort)25, new Operand(new Color((uint)state.Nodes[node].Period)));
                            }
                        } else {
                            TreeCursor source = Elements[index].Layers[start].Source;
                            if (!source.IsRoot()) {
                                cell.AssignValue((ushort)16, new Operand(true));
                                int merged = 1;
                                Operand mergedValue = source.Lookup((ushort)45);
                                if (!mergedValue.IsEmpty()) {
                                    merged = mergedValue.ToInt32();
                                }
                                source.AssignValue((ushort)45, new Operand((byte)7, merged + 1));
                            }
                        }
                    }
                    // The next node resumes at the layer after the last one this cell covered.
                    start = end + 1;
                    cell = following;
                    node++;
                }
            }
        }
        // The group is ended and the pen released even when no state was found.
        EndGroup();
        Elements[index].Pen = Cursor.Empty;
        Elements[index].Ready = false;
        // The frame closes only for a finished state and only when the caller allows it. A null
        // state never closes it.
        if (!suppressClose && finished) {
            CloseFrame();
        }
    }

    /// <summary>
    /// Appends a row after the top element's brush span, with one cell per layer carrying that
    /// layer's weight. It then ends the group, clears the brush and pops the element.
    /// </summary>
    private void CloseFrame() {
        TreeCursor span = Elements[ElementCount - 1].Brush.GetSpan();
        TreeCursor row = CreateNode(CalendarType.Row);
        span.AddSibling(row);
        for (int i = 0; i < Elements[ElementCount - 1].Count; i++) {
            TreeCursor cell = CreateNode(CalendarType.Cell);
            cell.AssignValue((ushort)36, new Operand(ImportanceScore.Normal, (int)Elements[ElementCount - 1].Layers[i].Weight));
            row.AddChild(cell);
        }
        EndGroup();
        Elements[ElementCount - 1].Brush = Cursor.Empty;
        // Popping makes the element below the new top for later Emit calls.
        ElementCount--;
    }
}
