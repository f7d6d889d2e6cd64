/*
 * Implements spreadsheet financial functions on the partial GridFormulaEngine class. Each takes a
 * raw argument string and returns either a number as text or an entry from ErrorMessages. Every
 * public method splits its input on ArgumentSeparator2 and runs pieces through
 * EvaluateFormulaText, so cell references and nested expressions become plain text before
 * double.TryParse reads them with the current culture. A wrong argument count selects the message
 * at ArgumentCountIndex, and most other failures select AltResultIndex. Range arguments are
 * expanded with ExpandRangeReferences2, the iterative solvers use Newton steps, and the dated
 * solver turns date text into serials through TryConvertDateToSerial.
 */
using System;
using System.Globalization;

namespace Spire.Spreadsheet.Grid
{
    internal partial class GridFormulaEngine : FormulaEngineBase
    {
        /// <summary>
        /// Walks a declining-balance schedule period by period and returns the amount for the last
        /// period walked. Each amount is rate times remaining book value, capped so the running
        /// total never passes cost minus salvage and floored at zero. Example: cost 1000, salvage
        /// 100, life 5, period 2 and the default factor 2 give rate 0.4; period 1 yields 400, then
        /// period 2 yields min(240, 500) = 240, which is returned.
        /// </summary>
        public string ComputeAccruedInterest(string argumentList)
        {
            string[] parts = argumentList.Split(new char[]
            {
                ArgumentSeparator2
            });
            int count = parts.GetLength(0);
            // With four arguments the factor keeps its default of 2.0.
            if (count != 5 && count != 4)
            {
                return this.ErrorMessages[this.ArgumentCountIndex];
            }
            double cost;
            double salvage;
            double life;
            double period;
            double factor = 2.0;
            double depreciation = 0.0;
            for (int i = 0; i < count; i++)
            {
                // Evaluated in place before parsing, so an argument may be a cell reference or a
                // nested expression.
                parts[i] = this.EvaluateFormulaText(parts[i]);
            }
            if (!double.TryParse(parts[0], NumberStyles.Any, null, out cost))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            if (!double.TryParse(parts[1], NumberStyles.Any, null, out salvage))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            if (!double.TryParse(parts[2], NumberStyles.Any, null, out life))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            if (!double.TryParse(parts[3], NumberStyles.Any, null, out period))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            if (count != 4 && !double.TryParse(parts[4], NumberStyles.Any, null, out factor))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            double rate = factor / life;
            double total = 0.0;
            // The counter is compared with a double, so a period of 2.5 runs two passes, and a
            // period below 1 runs none and returns 0.
            for (int current = 1; current <= period; current++)
            {
                // The counter can equal life only when life is a whole number; that pass writes
                // off everything left above salvage.
                if (current != life)
                {
                    depreciation = Math.Max(0.0, Math.Min((cost - total) * rate, cost - salvage - total));
                }
                else
                {
                    depreciation = cost - salvage - total;
                }
                // The running total shrinks both the book value and the cap used in later passes.
                total += depreciation;
            }
            return depreciation.ToString();
        }

        /// <summary>
        /// Computes payment * (1 + rate * type) * (1 - (1 + rate)^periods) / rate minus the fourth
        /// argument times (1 + rate)^periods. Example: rate 0.1, periods 2, payment -100 and no
        /// optional arguments give growth 1.21 and (-100)(-0.21)/0.1 = 210.
        /// </summary>
        public string ComputeBondPrice(string argumentList)
        {
            string[] parts = argumentList.Split(new char[]
            {
                ArgumentSeparator2
            });
            int count = parts.GetLength(0);
            if (count != 5 && count != 4 && count != 3)
            {
                return this.ErrorMessages[this.ArgumentCountIndex];
            }
            double rate;
            double periods;
            double payment;
            double futureValue = 0.0;
            double type = 0.0;
            for (int i = 0; i < count; i++)
            {
                parts[i] = this.EvaluateFormulaText(parts[i]);
            }
            if (!double.TryParse(parts[0], NumberStyles.Any, null, out rate))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            if (!double.TryParse(parts[1], NumberStyles.Any, null, out periods))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            if (!double.TryParse(parts[2], NumberStyles.Any, null, out payment))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            // The fourth and fifth arguments are optional and default to 0.
            if (count >= 4 && !double.TryParse(parts[3], NumberStyles.Any, null, out futureValue))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            if (count == 5 && !double.TryParse(parts[4], NumberStyles.Any, null, out type))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            // The timing flag is snapped by magnitude, so 0.4 becomes 0 and -1 becomes 1. When it
            // is 1, each payment gains one period of interest.
            if (Math.Abs(type) <= 0.5)
            {
                type = 0.0;
            }
            else
            {
                type = 1.0;
            }
            double growth = Math.Pow(1.0 + rate, periods);
            double result = payment * (1.0 + rate * type) * (1.0 - growth) / rate - futureValue * growth;
            return result.ToString();
        }

