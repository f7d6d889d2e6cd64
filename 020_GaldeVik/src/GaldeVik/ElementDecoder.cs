/*
 * Converts a run of measured element widths into a table value. Each width is scaled to module
 * units, rounded to whole modules in several ways, and the rounded counts form a decimal key that
 * is looked up in a PatternTable. Instance binds the width source, the table, the first element
 * position and a settings array, and Decode then does all the work. Decode first checks for guard
 * shapes, then runs four rounding passes whose votes are pooled in a CandidateList. In mode 2,
 * when no pass yields an acceptable value, it falls back to shifting single modules. The passes
 * must run in their fixed order, because the at-peak variants read deviations written by the pass
 * before them and the fallback reads the keys that all four store.
 */
using System;
using System.Collections.Generic;

namespace GaldeVik
{
    internal class ElementDecoder
    {
        private WidthSequence _widths;
        private PatternTable _table;
        /// <summary>
        /// Position in _widths of the first of the settings[0] elements that are decoded.
        /// </summary>
        private int _start;
        /// <summary>
        /// Index 0 is the element count, 1 the number of modules the run is scaled to, 2 and 3 the
        /// inclusive bounds on accepted values, and 4 and 5 the values returned for left and right
        /// guards.
        /// </summary>
        private int[] _settings;

        private ElementDecoder() { }

        internal static ElementDecoder Instance(WidthSequence widths, PatternTable table, int start, int[] settings)
        {
            ElementDecoder ret = new ElementDecoder();
            ret._widths = widths;
            ret._table = table;
            ret._start = start;
            ret._settings = settings;
            return ret;
        }

