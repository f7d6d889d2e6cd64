/*
 * Collects a field's result text as an ordered list of segments, each holding its text and the
 * character offsets it covers in the joined result. The constructor records where the field starts
 * and ends among its owner's child objects as paragraph-and-index pairs. AppendText and
 * AppendSegment work out each new segment's offsets from the text built so far. ResolveRange maps
 * a segment's offsets back to FieldPositions using the positions stored by AppendSegment. Length
 * is cached and updated on each append, and Dispose clears the segment and type lists and drops
 * the field.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Documents;


    internal class FieldResultCollector : IDisposable
    {
        #region Fields

        /// <summary>
        /// Segments sit in append order with contiguous offsets: each one's yna equals the previous
        /// one's ymz.
        /// </summary>
        internal List<ResultSegment> segments = new List<ResultSegment>();
        /// <summary>
        /// Gets one entry per AppendText call only, so its indexes match segments only when
        /// AppendText is the sole caller.
        /// </summary>
        List<int> segmentTypes = new List<int>();
        Field field;
        private FieldPosition startPosition;
        private FieldPosition endPosition;
        /// <summary>
        /// Gets one entry per AppendSegment call; ResolveRange reads it at the same index as
        /// segments, so the two line up only when segments come from AppendSegment.
        /// </summary>
        internal List<FieldPosition> segmentPositions = new List<FieldPosition>();
        /// <summary>
        /// int.MinValue marks the length as not yet computed; Length builds the text once to fill
        /// it.
        /// </summary>
        int cachedLength = int.MinValue;
        /// <summary>
        /// Read and written only through IsDirty; nothing here sets it.
        /// </summary>
        bool isDirty;

        #endregion

        #region Properties
        /// <summary>
        /// End position.
        /// </summary>
        public FieldPosition EndPosition
        {
            get
            {
                return this.endPosition;
            }
            internal set
            {
                this.endPosition = value;
            }
        }

        public bool IsDirty
        {
            get { return isDirty; }
            set { isDirty = value; }
        }

        public string BuildText
        {
            get
            {
                // Joins the ynb text of every segment and refreshes cachedLength as a side effect;
                // segments "ab" and "cde" give "abcde" and a cached length of 5.
                StringBuilder sb = new StringBuilder();
                foreach (ResultSegment e in this.segments)
                {
                    sb.Append(e.ynb);
                }
                this.cachedLength = sb.Length;
                return sb.ToString();
            }
        }

        public int Length
        {
            get
            {
                if (this.cachedLength == int.MinValue)
                    this.cachedLength = this.BuildText.Length;
                return this.cachedLength;
            }
        }

        public FieldPosition StartPosition
        {
            get
            {
                return startPosition;
            }
            internal set
            {
                startPosition = value;
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldResultCollector"/> class.
        /// </summary>
        /// <param name="field">The field.</param>
        public FieldResultCollector(Field field)
        {
            if (field == null)
                throw new ArgumentNullException("field");

            this.field = field;

            ICompositeObject par =
                field.Owner as ICompositeObject;

            // When the owner is not composite, the start and end positions keep their default
            // values.
            if (par == null)
                return;

            int start = par.ChildObjects.IndexOf(field);
            int paraIndex = -1;
            // paraIndex stays -1 when the owner has no owner of its own.
            if (field.Owner.Owner != null)
            {
                paraIndex = (field.Owner.Owner as ICompositeObject).ChildObjects.IndexOf(field.Owner);
            }
            this.startPosition = new FieldPosition(paraIndex, start);

            // The end index is first looked up among the same children as the start.
            int end = par.ChildObjects.IndexOf(field.Range.jda());
            int endParaIndex = -1;
            // A ParagraphBase end shares the start's paragraph index; a Paragraph end is instead
            // located by field.End among its items, with the paragraph's own index in its owner;
            // any other kind leaves endParaIndex at -1.
            if (field.Range.jda() is ParagraphBase)
            {
                endParaIndex = paraIndex;
            }
            else if (field.Range.jda() is Paragraph)
            {
                Paragraph para = field.Range.jda() as Paragraph;
                end = para.Items.IndexOf(field.End);
                endParaIndex = para.Owner.ChildObjects.IndexOf(para);
            }
            this.endPosition = new FieldPosition(endParaIndex, end);
        }

        #region IDisposable Members

        /// <summary>
        /// Releases all resources used by this <see cref="FieldResultCollector"/> object.
        /// </summary>
        public void Dispose()
        {
            // Once the lists are null, appending or building text can no longer be used;
            // segmentPositions is not cleared here.
            if (this.segments != null)
            {
                this.segments.Clear();
                this.segments = null;
            }
            if (this.field != null)
                this.field = null;

            if (this.segmentTypes != null)
            {
                this.segmentTypes.Clear();
                this.segmentTypes = null;
            }
            
        }

        #endregion

        /// <summary>
        /// Add an new text run with the run's range type.
        /// </summary>
        /// <param name="text">Text content.</param>
        /// <param name="type">Range index.</param>
        public void AppendText(string text, int type)
        {
            // Offsets come from the text so far: after "ab", appending "cde" gives yna 2 and ymz
            // 5. BuildText rebuilds the whole string on every append.
            ResultSegment e = new ResultSegment();
            e.ynb = text;
            e.yna = this.BuildText.Length;
            e.ymz= e.yna + text.Length;
            this.segments.Add(e);
            // Records a type but no position, so segmentPositions does not grow here.
            this.segmentTypes.Add(type);
            this.cachedLength = e.ymz;
        }

        /// <summary>
        /// Add a new text run for the run with the field character range type.
        /// </summary>
        /// <param name="text">Text content.</param>
        /// <param name="fieldStartCharPos">Field character position.</param>
        public void AppendSegment(string text, FieldPosition fieldStartCharPos)
        {
            ResultSegment e = new ResultSegment();
            e.ynb = text;
            e.yna = this.BuildText.Length;
            e.ymz = e.yna + text.Length;
            this.segments.Add(e);
            // Records a position but no type.
            this.segmentPositions.Add(fieldStartCharPos);
            this.cachedLength = e.ymz;
        }

        /// <summary>
        /// Gets the field range covered by the segment.
        /// </summary>
        /// <param name="text">The source run.</param>
        public FieldRange ResolveRange(ResultSegment text)
        {
            return ResolveRange(text, this);
        }


        internal FieldRange ResolveRange(ResultSegment text, FieldResultCollector collector)
        {
            // When text.ync() is true, an empty FieldRange is returned, with HasStart false.
            if (text.ync())
                return default(FieldRange);

            FieldRange location = default(FieldRange);
            ResultSegment target = text.ynd();
            bool found = false;
            int foundIndex = -1;
            int length = collector.segments.Count;

            // End gets the leading edge and Start the tail edge. Example: segments [0,3) and
            // [3,7), target 4 to 7. At index 1, End is that segment's position passed through ynr
            // with offset 1. The tail 7 equals the last segment's end, and foundIndex is the last
            // index, so Start copies End.
            for (int i = 0; i < length; i++)
            {
                ResultSegment run = collector.segments[i];

                // Locate the segment holding the leading edge
                if (!found && target.yna >= run.yna && target.yna < run.ymz)
                {
                    FieldPosition position = collector.segmentPositions[i];
                    // The offset inside the segment is the target's start minus the segment's
                    // start.
                    position.ynr(target.yna - collector.segments[i].yna);
                    location.End = position;
                    foundIndex = i;
                    found = true;
                }

                // Segments before the one holding the leading edge are skipped.
                if (!found)
                    continue;

                // The tail edge must lie within this segment
                if (target.ymz <= run.yna || target.ymz > run.ymz)
                    continue;

                // A tail inside a non-final segment takes that segment's position. A tail exactly
                // at its end takes the next segment's position. A match in the last segment reuses
                // End. Any other case falls back to this instance's endPosition, even when another
                // collector is passed in.
                if (i < length - 1 && target.ymz < run.ymz)
                {
                    location.Start = collector.segmentPositions[i];
                }
                else if (i < length - 1 && target.ymz == run.ymz)
                {
                    location.Start = collector.segmentPositions[i + 1];
                }
                else if (foundIndex == length - 1)
                {
                    location.Start = location.End;
                }
                else
                {
                    location.Start = this.endPosition;
                }
            }

            // If no segment contains the target's start, the range comes back unset.
            return location;
        }

    }

    /// <summary>
    /// Pairs two FieldPositions; HasStart turns true once either Start or End is assigned.
    /// </summary>
    internal struct FieldRange
    {
        private FieldPosition start;
        private FieldPosition end;
        private bool hasStart;
        public FieldPosition Start
        {
            get
            {
                return this.start;
            }
            set
            {
                this.start = value;
                this.hasStart = true;
            }
        }

        public FieldPosition End
        {
            get
            {
                return this.end;
            }
            set
            {
                this.end = value;
                // Assigning End also sets hasStart.
                this.hasStart = true;
            }
        }

        public bool HasStart
        {
            get { return this.hasStart; }
        }
    }