        /// <summary>
        /// Arguments are rate, period, periods, presentValue, then optional futureValue and type,
        /// both defaulting to 0. The method solves for a level payment, evaluates the balance
        /// formula after period and after period - 1, and combines the two balances with the
        /// payment.
        /// </summary>
        public string ComputeModifiedDuration(string argumentList)
        {
            string[] parts = argumentList.Split(new char[]
            {
                ArgumentSeparator2
            });
            int count = parts.GetLength(0);
            if (count != 6 && count != 5 && count != 4)
            {
                return this.ErrorMessages[this.ArgumentCountIndex];
            }
            double rate;
            double period;
            double periods;
            double presentValue;
            double futureValue = 0.0;
            double type = 0.0;
            for (int i = 0; i < count; i++)
            {
                parts[i] = this.EvaluateFormulaText(parts[i]);
            }
            if (!double.TryParse(parts[0], NumberStyles.Any, null, out rate))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            if (!double.TryParse(parts[1], NumberStyles.Any, null, out period))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            if (!double.TryParse(parts[2], NumberStyles.Any, null, out periods))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            if (!double.TryParse(parts[3], NumberStyles.Any, null, out presentValue))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            if (count != 4 && !double.TryParse(parts[4], NumberStyles.Any, null, out futureValue))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            if (count > 5 && !double.TryParse(parts[5], NumberStyles.Any, null, out type))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            // Snapped to 0 or 1 by magnitude, as in ComputeBondPrice.
            if (Math.Abs(type) > 0.5)
            {
                type = 1.0;
            }
            else
            {
                type = 0.0;
            }
            double totalGrowth = Math.Pow(1.0 + rate, periods);
            double periodGrowth = Math.Pow(1.0 + rate, period);
            // Chosen so that the balance expression on the next line, evaluated at periods instead
            // of period, comes out to exactly futureValue.
            double payment = rate * (futureValue + presentValue * totalGrowth) / ((1.0 + rate * type) * (1.0 - totalGrowth));
            // Same shape as the ComputeBondPrice formula, with presentValue as the starting
            // amount.
            double balance = payment * (1.0 + rate * type) * (1.0 - periodGrowth) / rate - presentValue * periodGrowth;
            double previousGrowth = Math.Pow(1.0 + rate, period - 1.0);
            double previousBalance = payment * (1.0 + rate * type) * (1.0 - previousGrowth) / rate - presentValue * previousGrowth;
            // The payment minus the balance before this period, plus the balance after it.
            double result = payment - previousBalance + balance;
            return result.ToString();
        }

        /// <summary>
        /// Runs Newton's method on the sum of values[i] / (1 + rate)^(i + 1), so the first value is
        /// discounted one period. It makes up to 20 passes from a default guess of 0.1.
        /// </summary>
        public string ComputeModifiedInternalRate(string argumentList)
        {
            string[] parts = argumentList.Split(new char[]
            {
                ArgumentSeparator2
            });
            int count = parts.GetLength(0);
            if (count != 1 && count != 2)
            {
                return this.ErrorMessages[this.ArgumentCountIndex];
            }
            double rate = 0.1;
            string valuesText = parts[0];
            if (count == 2)
            {
                // If the guess does not parse, TryParse's out parameter sets rate to 0, not 0.1.
                double.TryParse(this.EvaluateFormulaText(parts[1]), NumberStyles.Any, null, out rate);
            }
            parts = this.ExpandRangeReferences2(valuesText);
            count = parts.GetLength(0);
            double[] values = new double[count];
            int index = 0;
            foreach (string item in parts)
            {
                double number;
                // Entries that fail to parse stay 0, which keeps later cash flows at their
                // positions.
                if (double.TryParse(this.EvaluateFormulaText(item), NumberStyles.Any, null, out number))
                {
                    values[index] = number;
                }
                index++;
            }
            for (int iteration = 0; iteration < 20; iteration++)
            {
                double step = 0.0;
                double derivative = 0.0;
                // The absolute value keeps growth positive, so its powers never change sign when
                // rate is below -1.
                double growth = Math.Abs(rate + 1.0);
                double discount = growth;
                for (index = 0; index < count; index++)
                {
                    step += values[index] / discount;
                    discount *= growth;
                    // Added after discount is advanced, so each term carries one extra power of
                    // growth. This is the magnitude of the sum's derivative, and adding step
                    // instead of subtracting it accounts for the sign.
                    derivative += (index + 1) * values[index] / discount;
                }
                step /= derivative;
                // Converged when the step is below 1e-5 relative to the current rate; the step is
                // still applied before returning.
                if (Math.Abs(step / rate) < 1E-05)
                {
                    rate += step;
                    return rate.ToString();
                }
                rate += step;
            }
            // Reached when 20 passes do not converge.
            return this.ErrorMessages[this.AltResultIndex];
        }