        /// <summary>
        /// Returns the decoded value, a guard value, or -1 when a width is non-positive or no
        /// candidate survives. Mode 0 enables the left guard check, mode 1 the right guard check
        /// and mode 2 the module-shift fallback.
        /// </summary>
        internal int Decode(int mode)
        {
            int count = _settings[0];
            int modules = _settings[1];
            int leftGuardValue = _settings[4];
            int rightGuardValue = _settings[5];
            int total = 0;
            int[] scaled = new int[count];
            int[] deviations = new int[count];
            int[] keys = new int[4];
            CandidateList candidates = new CandidateList();

            for (int i = 0; i < count; i++)
            {
                // Scaling by the module count and later dividing by total gives each width in
                // modules. For example, widths {5,4,3,2} with 7 modules give scaled {35,28,21,14}
                // over total 14, that is 2.5, 2, 1.5 and 1 modules.
                scaled[i] = _widths.GetWidth(_start + i) * modules;
                // A zero or negative width makes the run unusable, so -1 is returned before any
                // rounding.
                if (scaled[i] <= 0)
                {
                    return -1;
                }
                total += _widths.GetWidth(_start + i);
            }

            // Guard patterns are recognized by the share of the first element
            if (mode == 1)
            {
                // Integer division floors both bounds, so for total 17 the first width must lie
                // between 5 and 9.
                if (_widths.GetWidth(_start) >= total / 3 && _widths.GetWidth(_start) <= total * 9 / 17)
                {
                    return rightGuardValue;
                }
            }

            if (mode == 0)
            {
                if (_widths.GetWidth(_start) >= total / 2 && _widths.GetWidth(_start) <= total * 10 / 17)
                {
                    int index = 1;
                    // A left guard also needs every middle element to be narrower than the last
                    // one. The scan stops at the first element that is not, which leaves index
                    // short of count - 1.
                    while (index < count - 1 && scaled[index] < scaled[count - 1])
                    {
                        index++;
                    }
                    if (index == count - 1)
                    {
                        return leftGuardValue;
                    }
                }
            }

            // RoundForward resets and fills the deviations that RoundForwardAtPeak reads, and
            // RoundBackward then overwrites them for RoundBackwardAtPeak. Each pass also stores
            // its key in its own slot of keys.
            Candidate forward = RoundForward(count, scaled, total, ref keys, ref deviations);
            AddCandidate(forward, candidates);
            Candidate forwardAtPeak = RoundForwardAtPeak(count, scaled, total, ref keys, deviations);
            AddCandidate(forwardAtPeak, candidates);
            Candidate backward = RoundBackward(count, scaled, total, ref keys, ref deviations);
            AddCandidate(backward, candidates);
            Candidate backwardAtPeak = RoundBackwardAtPeak(count, scaled, total, ref keys, deviations);
            AddCandidate(backwardAtPeak, candidates);

            Candidate result = null;
            if (candidates.Count == 1)
            {
                result = candidates[0];
            }
            else
            {
                // With an empty list both loops do nothing and tieCount stays 0, so the tie branch
                // reads candidates[0]. CandidateList answers that with an empty candidate whose
                // Value is -1.
                int maxHits = 0;
                int tieCount = 0;
                int bestIndex = 0;
                for (int i = 0; i < candidates.Count; i++)
                {
                    if (candidates[i].Hits > maxHits)
                    {
                        maxHits = candidates[i].Hits;
                        bestIndex = i;
                    }
                }
                for (int i = 0; i < candidates.Count; i++)
                {
                    if (candidates[i].Hits == maxHits)
                    {
                        tieCount++;
                    }
                }

                if (tieCount == 1)
                {
                    result = candidates[bestIndex];
                }
                else
                {
                    // Among equal votes the smallest rounding error wins
                    int minError = int.MaxValue;
                    // Starts at the first top-voted index, and the strict < keeps the earliest
                    // candidate when errors are also equal.
                    int minIndex = bestIndex;
                    for (int i = 0; i < candidates.Count; i++)
                    {
                        if (candidates[i].Hits == maxHits && candidates[i].Error < minError)
                        {
                            minError = candidates[i].Error;
                            minIndex = i;
                        }
                    }
                    result = candidates[minIndex];
                }
            }

            // Every listed candidate passed IsAcceptable, so an invalid result means the list was
            // empty. Only then, and only in mode 2, are single-module corrections tried.
            if ((result == null || !result.IsValid) && mode == 2)
            {
                int[] digits = new int[count];
                for (int k = 0; k < 4; k++)
                {
                    for (int i = 0; i < count; i++)
                    {
                        // Unpacks a stored key back into per-element module counts, last digit to
                        // last element, consuming keys[k] as it goes; for example 2221 gives
                        // {2,2,2,1}.
                        digits[count - 1 - i] = keys[k] % 10;
                        keys[k] /= 10;
                    }

                    for (int i = 0; i < count; i++)
                    {
                        // Positive means the element was measured wider than its rounded count and
                        // negative means narrower, in units of 1/total module. For example, scaled
                        // 35 against 2 modules with total 14 gives 7.
                        deviations[i] = scaled[i] - digits[i] * total;
                    }

                    int maxDeviation = 0;
                    int maxIndex = 0;
                    for (int i = 0; i < count; i++)
                    {
                        if (Math.Abs(deviations[i]) > maxDeviation)
                        {
                            maxDeviation = Math.Abs(deviations[i]);
                            maxIndex = i;
                        }
                    }

                    // A key that matches the measurements exactly has nothing to correct.
                    if (maxDeviation == 0)
                    {
                        continue;
                    }

                    int deviation = deviations[maxIndex];
                    int[] widths = new int[count];
                    // Up to three partners are tried, each being the element whose deviation
                    // differs most from the peak's. Overwriting that entry with the peak deviation
                    // zeroes its distance, so the next attempt picks another element.
                    for (int attempt = 0; attempt < 3; attempt++)
                    {
                        int distance = 0;
                        int otherIndex = 0;
                        for (int i = 0; i < count; i++)
                        {
                            if (Math.Abs(deviation - deviations[i]) > distance)
                            {
                                distance = Math.Abs(deviation - deviations[i]);
                                otherIndex = i;
                            }
                        }
                        deviations[otherIndex] = deviation;

                        // All deviations now equal the peak's, so no partner remains.
                        if (distance == 0)
                        {
                            break;
                        }

                        Candidate corrected = ShiftModule(count, ref widths, digits, deviation, maxIndex, otherIndex);
                        // Stops at the first shifted pattern that maps to an acceptable value.
                        if (AddCandidate(corrected, candidates))
                        {
                            break;
                        }
                    }
                }

                // This selection has no error tie-break, so on equal hits the earliest entry wins.
                // An empty list again yields an empty candidate with Value -1.
                if (candidates.Count == 1)
                {
                    result = candidates[0];
                }
                else
                {
                    int maxHits = 0;
                    int bestIndex = 0;
                    for (int i = 0; i < candidates.Count; i++)
                    {
                        if (candidates[i].Hits > maxHits)
                        {
                            maxHits = candidates[i].Hits;
                            bestIndex = i;
                        }
                    }
                    result = candidates[bestIndex];
                }
            }

            if (result == null)
            {
                return -1;
            }
            return result.Value;
        }

