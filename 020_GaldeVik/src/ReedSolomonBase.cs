/// <summary>
/// Corrects errors in a received codeword over a GaloisField. Decode works on a clone, so the
/// caller's array is not changed. The steps run in order: compute syndromes, return at once if all
/// are zero, run the extended Euclidean algorithm on x^errorCorrectionCount and the syndrome
/// polynomial to get the locator and evaluator, find the locator's roots, compute the error
/// magnitudes and subtract them at the error positions. Polynomial coefficients are stored highest
/// degree first.
/// </summary>
internal class ReedSolomonBase
{
    protected GaloisField galoisField;

    public ReedSolomonBase(GaloisField field)
    {
        galoisField = field;
    }

    public int[] Decode(int[] received, int errorCorrectionCount)
    {
        int[] result = (int[])received.Clone();
        int[] syndromes = this.ComputeSyndromes(result, errorCorrectionCount);
        if (syndromes == null)
        {
            return result;
        }

        Polynomial syndrome = new Polynomial(galoisField, syndromes);
        Polynomial[] sigmaOmega = this.ExtendedEuclidean(CreateMonomial(galoisField, errorCorrectionCount, 1), syndrome, errorCorrectionCount);
        int[] locations = this.FindErrorLocations(sigmaOmega[0]);
        int[] magnitudes = this.ComputeErrorValues(sigmaOmega[1], sigmaOmega[0], locations);

        for (int i = 0; i < locations.Length; i++)
        {
            // An error location of α^k marks the degree-k term, which is counted from the end
            // because coefficients are stored highest first. For a length of 10 and a log of 2,
            // the position is 7.
            int position = result.Length - 1 - galoisField.LogTable()[locations[i]];
            result[position] = galoisField.Subtract(result[position], magnitudes[i]);
        }

        return result;
    }

    protected virtual int[] ComputeSyndromes(int[] received, int errorCorrectionCount)
    {
        Polynomial polynomial = new Polynomial(galoisField, received);
        int[] syndromes = new int[errorCorrectionCount];
        bool noError = true;

        for (int i = 0; i < errorCorrectionCount; i++)
        {
            // Evaluates the received polynomial at α^0 up to α^(errorCorrectionCount-1) and stores
            // the results in reverse order, so the syndrome polynomial is highest degree first. A
            // null return means every syndrome was zero.
            int value = polynomial.EvaluateAt(galoisField.ExpTable()[i]);
            syndromes[syndromes.Length - 1 - i] = value;
            if (value != 0)
            {
                noError = false;
            }
        }

        if (noError)
        {
            return null;
        }

        return syndromes;
    }

    protected virtual Polynomial[] ExtendedEuclidean(Polynomial first, Polynomial second, int errorCorrectionCount)
    {
        Polynomial remainderLast = first;
        Polynomial remainder = second;
        Polynomial sLast = new Polynomial(galoisField, new int[] { 1 });
        Polynomial s = new Polynomial(galoisField, new int[1]);
        Polynomial tLast = new Polynomial(galoisField, new int[1]);
        Polynomial t = new Polynomial(galoisField, new int[] { 1 });

        // Stops once the remainder's degree drops below half of errorCorrectionCount. For a count
        // of 10, that means a degree below 5.
        while (remainder.Degree() >= errorCorrectionCount / 2)
        {
            Polynomial swap = remainderLast;
            remainderLast = remainder;
            remainder = swap;

            Polynomial quotient = new Polynomial(galoisField, new int[1]);
            int leadInverse = galoisField.Inverse(remainderLast.Coefficients()[0]);

            // Polynomial long division: each pass cancels the leading term of remainder with a
            // scaled monomial multiple of remainderLast and adds that monomial to quotient.
            while (remainder.Degree() >= remainderLast.Degree() && !remainder.IsZero())
            {
                int degreeDiff = remainder.Degree() - remainderLast.Degree();
                int scale = galoisField.Multiply(remainder.Coefficients()[0], leadInverse);
                quotient = quotient.Add(CreateMonomial(galoisField, degreeDiff, scale));
                remainder = remainder.Subtract(remainderLast.Multiply(CreateMonomial(galoisField, degreeDiff, scale)));
            }

            Polynomial sPrevious = sLast;
            Polynomial tPrevious = tLast;
            sLast = s;
            tLast = t;
            s = quotient.Multiply(s).Add(sPrevious);
            t = quotient.Multiply(t).Add(tPrevious);
        }

        // Reads the degree-0 term of t, which is its last coefficient. Multiplying by its inverse
        // scales the locator and evaluator alike so the locator's constant term becomes 1.
        int constant = t.Coefficients()[t.Degree()];
        int inverse = galoisField.Inverse(constant);

        Polynomial[] result = new Polynomial[2];
        result[0] = t.Multiply(inverse);
        result[1] = remainder.Multiply(inverse);
        return result;
    }

    private int[] FindErrorLocations(Polynomial locator)
    {
        // Tries every nonzero field element as a root and records the root's inverse as an error
        // location. If fewer roots than the degree are found, the remaining entries stay 0.
        int[] result = new int[locator.Degree()];
        int count = 0;

        for (int i = 1; i < galoisField.Size(); i++)
        {
            if (locator.EvaluateAt(i) == 0)
            {
                result[count] = galoisField.Inverse(i);
                count++;
            }
        }

        return result;
    }

    protected virtual int[] ComputeErrorValues(Polynomial evaluator, Polynomial locator, int[] locations)
    {
        int[] result = new int[locations.Length];

        for (int i = 0; i < locations.Length; i++)
        {
            int inverse = galoisField.Inverse(locations[i]);
            int denominator = 1;
            for (int j = 0; j < locations.Length; j++)
            {
                if (i != j)
                {
                    // XOR with 1 adds 1 in a binary-extension field, so each factor is 1 +
                    // X_j/X_i. The product of these factors divides the evaluator value at X_i⁻¹
                    // to give the magnitude.
                    int term = 1 ^ galoisField.Multiply(locations[j], inverse);
                    denominator = galoisField.Multiply(denominator, term);
                }
            }

            result[i] = galoisField.Multiply(evaluator.EvaluateAt(inverse), galoisField.Inverse(denominator));
        }

        return result;
    }

    /// <summary>
    /// Builds coefficient·x^degree as an array of length degree+1 with the coefficient first and
    /// zeros after it. For example, degree 3 and coefficient 5 give [5,0,0,0].
    /// </summary>
    protected static Polynomial CreateMonomial(GaloisField field, int degree, int coefficient)
    {
        int[] coefficients = new int[degree + 1];
        coefficients[0] = coefficient;
        return new Polynomial(field, coefficients);
    }
}
