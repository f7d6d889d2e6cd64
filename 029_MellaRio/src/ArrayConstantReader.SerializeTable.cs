/*
 * Sorts a preview's series into primary and secondary axis groups, folds each series' pattern kind
 * into a group representative, and checks that each axis group ends up with a single kind.
 * SerializeTable drives this: it splits the series, calls ApplyCellStyles to normalise every
 * LastToken, moves primary series that disagree with the first primary one to the secondary axis,
 * and then requires the secondary group to agree. ApplySheetLayout reads the same normalised
 * LastToken values to hide or reorient bars and rulers, and ApplyRecordFlags sets axis flags from
 * whether Pattern60 series are present. The string SerializeTable returns is empty when the
 * grouping passes.
 */
using System;

internal partial struct ArrayConstantReader {
    internal static string SerializeTable(PagePreview preview) {
        ChartSeries2 first, candidate, reference, other;
        SegmentCollection pages, primary, secondary;
        // Passed to RecordTableEnumerator.b on both failure returns, so both failures yield the
        // same string.
        int stringId = 9;
        pages = preview.PageListHost();
        primary = new SegmentCollection(preview);
        secondary = new SegmentCollection(preview);
        // Any series whose Visibility is not Primary goes to the secondary group, not only ones
        // marked Secondary.
        foreach (ChartSeries2 series in pages) {
            if (series.Visibility() != AxisKind.Primary) {
                secondary.Attach(series);
            } else {
                primary.Attach(series);
            }
        }
        // With no primary series there is nothing to compare against, so the method returns before
        // any LastToken is rewritten.
        if (primary.Count == 0) {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringId);
        }
        // Must run before the comparisons below, which compare normalised kinds. For example,
        // Pattern0 and Pattern40 both become Pattern14 and so count as equal.
        ApplyCellStyles(pages);
        first = primary.SegmentAt(0);
        // The first primary series sets the kind for the axis. Each later primary series with a
        // different normalised kind is switched to Secondary and added to the secondary group.
        for (int index = 1; index < primary.Count; index++) {
            candidate = primary.SegmentAt(index);
            if (candidate.LastToken() != first.LastToken()) {
                candidate.Visibility(AxisKind.Secondary);
                secondary.Attach(candidate);
            }
        }
        // Placeholder used only when the secondary group is empty, in which case the loop below
        // does not run.
        reference = new ChartSeries2(preview, null, PatternKind2.Pattern14);
        // With no secondary series, the vertical bar and left ruler are hidden and their legend
        // text is cleared.
        if (secondary.Count <= 0) {
            preview.VerticalBar().IsVisible(false);
            preview.VerticalBar().Legend().Text("");
            preview.RulerLeftHost().IsVisible(false);
            preview.RulerLeftHost().Legend().Text("");
        } else {
            reference = secondary.SegmentAt(0);
        }
        // Every secondary series, including those moved there above, must share the first
        // secondary series' kind. A single mismatch returns the failure string.
        for (int position = 1; position < secondary.Count; position++) {
            other = secondary.SegmentAt(position);
            if (other.LastToken() != reference.LastToken()) {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringId);
            }
        }
        return "";
    }

    private static void ApplyCellStyles(SegmentCollection segments) {
        PatternKind2 kind;
        foreach (ChartSeries2 series in segments) {
            // Seeds LastToken from NextToken, so a kind that falls to the default case keeps its
            // own value.
            series.LastToken(series.NextToken());
            kind = series.NextToken();
            // Each case group maps to one representative kind. For example, Pattern38 becomes
            // Pattern15, Pattern13 becomes Pattern12, and Pattern49 becomes Pattern44. Kinds such
            // as Pattern6 map to themselves, which gives the same result as the default case.
            switch (kind) {
            case PatternKind2.Pattern0:
            case PatternKind2.Pattern14:
            case PatternKind2.Pattern37:
            case PatternKind2.Pattern40:
                series.LastToken(PatternKind2.Pattern14);
                break;
            case PatternKind2.Pattern1:
            case PatternKind2.Pattern15:
            case PatternKind2.Pattern38:
            case PatternKind2.Pattern41:
                series.LastToken(PatternKind2.Pattern15);
                break;
            case PatternKind2.Pattern2:
            case PatternKind2.Pattern16:
            case PatternKind2.Pattern39:
            case PatternKind2.Pattern42:
                series.LastToken(PatternKind2.Pattern16);
                break;
            case PatternKind2.Pattern6:
                series.LastToken(PatternKind2.Pattern6);
                break;
            case PatternKind2.Pattern7:
                series.LastToken(PatternKind2.Pattern7);
                break;
            case PatternKind2.Pattern8:
                series.LastToken(PatternKind2.Pattern8);
                break;
            case PatternKind2.Pattern12:
            case PatternKind2.Pattern13:
                series.LastToken(PatternKind2.Pattern12);
                break;
            case PatternKind2.Pattern19:
                series.LastToken(PatternKind2.Pattern19);
                break;
            case PatternKind2.Pattern20:
                series.LastToken(PatternKind2.Pattern20);
                break;
            case PatternKind2.Pattern35:
            case PatternKind2.Pattern36:
            case PatternKind2.Pattern48:
                series.LastToken(PatternKind2.Pattern35);
                break;
            case PatternKind2.Pattern44:
            case PatternKind2.Pattern45:
            case PatternKind2.Pattern46:
            case PatternKind2.Pattern47:
            case PatternKind2.Pattern49:
                series.LastToken(PatternKind2.Pattern44);
                break;
            case PatternKind2.Pattern57:
            case PatternKind2.Pattern58:
                series.LastToken(PatternKind2.Pattern57);
                break;
            case PatternKind2.Pattern59:
                series.LastToken(PatternKind2.Pattern59);
                break;
            case PatternKind2.Pattern60:
            case PatternKind2.Pattern61:
            case PatternKind2.Pattern62:
            case PatternKind2.Pattern63:
            case PatternKind2.Pattern64:
                series.LastToken(PatternKind2.Pattern60);
                break;
            default:
                break;
            }
        }
    }

    private static void ApplySheetLayout(PagePreview preview, SegmentCollection primary, SegmentCollection secondary) {
        PatternKind2 kind;
        SegmentCollection pages;
        pages = preview.PageListHost();
        foreach (ChartSeries2 series in pages) {
            // Every series except those normalised to Pattern60 or Pattern12 gets the Standard
            // border kind.
            if (series.LastToken() != PatternKind2.Pattern60 && series.LastToken() != PatternKind2.Pattern12) {
                series.BorderFormat().SetKind(ChartKind.Standard);
            }
            kind = series.LastToken();
            // For Pattern35 and Pattern44 the preview is marked not dirty, and the bar and ruler
            // on the series' own axis side are hidden. Their legends are cleared and their minor
            // and label axes are set to None. Non-primary series affect the vertical bar and left
            // ruler, and primary series affect the horizontal bar and top ruler.
            if (kind == PatternKind2.Pattern35 || kind == PatternKind2.Pattern44) {
                if (series.IsAutoNamed()) {
                    series.IsInvertedFlag(true);
                }
                preview.IsDirty(false);
                if (series.Visibility() != AxisKind.Primary) {
                    preview.VerticalBar().IsVisible(false);
                    preview.VerticalBar().Legend().Text("");
                    preview.RulerLeftHost().IsVisible(false);
                    preview.RulerLeftHost().Legend().Text("");
                    preview.VerticalBar().MinorAxis().Kind(TextAlign.None);
                    preview.VerticalBar().LabelAxis().Kind(TextAlign.None);
                    preview.RulerLeftHost().MinorAxis().Kind(TextAlign.None);
                    preview.RulerLeftHost().LabelAxis().Kind(TextAlign.None);
                } else {
                    preview.HorizontalBar().IsVisible(false);
                    preview.HorizontalBar().Legend().Text("");
                    preview.RulerTopHost().IsVisible(false);
                    preview.RulerTopHost().Legend().Text("");
                    preview.HorizontalBar().MinorAxis().Kind(TextAlign.None);
                    preview.HorizontalBar().LabelAxis().Kind(TextAlign.None);
                    preview.RulerTopHost().MinorAxis().Kind(TextAlign.None);
                    preview.RulerTopHost().LabelAxis().Kind(TextAlign.None);
                }
            } else if (kind == PatternKind2.Pattern57 || kind == PatternKind2.Pattern59) {
                preview.IsDirty(false);
                if (series.Visibility() != AxisKind.Primary) {
                    preview.VerticalBar().Orientation(Orientation2.Vertical);
                    preview.VerticalBar().Legend().Text("");
                    preview.RulerLeftHost().Legend().Text("");
                    preview.VerticalBar().MinorAxis().Kind(TextAlign.None);
                    preview.VerticalBar().LabelAxis().Kind(TextAlign.None);
                } else {
                    preview.HorizontalBar().Orientation(Orientation2.Vertical);
                    preview.HorizontalBar().Legend().Text("");
                    preview.RulerTopHost().Legend().Text("");
                    preview.HorizontalBar().MinorAxis().Kind(TextAlign.None);
                    preview.HorizontalBar().LabelAxis().Kind(TextAlign.None);
                }
            }
        }
        // An unlocked horizontal bar takes its flags from the primary group and the vertical bar
        // from the secondary group. A locked one takes flags from all series, and the vertical bar
        // copies its result.
        if (!preview.HorizontalBar().isLocked) {
            ApplyRecordFlags(primary, preview.HorizontalBar());
            ApplyRecordFlags(secondary, preview.VerticalBar());
            return;
        }
        ApplyRecordFlags(pages, preview.HorizontalBar());
        preview.VerticalBar().isSelectable = preview.HorizontalBar().isSelectable;
        preview.VerticalBar().IsBetweenCategories(preview.HorizontalBar().IsBetweenCategories());
    }

    /// <summary>
    /// Has three outcomes. If every series is Pattern60, IsBetweenCategories is set to false. If
    /// Pattern60 is mixed with other kinds, isSelectable is set to true. If there is no Pattern60,
    /// or the group is empty, the axis is left untouched.
    /// </summary>
    private static void ApplyRecordFlags(SegmentCollection segments, LogarithmicAxis axis) {
        bool hasPattern60 = false;
        bool hasOther = false;
        foreach (ChartSeries2 series in segments) {
            if (series.LastToken() != PatternKind2.Pattern60) {
                hasOther = true;
            } else {
                hasPattern60 = true;
            }
        }
        if (hasPattern60) {
            if (!hasOther) {
                axis.IsBetweenCategories(false);
            } else {
                axis.isSelectable = true;
            }
        }
    }

    private static void WriteNumberCell(LineFormat line, int value) {
        // Only a line whose kind is Custom gets its end width set; any other kind is left
        // unchanged.
        if (line.Kind() != TextAlign.Custom) {
            return;
        }
        LayoutSettings settings = line.Ends();
        settings.Width(value);
    }
}