        /// <summary>
        /// Copies the rounded digits into widths, moves one module between fromIndex and toIndex in
        /// the direction the deviation points, and looks up the resulting key. The module total is
        /// unchanged and no element drops below 1. If the move would leave an element at 0, the key
        /// stays the unshifted rounding.
        /// </summary>
        private Candidate ShiftModule(int count, ref int[] widths, int[] digits, int deviation, int fromIndex, int toIndex)
        {
            int key = 0;
            for (int i = 0; i < count; i++)
            {
                widths[i] = digits[i];
            }

            if (deviation < 0 && widths[fromIndex] > 1)
            {
                widths[fromIndex]--;
                widths[toIndex]++;
            }
            else if (deviation > 0 && widths[toIndex] > 1)
            {
                widths[fromIndex]++;
                widths[toIndex]--;
            }

            for (int i = 0; i < count; i++)
            {
                key = key * 10 + widths[i];
            }

            object value = _table.Lookup((object)key);
            if (value == null)
            {
                return Candidate.Empty();
            }
            // Corrected matches carry zero error.
            return new Candidate((int)value, 0);
        }

        /// <summary>
        /// Returns true when the candidate is accepted, either merged into an entry with the same
        /// Value (one more hit, errors summed) or appended. A rejected candidate leaves the list
        /// unchanged.
        /// </summary>
        private bool AddCandidate(Candidate candidate, CandidateList candidates)
        {
            if (!IsAcceptable(candidate))
            {
                return false;
            }

            for (int i = 0; i < candidates.Count; i++)
            {
                if (candidates[i].Value == candidate.Value)
                {
                    candidates[i].AddHit();
                    candidates[i].AddError(candidate.Error);
                    return true;
                }
            }

            candidates.Add(candidate);
            return true;
        }

        /// <summary>
        /// Repeats the backward pass but rounds the element with the largest backward deviation the
        /// other way. That is the element whose remainder sat nearest the rounding threshold.
        /// </summary>
        private Candidate RoundBackwardAtPeak(int count, int[] scaled, int total, ref int[] keys, int[] deviations)
        {
            int error = 0;
            int peakIndex = count - 1;
            int peak = Math.Abs(deviations[peakIndex]);
            int[] modules = new int[count];

            // Index 0 is never chosen as the peak. On ties the higher index wins, because the scan
            // starts at the end and uses a strict >.
            for (int i = count - 1; i > 0; i--)
            {
                if (Math.Abs(deviations[i]) > peak)
                {
                    peak = Math.Abs(deviations[i]);
                    peakIndex = i;
                }
            }

            for (int i = 0; i < count; i++)
            {
                modules[i] = scaled[i];
            }

            for (int i = count - 1; i >= 0; i--)
            {
                int units = modules[i] / total;
                int remainder = modules[i] % total;
                // An element never rounds to zero modules. Otherwise the peak element rounds up at
                // or below half and down above it, the reverse of the plain rule.
                if (units == 0)
                {
                    units++;
                    remainder -= total;
                }
                else if (i == peakIndex ? remainder <= total / 2 : remainder > total / 2)
                {
                    units++;
                    remainder -= total;
                }

                if (i > 0)
                {
                    // Carrying the signed remainder to the neighbouring element spreads the
                    // rounding error, so the counts stay close to the module total.
                    modules[i - 1] += remainder;
                }
                modules[i] = units;
                error += Math.Abs(remainder);
            }

            return BuildCandidate(count, modules, ref keys, error, 3);
        }

        /// <summary>
        /// Rounds right to left with carry. For example, {35,28,21,14} over 14 gives 14→1, 21→1
        /// carrying 7, 35→2 carrying 7, then 42→3, which yields {3,2,1,1}, key 3211 and error 14.
        /// </summary>
        private Candidate RoundBackward(int count, int[] scaled, int total, ref int[] keys, ref int[] deviations)
        {
            int error = 0;
            int[] modules = new int[count];

            for (int i = 0; i < count; i++)
            {
                modules[i] = scaled[i];
            }

            for (int i = count - 1; i >= 0; i--)
            {
                int units = modules[i] / total;
                int remainder = modules[i] % total;
                // Remainders of exactly half round down, while a zero quotient always rounds up so
                // that no element gets zero modules.
                if (units == 0 || remainder > total / 2)
                {
                    units++;
                    remainder -= total;
                }

                // Overwrites the forward deviations, which RoundForwardAtPeak has already
                // consumed.
                deviations[i] = remainder;
                if (i > 0)
                {
                    modules[i - 1] += remainder;
                }
                modules[i] = units;
                error += Math.Abs(remainder);
            }

            return BuildCandidate(count, modules, ref keys, error, 2);
        }

