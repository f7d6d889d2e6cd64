/*
 * Builds RecordBatch instances of the Single and Multiple kinds, and walks the values of the
 * owner's fbw dictionary as ArchiveEntry items. The enumerator is a state machine: 0 before the
 * first MoveNext, 1 while it holds a live dictionary enumerator, 2 after yielding an item, and -1
 * once finished or released. Owner must be set before the first MoveNext, because that call reads
 * Owner.fbw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordTable6 : IEnumerable<ArchiveEntry>, IDisposable {
    partial class RecordBatch {
        /// <summary>
        /// Builds a Multiple batch whose names list gets thirteen entries from identical b calls,
        /// so it grows past its initial capacity of 3. The secondaryNames and extraNames lists stay
        /// empty.
        /// </summary>
        private static RecordBatch CreateMultipleBatch() {
            List<string> names;
            List<string> secondaryNames;
            List<string> extraNames;
            names = new List<string>(3);
            secondaryNames = new List<string>(3);
            extraNames = new List<string>(7);
            names.Add(RecordTableEnumerator.b("", 5));
            names.Add(RecordTableEnumerator.b("", 5));
            names.Add(RecordTableEnumerator.b("", 5));
            names.Add(RecordTableEnumerator.b("", 5));
            names.Add(RecordTableEnumerator.b("", 5));
            names.Add(RecordTableEnumerator.b("", 5));
            names.Add(RecordTableEnumerator.b("", 5));
            names.Add(RecordTableEnumerator.b("", 5));
            names.Add(RecordTableEnumerator.b("", 5));
            names.Add(RecordTableEnumerator.b("", 5));
            names.Add(RecordTableEnumerator.b("", 5));
            names.Add(RecordTableEnumerator.b("", 5));
            names.Add(RecordTableEnumerator.b("", 5));
            return new RecordBatch(ChoiceKind.Multiple, names, secondaryNames, extraNames);
        }
        /// <summary>
        /// Builds a Single batch with one name and one extra name. Its secondaryNames is passed as
        /// null, whereas the Multiple batch passes an empty list.
        /// </summary>
        private static RecordBatch CreateSingleBatch() {
            List<string> names;
            List<string> extraNames;
            names = new List<string>(1);
            extraNames = new List<string>(1);
            names.Add(RecordTableEnumerator.b("", 7));
            extraNames.Add(RecordTableEnumerator.b("", 7));
            return new RecordBatch(ChoiceKind.Single, names, null, extraNames);
        }
        static RecordBatch() {
        }
    }
    private sealed class RecordValueEnumerator : IEnumerator<ArchiveEntry> {
        private ArchiveEntry current;
        private int state;
        public RecordTable6 Owner;
        public ArchiveEntry CurrentRecord;
        public Dictionary<string, ArchiveEntry>.ValueCollection.Enumerator valueEnumerator;

        [DebuggerHidden()]
        public RecordValueEnumerator(int initialState) {
            this.state = initialState;
        }
        
        private void ReleaseEnumerator() {
            this.state = -1;
            this.valueEnumerator.Dispose();
        }
        
        bool System.Collections.IEnumerator.MoveNext() {
            try {
                switch (this.state) {
                    case 0:
                        // State is set to -1 before the enumerator is fetched, so if GetEnumerator
                        // throws, Dispose finds no live enumerator to release.
                        this.state = -1;
                        this.valueEnumerator = this.Owner.fbw.Values.GetEnumerator();
                        this.state = 1;
                        break;

                    case 2:
                        // After a yielded item, the walk resumes with the same dictionary
                        // enumerator.
                        this.state = 1;
                        break;

                    // Any other state, including -1 after completion or disposal, reports that no
                    // items remain.
                    default:
                        return false;
                }
                if (this.valueEnumerator.MoveNext()) {
                    this.CurrentRecord = this.valueEnumerator.Current;
                    this.current = this.CurrentRecord;
                    this.state = 2;
                    return true;
                }
                // Once the values are exhausted, the enumerator is released and marked finished,
                // so any later call returns false.
                this.ReleaseEnumerator();
                return false;
            } catch {
                ((IDisposable)this).Dispose();
                throw;
            }
        }
        
        [DebuggerHidden()]
        void System.Collections.IEnumerator.Reset() {
            throw new NotSupportedException();
        }
        
        void System.IDisposable.Dispose() {
            // Only states 1 and 2 hold a live enumerator. Disposing in state 0 or -1 does nothing,
            // so Dispose can be called repeatedly.
            switch (this.state) {
                case 1:
                case 2:
                    this.ReleaseEnumerator();
                    break;
            }
        }
        
        ArchiveEntry System.Collections.Generic.IEnumerator<ArchiveEntry>.Current {
            [DebuggerHidden()]
            get {
                // Returns the last yielded entry. Before the first successful MoveNext it holds
                // the field's default value.
                return this.current;
            }
        }
        
        object System.Collections.IEnumerator.Current {
            [DebuggerHidden()]
            get {
                return this.current;
            }
        }
    }
}
