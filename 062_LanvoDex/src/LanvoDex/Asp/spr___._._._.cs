/*
 * Keeps cells in rows, each row an ArrayList of sprᯟ cells, together with a row and cell cursor
 * and a cached bounding rectangle. Add walks the rows to the first one holding a non-sprῨ cell and
 * tests the new cell against that cell. Depending on the result, the cell is placed in that row by
 * X position, possibly merged into the row's last cell, or a new row is inserted before it; if no
 * such row exists, a new row is appended. MoveNextRow and MoveNext step the cursor and skip sprῨ
 * cells, while Save and Restore push and pop cursor pairs so that scanning methods can give the
 * caller back its cursor. Other methods drop sprῨ or marker cells and empty rows, and
 * SpacingThreshold derives a gap threshold from neighbouring cells.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

namespace LanvoDex.Asp
{
    internal class CellSelection
    {
        /// <summary>
        /// Each element is itself an ArrayList of sprᯟ cells, and rows are kept in the order Add
        /// places them.
        /// </summary>
        private readonly ArrayList rows;
        /// <summary>
        /// Both cursor indexes are -1 before the first row or cell; after MoveNext fails, cellIndex
        /// equals the row's Count.
        /// </summary>
        private int rowIndex;
        private int cellIndex;
        /// <summary>
        /// Cached union of cell rectangles; an empty value makes the Bounds getter rebuild it.
        /// </summary>
        private RectangleF bounds;
        /// <summary>
        /// Holds cursor pairs pushed by Save, row index first and cell index second, so each Save
        /// must be matched by exactly one Restore.
        /// </summary>
        private readonly Stack savedPositions;
        /// <summary>
        /// Static, so it is shared by every instance; it starts true in the static constructor,
        /// which makes Enabled false until someone sets it.
        /// </summary>
        private static bool restricted;
        private static readonly string firstMarkerTag;
        private static readonly string secondMarkerTag;
        /// <summary>
        /// Set to 0.15 in the static constructor, it is passed to sprᨻ.ᜀ for the Y line test, and
        /// half of it (0.075) is the X nudge in InsertIntoRow.
        /// </summary>
        private static readonly float tolerance;

        /*
         * Constructor.
         * 
         */
        internal CellSelection()
        {
            this.rows = new ArrayList();
            this.savedPositions = new Stack();
            // Puts the cursor before the first row; bounds stays RectangleF.Empty, so the first
            // Bounds read computes it.
            this.Reset();
        }

        /*
         * Removes the whitespace cells and the rows that are left empty.
         * Returns: A value indicating whether a row was removed.
         * 
         */
        internal bool RemoveWhitespaceCells()
        {
            bool removed = false;
            int i = 0;
            while (i < this.RowCount)
            {
                ArrayList list = this[i];
                int j = 0;
                while (j < list.Count)
                {
                    sprᯟ cell = (sprᯟ)list[j];
                    if (cell is sprῨ)
                    {
                        list.RemoveAt(j);
                        // Stepping j back cancels the j++ below, so the cell that slid into
                        // position j after RemoveAt is checked too.
                        j--;
                    }
                    j++;
                }
                if (list.Count == 0)
                {
                    this.rows.RemoveAt(i);
                    // As with j, stepping i back makes the next pass look at the row that moved
                    // into index i.
                    i--;
                    removed = true;
                }
                i++;
            }
            return removed;
        }

        /*
         * Save the index of the current selection.
         * 
         */
        internal void Save()
        {
            // Row index goes on first so that Restore, popping in reverse, gets the cell index
            // first.
            this.savedPositions.Push(this.rowIndex);
            this.savedPositions.Push(this.cellIndex);
        }

        /*
         * Restore the current selection saved by calling the Save method.
         * 
         */
        internal void Restore()
        {
            this.cellIndex = (int)this.savedPositions.Pop();
            this.rowIndex = (int)this.savedPositions.Pop();
        }

        /*
         * Add a row.
         * 
         * Parameters:
         *   cellList
         *     The cells of the new row.
         */
        internal void AddRow(ArrayList cellList)
        {
            this.rows.Add(cellList);
        }

        /*
         * Adds a cell to the selection.
         * 
         * Parameters:
         *   cell
         *     The cell to add.
         */
        internal void Add(sprᯟ cell)
        {
            this.Add(cell, false);
        }

        /*
         * Adds a cell to the selection.
         * 
         * Parameters:
         *   cell
         *     The cell to add.
         *   split
         *     A value indicating whether the cell may be joined with the last cell of its row.
         */
        internal void Add(sprᯟ cell, bool split)
        {
            // The cursor is saved, then reset and used for scanning; Restore at the end returns
            // the caller's position, although rows inserted or removed here can change what that
            // position refers to.
            this.Save();
            bool added = false;
            this.Reset();
            // The loop stops at the first row where MoveNext finds a non-sprῨ cell, because both
            // branches below set added; rows before it hold no such cell.
            while (!added && this.MoveNextRow())
            {
                if (this.MoveNext())
                {
                    // The new cell is compared only with the first non-sprῨ cell of the row, using
                    // sprᨻ.mut for compatibility and sprᨻ.ᜀ for being on the same line.
                    bool mergeable = sprᨻ.mut(cell, this.Current.ᜇ());
                    PointF location = cell.ᜂ();
                    bool sameLine = sprᨻ.ᜀ(location.Y, this.Current.ᜇ().ᜂ().Y, tolerance);
                    if (!sameLine)
                    {
                        RectangleF cellBounds = cell.ᜆ();
                        // If the Y positions fail the test with the 0.15 tolerance, it is retried
                        // on the bounds' Y values with a looser 1.5.
                        sameLine = sprᨻ.ᜀ(cellBounds.Y, this.Current.ᜇ().ᜆ().Y, 1.5);
                    }
                    if (sameLine && mergeable)
                    {
                        // The last argument is true when either the new cell or the row's first
                        // cell is sprẎ; in that case an equal X nudges the cell instead of going
                        // through InsertChecked.
                        this.InsertIntoRow(cell, split, cell is sprẎ || this.Current.ᜇ() is sprẎ);
                    }
                    else
                    {
                        ArrayList list = new ArrayList();
                        list.Add(cell);
                        // Inserting at rowIndex puts the new one-cell row before the row that was
                        // just compared.
                        this.rows.Insert(this.rowIndex, list);
                    }
                    added = true;
                }
                else
                {
                    // With no non-sprῨ cell in this row, the helper either appends to the only row
                    // or deletes this row and keeps scanning.
                    added = this.HandleRowWithoutCells(cell);
                }
            }
            if (!added)
            {
                // Reached when there are no rows, or when every row was removed or lacked a usable
                // cell.
                this.AddNewRow(cell);
            }
            // Bounds are extended even when ShiftAndInsert declined to place the cell.
            this.ExtendBounds(cell);
            this.Restore();
        }

        /*
         * Adds a range of cells to the selection.
         * 
         * Parameters:
         *   cellCollection
         *     The cells to add.
         */
        internal void AddRange(ArrayList cellCollection)
        {
            foreach (object item in cellCollection)
            {
                this.Add(item as sprᯟ);
            }
        }

        /*
         * Moves the selection cursor before the first cell of the next row.
         * Returns: Value that indicates whether there is a next row.
         * 
         */
        internal bool MoveNextRow()
        {
            // At the last row it returns false and leaves both indexes unchanged.
            if (this.rowIndex >= (this.rows.Count - 1))
            {
                return false;
            }
            this.rowIndex++;
            this.cellIndex = -1;
            return true;
        }

        /*
         * Step the selection cursor so that it points to the next cell that is not whitespace.
         * Returns: Value that indicates whether such a cell was found in the current row.
         * 
         */
        internal bool MoveNext()
        {
            if (this.rowIndex == -1)
            {
                return false;
            }
            bool hasNext;
            do
            {
                // hasNext is taken before the increment, so when the last cell is passed,
                // cellIndex ends one past the row's end. For example, a row of 2 sprῨ cells leaves
                // cellIndex at 2.
                hasNext = this.cellIndex < (((ArrayList)this.rows[this.rowIndex]).Count - 1);
                this.cellIndex++;
                if (hasNext)
                {
                    this.Current.ᜁ();
                    if (!(this.Current.ᜇ() is sprῨ))
                    {
                        return true;
                    }
                }
            }
            while (hasNext);
            return false;
        }

        /*
         * Removes a cell from the row that lies on its line.
         * 
         * Parameters:
         *   cell
         *     The cell that is removed from the selection.
         */
        internal void Remove(sprᯟ cell)
        {
            ArrayList list = null;
            int index = 0;
            while (index < this.rows.Count)
            {
                list = (ArrayList)this.rows[index];
                float y = cell.ᜂ().Y;
                PointF first = ((sprᯟ)list[0]).ᜂ();
                // Rows are matched by exact float equality between the cell's Y and the row's
                // first cell's Y, with no tolerance.
                if (y == first.Y)
                {
                    break;
                }
                index++;
            }
            if (list != null)
            {
                list.Remove(cell);
            }
        }

        /*
         * Moves the selection cursor before the first row.
         * 
         */
        internal void Reset()
        {
            this.rowIndex = -1;
            this.cellIndex = -1;
        }

        internal void Clear()
        {
            this.rows.Clear();
        }

        /*
         * Increases the boundary of selection.
         * 
         */
        internal void ExtendBounds(sprᯟ cell)
        {
            // RectangleF.IsEmpty is true when the width or height is not positive, so the first
            // cell's rectangle is taken as is.
            if (this.bounds.IsEmpty)
            {
                this.bounds = cell.ᜆ();
            }
            else
            {
                if (cell.ᜆ().Left < this.bounds.Left)
                {
                    // Growing Width by the shift before moving X keeps Right fixed. For example,
                    // bounds X 10 and Width 20 with a cell at X 5 and Right 40 become X 5 and
                    // Width 25, then Width 35 in the Right step below.
                    this.bounds.Width += this.bounds.X - cell.ᜆ().X;
                    this.bounds.X = cell.ᜆ().X;
                }
                if (cell.ᜆ().Right > this.bounds.Right)
                {
                    this.bounds.Width += cell.ᜆ().Right - this.bounds.Right;
                }
                if (cell.ᜆ().Top < this.bounds.Top)
                {
                    // Height is grown before Y moves, so Bottom stays where it was.
                    this.bounds.Height += this.bounds.Top - cell.ᜆ().Top;
                    this.bounds.Y = cell.ᜆ().Y;
                }
                if (cell.ᜆ().Bottom > this.bounds.Bottom)
                {
                    this.bounds.Height += cell.ᜆ().Bottom - this.bounds.Bottom;
                }
            }
        }

        /*
         * Recalculates the boundary of selection from all cells that are not whitespace.
         * 
         */
        internal void UpdateBounds()
        {
            RectangleF union = RectangleF.Empty;
            foreach (ArrayList list in this.rows)
            {
                foreach (sprᯟ item in list)
                {
                    if (!(item is sprῨ))
                    {
                        // The first non-sprῨ cell seeds the union even if its rectangle is empty;
                        // later cells join only when their rectangle is not empty.
                        if (union.IsEmpty)
                        {
                            union = item.ᜆ();
                        }
                        else if (!item.ᜆ().IsEmpty)
                        {
                            union = RectangleF.Union(item.ᜆ(), union);
                        }
                    }
                }
            }
            // Unlike ExtendBounds, this replaces the cached bounds instead of growing them, so it
            // can shrink after cells are removed.
            this.bounds = union;
        }

        /*
         * Removes the marker cells and the rows that are left empty.
         * 
         */
        internal bool RemoveMarkerCells()
        {
            bool removed = false;
            // Rows and cells are walked from the end, so RemoveAt never shifts an element that has
            // not been visited yet.
            int index = this.RowCount - 1;
            while (index >= 0)
            {
                ArrayList list = this[index];
                int j = list.Count - 1;
                while (j >= 0)
                {
                    // A cell is dropped when its ᜋ() value equals either marker tag set in the
                    // static constructor.
                    if (((sprᯟ)list[j]).ᜋ() == firstMarkerTag || ((sprᯟ)list[j]).ᜋ() == secondMarkerTag)
                    {
                        list.RemoveAt(j);
                    }
                    j--;
                }
                if (list.Count == 0)
                {
                    this.rows.RemoveAt(index);
                }
                else
                {
                    this[index] = list;
                }
                index--;
            }
            return removed;
        }

        private void AddNewRow(sprᯟ cell)
        {
            ArrayList list = new ArrayList();
            list.Add(cell);
            this.rows.Add(list);
        }

        private bool HandleRowWithoutCells(sprᯟ cell)
        {
            // Called when the current row has no non-sprῨ cell. If it is the only row, the cell
            // goes there and Add is done.
            bool single = this.rows.Count == 1;
            if (single)
            {
                ((ArrayList)this.rows[this.rowIndex]).Add(cell);
            }
            else
            {
                // Otherwise the row is removed and rowIndex steps back, so the next MoveNextRow
                // lands on the row that followed it.
                this.rows.RemoveAt(this.rowIndex);
                this.rowIndex--;
            }
            return single;
        }

        /// <summary>
        /// Walks the row from the cursor's current cell until the new cell's X comes before some
        /// cell and is inserted at cellIndex, ahead of that cell. If no such cell is found, the new
        /// cell is appended at the end or merged into the last cell.
        /// </summary>
        private void InsertIntoRow(sprᯟ cell, bool split, bool nudge)
        {
            while (true)
            {
                // For a sprᜪ group, each ej item is checked; if no item lies to the right, the
                // else branches are skipped and the walk moves on.
                sprᜪ group = this.Current.ᜇ() as sprᜪ;
                if (group != null)
                {
                    foreach (ej item in group)
                    {
                        if (cell.ᜂ().X < item.ᜇ().ᜂ().X)
                        {
                            ((ArrayList)this.rows[this.rowIndex]).Insert(this.cellIndex, cell);
                            return;
                        }
                    }
                }
                else if (cell.ᜂ().X < this.Current.ᜇ().ᜂ().X)
                {
                    ((ArrayList)this.rows[this.rowIndex]).Insert(this.cellIndex, cell);
                    return;
                }
                else if (sprᨻ.ᜀ(cell.ᜂ().X, this.Current.ᜇ().ᜂ().X))
                {
                    if (!nudge)
                    {
                        this.InsertChecked(cell);
                        return;
                    }
                    PointF location = cell.ᜂ();
                    // When nudge is true, the cell is moved right by tolerance / 2 (0.075) and
                    // then goes to the end of the row instead of being inserted.
                    location.X += tolerance / 2f;
                    cell.ᜀ(location);
                    break;
                }
                if (!this.MoveNext())
                {
                    break;
                }
            }
            // Reached after a nudge or when MoveNext finds no further cell.
            ArrayList row = (ArrayList)this.rows[this.rowIndex];
            bool merged = false;
            if (split)
            {
                // Merging is attempted only when split is true and both the row's last element and
                // the new cell are sprᬀ.
                sprᬀ last = row[row.Count - 1] as sprᬀ;
                sprᬀ current = cell as sprᬀ;
                if (last != null && current != null)
                {
                    merged = this.TryMerge(last, current);
                }
                if (merged)
                {
                    // A merged cell is not added to the row; previous.ᜀ(next) in TryMerge has
                    // already combined it into the last cell.
                    current.nhl();
                }
            }
            if (!merged)
            {
                row.Add(cell);
            }
        }

        /// <summary>
        /// Compares three members of two styles. Two nulls are equal and one null is unequal,
        /// because the null branch compares references.
        /// </summary>
        internal static bool AreStylesEqual(ke first, ke second)
        {
            if (first == null || second == null)
            {
                return (object)first == (object)second;
            }
            if (!(first.ᜀ() == second.ᜀ()))
            {
                return false;
            }
            if (first.ᜂ() != second.ᜂ())
            {
                return false;
            }
            return first.ᜐ() == second.ᜐ();
        }

        /// <summary>
        /// The margin is 0.5 without a style, otherwise 5% of style.ᜐ(); for a value of 12 the
        /// margin is 0.6, so the area grows by 1.2 in width and in height.
        /// </summary>
        internal static bool ContainsWithTolerance(RectangleF outer, RectangleF inner, ke style)
        {
            RectangleF area = outer;
            float margin = 0.5f;
            if (style != null)
            {
                margin = style.ᜐ() * 0.05f;
            }
            area.Inflate(margin, margin);
            return area.Contains(inner);
        }

        /// <summary>
        /// Merges only when both styles are equal and the horizontal gap is below sprᨻ.ᜀ of the
        /// style; overlapping cells give a negative gap and pass that test.
        /// </summary>
        private bool TryMerge(sprᬀ previous, sprᬀ next)
        {
            if (!AreStylesEqual(previous.ᜁ(), next.ᜁ()))
            {
                return false;
            }
            RectangleF nextBounds = next.ᜆ();
            if (!(nextBounds.Left - previous.ᜆ().Right < sprᨻ.ᜀ(previous.ᜁ())))
            {
                return false;
            }
            // A next cell that lies inside previous, without previous also lying inside it, is
            // refused.
            if (ContainsWithTolerance(previous.ᜆ(), next.ᜆ(), previous.ᜁ())
                && !ContainsWithTolerance(next.ᜆ(), previous.ᜆ(), previous.ᜁ()))
            {
                return false;
            }
            previous.ᜀ(next);
            return true;
        }

        private void InsertChecked(sprᯟ cell)
        {
            // Throws while Enabled is false, which is its state until set, so an X collision
            // without nudging fails by default.
            if (restricted)
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 6));
            }
            this.ShiftAndInsert(cell);
        }

        private void ShiftAndInsert(sprᯟ cell)
        {
            // When the cell is not shiftable, this returns without putting it in any row.
            if (!this.IsShiftable(cell))
            {
                return;
            }
            // Moves the cell right in 0.025 steps, advancing the cursor each time, until it no
            // longer collides with the current cell. If the row runs out, cellIndex equals Count
            // and Insert appends.
            while (sprᨻ.ᜀ(cell.ᜂ().X, this.Current.ᜇ().ᜂ().X))
            {
                cell.ᜀ(new PointF(cell.ᜂ().X + 0.025f, cell.ᜂ().Y));
                if (!this.MoveNext())
                {
                    break;
                }
            }
            ((ArrayList)this.rows[this.rowIndex]).Insert(this.cellIndex, cell);
        }

        private bool IsShiftable(sprᯟ cell)
        {
            if (cell is sprᳲ || cell is sprᶼ)
            {
                return false;
            }
            // sprᳲ and sprᶼ cells are never shifted; other cells are shifted only when their ᜋ()
            // value differs from the current cell's.
            return this.Current.ᜇ().ᜋ() != cell.ᜋ();
        }

        /*
         * Get a row by index.
         * Parameters:
         *   index
         *     An Int32 that specifies the index of row to get.
         * Returns: A  Cell ArrayList Object.
         *   
         */
        internal ArrayList this[int index]
        {
            get { return (ArrayList)this.rows[index]; }
            // The setter replaces the whole row at that index.
            set { this.rows[index] = value; }
        }

        /*
         * Get current selected cell.
         *   
         */
        internal ej Current
        {
            // Each read builds a new ej from the current indexes and this selection, so it
            // reflects later cursor moves only when read again.
            get { return new ej(this.rowIndex, this.cellIndex, this); }
        }

        /*
         * Gets the number of rows.
         * Returns: An Int32 that specifies the number of rows.
         *   
         */
        internal int RowCount
        {
            get { return this.rows.Count; }
        }

        /*
         * Gets the boundary of selection.
         *
         * Returns: Returns a  RectangleF structure that specifies the boundary of selection.
         *  
         */
        internal RectangleF Bounds
        {
            get
            {
                // The bounds are built only when the cache is empty. The cursor is saved and
                // restored around the full scan, and sprῨ cells are skipped because MoveNext skips
                // them.
                if (this.bounds.IsEmpty)
                {
                    this.Save();
                    this.Reset();
                    while (this.MoveNextRow())
                    {
                        while (this.MoveNext())
                        {
                            this.ExtendBounds(this.Current.ᜇ());
                        }
                    }
                    this.Restore();
                }
                return this.bounds;
            }
        }

        internal static bool Enabled
        {
            // Static and the inverse of restricted, so setting it on one instance affects every
            // instance.
            get { return !restricted; }
            set { restricted = !value; }
        }

        /*
         * Gets the gap threshold derived from the spacing between neighbouring cells of each row.
         *  
         */
        internal double SpacingThreshold
        {
            // Each pair of neighbouring cells in a row gives a gap from sprᨻ.mur, and only gaps
            // below 1.0 are kept.
            get
            {
                ArrayList list = new ArrayList();
                int item = 0;
                while (item < this.RowCount)
                {
                    ArrayList row = this[item];
                    if (row.Count > 1)
                    {
                        int n = 1;
                        while (n < row.Count)
                        {
                            sprᯟ p0 = (sprᯟ)row[n - 1];
                            sprᯟ p1 = (sprᯟ)row[n];
                            double gap = sprᨻ.mur(p0, p1);
                            if (gap < 1.0)
                            {
                                list.Add(gap);
                            }
                            n++;
                        }
                    }
                    item++;
                }
                double deviation = 0.0;
                double mean = 0.0;
                if (list.Count != 0)
                {
                    sprᩮ.ᜁ(list, out mean, out deviation);
                }
                // Gives the mean plus 1.8 times the deviation returned by sprᩮ.ᜁ; for example, a
                // mean of 0.2 and a deviation of 0.1 give 0.38, and with no kept gaps the result
                // is 0.
                return (mean + ((1.8f) * deviation));
            }
        }

        static CellSelection()
        {
            // Starting restricted means Enabled reads false until it is set to true.
            restricted = true;
            firstMarkerTag = PdfNamedAction.b("ᤸ", 8);
            secondMarkerTag = PdfNamedAction.b("㌸", 8);
            tolerance = 0.15f;
        }
    }
}
