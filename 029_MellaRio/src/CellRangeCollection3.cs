/*
 * Keeps a worksheet's list of SharedFormula entries, each covering a list of rectangular
 * RangeBounds in which FirstX..LastX are rows and FirstY..LastY are columns. Entries are appended
 * directly or after their cells are carved out of older entries, and are looked up by cell. Row,
 * column and block moves cut the affected part of each source range, translate it to a target, and
 * then either merge it back into the same entry when the source is this collection or add a copy
 * here. Split divides each entry's ranges around an inserted or deleted area and rewrites its
 * stored formula bytes, while cachedIndex is shared by CopyFrom, HasOverlap and Load.
 */
using System;
using System.Collections;

internal class CellRangeCollection3 : System.Collections.CollectionBase
{
    /// <summary>
    /// Worksheet given at construction; passed to SharedFormula copy, resize and trim calls and
    /// queried by Split, HasOverlap and Load.
    /// </summary>
    private Worksheet2 owner;
    internal Worksheet2 Owner
    {
        get
        {
            return owner ;
        }
    }
    /// <summary>
    /// -1 means nothing is cached; any other value makes HasOverlap return true without scanning.
    /// CopyFrom copies it from the source and Load resets it to -1.
    /// </summary>
    private int cachedIndex = -1;
    internal CellRangeCollection3 ( Worksheet2 worksheet )
    {
        owner = worksheet ;
    }
    /// <summary>
    /// Appends with no overlap check, so its ranges may coincide with existing entries; the
    /// returned position is Count - 1 because Add appends at the end.
    /// </summary>
    internal int Append ( SharedFormula formula )
    {
        InnerList . Add ( formula ) ;
        return Count - 1 ;
    }
    public int AppendNew ( )
    {
        SharedFormula formula = new SharedFormula ( this ) ;
        InnerList . Add ( formula ) ;
        return Count - 1 ;
    }
    /// <summary>
    /// Each incoming range is first subtracted from every existing entry, and entries left with no
    /// ranges are dropped, so older entries no longer claim those cells before the new one is
    /// added.
    /// </summary>
    public int AppendMerged ( SharedFormula formula )
    {
        for ( int index = 0 ;
        index < formula . Ranges . Count ;
        index ++ )
        {
            RangeBounds range = ( RangeBounds ) formula . Ranges [ index ] ;
            this . RemoveCovered ( range ) ;
        }

        InnerList . Add ( formula ) ;
        return Count - 1 ;
    }
    public SharedFormula this [ int index ]
    {
        get
        {
            return ( SharedFormula ) InnerList [ index ] ;
        }
    }
    public void OffsetAll ( int row , int column )
    {
        foreach ( SharedFormula formula in this )
        {
            formula . MarkRange ( row , column ) ;
        }

    }
    /// <summary>
    /// Subtracts the range from every entry in order and removes each entry whose range list
    /// becomes empty.
    /// </summary>
    public void RemoveCovered ( RangeBounds range )
    {
        for ( int index = 0 ;
        index < Count ;
        index ++ )
        {
            SharedFormula formula = this [ index ] ;
            formula . SubtractRange ( range ) ;
            if ( formula . Ranges . Count > 0 )
            {
                continue ;
            }

            // The post-decrement removes the current entry and steps back one, so the loop's
            // increment lands on the entry that slid into this slot instead of skipping it.
            RemoveAt ( index -- ) ;
        }

    }
    /// <summary>
    /// Like RemoveCovered, but kept is trimmed too and is never removed, even when its range list
    /// ends up empty.
    /// </summary>
    internal void RemoveExcept ( RangeBounds range , SharedFormula kept )
    {
        for ( int index = 0 ;
        index < Count ;
        index ++ )
        {
            SharedFormula formula = this [ index ] ;
            formula . SubtractRange ( range ) ;
            // Casting to object forces a reference comparison, so only the very instance passed in
            // is spared.
            if ( ( object ) formula == ( object ) kept )
            {
                continue ;
            }

            if ( formula . Ranges . Count > 0 )
            {
                continue ;
            }

            RemoveAt ( index -- ) ;
        }

    }
    /// <summary>
    /// Builds a one-cell range and returns the first entry whose range contains it only if that
    /// range is exactly this cell. Otherwise it returns a new entry copied from the containing one
    /// but limited to the cell, or, when nothing contains it, a new entry holding just the cell.
    /// New entries are not appended to the list.
    /// </summary>
    public SharedFormula FindOrCreate ( int row , int column )
    {
        RangeBounds cell = default ( RangeBounds ) ;
        cell . FirstX = row ;
        cell . LastX = row ;
        cell . FirstY = column ;
        cell . LastY = column ;
        int index = 0 ;
        for ( ;
        index < Count ;
        index ++ )
        {
            SharedFormula formula = this [ index ] ;
            for ( int rangeIndex = 0 ;
            rangeIndex < formula . Ranges . Count ;
            rangeIndex ++ )
            {
                RangeBounds range = ( RangeBounds ) formula . Ranges [ rangeIndex ] ;
                if ( row < range . FirstX )
                {
                    continue ;
                }

                if ( row > range . LastX )
                {
                    continue ;
                }

                if ( column < range . FirstY )
                {
                    continue ;
                }

                if ( column > range . LastY )
                {
                    continue ;
                }

                // A containing range whose first and last row and column are equal can only be the
                // cell itself.
                if ( range . FirstX == range . LastX && range . FirstY == range . LastY )
                {
                    return formula ;
                }

                SharedFormula part = new SharedFormula ( this ) ;
                part . CopyForRange ( formula , cell , Owner , null ) ;
                return part ;
            }

        }

        SharedFormula created = new SharedFormula ( this ) ;
        created . Ranges . Add ( cell ) ;
        return created ;
    }

