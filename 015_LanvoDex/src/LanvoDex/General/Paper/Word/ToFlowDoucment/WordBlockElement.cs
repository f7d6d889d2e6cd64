/*
 * Groups the text elements of one block on a page, with separate superscript and subscript lists,
 * and caches a combined bounding rectangle and a font style that is computed on first read.
 * Elements arrive through the constructors, IsTo merges and AddSuperscript/AddSubscript. Each of
 * these paths calls CalculateWordBBounds, so the cached bounds field follows every change in
 * membership. The constructors and a successful merge also reset the font style to Undefined, so
 * the FontStyle getter computes it again. Export writes the main block and then each script list
 * with its own paragraph mode. MplusS turns the block into an ordered list of joined text runs and
 * numeric label markings, built from the sorted list that ScriptIdentificationMode produces.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Collections;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment
{
    /// <summary>
    /// The block's own items are its baseline text; superscript and subscript pieces live in two
    /// extra lists that widen the bounds and take part in Text, Export and MplusS.
    /// </summary>
    class WordBlockElement : WordPageElement
    {
        /// <summary>
        /// Bounds are recalculated after every single Add, so after the loop they cover all copied
        /// items; with zero items CalculateWordBBounds is never called.
        /// </summary>
        internal WordBlockElement(WordPageElement e)
        {
            for (int i = 0; i < e.Count; i++) {
                this.Add(e[i]);
                CalculateWordBBounds();
            }
            // Undefined marks the font style as not yet computed, so the FontStyle getter fills it
            // on first read.
            this.text_fontStyle = PageElement.FontStyle.Undefined;
        }
        /// <summary>
        /// Only each line's Tag is kept; the line wrapper is disposed here, so the caller gives up
        /// the lines it passes in.
        /// </summary>
        internal WordBlockElement(WordLineCollection list) {
            foreach (WordLineElement element in list) {
                Add(element.Tag);
                element.Dispose();
                CalculateWordBBounds();
            }
            this.text_fontStyle = PageElement.FontStyle.Undefined;
        }
        internal WordBlockElement(ArrayList list) : base(list) {
            CalculateWordBBounds();
            this.text_fontStyle = PageElement.FontStyle.Undefined;
        }
        internal WordBlockElement(WPTextElement t) : base(t) {
            CalculateWordBBounds();
            this.text_fontStyle = PageElement.FontStyle.Undefined;
        }

        /// <summary>
        /// Order is main block, then subscripts, then superscripts; each script list is exported
        /// and then tagged with its own bounds and mode.
        /// </summary>
        internal override void Export(ExportContext context)
        {
            base.Export(context);
            ParagraphExportMode.Export(context, Bounds, ParagraphExportMode.Block);
            if (hasSubscript) {
                subscriptList.Export(context);
                ParagraphExportMode.Export(context, subscriptList.Bounds, ParagraphExportMode.Subscript);
            }
            if (hasSuperscript) {
                superscriptList.Export(context);
                ParagraphExportMode.Export(context, superscriptList.Bounds, ParagraphExportMode.Superscript);
            }
        }

        /// <summary>
        /// Merges t into this block and returns whether t had a type it accepts. Text elements and
        /// label markings go to the base merge, whose result is not used, so that branch always
        /// returns true. A block is tested before a plain page element because a block is also a
        /// WordPageElement, and the page branch would not carry over its script lists.
        /// </summary>
        internal override bool IsTo(WordElement t)
        {
            bool merged = true;
            if (t is WPTextElement || t is Numeric_label_marking) {
                base.IsTo(t);
            }
            else {
                WordBlockElement l = t as WordBlockElement;
                if (l != null) {
                    for (int i = 0; i < l.Count; i++) {
                        Add(l[i]);
                    }
                    // The other block's script pieces are routed through
                    // AddSubscript/AddSuperscript, so the flags and the lists are set up here as
                    // well.
                    if (l.hasSubscript) {
                        for (int i = 0; i < l.subscriptList.Count; i++) {
                            AddSubscript(l.subscriptList[i]);
                        }
                    }
                    if (l.hasSuperscript) {
                        for (int i = 0; i < l.superscriptList.Count; i++) {
                            AddSuperscript(l.superscriptList[i]);
                        }
                    }
                }
                else {
                    WordPageElement page = t as WordPageElement;
                    if (page != null) {
                        foreach (WordLineElement element in page) {
                            Add(element.Tag);
                        }
                    }
                    else {
                        WordLineGroup group = t as WordLineGroup;
                        if (group != null) {
                            foreach (WordLineElement element in group) {
                                Add(element.Tag);
                            }
                        }
                        else {
                            // Any other type is rejected; nothing was added, so bounds and font
                            // style are left as they are.
                            merged = false;
                        }
                    }
                }
            }

            if (merged) {
                CalculateWordBBounds();
                this.text_fontStyle = PageElement.FontStyle.Undefined;
            }
            return merged;
        }

        /// <summary>
        /// Adds one piece to the superscript list and creates the list on first use. A block
        /// argument is flattened: its main items and both of its script lists all become
        /// superscript items here, so their own script roles are lost. Any other element type
        /// throws InvalidOperationException.
        /// </summary>
        internal void AddSuperscript(WordElement t)
        {
            hasSuperscript = true;
            if (superscriptList == null) {
                superscriptList = new WordPageElement();
            }
            if (t is WPTextElement) {
                superscriptList.Add(t);
            }
            else if (t is WordBlockElement) {
                WordBlockElement l = (WordBlockElement)t;
                for (int i = 0; i < l.Count; i++) {
                    superscriptList.Add(l[i]);
                }
                if (l.hasSubscript) {
                    for (int i = 0; i < l.subscriptList.Count; i++) {
                        superscriptList.Add(l.subscriptList[i]);
                    }
                }
                if (l.hasSuperscript) {
                    for (int i = 0; i < l.superscriptList.Count; i++) {
                        superscriptList.Add(l.superscriptList[i]);
                    }
                }
            }
            else {
                throw new InvalidOperationException("");
            }
            CalculateWordBBounds();
        }

        /// <summary>
        /// Works like AddSuperscript for the subscript list; a block argument is flattened the same
        /// way, and its superscripts become subscripts too.
        /// </summary>
        internal void AddSubscript(WordElement t)
        {
            hasSubscript = true;
            if (subscriptList == null) {
                subscriptList = new WordPageElement();
            }
            if (t is WPTextElement) {
                subscriptList.Add(t);
            }
            else if (t is WordBlockElement) {
                WordBlockElement l = (WordBlockElement)t;
                for (int i = 0; i < l.Count; i++) {
                    subscriptList.Add(l[i]);
                }
                if (l.hasSubscript) {
                    for (int i = 0; i < l.subscriptList.Count; i++) {
                        subscriptList.Add(l.subscriptList[i]);
                    }
                }
                if (l.hasSuperscript) {
                    for (int i = 0; i < l.superscriptList.Count; i++) {
                        subscriptList.Add(l.superscriptList[i]);
                    }
                }
            }
            else {
                throw new InvalidOperationException("");
            }
            CalculateWordBBounds();
        }

        /// <summary>
        /// Starts from the rectangle WordBBounds returns and grows it to cover the scripts.
        /// Superscripts can move only the top edge up and subscripts only the bottom edge down;
        /// both can widen the left and right edges. Example: main Y=10, Height=20 (bottom 30) and a
        /// superscript with top 6 give Height 24 and Y 6, so the bottom stays at 30.
        /// </summary>
        void CalculateWordBBounds()
        {
            base.RecalculateBounds();
            this.bounds = WordBBounds();
            if (hasSuperscript) {
                for (int i = 0; i < superscriptList.Count; i++) {
                    if (this.bounds.Top > superscriptList[i].Bounds.Top) {
                        this.bounds.Height += this.bounds.Top - superscriptList[i].Bounds.Top;
                        this.bounds.Y = superscriptList[i].Bounds.Y;
                    }
                    // Adding the left shift to the width and then moving X keeps the right edge
                    // fixed. Example: Left 50, Width 100, script left 40 gives Width 110, X 40,
                    // right still 150.
                    if (this.bounds.Left > superscriptList[i].Bounds.Left) {
                        this.bounds.Width += this.bounds.Left - superscriptList[i].Bounds.Left;
                        this.bounds.X = superscriptList[i].Bounds.X;
                    }
                    if (this.bounds.Right < superscriptList[i].Bounds.Right) {
                        this.bounds.Width += superscriptList[i].Bounds.Right - this.bounds.Right;
                    }
                }
            }
            if (hasSubscript) {
                for (int i = 0; i < subscriptList.Count; i++) {
                    if (this.bounds.Bottom < subscriptList[i].Bounds.Bottom) {
                        this.bounds.Height += subscriptList[i].Bounds.Bottom - this.bounds.Bottom;
                    }
                    if (this.bounds.Left > subscriptList[i].Bounds.Left) {
                        this.bounds.Width += this.bounds.Left - subscriptList[i].Bounds.Left;
                        this.bounds.X = subscriptList[i].Bounds.X;
                    }
                    if (this.bounds.Right < subscriptList[i].Bounds.Right) {
                        this.bounds.Width += subscriptList[i].Bounds.Right - this.bounds.Right;
                    }
                }
            }
        }

        /// <summary>
        /// Computes, for Regular, Bold and Italic, the share of characters whose element carries
        /// that flag, weighting each element by its text length. Each style whose share is strictly
        /// above JoinRemainingEmpty (0.7) is OR-ed into text_fontStyle, and if none is, the style
        /// becomes Mixed. Example: 100 characters, 80 bold and 20 regular, give shares 0.2, 0.8 and
        /// 0, so the result is Bold.
        /// </summary>
        void GetFontInfoOfJoin()
        {
            float[] array = new float[3];
            int charCount = 0;
            for (int index = 0; index < Count; index++)
            {
                if ((base[index].FontStyle & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
                {
                    array[0] += base[index].Text.Length;
                }
                if ((base[index].FontStyle & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
                {
                    array[1] += base[index].Text.Length;
                }
                if ((base[index].FontStyle & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
                {
                    array[2] += base[index].Text.Length;
                }
                // An element with several flags counts toward each of them, while charCount counts
                // it once, so the shares need not add up to one.
                charCount += base[index].Text.Length;
            }
            for (int index1 = 0; index1 < 3; index1++)
            {
                // With no characters this is a float 0/0, which gives NaN; every comparison below
                // is then false and the style ends up Mixed.
                array[index1] /= charCount;
            }
            bool hasProcess = false;
            for (int index1 = 0; index1 < 3; index1++)
            {
                if (array[index1] > JoinRemainingEmpty) {
                    switch (index1) {
                        case 0:
                            this.text_fontStyle |= PageElement.FontStyle.Regular;
                            hasProcess = true;
                            break;
                        case 1:
                            this.text_fontStyle |= PageElement.FontStyle.Bold;
                            hasProcess = true;
                            break;
                        case 2:
                            this.text_fontStyle |= PageElement.FontStyle.Italic;
                            hasProcess = true;
                            break;
                    }
                }
            }
            if (!hasProcess) {
                this.text_fontStyle = PageElement.FontStyle.Mixed;
            }
        }

        /// <summary>
        /// Returns the cached rectangle from CalculateWordBBounds, shifted by the Location setter,
        /// so it includes the script pieces.
        /// </summary>
        internal override RectangleF Bounds
        {
            get
            {
                return bounds;
            }
        }

        /// <summary>
        /// Walks the sorted facilities and markings and emits joined runs. Consecutive facilities
        /// for which JoinsWith holds collapse into the last member of the run: the earlier values,
        /// plus the gap text JoinNext returns, gather in output and end up in that member's Value,
        /// and the count of gap characters goes into JoinedLength. A marking closes the open run
        /// and is emitted on its own. h passes by reference through every JoinNext call in the
        /// pass.
        /// </summary>
        internal ArrayList MplusS(bool vertical, RecognitionMode recognitionMode, float Detect, float imagebound) {
            ArrayList arrayList = new ArrayList();
            if (IsEmpty()) {
                return arrayList;
            }
            ArrayList paragraphList = ScriptIdentificationMode(vertical);
            StringBuilder output = new StringBuilder(Count);
            SignificantFacility lastbasefacility = null;
            SignificantFacility previousfacility = null;
            // item counts the characters JoinNext inserted for the current run and is reset each
            // time a run is flushed.
            int item = 0;
            float h = 0f;

            for (int index = 0; index < paragraphList.Count; index++) {
                SignificantFacility basefacility = paragraphList[index] as SignificantFacility;
                if (basefacility == null) {
                    Numeric_label_marking marking = paragraphList[index] as Numeric_label_marking;
                    if (marking != null) {
                        if (lastbasefacility != null) {
                            output.Append(lastbasefacility.Value);
                            if (recognitionMode == RecognitionMode.Valid) {
                                StringBuilder presentation = new StringBuilder();
                                // Under Valid recognition, the gap up to the marking becomes
                                // spaces measured in character widths. Example: gap 25 with
                                // CharWidth 10 is 2.5, floor 2, fraction 0.5 is not above 0.6, so
                                // 2 spaces; 2.7 gives 3; 0.6 or less gives none.
                                float f = marking.Bounds.Right - lastbasefacility.Bounds.Right;
                                double gap = f / lastbasefacility.CharWidth;
                                if (gap > 0.6f) {
                                    int split = (int)Math.Floor(gap);
                                    int spaces = gap - split > 0.6f ? split + 1 : split;
                                    for (int i = 0; i < spaces; i++) {
                                        presentation.Append(' ');
                                    }
                                }
                                output.Append(presentation.ToString());
                            }
                            lastbasefacility.Value = output.ToString();
                            lastbasefacility.JoinedLength += item;
                            if (lastbasefacility.ScriptState != PageElement.SuperscriptStateEnum.Regular) {
                                lastbasefacility.Region = basefacility.Region;
                            }
                            arrayList.Add(lastbasefacility);
                        }
                        // Both links are cleared so the next facility starts a new run and the
                        // tail step after the loop cannot join across the marking.
                        previousfacility = null;
                        lastbasefacility = null;
                        arrayList.Add(marking);
                        output.Length = 0;
                        item = 0;
                    }
                }
                else {
                    // Only the first entry of the sorted list gets leading text, measured from
                    // Detect instead of from a previous facility.
                    if (index == 0) {
                        string work1 = basefacility.JoinNext(Detect, imagebound, ref h);
                        if (work1.Length > 0) {
                            basefacility.Value = string.Concat(work1, basefacility.Value);
                        }
                    }
                    // The run continues: the previous facility's value and the gap text up to this
                    // facility go into the buffer.
                    if (lastbasefacility != null) {
                        output.Append(lastbasefacility.Value);
                        // Position plus Size.Width is the far end of the previous facility, the
                        // point JoinNext measures from.
                        string work3 = basefacility.JoinNext(lastbasefacility.Position + lastbasefacility.Size.Width, imagebound, ref h);
                        item += work3.Length;
                        if (work3.Length > 0) {
                            output.Append(work3);
                        }
                        // If this facility does not join the previous one, the run ends there. The
                        // previous facility takes the whole buffer, its own text plus the trailing
                        // gap, and is emitted; if it does join, nothing is emitted yet and the
                        // buffer keeps growing.
                        if (!basefacility.JoinsWith(lastbasefacility)) {
                            lastbasefacility.Value = output.ToString();
                            lastbasefacility.JoinedLength += item;
                            output.Length = 0;
                            item = 0;
                            // A script facility takes the region of the facility that follows it.
                            if (lastbasefacility.ScriptState != PageElement.SuperscriptStateEnum.Regular) {
                                lastbasefacility.Region = basefacility.Region;
                            }
                            arrayList.Add(lastbasefacility);
                        }
                    }
                }
                // previousfacility trails lastbasefacility by one step, so the tail step can call
                // JoinNext on the facility before the last one.
                if (lastbasefacility != null) {
                    previousfacility = lastbasefacility;
                }
                lastbasefacility = basefacility;
            }

            // Null here means the sorted list held no facility or ended with a marking.
            if (lastbasefacility == null) {
                return arrayList;
            }
            // A run still open is prepended to the final facility with one more JoinNext gap; an
            // empty gap adds one to the joined count.
            if (output.Length != 0 && previousfacility != null) {
                string work2 = previousfacility.JoinNext(lastbasefacility.Position + lastbasefacility.Size.Width, imagebound, ref h);
                if (work2 == "") {
                    item++;
                }
                lastbasefacility.JoinedLength += item;
                lastbasefacility.Value = string.Concat(output.ToString(), work2, lastbasefacility.Value);
            }
            arrayList.Add(lastbasefacility);
            return arrayList;
        }

        /// <summary>
        /// Wraps the superscript, subscript and main text pieces as SignificantFacility with the
        /// matching script state and adds the label markings found among the main items. Markings
        /// in the script lists are not collected. The mixed list is sorted with the shared
        /// comparer, so that comparer has to accept both types.
        /// </summary>
        ArrayList ScriptIdentificationMode(bool vertical) {
            ArrayList virulence = new ArrayList();
            WPTextElement text_curr;

            if (hasSuperscript) {
                foreach (WordLineElement margin in superscriptList) {
                    text_curr = margin.Tag as WPTextElement;
                    if (text_curr != null) {
                        virulence.Add(new SignificantFacility(text_curr, vertical, PageElement.SuperscriptStateEnum.Superscript));
                    }
                }
            }
            if (hasSubscript) {
                foreach (WordLineElement margin in subscriptList) {
                    text_curr = margin.Tag as WPTextElement;
                    if (text_curr != null) {
                        virulence.Add(new SignificantFacility(text_curr, vertical, PageElement.SuperscriptStateEnum.Subscript));
                    }
                }
            }
            foreach (WordLineElement margin in this) {
                text_curr = margin.Tag as WPTextElement;
                if (text_curr != null) {
                    virulence.Add(new SignificantFacility(text_curr, vertical, PageElement.SuperscriptStateEnum.Regular));
                    continue;
                }
                Numeric_label_marking marking = margin.Tag as Numeric_label_marking;
                if (marking != null) {
                    virulence.Add(marking);
                }
            }
            virulence.Sort(sortList);
            return virulence;
        }

        /// <summary>
        /// Builds a new collection with subscript lines first and superscript lines after them; the
        /// main lines are not included.
        /// </summary>
        internal WordLineCollection ScriptLines {
            get {
                WordLineCollection lines = new WordLineCollection();
                if (hasSubscript) {
                    foreach (WordLineElement line in subscriptList) {
                        lines.Add(line);
                    }
                }
                if (hasSuperscript) {
                    foreach (WordLineElement line in superscriptList) {
                        lines.Add(line);
                    }
                }
                return lines;
            }
        }

        /// <summary>
        /// Computed lazily: Undefined triggers GetFontInfoOfJoin, and the stored style is kept
        /// until a constructor or a merge sets Undefined again.
        /// </summary>
        internal override PageElement.FontStyle FontStyle {
            get {
                if (this.text_fontStyle == PageElement.FontStyle.Undefined) {
                    GetFontInfoOfJoin();
                }
                return this.text_fontStyle;
            }
        }

        /// <summary>
        /// With no main items it falls back to the first subscript, then the first superscript
        /// item, and it throws if neither flag is set.
        /// </summary>
        internal override PointF Location {
            get
            {
                if (Count != 0) {
                    return base.Location;
                }
                if (hasSubscript) {
                    return subscriptList[0].Location;
                }
                if (hasSuperscript) {
                    return superscriptList[0].Location;
                }
                throw new InvalidOperationException("!findElement");
            }
            // Moves all items by the offset from the main items' current location, then shifts the
            // cached bounds by the same offset instead of recalculating them. Example: current
            // (10,20) and new (15,18) give the offset (5,-2).
            set
            {
                PointF item;
                item = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
                this.SignificantFacilityExport(item);
                if (hasSubscript)
                {
                    this.subscriptList.SignificantFacilityExport(item);
                }
                if (hasSuperscript)
                {
                    this.superscriptList.SignificantFacilityExport(item);
                }
                this.bounds.X += item.X;
                this.bounds.Y += item.Y;
            }
        }

        internal bool HasSubscript
        {
            get
            {
                return this.hasSubscript;
            }
        }

        internal bool HasSuperscript
        {
            get
            {
                return this.hasSuperscript;
            }
        }

        /// <summary>
        /// Without script pieces this is the base text. Otherwise the main and script items go into
        /// one list ordered by WordElementSorter and are concatenated, so script text appears
        /// wherever the sorter places it.
        /// </summary>
        internal override string Text
        {
            get
            {
                if (!(hasSubscript | hasSuperscript)) {
                    return base.Text;
                }
                ArrayList pageElements = new ArrayList();
                for (int i = 0; i < Count; i++) {
                    pageElements.Add(base[i]);
                }
                if (hasSubscript) {
                    for (int i = 0; i < subscriptList.Count; i++) {
                        pageElements.Add(subscriptList[i]);
                    }
                }
                if (hasSuperscript) {
                    for (int i = 0; i < superscriptList.Count; i++) {
                        pageElements.Add(superscriptList[i]);
                    }
                }
                WordElementSorter.Sort(pageElements);
                StringBuilder builder = new StringBuilder();
                for (int index = 0; index < pageElements.Count; index++) {
                    builder.Append(((WordElement)pageElements[index]).Text);
                }
                builder.Append("");
                return builder.ToString();
            }
        }

        /// <summary>
        /// A script list is created on the first AddSuperscript or AddSubscript call, which also
        /// sets its flag; the code reads a list only after checking that flag.
        /// </summary>
        WordPageElement superscriptList;
        WordPageElement subscriptList;
        bool hasSuperscript;
        bool hasSubscript;
        /// <summary>
        /// Cached font style; Undefined means it must be computed again.
        /// </summary>
        PageElement.FontStyle text_fontStyle;
        /// <summary>
        /// Share above which a style counts as dominant in GetFontInfoOfJoin.
        /// </summary>
        static float JoinRemainingEmpty;
        /// <summary>
        /// Comparer shared by all instances for ordering the facilities and markings in
        /// ScriptIdentificationMode.
        /// </summary>
        static IComparer sortList;
        /// <summary>
        /// Combined rectangle of the main and script items, kept by CalculateWordBBounds and the
        /// Location setter.
        /// </summary>
        RectangleF bounds;

        static WordBlockElement()
        {
            JoinRemainingEmpty = 0.7f;
            WordBlockElement.sortList = SignificantFacility.CreateComparer();
        }
    }
}