        /// <summary>
        /// Parses date text with the current culture and counts days from BaseDate, which is serial
        /// 1. When the static Date1904 flag is set, serials above 59 are raised by one. The serial
        /// is written even when parsing fails, from DateTime's default value, so callers must check
        /// the returned flag.
        /// </summary>
        private bool TryConvertDateToSerial(string text, out double serial)
        {
            DateTime value;
            bool result = DateTime.TryParse(text, out value);
            TimeSpan offset = value.Date - this.BaseDate;
            serial = 1 + offset.Days;
            if (GridFormulaEngine.Date1904 && serial > 59.0)
            {
                serial += 1.0;
            }
            return result;
        }

        /// <summary>
        /// Runs Newton iteration over dated cash flows. Each amount is multiplied by (1 + rate)
        /// raised to (dates[0] - dates[i]) / 365, which discounts it by the years elapsed since the
        /// first date. Up to 100 passes are made per guess.
        /// </summary>
        public string ComputeXirr(string argumentList)
        {
            string[] parts = argumentList.Split(new char[]
            {
                ArgumentSeparator2
            });
            int count = parts.GetLength(0);
            if (count != 2 && count != 3)
            {
                return this.ErrorMessages[this.ArgumentCountIndex];
            }
            double rate = 0.1;
            string valuesText = parts[0];
            string datesText = parts[1];
            if (count == 3)
            {
                // A guess that fails to parse becomes 0 and passes the range check below.
                double.TryParse(this.EvaluateFormulaText(parts[2]), NumberStyles.Any, null, out rate);
            }
            // Guesses of magnitude 1 or more are rejected before any iteration.
            if (Math.Abs(rate) >= 1.0)
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            int guessIndex = 0;
            parts = this.ExpandRangeReferences2(valuesText);
            count = parts.GetLength(0);
            double[] amounts = new double[count];
            int index = 0;
            double number;
            foreach (string item in parts)
            {
                if (double.TryParse(this.EvaluateFormulaText(item), NumberStyles.Any, null, out number))
                {
                    amounts[index] = number;
                }
                index++;
            }
            parts = this.ExpandRangeReferences2(datesText);
            // The dates array is sized by the number of amounts. More dates than amounts give the
            // error message. With fewer dates, the missing entries stay 0.
            if (parts.GetLength(0) > count)
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            double[] dates = new double[count];
            index = 0;
            foreach (string item in parts)
            {
                string dateText = this.EvaluateFormulaText(item);
                // Dates may be serial numbers or date text, and plain numbers are tried first.
                // Entries that neither form converts stay 0.
                if (double.TryParse(dateText, NumberStyles.Any, null, out number) || this.TryConvertDateToSerial(dateText, out number))
                {
                    dates[index] = number;
                }
                index++;
            }
            int iteration = 0;
            double lastRatio = 0.0;
            while (iteration < 100)
            {
                double step = 0.0;
                double derivative = 0.0;
                double growth = rate + 1.0;
                for (index = 0; index < count; index++)
                {
                    double years = (dates[0] - dates[index]) / 365.0;
                    double factor = Math.Pow(Math.Abs(growth), years);
                    step += amounts[index] * factor;
                    // This is the derivative of the discounted sum with respect to rate, so step
                    // becomes the Newton correction.
                    derivative += years * amounts[index] * factor / growth;
                }
                step /= derivative;
                if (Math.Abs(step / rate) < 1E-06)
                {
                    rate -= step;
                    break;
                }
                // Large positive steps are halved and negative steps are clamped at -2, which
                // limits overshoot on a single update.
                if (step > 1.0)
                {
                    step /= 2.0;
                }
                else if (step < -2.0)
                {
                    step = -2.0;
                }
                // After more than 10 passes, if the relative step grew compared with the previous
                // pass, the solver restarts from the next value in CashFlowAmounts and resets the
                // counter. Once that array is used up, iteration continues from the current rate.
                if (guessIndex < this.CashFlowAmounts.Length && iteration > 10 && Math.Abs(step / rate) > lastRatio)
                {
                    rate = this.CashFlowAmounts[guessIndex];
                    guessIndex++;
                    iteration = 0;
                }
                else
                {
                    lastRatio = Math.Abs(step / rate);
                    rate -= step;
                }
                iteration++;
            }
            // A converged break leaves the counter below 100; reaching 100 means the solver did
            // not converge.
            if (iteration < 100)
            {
                return rate.ToString();
            }
            return this.ErrorMessages[this.AltResultIndex];
        }

