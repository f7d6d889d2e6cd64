internal partial struct BarChartRenderer
   {
      /// <summary>
      /// Lays out one bar segment per visible series group for each category index, using evenly
      /// sized category bands. Each segment becomes a label record in a list sorted per category,
      /// and those records are rendered before the next category starts. Each segment also yields a
      /// [seriesIndex, pointIndex, PointF] entry, and all of these are handed to DrawLabelList once
      /// at the end. A time-scale category axis hands the whole job to DrawStackedBars, together
      /// with the baseline computed here and the total. With categoryCount of zero the category
      /// loop never runs and only an empty point list reaches DrawLabelList.
      /// </summary>
      internal static void DrawClusteredBars
                             (
                               Canvas     canvas ,
                               ChartView  view ,
                               double     total ,
                               int        categoryCount
                             )
         {
            // Fetched once; each category asks it for a fresh SortedCopy, so groupIndex always
            // refers to the position within that sorted copy, not to the series index.
            ElementList
                  series =                 view . GetDataSeries ( ) ;
            // The layout from GetTitleBox acts as the value axis. Every offset formula below
            // treats its BottomMargin as the low bound and its LeftMargin as the high bound, so a
            // value v maps to (v - BottomMargin) / (LeftMargin - BottomMargin) of the OffsetY
            // extent.
            ChartLayout
                  valueAxis =              view . GetTitleBox ( ) ,
                  categoryAxis =           view . GetXAxis ( ) ;
            // Horizontal pixel position that segments are measured from; both branches below start
            // it at the grid style's Zoom value.
            float
                  baseline =               0f ;

            // When the value layout's FitToPage is true, segments later grow leftwards (left =
            // baseline - length), so the baseline moves to the far end. For example, Zoom 40 and
            // OffsetY 300 give a baseline of 340 instead of 40.
            if( view . GetTitleBox ( ) . FitToPage ( ) )
               {
                  baseline = view . GetGridStyle ( ) . Zoom ( )
                             +
                             view . GetGridStyle ( ) . OffsetY ( ) ;
               }
            else
               {
                  baseline = view . GetGridStyle ( ) . Zoom ( ) ;
               }

            // Time-scale category axes place bars by unit slots instead of by index. The early
            // return keeps the index-based band layout below from also drawing them.
            if( categoryAxis . PrimaryScale ( ) == Orientation2 . TimeScale )
               {
                  DrawStackedBars ( canvas ,
                                    view ,
                                    baseline ,
                                    total
                                  ) ;

                  return ;
               }

            // Collects boxed [seriesIndex, pointIndex, PointF] triples from every category; it is
            // only consumed by the single DrawLabelList call after the loop.
            System.Collections.ArrayList
                  points =                 new System . Collections . ArrayList ( ) ;
            // Splits the Margin extent evenly among categories, and gap is the series-depth
            // percentage of the bar height. For example, Margin 400 with 4 categories gives bands
            // of 100, and a barHeight of 60 with depth 50 gives a gap of 30, so each bar starts 15
            // into its band.
            float
                  categoryHeight =         view . GetGridStyle ( ) . Margin ( ) / categoryCount ,
                  barHeight =              view . GetGridStyle ( ) . ComputeScale ( true , categoryCount , 1 ) ,
                  plotTop =                view . GetGridStyle ( ) . PageWidth ( ) ,
                  gap =                    barHeight * view . GetSeriesDepth ( ) / 100f ;

            // Every category gets its own labels list, so label ordering never crosses category
            // boundaries.
            for( int category = 0 ; category < categoryCount ; category++ )
               {
                  System.Collections.ArrayList
                        labels =           new System . Collections . ArrayList ( ) ;
                  System.Collections.IList
                        groups =           series . SortedCopy ( ) ;

                  for( int groupIndex = 0 ; groupIndex < groups . Count ; groupIndex++ )
                     {
                        ChartSeriesGroup   group = ( ChartSeriesGroup ) groups [ groupIndex ] ;
                        int                seriesIndex = group . GetIndex ( ) ;
                        // Offset of the bar inside the whole band stack: the band start plus half
                        // the gap.
                        float              top = categoryHeight * category + gap / 2f ;

                        // Measured back from OffsetX, so higher category indices get smaller
                        // values. For example, OffsetX 500, band 100, gap 30 and category 2 give
                        // 215, so top is 285.
                        top = view . GetGridStyle ( ) . OffsetX ( ) - top ;

                        SampleCollection   samples = group . GetSamples ( ) ;
                        int                pointIndex = category ;

                        // A reversed category axis reads points from the other end: with 5
                        // categories, category 0 uses point 4 and category 4 uses point 0.
                        if( categoryAxis . FitToPage ( ) )
                           {
                              pointIndex = categoryCount - 1 - pointIndex ;
                           }

                        ShapeElement       element = samples . GetItem ( pointIndex ) ;
                        int                position = groupIndex ;

                        // Missing, pinned or HasContent elements produce neither a label record
                        // nor an entry in points, so they are simply absent from both outputs.
                        if( element == null
                            ||
                            element . GetIsPinned ( )
                            ||
                            element . HasContent ( ) )
                           {
                              continue ;
                           }

                        // start is passed by reference, so ClampSegment may adjust it as well as
                        // produce end. It also receives the sorted group list, this group's
                        // position, the point index and both value bounds; a false result drops
                        // the element entirely.
                        double             start = element . GetWidthValue ( ) ,
                                           end ;

                        if( ! DrawingUtils . ClampSegment ( ref start ,
                                                            out end ,
                                                            groups ,
                                                            position ,
                                                            pointIndex ,
                                                            valueAxis . LeftMargin ( ) ,
                                                            valueAxis . BottomMargin ( ) ) )
                           {
                              continue ;
                           }

                        float              startOffset = 0f ;

                        // Only the first group in the sorted copy subtracts the low bound from
                        // start; later groups scale their raw start. With bounds 10..100 and
                        // OffsetY 300, a start of 30 maps to 20/90*300 ≈ 66.7 for group 0 but
                        // 30/90*300 = 100 for group 1.
                        if( groupIndex != 0 )
                           {
                              startOffset = ( float ) start
                                            /
                                            ( float ) ( valueAxis . LeftMargin ( ) - valueAxis . BottomMargin ( ) )
                                            *
                                            view . GetGridStyle ( ) . OffsetY ( ) ;
                           }
                        else
                           {
                              startOffset = ( float ) ( start - valueAxis . BottomMargin ( ) )
                                            /
                                            ( float ) ( valueAxis . LeftMargin ( ) - valueAxis . BottomMargin ( ) )
                                            *
                                            view . GetGridStyle ( ) . OffsetY ( ) ;
                           }

                        // end is always shifted by the low bound. For example, bounds 0..100,
                        // OffsetY 300 and end 50 give 150. When the two bounds are equal, this
                        // float division yields infinity or NaN rather than throwing.
                        float              endOffset = ( float ) ( end - valueAxis . BottomMargin ( ) )
                                                       /
                                                       ( float ) ( valueAxis . LeftMargin ( ) - valueAxis . BottomMargin ( ) )
                                                       *
                                                       view . GetGridStyle ( ) . OffsetY ( ) ;
                        // The result of the branch below keeps left + startOffset equal to the far
                        // end of the segment: baseline + endOffset normally, baseline - endOffset
                        // when reversed. InsertLabelSlot sorts on exactly that sum.
                        float              left ;

                        // Reversed value axis: with baseline 340, startOffset 60 and endOffset
                        // 150, left = 340 - 90 = 250 and startOffset becomes -60, so the sum is
                        // 190 = 340 - 150. Normally, with baseline 40, left = 130 and the sum is
                        // 190 = 40 + 150.
                        if( valueAxis . FitToPage ( ) )
                           {
                              left = baseline - ( endOffset - startOffset ) ;
                              startOffset = -startOffset ;
                           }
                        else
                           {
                              left = baseline + ( endOffset - startOffset ) ;
                           }

                        // Record layout read back by the render loop through casts: [0] element,
                        // [1] top as float, [2] left as float, [3] startOffset as float, [4] end
                        // as double. Changing an order or a type here breaks those unboxing casts
                        // at render time.
                        object [ ]         label = new object [ ]
                                                       {
                                                         element ,
                                                         top ,
                                                         left ,
                                                         startOffset ,
                                                         end
                                                       } ;

                        // start is passed for tie-breaking only; ordering uses left + startOffset
                        // from the record.
                        InsertLabelSlot ( start ,
                                          label ,
                                          labels ,
                                          valueAxis
                                        ) ;

                        // The point is computed from the same top, left and startOffset as the
                        // label, independently of where the label lands in the sorted list.
                        System.Drawing.PointF
                                           point = ComputeOutsideLabelPoint ( view ,
                                                                              top ,
                                                                              barHeight ,
                                                                              plotTop ,
                                                                              left ,
                                                                              startOffset
                                                                            ) ;

                        // Boxed triple read later by DrawLabelList; seriesIndex is the group's own
                        // index, not its sorted position.
                        points . Add ( new object [ ]
                                           {
                                             seriesIndex ,
                                             pointIndex ,
                                             point
                                           }
                                     ) ;
                     }

                  // Runs after every group of this category has been inserted, so labels are
                  // rendered in ascending order of their far-end position.
                  for( int labelIndex = 0 ; labelIndex < labels . Count ; labelIndex++ )
                     {
                        object [ ]         label = ( object [ ] ) labels [ labelIndex ] ;
                        ShapeElement       element = ( ShapeElement ) label [ 0 ] ;

                        // barHeight and plotTop are the method-wide values; only top, left,
                        // startOffset and end come from the record.
                        RenderSeriesLabels ( canvas ,
                                             element ,
                                             view ,
                                             ( float ) label [ 1 ] ,
                                             barHeight ,
                                             plotTop ,
                                             ( float ) label [ 2 ] ,
                                             ( float ) label [ 3 ] ,
                                             ( double ) label [ 4 ]
                                           ) ;
                     }

                  // The list is recreated at the top of each category anyway, so clearing only
                  // drops its references early.
                  labels . Clear ( ) ;
               }

            // One call for all categories, after every label has been rendered.
            DrawLabelList ( canvas ,
                            view ,
                            points
                          ) ;
         }

      /// <summary>
      /// Time-scale counterpart of the index-based bar layout. Categories come from
      /// CollectChildLayouts rather than from a count, and each category's band position comes from
      /// its unit distance to the axis minimum, so empty periods leave empty slots. The baseline
      /// arrives already computed by the caller.
      /// </summary>
      private static void DrawStackedBars
                            (
                              Canvas     canvas ,
                              ChartView  view ,
                              float      baseline ,
                              double     total
                            )
         {
            ElementList
                  series =                 view . GetDataSeries ( ) ;

            _ = series . Count ;

            ChartLayout
                  valueAxis =              view . GetTitleBox ( ) ,
                  categoryAxis =           view . GetXAxis ( ) ;
            System.Collections.ArrayList
                  points =                 new System . Collections . ArrayList ( ) ;
            // The category axis bounds are cast to int, which drops any fractional part before
            // unit arithmetic.
            int
                  axisMaximum =            ( int ) categoryAxis . LeftMargin ( ) ,
                  axisMinimum =            ( int ) categoryAxis . BottomMargin ( ) ;
            ValueRange
                  unit =                   categoryAxis . PrimaryUnit ( ) ;
            // The +1 counts both end slots. If GetUnitDifference reports 6 between maximum and
            // minimum, there are 7 slots.
            int
                  slotCount =              CellRenderer3 . GetUnitDifference ( unit ,
                                                                        axisMaximum ,
                                                                        axisMinimum ,
                                                                        view . IsDirty ( ) ) + 1 ;
            // Bands are per slot rather than per category. For example, Margin 420 over 7 slots
            // gives 60 each, and barHeight is scaled for 7 slots too.
            float
                  slotHeight =             view . GetGridStyle ( ) . Margin ( ) / slotCount ,
                  barHeight =              view . GetGridStyle ( ) . ComputeScale ( true , slotCount , 1 ) ,
                  plotTop =                view . GetGridStyle ( ) . PageWidth ( ) ,
                  gap =                    barHeight * view . GetSeriesDepth ( ) / 100f ;
            // categoryCount here comes from this list, not from any caller argument, and it also
            // drives the point-index reversal below.
            System.Collections.ArrayList
                  categories =             AxisScaleSolver . CollectChildLayouts
                                                             (
                                                               view . GetDataSeries ( ) . FirstGroups ( ) ,
                                                               view . IsDirty ( )
                                                             ) ;
            int
                  categoryCount =          categories . Count ;

            for( int category = 0 ; category < categoryCount ; category++ )
               {
                  System.Collections.ArrayList
                        labels =           new System . Collections . ArrayList ( ) ;
                  // int.Parse throws FormatException or OverflowException if an entry's text is
                  // not an integer within int range; nothing here catches it.
                  int
                        value =            int . Parse ( categories [ category ] . ToString ( ) ) ;

                  // The value is truncated to the unit before measuring its distance, so values
                  // inside the same unit share a slot.
                  value = CellRenderer3 . TruncateToUnit ( unit ,
                                                           value ,
                                                           view . IsDirty ( ) ) ;

                  // Slot index measured from the int-cast axis minimum. For example, slot 3 with
                  // slotHeight 60 and gap 30 puts the bar 195 below OffsetX.
                  int
                        slot =             CellRenderer3 . GetUnitDifference ( unit ,
                                                                        value ,
                                                                        ( int ) categoryAxis . BottomMargin ( ) ,
                                                                        view . IsDirty ( ) ) ;
                  float
                        offset =           ( float ) ( slotHeight * slot ) ,
                        top =              offset + gap / 2f ;

                  top = view . GetGridStyle ( ) . OffsetX ( ) - top ;

                  System.Collections.IList
                        groups =           series . SortedCopy ( ) ;

                  for( int groupIndex = 0 ; groupIndex < groups . Count ; groupIndex++ )
                     {
                        ChartSeriesGroup   group = ( ChartSeriesGroup ) groups [ groupIndex ] ;
                        int                seriesIndex = group . GetIndex ( ) ;
                        SampleCollection   samples = group . GetSamples ( ) ;
                        // The reversal uses categories.Count, so it mirrors the order of the
                        // collected categories, not the slot order.
                        int                pointIndex = category ;

                        if( categoryAxis . FitToPage ( ) )
                           {
                              pointIndex = categoryCount - 1 - pointIndex ;
                           }

                        ShapeElement       element = samples . GetItem ( pointIndex ) ;
                        int                position = groupIndex ;

                        if( element == null
                            ||
                            element . GetIsPinned ( )
                            ||
                            element . HasContent ( ) )
                           {
                              continue ;
                           }

                        double             start = element . GetWidthValue ( ) ,
                                           end ;

                        if( ! DrawingUtils . ClampSegment ( ref start ,
                                                            out end ,
                                                            groups ,
                                                            position ,
                                                            pointIndex ,
                                                            valueAxis . LeftMargin ( ) ,
                                                            valueAxis . BottomMargin ( ) ) )
                           {
                              continue ;
                           }

                        // Unlike the index-based layout, neither offset subtracts the low bound,
                        // for any group. With bounds 0..100, OffsetY 300, start 20 and end 50, the
                        // offsets are 60 and 150; with a low bound of 10, start 20 maps to
                        // 20/90*300 ≈ 66.7.
                        float              startOffset = ( float ) start
                                                         /
                                                         ( float ) ( valueAxis . LeftMargin ( ) - valueAxis . BottomMargin ( ) )
                                                         *
                                                         view . GetGridStyle ( ) . OffsetY ( ) ,
                                           endOffset = ( float ) end
                                                       /
                                                       ( float ) ( valueAxis . LeftMargin ( ) - valueAxis . BottomMargin ( ) )
                                                       *
                                                       view . GetGridStyle ( ) . OffsetY ( ) ,
                                           left ;

                        // Same direction rule as the index-based layout: left + startOffset ends
                        // up as baseline ± endOffset, the key used by InsertLabelSlot.
                        if( valueAxis . FitToPage ( ) )
                           {
                              left = baseline - ( endOffset - startOffset ) ;
                              startOffset = -startOffset ;
                           }
                        else
                           {
                              left = baseline + ( endOffset - startOffset ) ;
                           }

                        // Same five-slot record layout as above; the render loop depends on these
                        // exact positions and boxed types.
                        object [ ]         label = new object [ ]
                                                       {
                                                         element ,
                                                         top ,
                                                         left ,
                                                         startOffset ,
                                                         end
                                                       } ;

                        InsertLabelSlot ( start ,
                                          label ,
                                          labels ,
                                          valueAxis
                                        ) ;

                        System.Drawing.PointF
                                           point = ComputeOutsideLabelPoint ( view ,
                                                                              top ,
                                                                              barHeight ,
                                                                              plotTop ,
                                                                              left ,
                                                                              startOffset
                                                                            ) ;

                        points . Add ( new object [ ]
                                           {
                                             seriesIndex ,
                                             pointIndex ,
                                             point
                                           }
                                     ) ;
                     }

                  // Renders this category's labels in sorted order before the next category builds
                  // its own list.
                  for( int labelIndex = 0 ; labelIndex < labels . Count ; labelIndex++ )
                     {
                        object [ ]         label = ( object [ ] ) labels [ labelIndex ] ;
                        ShapeElement       element = ( ShapeElement ) label [ 0 ] ;

                        RenderSeriesLabels ( canvas ,
                                             element ,
                                             view ,
                                             ( float ) label [ 1 ] ,
                                             barHeight ,
                                             plotTop ,
                                             ( float ) label [ 2 ] ,
                                             ( float ) label [ 3 ] ,
                                             ( double ) label [ 4 ]
                                           ) ;
                     }

                  labels . Clear ( ) ;
               }

            // Points from every category and slot go out in one batch.
            DrawLabelList ( canvas ,
                            view ,
                            points
                          ) ;
         }

      /// <summary>
      /// Percentage variant of the index-based layout. Each segment's values are divided by the sum
      /// of absolute values at that point across all groups, so every point is scaled to its own
      /// total before mapping onto the value bounds. Time-scale category axes go to
      /// DrawStackedLabels with the baseline computed here.
      /// </summary>
      internal static void DrawClusteredLabels
                            (
                              Canvas     canvas ,
                              ChartView  view ,
                              double     total ,
                              int        categoryCount
                            )
         {
            ElementList
                  series =                 view . GetDataSeries ( ) ;
            ChartLayout
                  valueAxis =              view . GetTitleBox ( ) ,
                  categoryAxis =           view . GetXAxis ( ) ;
            float
                  baseline =               0f ;

            // The baseline is offset from Zoom by the fraction of the range lying beyond zero on
            // the start side. With bounds -50..150 and OffsetY 400: reversed gives |150/200|*400 =
            // 300, normal gives |-50/200|*400 = 100. When the range spans zero, that is where zero
            // falls.
            if( view . GetTitleBox ( ) . FitToPage ( ) )
               {
                  baseline = view . GetGridStyle ( ) . Zoom ( )
                             +
                             ( float ) System . Math . Abs
                                              (
                                                valueAxis . LeftMargin ( )
                                                /
                                                ( float ) ( valueAxis . LeftMargin ( ) - valueAxis . BottomMargin ( ) )
                                              )
                             *
                             view . GetGridStyle ( ) . OffsetY ( ) ;
               }
            else
               {
                  // Math.Abs keeps the shift positive even when the low bound is above zero; the
                  // shift then no longer matches a zero position.
                  baseline = view . GetGridStyle ( ) . Zoom ( )
                             +
                             ( float ) System . Math . Abs
                                              (
                                                valueAxis . BottomMargin ( )
                                                /
                                                ( float ) ( valueAxis . LeftMargin ( ) - valueAxis . BottomMargin ( ) )
                                              )
                             *
                             view . GetGridStyle ( ) . OffsetY ( ) ;
               }

            // Time-scale category axes use slot placement; the early return skips the index-based
            // percentage layout below.
            if( categoryAxis . PrimaryScale ( ) == Orientation2 . TimeScale )
               {
                  DrawStackedLabels ( canvas ,
                                      view ,
                                      baseline ,
                                      total
                                    ) ;

                  return ;
               }

            System.Collections.ArrayList
                  points =                 new System . Collections . ArrayList ( ) ;
            // Same even banding as the bar layout: Margin divided by categoryCount, with the gap
            // as a depth percentage of barHeight.
            float
                  categoryHeight =         view . GetGridStyle ( ) . Margin ( ) / categoryCount ,
                  barHeight =              view . GetGridStyle ( ) . ComputeScale ( true , categoryCount , 1 ) ,
                  plotTop =                view . GetGridStyle ( ) . PageWidth ( ) ,
                  gap =                    barHeight * view . GetSeriesDepth ( ) / 100f ;

            for( int category = 0 ; category < categoryCount ; category++ )
               {
                  System.Collections.ArrayList
                        labels =           new System . Collections . ArrayList ( ) ;
                  System.Collections.IList
                        groups =           series . SortedCopy ( ) ;

                  for( int groupIndex = 0 ; groupIndex < groups . Count ; groupIndex++ )
                     {
                        ChartSeriesGroup   group = ( ChartSeriesGroup ) groups [ groupIndex ] ;
                        int                seriesIndex = group . GetIndex ( ) ;
                        // Band start plus half the gap, then measured back from OffsetX just as in
                        // the bar layout.
                        float              top = categoryHeight * category + gap / 2f ;

                        top = view . GetGridStyle ( ) . OffsetX ( ) - top ;

                        SampleCollection   samples = group . GetSamples ( ) ;
                        int                pointIndex = category ;

                        // Mirrors the point order when the category axis is reversed: with 5
                        // categories, category 1 reads point 3.
                        if( categoryAxis . FitToPage ( ) )
                           {
                              pointIndex = categoryCount - 1 - pointIndex ;
                           }

                        ShapeElement       element = samples . GetItem ( pointIndex ) ;
                        int                position = groupIndex ;

                        if( element == null
                            ||
                            element . GetIsPinned ( )
                            ||
                            element . HasContent ( ) )
                           {
                              continue ;
                           }

                        // The per-point total across all sorted groups. A zero sum skips the
                        // element before any division, so no label or point is produced for it.
                        double             sum = DrawingUtils . SumAbsoluteValues ( groups ,
                                                                                    pointIndex ) ;

                        if( sum == 0d )
                           {
                              continue ;
                           }

                        double             start = element . GetWidthValue ( ) ,
                                           end ;

                        // The percentage clamp also receives the full value layout and the sum,
                        // rather than the two bounds alone.
                        if( ! DrawingUtils . ClampSegmentByPercent ( ref start ,
                                                                     out end ,
                                                                     groups ,
                                                                     position ,
                                                                     pointIndex ,
                                                                     valueAxis ,
                                                                     sum ) )
                           {
                              continue ;
                           }

                        // Converts to a percentage of the point's total, then maps that onto the
                        // axis range with no low-bound shift. For example, start 20, end 50, sum
                        // 200, bounds 0..100 and OffsetY 300 give 10% → 30 and 25% → 75.
                        float              startOffset = ( float ) start * 100f
                                                         /
                                                         ( float ) sum
                                                         /
                                                         ( float ) ( valueAxis . LeftMargin ( ) - valueAxis . BottomMargin ( ) )
                                                         *
                                                         view . GetGridStyle ( ) . OffsetY ( ) ,
                                           endOffset = ( float ) end * 100f
                                                       /
                                                       ( float ) sum
                                                       /
                                                       ( float ) ( valueAxis . LeftMargin ( ) - valueAxis . BottomMargin ( ) )
                                                       *
                                                       view . GetGridStyle ( ) . OffsetY ( ) ,
                                           left ;

                        // Same direction handling as the bar layouts, so the sort key left +
                        // startOffset is baseline ± endOffset.
                        if( valueAxis . FitToPage ( ) )
                           {
                              left = baseline - ( endOffset - startOffset ) ;
                              startOffset = -startOffset ;
                           }
                        else
                           {
                              left = baseline + ( endOffset - startOffset ) ;
                           }

                        // end is stored raw, not as a percentage, so the label renderer receives
                        // the clamped value itself.
                        object [ ]         label = new object [ ]
                                                       {
                                                         element ,
                                                         top ,
                                                         left ,
                                                         startOffset ,
                                                         end
                                                       } ;

                        InsertLabelSlot ( start ,
                                          label ,
                                          labels ,
                                          valueAxis
                                        ) ;

                        System.Drawing.PointF
                                           point = ComputeOutsideLabelPoint ( view ,
                                                                              top ,
                                                                              barHeight ,
                                                                              plotTop ,
                                                                              left ,
                                                                              startOffset
                                                                            ) ;

                        points . Add ( new object [ ]
                                           {
                                             seriesIndex ,
                                             pointIndex ,
                                             point
                                           }
                                     ) ;
                     }

                  // Label records are unboxed with the same casts as in the bar layouts, so the
                  // record layout must match.
                  for( int labelIndex = 0 ; labelIndex < labels . Count ; labelIndex++ )
                     {
                        object [ ]         label = ( object [ ] ) labels [ labelIndex ] ;
                        ShapeElement       element = ( ShapeElement ) label [ 0 ] ;

                        RenderSeriesLabels ( canvas ,
                                             element ,
                                             view ,
                                             ( float ) label [ 1 ] ,
                                             barHeight ,
                                             plotTop ,
                                             ( float ) label [ 2 ] ,
                                             ( float ) label [ 3 ] ,
                                             ( double ) label [ 4 ]
                                           ) ;
                     }

                  labels . Clear ( ) ;
               }

            // Flushes every collected point once all categories are done.
            DrawLabelList ( canvas ,
                            view ,
                            points
                          ) ;
         }

      /// <summary>
      /// Time-scale form of the percentage layout: slot placement as in DrawStackedBars combined
      /// with per-point percentage scaling, drawn from the baseline its caller computed.
      /// </summary>
      private static void DrawStackedLabels
                            (
                              Canvas     canvas ,
                              ChartView  view ,
                              float      baseline ,
                              double     total
                            )
         {
            ElementList
                  series =                 view . GetDataSeries ( ) ;
            ChartLayout
                  valueAxis =              view . GetTitleBox ( ) ,
                  categoryAxis =           view . GetXAxis ( ) ;
            System.Collections.ArrayList
                  points =                 new System . Collections . ArrayList ( ) ;
            // Bounds are cast to int before unit arithmetic, matching the slot computation in the
            // bar variant.
            int
                  axisMaximum =            ( int ) categoryAxis . LeftMargin ( ) ,
                  axisMinimum =            ( int ) categoryAxis . BottomMargin ( ) ;
            ValueRange
                  unit =                   categoryAxis . PrimaryUnit ( ) ;
            // The slot count includes both ends of the category range.
            int
                  slotCount =              CellRenderer3 . GetUnitDifference ( unit ,
                                                                        axisMaximum ,
                                                                        axisMinimum ,
                                                                        view . IsDirty ( ) ) + 1 ;
            float
                  slotHeight =             view . GetGridStyle ( ) . Margin ( ) / slotCount ,
                  barHeight =              view . GetGridStyle ( ) . ComputeScale ( true , slotCount , 1 ) ,
                  plotTop =                view . GetGridStyle ( ) . PageWidth ( ) ,
                  gap =                    barHeight * view . GetSeriesDepth ( ) / 100f ;
            // The categories here, not a caller count, decide the loop length and the point-index
            // reversal.
            System.Collections.ArrayList
                  categories =             AxisScaleSolver . CollectChildLayouts
                                                             (
                                                               view . GetDataSeries ( ) . FirstGroups ( ) ,
                                                               view . IsDirty ( )
                                                             ) ;
            int
                  categoryCount =          categories . Count ;

            for( int category = 0 ; category < categoryCount ; category++ )
               {
                  System.Collections.ArrayList
                        labels =           new System . Collections . ArrayList ( ) ;
                  // Throws if a category's text is not an int; the surrounding code has no
                  // handler.
                  int
                        value =            int . Parse ( categories [ category ] . ToString ( ) ) ;

                  value = CellRenderer3 . TruncateToUnit ( unit ,
                                                           value ,
                                                           view . IsDirty ( ) ) ;

                  // The slot is the unit distance from the axis minimum after truncation. For
                  // example, slot 2, slotHeight 50 and gap 20 place the bar 110 below OffsetX.
                  int
                        slot =             CellRenderer3 . GetUnitDifference ( unit ,
                                                                        value ,
                                                                        ( int ) categoryAxis . BottomMargin ( ) ,
                                                                        view . IsDirty ( ) ) ;
                  float
                        offset =           ( float ) ( slotHeight * slot ) ,
                        top =              offset + gap / 2f ;

                  top = view . GetGridStyle ( ) . OffsetX ( ) - top ;

                  System.Collections.IList
                        groups =           series . SortedCopy ( ) ;

                  for( int groupIndex = 0 ; groupIndex < groups . Count ; groupIndex++ )
                     {
                        ChartSeriesGroup   group = ( ChartSeriesGroup ) groups [ groupIndex ] ;
                        int                seriesIndex = group . GetIndex ( ) ;
                        SampleCollection   samples = group . GetSamples ( ) ;
                        int                pointIndex = category ;

                        if( categoryAxis . FitToPage ( ) )
                           {
                              pointIndex = categoryCount - 1 - pointIndex ;
                           }

                        ShapeElement       element = samples . GetItem ( pointIndex ) ;
                        int                position = groupIndex ;

                        if( element == null
                            ||
                            element . GetIsPinned ( )
                            ||
                            element . HasContent ( ) )
                           {
                              continue ;
                           }

                        // Zero totals are skipped here before the percentage division below.
                        double             sum = DrawingUtils . SumAbsoluteValues ( groups ,
                                                                                    pointIndex ) ;

                        if( sum == 0d )
                           {
                              continue ;
                           }

                        double             start = element . GetWidthValue ( ) ,
                                           end ;

                        if( ! DrawingUtils . ClampSegmentByPercent ( ref start ,
                                                                     out end ,
                                                                     groups ,
                                                                     position ,
                                                                     pointIndex ,
                                                                     valueAxis ,
                                                                     sum ) )
                           {
                              continue ;
                           }

                        // Same percentage mapping as the clustered label layout: value*100/sum
                        // over the axis range, scaled by OffsetY, with no low-bound shift.
                        float              startOffset = ( float ) start * 100f
                                                         /
                                                         ( float ) sum
                                                         /
                                                         ( float ) ( valueAxis . LeftMargin ( ) - valueAxis . BottomMargin ( ) )
                                                         *
                                                         view . GetGridStyle ( ) . OffsetY ( ) ,
                                           endOffset = ( float ) end * 100f
                                                       /
                                                       ( float ) sum
                                                       /
                                                       ( float ) ( valueAxis . LeftMargin ( ) - valueAxis . BottomMargin ( ) )
                                                       *
                                                       view . GetGridStyle ( ) . OffsetY ( ) ,
                                           left ;

                        // A reversed value axis grows segments leftwards from the baseline and
                        // negates startOffset, keeping left + startOffset at the segment's far
                        // end.
                        if( valueAxis . FitToPage ( ) )
                           {
                              left = baseline - ( endOffset - startOffset ) ;
                              startOffset = -startOffset ;
                           }
                        else
                           {
                              left = baseline + ( endOffset - startOffset ) ;
                           }

                        object [ ]         label = new object [ ]
                                                       {
                                                         element ,
                                                         top ,
                                                         left ,
                                                         startOffset ,
                                                         end
                                                       } ;

                        InsertLabelSlot ( start ,
                                          label ,
                                          labels ,
                                          valueAxis
                                        ) ;

                        System.Drawing.PointF
                                           point = ComputeOutsideLabelPoint ( view ,
                                                                              top ,
                                                                              barHeight ,
                                                                              plotTop ,
                                                                              left ,
                                                                              startOffset
                                                                            ) ;

                        points . Add ( new object [ ]
                                           {
                                             seriesIndex ,
                                             pointIndex ,
                                             point
                                           }
                                     ) ;
                     }

                  // Labels for this slot's category are rendered in ascending far-end order.
                  for( int labelIndex = 0 ; labelIndex < labels . Count ; labelIndex++ )
                     {
                        object [ ]         label = ( object [ ] ) labels [ labelIndex ] ;
                        ShapeElement       element = ( ShapeElement ) label [ 0 ] ;

                        RenderSeriesLabels ( canvas ,
                                             element ,
                                             view ,
                                             ( float ) label [ 1 ] ,
                                             barHeight ,
                                             plotTop ,
                                             ( float ) label [ 2 ] ,
                                             ( float ) label [ 3 ] ,
                                             ( double ) label [ 4 ]
                                           ) ;
                     }

                  labels . Clear ( ) ;
               }

            DrawLabelList ( canvas ,
                            view ,
                            points
                          ) ;
         }

      /// <summary>
      /// Keeps labels sorted ascending by left + startOffset, the far-end pixel of each segment.
      /// Exact ties are decided by the sign of value and the value layout's FitToPage flag. The
      /// scan is linear, so each insert costs up to one pass over the groups already placed in this
      /// category.
      /// </summary>
      private static void InsertLabelSlot
                            (
                              double    value ,
                              object[]  label ,
                              System . Collections . ArrayList
                                        labels ,
                              ChartLayout
                                        valueAxis
                            )
         {
            valueAxis . Model ( ) ;

            // The key for the new record; for example, baseline 40 with endOffset 150 gives 190.
            float
                  labelEnd =               ( float ) label [ 2 ] + ( float ) label [ 3 ] ;

            // The first label of a category always goes in directly.
            if( labels . Count == 0 )
               {
                  labels . Add ( label ) ;

                  return ;
               }

            for( int index = 0 ; index < labels . Count ; index++ )
               {
                  object [ ]
                        other =            ( object [ ] ) labels [ index ] ;
                  float
                        otherEnd =         ( float ) other [ 2 ] + ( float ) other [ 3 ] ;

                  // Inserting before the first larger key keeps ascending order. With existing
                  // keys 100, 190 and 250, a new key of 200 is inserted at index 2.
                  if( labelEnd < otherEnd )
                     {
                        labels . Insert ( index ,
                                          label
                                        ) ;

                        return ;
                     }

                  // Exact float equality. On a normal axis a negative value goes before the equal
                  // entry and a non-negative one after it; on a reversed axis non-negative goes
                  // before. The label is placed next to the first equal entry only, not after a
                  // whole run of equal keys.
                  if( labelEnd == otherEnd )
                     {
                        bool
                              before =     valueAxis . FitToPage ( )
                                           ? value >= 0d
                                           : value < 0d ;

                        labels . Insert ( before ? index : index + 1 ,
                                          label
                                        ) ;

                        return ;
                     }

                  // Only reached when the new key exceeds this entry's key, so on the last entry
                  // the label belongs at the end.
                  if( index == labels . Count - 1 )
                     {
                        labels . Add ( label ) ;

                        return ;
                     }
               }
         }
   }
