/*
 * Turns the demographic variables and categories checked in the segment view models into
 * simulation segments, and decides which segments a respondent belongs to. Slot 0 is Total, then
 * one slot per combination of checked categories, then a final Other slot. SegmentLabels and
 * GetRespSegments walk the combinations with the same counter, so slot k of a respondent's array
 * matches label k.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Analysis.Simulation;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Data;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// Segmentation information from UI for simulation
    /// </summary>
    class SegmentationProvider : ISegmentationProvider
    {
        private readonly IDemographicProvider demographics;
        private readonly IEnumerable<SegmentsViewModel> segmentoptions;

        public SegmentationProvider(IDemographicProvider demographics, IEnumerable<SegmentsViewModel> segmentoptions)
        {
            this.demographics = demographics;
            this.segmentoptions = segmentoptions;
        }
        /// <summary>
        /// Multiplies the counts of checked subcategories over every option that has at least one,
        /// then adds 2 for Total and Other. Counts 2 and 3 give 2*3+2 = 8, and no checked
        /// subcategories give 2. The option's own IsChecked is not consulted here.
        /// </summary>
        public int SegmentCount
        {
            get 
            {
                int count = 0;
                foreach (var v in segmentoptions)
                {
                    int checkcount = v.SubCategories.Count(c => c.IsChecked == true);
                    if (checkcount != 0)
                        count = Math.Max(count, 1) * checkcount;
                }

                return count+2;
            }
        }

        public IEnumerable<string> SegmentLabels
        {
            get 
            {
                List<string> labels = new List<string>();
                labels.Add("Total");
                // Uses variables whose IsChecked is anything but false, each paired with the names
                // of its checked subcategories in order.
                var variables = segmentoptions.Where(v => v.IsChecked != false).Select(v => new KeyValuePair<string, List<string>>(v.Name, v.SubCategories.Where(x => x.IsChecked == true).Select(y => y.Name).ToList())).ToList();

                int variableCount = variables.Count;
                int[] maxIndex = new int[variableCount];
                int[] offsetIndex = new int[variableCount];
                // offsetIndex works as an odometer: starting the last digit at -1 makes the first
                // increment produce the all-zero combination.
                for (int i = 0; i < variableCount; i++)
                {
                    maxIndex[i] = variables[i].Value.Count - 1;
                    if (i < variableCount - 1)
                        offsetIndex[i] = 0;
                    else
                        offsetIndex[i] = -1;
                }

                bool foundNext = true;
                while (foundNext)
                {
                    foundNext = false;
                    // Steps from the last variable: a digit at its maximum wraps to 0 and carries
                    // left, otherwise it is incremented and the step ends. Once every digit wraps,
                    // the loop ends. For A {a1,a2} and B {b1,b2,b3} this yields a1 & b1, a1 & b2,
                    // a1 & b3, a2 & b1, a2 & b2, a2 & b3.
                    for (int i = variableCount - 1; i >= 0; i--)
                    {
                        if (offsetIndex[i] == maxIndex[i]) 
                        {
                            offsetIndex[i] = 0;
                        }
                        else
                        {
                            offsetIndex[i]++;
                            foundNext = true;
                            break;
                        }
                    }

                    if (foundNext)
                    {
                        string[] labelparts = new string[variableCount];
                        for (int i = 0; i < variableCount; i++)
                            labelparts[i] = variables[i].Value[offsetIndex[i]];
                        labels.Add(string.Join(" & ",labelparts));
                    }
                }

                // With no variables the loop adds nothing, leaving just Total and Other.
                labels.Add("Other");

                return labels;
            }
        }

        /// <summary>
        /// Finds the segments that the given respondent id is in.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool[] GetRespSegments(string id)
        {
            bool[] arr = new bool[this.SegmentCount];
            arr[0] = true; //in Total

            Dictionary<string, string> respdata = demographics.GetRespondent(id);
            // A respondent missing from the demographics keeps only Total set, and the final check
            // below then marks Other.
            if (respdata != null)
            {
                // Values are ordered like GetVariableLabels, so positions from GetColumnIndex
                // index into this array.
                string[] respvals = respdata.GetValuesAsOrderedArray(demographics.GetVariableLabels(), true);
                int segindex = 1;

                var variables = segmentoptions.Where(v => v.IsChecked != false).Select(v => new KeyValuePair<string, List<string>>(v.Name, v.SubCategories.Where(x => x.IsChecked == true).Select(y => y.Name).ToList())).ToList();

                int variableCount = variables.Count;
                int[] maxIndex = new int[variableCount];
                int[] offsetIndex = new int[variableCount];
                for (int i = 0; i < variableCount; i++)
                {
                    maxIndex[i] = variables[i].Value.Count - 1;
                    if (i < variableCount - 1)
                        offsetIndex[i] = 0;
                    else
                        offsetIndex[i] = -1;
                }

                bool foundNext = true;
                while (foundNext)
                {
                    foundNext = false;
                    for (int i = variableCount - 1; i >= 0; i--)
                    {
                        if (offsetIndex[i] == maxIndex[i])
                        {
                            offsetIndex[i] = 0;
                        }
                        else
                        {
                            offsetIndex[i]++;
                            foundNext = true;
                            break;
                        }
                    }

                    if (foundNext)
                    {
                        bool isValid = true;

                        string[] labelparts = new string[variableCount];
                        for (int i = 0; i < variableCount; i++)
                        {
                            string catlabel = variables[i].Value[offsetIndex[i]];
                            labelparts[i] = catlabel;
                            //check to see if it fits
                            string varlabel = variables[i].Key;
                            // A combination matches only if the respondent's value equals the
                            // category value for every variable; the first mismatch stops the
                            // check.
                            if (respvals[GetColumnIndex(varlabel)] != GetCategoryValue(varlabel, catlabel))
                            {
                                isValid = false;
                                break;
                            }
                        }

                        // segindex advances for every combination, matched or not, which keeps
                        // slots aligned with SegmentLabels. In the A/B example, a respondent
                        // answering a2 and b1 sets slot 4.
                        arr[segindex++] = isValid;
                    }
                }
            }

            // When no slot after Total is set, the respondent falls into the last slot, Other.
            if (arr.Where((v,i) => i > 0).All(v => !v))
                arr[this.SegmentCount-1] = true;
            
            return arr;
        }

        /// <summary>
        /// Returns the value of the first category with this label in a variable with this label,
        /// moving on to later variables of the same label. Throws when none matches.
        /// </summary>
        private string GetCategoryValue(string variableLabel, string categoryLabel)
        {
            foreach (var var in this.demographics.DemographicVariables)
            {
                if (var.Label == variableLabel)
                {
                    foreach (var cat in var.Categories)
                    {
                        if (cat.Label == categoryLabel)
                            return cat.Value;
                    }
                }
            }

            throw new Exception(string.Format("Cannot find category {0} in variable {1}", categoryLabel, variableLabel));
        }

        /// <summary>
        /// Returns the position of the first matching label, re-reading the label list on each
        /// call; throws when the variable is absent.
        /// </summary>
        private int GetColumnIndex(string variableLabel)
        {
            var labels = demographics.GetVariableLabels().ToList();
            for (int i = 0; i < labels.Count; i++)
            {
                if (labels[i] == variableLabel)
                {
                    return i;
                }
            }

            throw new Exception(string.Format("Variable {0} not found in demographics file.",variableLabel));
        }
    }
}
