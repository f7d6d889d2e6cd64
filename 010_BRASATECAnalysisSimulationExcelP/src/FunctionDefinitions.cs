/*
 * Runs Randomized First Choice share adjustment on one row of product sums from an Excel worksheet
 * and returns the adjusted shares as a comma-separated string; GetShare then picks a single share
 * out of that string. One simulator is cached in static fields, next to stored inputs from earlier
 * calls: include mask, respondent count, attribute model, coded options, options and the none
 * setting. RFC compares each call's inputs against these stored values and rebuilds the simulator
 * when any of them differ or when no simulator exists. FromCells parses the attribute model from a
 * worksheet range, and the nested Exercise class supplies only the none flag. Any exception clears
 * the cached simulator, so the next call rebuilds it.
 */
using ExcelDna.Integration;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BRASATEC.Analysis.Simulation.ExcelPlugin
{
    public class FunctionDefinitions
    {
        /// <summary>
        /// Cached simulator shared by every call; null means the next RFC call must build it before
        /// adjusting shares.
        /// </summary>
        private static ISimulationMethod rfc = null;
        /// <summary>
        /// Inputs held from earlier calls and compared on each call; currentrespcount starts at -1,
        /// so the first call with any other count counts as a change.
        /// </summary>
        private static bool[] currentmask = null;
        private static object[,] currentattmodel = null;
        private static double[,] currentcodedoptions = null;
        private static double[,] currentoptions = null;
        private static bool currentnoneoption = false;
        private static int currentrespcount = -1;
        /// <summary>
        /// Only the AdjustShares call is taken under this lock.
        /// </summary>
        private static Object sharelock = new Object();

        /// <summary>
        /// Returns either the adjusted shares, written back into the same column positions as the
        /// input sums, or the exception message as the cell value.
        /// </summary>
        [ExcelFunction(Description = "Runs Randomized First Choice on the specified product sums")]
        public static object RFC(string id, double[,] cells, double[,] options, double[,] codedoptions,
            double[,] includes, object[,] attmodel, bool noneoption, int respcount)
        {
            // Always true, so any detected change in mask, respondent count, attribute model,
            // options, none setting or coded options forces a rebuild of the simulator.
            const bool refesh = true;

            try
            {
                // Initialize RFC if needed
                if (cells.RowCount() != 1) throw new Exception("The input array cannot contain more than 1 row.");
                // A missing simulator forces a build even when every stored input matches.
                bool initrfc = rfc == null;

                var include = new bool[includes.ColumnCount()];
                // Only the first row of includes is read; a nonzero value means the product takes
                // part.
                for (var i = 0; i < include.Length; i++) include[i] = includes[0, i] != 0;

                // Check if new mask
                if (currentmask == null || !include.CompareTo(currentmask))
                {
                    currentmask = include.Copy();
                    initrfc |= refesh;
                }

                // Check if new respcounts
                if (respcount != currentrespcount)
                {
                    currentrespcount = respcount;
                    initrfc |= refesh;
                }

                // Check if new attmodel
                if (currentattmodel == null || !attmodel.CompareTo(currentattmodel))
                {
                    currentattmodel = ((object[,]) attmodel.Copy());
                    initrfc |= refesh;
                }

                //Check if new codedoptions
                if (currentcodedoptions == null || !codedoptions.CompareTo(currentcodedoptions))
                {
                    currentcodedoptions = codedoptions.Copy();
                    initrfc |= refesh;
                }

                // Check if new options or none setting
                if (currentoptions == null || !options.CompareTo(currentoptions) || noneoption != currentnoneoption)
                {
                    currentoptions = options.Copy();
                    currentnoneoption = noneoption;
                    initrfc |= refesh;
                }

                if (initrfc)
                {
                    // With noneoption set, the last include flag decides whether the none
                    // alternative takes part; for example, includes [1,0,1] gives addnone true and
                    // [1,1,0] gives false.
                    bool addnone = noneoption ? include.Last() : false;
                    AttributeModel attModel = FromCells(attmodel);
                    var configuration = new ConjointScenarioSettings();
                    var alist = new List<int>();
                    // Every attribute not flagged as price is listed as using correlated error;
                    // with attributes 0, 1 and 2 where 1 is price, the list is [0,2].
                    for (int i = 0; i < attModel.AttributeCount; i++)
                    {
                        if (attModel.GetAttributeIsPrice(i)) continue;
                        alist.Add(i);
                    }
                    configuration.RFCSettings.AttributesUsingCorrelatedError = alist.ToArray();
                    rfc = SimulationMethodFactory.Create(SimulationMethod.RFC, new Exercise(noneoption), attModel,
                        addnone, configuration);
                    
                    // Each exact zero in options becomes Double.Epsilon, the smallest positive
                    // double, before Initialize; nonzero entries stay as they are.
                    for (int i = 0; i < options.RowCount(); i++)
                    {
                        for (int j = 0; j < options.ColumnCount(); j++)
                        {
                            if (options[i,j] == 0)
                            {
                                options[i,j] = Double.Epsilon;
                            }
                        }
                    }


                    // The include mask is cut to the number of option rows for options but used
                    // whole for codedoptions; with 4 include flags and 3 option rows, options are
                    // filtered by the first 3 flags.
                    rfc.Initialize(options.ToJaggedMatrix().Mask(include.Truncate(options.RowCount())),
                                   codedoptions.ToJaggedMatrix().Mask(include), respcount, 1F, false);
                }

                // Only row 0 of cells is read, which the single-row check above guarantees is all
                // there is.
                var sums = new double[cells.ColumnCount()];
                for (var i = 0; i < sums.Length; i++) sums[i] = cells[0, i];
                // Sums for excluded products are dropped here, so AdjustShares sees only the
                // included products.
                sums = sums.Mask(include);
                lock (sharelock)
                {
                    // AdjustShares writes its result back into sums through the ref parameter.
                    rfc.AdjustShares(id, 1, ref sums);
                }

                // Invariant culture writes the decimal point as '.', which matches how GetShare
                // parses the values and keeps them apart from the comma separator.
                return string.Join(",", sums.Unmask(include).Select(x => x.ToString(CultureInfo.InvariantCulture)).ToArray());                
            }
            catch (Exception ex)
            {
                // The stored inputs are left in place, but the null simulator makes the next call
                // rebuild; the message is returned instead of being thrown.
                rfc = null;
                return ex.Message;
            }
        }

        /// <summary>
        /// Splits on commas and parses the zero-based entry idx with invariant culture; "0.25,0.75"
        /// with idx 1 gives 0.75, and an idx past the last entry throws.
        /// </summary>
        public static double GetShare(string shares, int idx)
        {
            return Convert.ToDouble(shares.Split(',')[idx], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Range layout: cell [0,0] holds the attribute count, followed by one row per attribute
        /// (level count in column 1, coding name in 2, numeric flag in 3, price flag in 4, label in
        /// 5). Next come level rows (label in column 2, value in 3), then the interaction count in
        /// column 0, then one row per interaction with two attribute indices in columns 0 and 1.
        /// </summary>
        private static AttributeModel FromCells(object[,] cells)
        {
            var result = new AttributeModel();

            int attributes = Convert.ToInt32(cells[0, 0]);
            var levels = new int[attributes];
            int row = 1;
            for (int i = 0; i < attributes; i++)
            {
                // Level counts are kept for the second pass, which reads the level rows.
                levels[i] = Convert.ToInt32(cells[row, 1]);
                AttributeCodingMethod coding = EnumerationExtensions.FromString<AttributeCodingMethod>(Convert.ToString(cells[row, 2]));
                bool numeric = Convert.ToBoolean(cells[row, 3]);
                bool isprice = Convert.ToBoolean(cells[row, 4]);
                string label = Convert.ToString(cells[row, 5]);
                result.AddAttribute(label, numeric ? VariableDataType.Numeric : VariableDataType.Text, coding,
                    AttributeRankOrder.Unordered, isprice);
                row++;
            }

            for (int i = 0; i < attributes; i++)
            {
                // Attributes not coded as Levels take no rows in this block, even when a level
                // count was given for them.
                if (result.GetAttributeCodingMethod(i) == AttributeCodingMethod.Levels)
                {
                    for (int j = 0; j < levels[i]; j++)
                    {
                        string label = Convert.ToString(cells[row, 2]);
                        double level = Convert.ToDouble(cells[row, 3]);
                        result.AddAttributeLevel(i, label, level);
                        row++;
                    }
                }
            }

            // The count row is consumed here. With two Levels attributes of 3 and 2 levels, the
            // attributes sit in rows 1 to 2, the levels in rows 3 to 7, the interaction count in
            // row 8 and the interactions from row 9.
            int interactions = Convert.ToInt32(cells[row++, 0]);
            for (int i = 0; i < interactions; i++)
            {
                result.AddInteraction(Convert.ToInt32(cells[row, 0]), Convert.ToInt32(cells[row, 1]));
                row++;
            }

            return result;
        }

        /// <summary>
        /// Exercise information that carries only the none flag; every other member throws
        /// NotSupportedException when it is read or set.
        /// </summary>
        private class Exercise : IConjointExerciseInfo
        {
            /// <summary>
            /// Fixed at construction from the RFC noneoption argument.
            /// </summary>
            public bool NoneParameter { get; private set; }

            public Exercise(bool none)
            {
                NoneParameter = none;
            }

            public IAttributeInfo AttributeInfo
            {
                get { throw new NotSupportedException(); }
            }

            public string ExerciseLabel
            {
                get { throw new NotSupportedException(); }
            }

            public IConditionalPriceInfo ConditionalPriceInfo
            {
                get { throw new NotSupportedException(); }
            }

            public IConditionalPriceInfo LocalConditionalPriceInfo
            {
                get { throw new NotSupportedException(); }
            }

            public IPricingInfo PricingInfo
            {
                get { throw new NotSupportedException(); }
            }

            public IProhibitedCombinationInfo ProhibitionInfo
            {
                get { throw new NotSupportedException(); }
            }

            public IProhibitedCombinationInfo LocalProhibitionInfo
            {
                get { throw new NotSupportedException(); }
            }

            public IHoldoutTaskInfo HoldoutTaskInfo
            {
                get { throw new NotSupportedException(); }
            }

            public IHoldoutTaskInfo LocalHoldoutTaskInfo
            {
                get { throw new NotSupportedException(); }
            }

            public IUtilityRunManager UtilityManager
            {
                get { throw new NotSupportedException(); }
            }

            public IEnumerable<ConjointScenario> Scenarios
            {
                get
                {
                    throw new NotSupportedException();
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            public bool ShareExponent
            {
                get
                {
                    throw new NotSupportedException();
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            public bool ShareRFCSettings
            {
                get
                {
                    throw new NotSupportedException();
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            public bool ShareSoPSettings
            {
                get
                {
                    throw new NotSupportedException();
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            public bool ShowErrorForProhibitions
            {
                get
                {
                    throw new NotSupportedException();
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            public bool ExcludeProhibitionsFromSearch
            {
                get
                {
                    throw new NotSupportedException();
                }
                set
                {
                    throw new NotSupportedException();
                }
            }
            public bool ShowRFCAttributeCorrelatedErrorWarning
            {
                get
                {
                    throw new NotSupportedException();
                }

                set
                {
                    throw new NotSupportedException();
                }
            }
        }
    }
}