    /// <summary>
    /// Each source entry is deep-copied into a new entry bound to this collection and appended in
    /// source order; the cached index is carried over as well.
    /// </summary>
    internal void CopyFrom ( CellRangeCollection3 source )
    {
        for ( int index = 0 ;
        index < source . Count ;
        index ++ )
        {
            SharedFormula original = source [ index ] ;
            SharedFormula copy = new SharedFormula ( this ) ;
            copy . DeepCopyFrom ( original ) ;
            this . Append ( copy ) ;
        }

        cachedIndex = source . cachedIndex ;
    }
    /// <summary>
    /// The out values are overwritten on each pass and never returned, so only what GetRangeBounds
    /// does inside each entry matters.
    /// </summary>
    private void RefreshBounds ( )
    {
        int firstRow = 0 , firstColumn = 0 ;
        foreach ( SharedFormula formula in this )
        {
            formula . GetRangeBounds ( out firstRow , out firstColumn ) ;
        }

    }
    /// <summary>
    /// For each source range, CutRowSlice yields the part lying in the count rows from start, or
    /// null. That part is moved to begin at row target with its height and columns unchanged.
    /// </summary>
    internal void RebaseRows ( CellRangeCollection3 source , int start , int target , int count , PropertyBag properties )
    {
        this . RefreshBounds ( ) ;
        for ( int index = 0 ;
        index < source . Count ;
        index ++ )
        {
            SharedFormula formula = source [ index ] ;
            // The bound is fixed at the starting count, so ranges merged into the same list during
            // the loop do not extend it.
            int rangeCount = formula . Ranges . Count ;
            for ( int rangeIndex = 0 ;
            rangeIndex < rangeCount ;
            rangeIndex ++ )
            {
                RangeBounds range = ( RangeBounds ) formula . Ranges [ rangeIndex ] ;
                object slice = RangeUtilities . CutRowSlice ( range , start , count ) ;
                if ( slice == null )
                {
                    continue ;
                }

                RangeBounds cut = ( RangeBounds ) slice ;
                RangeBounds moved = default ( RangeBounds ) ;
                moved . FirstX = target ;
                moved . FirstY = cut . FirstY ;
                // Keeps the slice height: a cut over rows 5..7 with target 20 gives rows 20..22.
                moved . LastX = cut . LastX - cut . FirstX + moved . FirstX ;
                moved . LastY = cut . LastY ;
                // When moving within this collection, the moved range joins the entry it came from
                // instead of becoming a separate entry.
                if ( source == this )
                {
                    RangeUtilities . MergeRange ( formula . Ranges , moved ) ;
                    continue ;
                }

                SharedFormula copy = new SharedFormula ( this ) ;
                copy . CopyForRange ( formula , moved , owner , properties ) ;
                // InnerList.Add skips CollectionBase's OnInsert and OnValidate hooks, as do the
                // other direct InnerList calls here.
                InnerList . Add ( copy ) ;
            }

        }

    }
    /// <summary>
    /// Column counterpart of RebaseRows: CutColumnSlice picks the part in the count columns from
    /// start, and that part is moved to begin at column target with its rows unchanged.
    /// </summary>
    internal void RebaseColumns ( CellRangeCollection3 source , int start , int target , int count , PropertyBag properties )
    {
        this . RefreshBounds ( ) ;
        for ( int index = 0 ;
        index < source . Count ;
        index ++ )
        {
            SharedFormula formula = source [ index ] ;
            int rangeCount = formula . Ranges . Count ;
            for ( int rangeIndex = 0 ;
            rangeIndex < rangeCount ;
            rangeIndex ++ )
            {
                RangeBounds range = ( RangeBounds ) formula . Ranges [ rangeIndex ] ;
                object slice = RangeUtilities . CutColumnSlice ( range , start , count ) ;
                if ( slice == null )
                {
                    continue ;
                }

                RangeBounds cut = ( RangeBounds ) slice ;
                RangeBounds moved = default ( RangeBounds ) ;
                moved . FirstX = cut . FirstX ;
                moved . LastX = cut . LastX ;
                moved . FirstY = target ;
                // A cut over columns 3..4 with target 10 gives columns 10..11.
                moved . LastY = cut . LastY - cut . FirstY + target ;
                if ( source == this )
                {
                    RangeUtilities . MergeRange ( formula . Ranges , moved ) ;
                    continue ;
                }

                SharedFormula copy = new SharedFormula ( this ) ;
                copy . CopyForRange ( formula , moved , owner , properties ) ;
                InnerList . Add ( copy ) ;
            }

        }

    }
    /// <summary>
    /// Moves the part of each source range that overlaps from by the offset between the top-left
    /// corners of from and to; skip returns before anything changes.
    /// </summary>
    internal void Relocate ( CellRangeCollection3 source , RangeBounds from , RangeBounds to , PropertyBag properties , bool skip )
    {
        if ( skip )
        {
            return ;
        }

        this . RefreshBounds ( ) ;
        for ( int index = 0 ;
        index < source . Count ;
        index ++ )
        {
            SharedFormula formula = source [ index ] ;
            int rangeCount = formula . Ranges . Count ;
            for ( int rangeIndex = 0 ;
            rangeIndex < rangeCount ;
            rangeIndex ++ )
            {
                RangeBounds range = ( RangeBounds ) formula . Ranges [ rangeIndex ] ;
                object overlap = RangeUtilities . IntersectRanges ( range , from ) ;
                if ( overlap == null )
                {
                    continue ;
                }

                RangeBounds cut = ( RangeBounds ) overlap ;
                RangeBounds moved = default ( RangeBounds ) ;
                // With from at row 10, column 2 and to at row 30, column 5, an overlap over rows
                // 12..13 and columns 2..4 becomes rows 32..33 and columns 5..7.
                moved . FirstX = cut . FirstX - from . FirstX + to . FirstX ;
                moved . FirstY = cut . FirstY - from . FirstY + to . FirstY ;
                moved . LastX = cut . LastX - cut . FirstX + moved . FirstX ;
                moved . LastY = cut . LastY - cut . FirstY + moved . FirstY ;
                if ( source == this )
                {
                    RangeUtilities . MergeRange ( formula . Ranges , moved ) ;
                    continue ;
                }

                SharedFormula copy = new SharedFormula ( this ) ;
                copy . CopyForRange ( formula , moved , owner , properties ) ;
                InnerList . Add ( copy ) ;
            }

        }

    }
    /// <summary>
    /// For each entry with ranges, the RangeUtilities helper chosen by kind splits its ranges into
    /// kept and moved lists around area and count. The entry's formula bytes are then rewritten for
    /// each part, and a part that must stand alone becomes a new entry.
    /// </summary>
    internal void Split ( RangeBounds area , int count , ChangeKind kind , Worksheet2 sheet , bool flag )
    {
        WorkbookContext records = owner . Records ( ) ;
        int index = 0 ;
        for ( ;
        index < Count ;
        index ++ )
        {
            SharedFormula formula = this [ index ] ;
            if ( formula . Ranges == null )
            {
                continue ;
            }

            if ( formula . Ranges . Count == 0 )
            {
                continue ;
            }

            int firstRow , firstColumn ;
            // The start cell is read before the ranges are replaced, so the kept part's bytes are
            // rewritten relative to the original start.
            formula . GetRangeBounds ( out firstRow , out firstColumn ) ;
            // Validity is read before the ranges change; it decides whether the parts may be
            // separated.
            bool valid = formula . IsValid ( ) ;
            ArrayList kept = new ArrayList ( ) ;
            ArrayList moved = new ArrayList ( ) ;
            switch ( kind )
            {
                case ChangeKind . DeleteRows :
                RangeUtilities . ForEachSplitRange ( formula . Ranges , records . GetWorkbook ( ) . IsPendingState ( ) , area , count , kept , moved ) ;
                break ;
                case ChangeKind . InsertColumns :
                RangeUtilities . ForEachShiftedRange ( formula . Ranges , records . GetWorkbook ( ) . IsPendingState ( ) , area , count , kept , moved ) ;
                break ;
                case ChangeKind . DeleteColumns :
                RangeUtilities . ForEachShiftedRowRange ( formula . Ranges , records . GetWorkbook ( ) . IsPendingState ( ) , area , count , kept , moved ) ;
                break ;
                case ChangeKind . InsertRows :
                RangeUtilities . ForEachSplitRangeBlock ( formula . Ranges , records . GetWorkbook ( ) . IsPendingState ( ) , area , count , kept , moved ) ;
                break ;
            }

            // An entry that is not valid keeps all its ranges, kept first and then moved, and its
            // bytes are rewritten once from the original start.
            if ( ! valid )
            {
                formula . Ranges . Clear ( ) ;
                formula . Ranges . AddRange ( kept ) ;
                formula . Ranges . AddRange ( moved ) ;
                ShiftFormulaBytes ( false , formula , area , count , kind , sheet , flag , firstRow , firstColumn ) ;
                continue ;
            }

            formula . Ranges . Clear ( ) ;
            if ( kept . Count != 0 )
            {
                formula . Ranges . AddRange ( kept ) ;
                ShiftFormulaBytes ( false , formula , area , count , kind , sheet , flag , firstRow , firstColumn ) ;
            }

            if ( moved . Count == 0 )
            {
                continue ;
            }

            // When both parts exist, the moved ranges go to a copy taken after the kept part's
            // bytes were rewritten. When kept is empty, the entry itself takes the moved ranges.
            if ( kept . Count != 0 )
            {
                SharedFormula copy = new SharedFormula ( this ) ;
                copy . CopyFrom ( formula ) ;
                formula = copy ;
                // Inserting at index puts the copy before the original, which slides to index + 1.
                // The increment here and the loop's own increment then step past both entries.
                InnerList . Insert ( index , formula ) ;
                index ++ ;
            }

            formula . Ranges . AddRange ( moved ) ;
            // The moved part's start cell is read again from its own ranges before its bytes are
            // rewritten.
            int [ ] firstCell = formula . GetFirstCell ( ) ;
            firstRow = firstCell [ 0 ] ;
            firstColumn = firstCell [ 1 ] ;
            ShiftFormulaBytes ( true , formula , area , count , kind , sheet , flag , firstRow , firstColumn ) ;
        }

    }
    /// <summary>
    /// Rewrites the entry's byte arrays across their full length through
    /// SerializerDispatch.WriteStage. The current start is passed together with the given start,
    /// and when shiftStart is set the current start is first moved by count according to kind.
    /// </summary>
    private void ShiftFormulaBytes ( bool shiftStart , SharedFormula formula , RangeBounds area , int count , ChangeKind kind , Worksheet2 sheet , bool flag , int firstRow , int firstColumn )
    {
        int row = firstRow ;
        int column = firstColumn ;
        if ( shiftStart )
        {
            // For InsertRows with count 3 and a first row of 10, row becomes 13 while firstRow
            // stays 10; the deletes subtract instead.
            switch ( kind )
            {
                case ChangeKind . DeleteRows :
                row -= count ;
                break ;
                case ChangeKind . InsertColumns :
                column += count ;
                break ;
                case ChangeKind . DeleteColumns :
                column -= count ;
                break ;
                case ChangeKind . InsertRows :
                row += count ;
                break ;
            }

        }

        if ( formula . TextBytes != null )
        {
            byte [ ] text = formula . TextBytes ;
            SerializerDispatch . WriteStage ( area , count , kind , sheet , flag , text , 0 , text . Length - 1 , row , column , firstRow , firstColumn ) ;
            // The array is passed to WriteStage and the same reference is then assigned back
            // through the property.
            formula . TextBytes = text ;
        }

        // Formula bytes are rewritten only when Mode is None or Final; text bytes are rewritten in
        // every mode whenever present.
        if ( ( formula . Mode == PhaseKind . None || formula . Mode == PhaseKind . Final ) && formula . FormulaBytes != null )
        {
            byte [ ] data = formula . FormulaBytes ;
            SerializerDispatch . WriteStage ( area , count , kind , sheet , flag , data , 0 , data . Length - 1 , row , column , firstRow , firstColumn ) ;
            formula . FormulaBytes = data ;
        }

    }
    /// <summary>
    /// A zero count returns early; otherwise each entry gets AdjustRows with the owning worksheet.
    /// </summary>
    internal void ResizeAll ( int start , int count )
    {
        if ( count != 0 )
        {
            foreach ( SharedFormula formula in this )
            {
                formula . AdjustRows ( start , count , owner ) ;
            }

        }

    }
    /// <summary>
    /// A zero count returns early; otherwise each entry gets RemoveRows with the owning worksheet.
    /// </summary>
    internal void TrimAll ( int start , int count )
    {
        if ( count != 0 )
        {
            foreach ( SharedFormula formula in this )
            {
                formula . RemoveRows ( start , count , owner ) ;
            }

        }

    }
    internal int CachedIndex
    {
        get
        {
            return cachedIndex ;
        }
        set
        {
            cachedIndex = value ;
        }
    }
    /// <summary>
    /// True when an index is cached. Otherwise it checks whether the cell parsed from the
    /// worksheet's Filter() value lies inside any range of an entry that needs recalculation and
    /// whose ValueKind is Right. An empty collection returns false.
    /// </summary>
    internal bool HasOverlap
    {
        get
        {
            if ( cachedIndex != - 1 )
            {
                return true ;
            }

            if ( Count == 0 )
            {
                return false ;
            }

            int row = 0 ;
            int column = 0 ;
            // ParseCellAddress fills row and column from the filter text, and they are compared
            // against range rows and columns in the same way as in FindOrCreate.
            FormatDetector . ParseCellAddress ( owner . Filter ( ) , out row , out column ) ;
            foreach ( SharedFormula formula in this )
            {
                if ( ! formula . NeedsRecalculation )
                {
                    continue ;
                }

                if ( formula . ValueKind != HorizontalAlign . Right )
                {
                    continue ;
                }

                ArrayList ranges = formula . Ranges ;
                if ( ranges == null )
                {
                    continue ;
                }

                if ( ranges . Count == 0 )
                {
                    continue ;
                }

                foreach ( RangeBounds range in ranges )
                {
                    if ( row < range . FirstX )
                    {
                        continue ;
                    }

                    if ( row > range . LastX )
                    {
                        continue ;
                    }

                    if ( column < range . FirstY )
                    {
                        continue ;
                    }

                    if ( column > range . LastY )
                    {
                        continue ;
                    }

                    return true ;
                }

            }

            return false ;
        }
    }
    /// <summary>
    /// Reads a 32-bit index at byte offset 10 in the machine's byte order, so data needs at least
    /// 14 bytes or BitConverter throws. A value of -1 leaves everything unchanged; any other value
    /// removes that position from the worksheet's Sorting() list and clears the cached index.
    /// </summary>
    internal void Load ( byte [ ] data )
    {
        int index = System . BitConverter . ToInt32 ( data , 10 ) ;
        if ( index == - 1 )
        {
            return ;
        }

        owner . Sorting ( ) . RemoveAt ( index ) ;
        cachedIndex = - 1 ;
    }
    /// <summary>
    /// Returns true at the first entry that has formula text and false for an empty list or when
    /// none has any. GetRangeBounds runs on each entry before the check, and its out values are
    /// unused.
    /// </summary>
    internal bool AllValid ( )
    {
        for ( int index = 0 ;
        index < Count ;
        index ++ )
        {
            int firstRow , firstColumn ;
            this [ index ] . GetRangeBounds ( out firstRow , out firstColumn ) ;
            if ( this [ index ] . HasFormulaText ( ) )
            {
                return true ;
            }

        }

        return false ;
    }
}