        private Candidate RoundForwardAtPeak(int count, int[] scaled, int total, ref int[] keys, int[] deviations)
        {
            int error = 0;
            int peakIndex = 0;
            int peak = Math.Abs(deviations[0]);
            int[] modules = new int[count];

            // The last element is never chosen as the peak, and on ties the lowest index wins.
            for (int i = 1; i < count - 1; i++)
            {
                if (Math.Abs(deviations[i]) > peak)
                {
                    peak = Math.Abs(deviations[i]);
                    peakIndex = i;
                }
            }

            for (int i = 0; i < count; i++)
            {
                modules[i] = scaled[i];
            }

            for (int i = 0; i < count; i++)
            {
                int units = modules[i] / total;
                int remainder = modules[i] % total;
                if (units == 0)
                {
                    units++;
                    remainder -= total;
                }
                else if (i == peakIndex ? remainder <= total / 2 : remainder > total / 2)
                {
                    units++;
                    remainder -= total;
                }

                if (i < count - 1)
                {
                    modules[i + 1] += remainder;
                }
                modules[i] = units;
                error += Math.Abs(remainder);
            }

            return BuildCandidate(count, modules, ref keys, error, 1);
        }

        /// <summary>
        /// Rounds left to right with the same carry. For example, {35,28,21,14} over 14 gives 35→2
        /// carrying 7, 35→2 carrying 7, 28→2, then 14→1, which yields {2,2,2,1}, key 2221 and error
        /// 14.
        /// </summary>
        private Candidate RoundForward(int count, int[] scaled, int total, ref int[] keys, ref int[] deviations)
        {
            int error = 0;
            int[] modules = new int[count];

            for (int i = 0; i < count; i++)
            {
                modules[i] = scaled[i];
                deviations[i] = 0;
            }

            for (int i = 0; i < count; i++)
            {
                int units = modules[i] / total;
                int remainder = modules[i] % total;
                if (units == 0 || remainder > total / 2)
                {
                    units++;
                    remainder -= total;
                }

                deviations[i] = remainder;
                if (i < count - 1)
                {
                    modules[i + 1] += remainder;
                }
                modules[i] = units;
                error += Math.Abs(remainder);
            }

            return BuildCandidate(count, modules, ref keys, error, 0);
        }

        /// <summary>
        /// Packs module counts into a decimal key, one digit per element in order, records it in
        /// keys[slot] for the mode 2 fallback, and maps it through the table. An unknown key gives
        /// an empty, invalid candidate.
        /// </summary>
        private Candidate BuildCandidate(int count, int[] modules, ref int[] keys, int error, int slot)
        {
            int key = 0;
            for (int i = 0; i < count; i++)
            {
                key = key * 10 + modules[i];
            }

            keys[slot] = key;
            object value = _table.Lookup((object)key);
            if (value == null)
            {
                return Candidate.Empty();
            }
            return new Candidate((int)value, error);
        }

        /// <summary>
        /// Accepts only valid candidates whose Value lies between settings[2] and settings[3]
        /// inclusive.
        /// </summary>
        private bool IsAcceptable(Candidate candidate)
        {
            if (candidate == null)
            {
                return false;
            }
            if (!candidate.IsValid)
            {
                return false;
            }
            if (candidate.Value < _settings[2])
            {
                return false;
            }
            return candidate.Value <= _settings[3];
        }

        /// <summary>
        /// One possible decoded value together with its vote count and summed rounding error. The
        /// parameterless form is the invalid placeholder with Value -1 and no hits.
        /// </summary>
        internal class Candidate
        {
            private int _value = -1;
            private int _error;
            private bool _isValid;
            private int _hits;

            internal static Candidate Empty()
            {
                return new Candidate();
            }

            internal Candidate()
            {
            }

            internal Candidate(int value, int error)
            {
                _value = value;
                _error = error;
                _isValid = true;
                _hits = 1;
            }

            internal int Value
            {
                get { return _value; }
            }

            internal int Error
            {
                get { return _error; }
            }

            internal bool IsValid
            {
                get { return _isValid; }
            }

            internal int Hits
            {
                get { return _hits; }
            }

            /// <summary>
            /// A candidate with no hits goes to 1; otherwise hits grow by one, up to a cap of 4.
            /// </summary>
            internal void AddHit()
            {
                if (_hits < 1)
                {
                    _hits = 1;
                    return;
                }
                if (_hits < 4)
                {
                    _hits++;
                }
            }

            internal void AddError(int error)
            {
                _error += error;
            }
        }

        internal class CandidateList : List<Candidate>
        {
            internal CandidateList()
            {
            }

            internal CandidateList(int capacity) : base(capacity)
            {
            }

            internal Candidate[] ToCandidateArray()
            {
                return ToArray();
            }

            /// <summary>
            /// Hides the List indexer so that reading at or past Count returns a fresh empty
            /// candidate instead of throwing, which Decode relies on when no candidate was
            /// accepted. A negative index still reaches the base indexer.
            /// </summary>
            internal new Candidate this[int index]
            {
                get
                {
                    if (index >= Count)
                    {
                        return Candidate.Empty();
                    }
                    return base[index];
                }
            }
        }
    }
}