        /// <summary>
        /// Computes -rate * presentValue * (periods - period) / periods, which applies the rate to
        /// presentValue reduced linearly by period. Example: rate 0.01, period 1, periods 12 and
        /// presentValue 1200 give -0.01 * 1200 * 11 / 12 = -11.
        /// </summary>
        public string ComputeAmortization(string argumentList)
        {
            string[] parts = argumentList.Split(new char[]
            {
                ArgumentSeparator2
            });
            int count = parts.GetLength(0);
            if (count != 4)
            {
                return this.ErrorMessages[this.ArgumentCountIndex];
            }
            double rate;
            double period;
            double periods;
            double presentValue;
            for (int i = 0; i < count; i++)
            {
                parts[i] = this.EvaluateFormulaText(parts[i]);
            }
            if (!double.TryParse(parts[0], NumberStyles.Any, null, out rate))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            if (!double.TryParse(parts[1], NumberStyles.Any, null, out period))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            if (!double.TryParse(parts[2], NumberStyles.Any, null, out periods))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            if (!double.TryParse(parts[3], NumberStyles.Any, null, out presentValue))
            {
                return this.ErrorMessages[this.AltResultIndex];
            }
            double result = -rate * presentValue * (periods - period) / periods;
            return result.ToString();
        }

        public string ComputeGeometricReturn(string argumentList)
        {
            string[] parts = argumentList.Split(new char[]
            {
                ArgumentSeparator2
            });
            int count = parts.GetLength(0);
            if (count != 3)
            {
                return this.ErrorMessages[this.ArgumentCountIndex];
            }
            double financeRate = 0.1;
            double reinvestRate = 0.1;
            // The 0.1 initializers are overwritten, so a failed parse yields 0.
            double.TryParse(this.EvaluateFormulaText(parts[1]), NumberStyles.Any, null, out financeRate);
            double.TryParse(this.EvaluateFormulaText(parts[2]), NumberStyles.Any, null, out reinvestRate);
            string valuesText = parts[0];
            parts = this.ExpandRangeReferences2(valuesText);
            count = parts.GetLength(0);
            double[] values = new double[count];
            int index = 0;
            foreach (string item in parts)
            {
                double number;
                if (double.TryParse(this.EvaluateFormulaText(item), NumberStyles.Any, null, out number))
                {
                    values[index] = number;
                }
                index++;
            }
            double positiveSum = 0.0;
            double negativeSum = 0.0;
            double reinvestFactor = 1.0;
            double financeFactor = 1.0 + financeRate;
            // Positive flows are discounted by reinvestFactor, which is advanced before use, so
            // the first entry is already divided by (1 + reinvestRate). Other flows, including
            // zero, are discounted by financeFactor, which starts at (1 + financeRate).
            for (index = 0; index < count; index++)
            {
                reinvestFactor *= 1.0 + reinvestRate;
                if (values[index] > 0.0)
                {
                    positiveSum += values[index] / reinvestFactor;
                }
                else
                {
                    negativeSum += values[index] / financeFactor;
                }
                financeFactor *= 1.0 + financeRate;
            }
            // The positive sum is compounded to the end of count periods and negated, and the
            // negative sum is moved forward one period. Example: values -100 and 110 with both
            // rates 0.1 give negativeSum -100 and positiveSum -110.
            positiveSum = -positiveSum * reinvestFactor;
            negativeSum *= 1.0 + financeRate;
            // Takes the root over count - 1 periods. For the example above this is 1.1^(1/1) - 1 =
            // 0.1.
            double result = Math.Pow(positiveSum / negativeSum, 1.0 / (count - 1.0)) - 1.0;
            return result.ToString();
        }
    }
}
