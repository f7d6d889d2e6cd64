/// <summary>
/// Supplies the Galois-field steps of a Reed-Solomon decoder. ComputeSyndromes evaluates the
/// received word as a polynomial at ExpTable()[1] through ExpTable()[count], stores the results in
/// reverse order, and returns null when every syndrome is zero. In each round ExtendedEuclidean
/// divides the older polynomial by the newer one while carrying the cofactor t, and stops once the
/// remainder's degree drops below count / 2. It then scales t and the remainder by the inverse of
/// t's coefficient at index Degree() and returns them as {t, remainder}. ComputeErrorValues forms
/// the locator's formal derivative and gives each location X the value -evaluator(1/X) /
/// derivative(1/X).
/// </summary>
internal class ReverseTransform : ReedSolomonBase
{
    public ReverseTransform(GaloisField field) : base(field)
    {
    }

    protected override int[] ComputeSyndromes(int[] received, int count)
    {
        Polynomial polynomial = new Polynomial(base.galoisField, received);
        int[] syndromes = new int[count];
        bool allZero = true;
        for (int i = 1; i <= count; i++)
        {
            int value = polynomial.Evaluate(base.galoisField.ExpTable()[i]);
            syndromes[syndromes.Length - i] = value;
            if (value != 0)
            {
                allZero = false;
            }
        }
        if (!allZero)
        {
            return syndromes;
        }
        return null;
    }

    protected override Polynomial[] ExtendedEuclidean(Polynomial first, Polynomial second, int count)
    {
        Polynomial previous = first;
        Polynomial remainder = second;
        Polynomial previousT = new Polynomial(base.galoisField, new int[1]);
        Polynomial t = new Polynomial(base.galoisField, new int[] { 1 });
        while (remainder.Degree() >= count / 2)
        {
            Polynomial swap = previous;
            previous = remainder;
            remainder = swap;
            Polynomial quotient = new Polynomial(base.galoisField, new int[1]);
            int leadInverse = base.galoisField.Inverse(previous.Coefficients()[0]);
            while (remainder.Degree() >= previous.Degree() && !remainder.IsZero())
            {
                int degree = remainder.Degree() - previous.Degree();
                int scale = base.galoisField.Multiply(remainder.Coefficients()[0], leadInverse);
                quotient = quotient.Add(CreateMonomial(base.galoisField, degree, scale));
                remainder = remainder.Subtract(previous.Multiply(CreateMonomial(base.galoisField, degree, scale)));
            }
            Polynomial swapT = previousT;
            previousT = t;
            t = quotient.Multiply(t).Subtract(swapT).Negate();
        }
        int constant = t.Coefficients()[t.Degree()];
        int inverse = base.galoisField.Inverse(constant);
        return new Polynomial[] { t.Scale(inverse), remainder.Scale(inverse) };
    }

    protected override int[] ComputeErrorValues(Polynomial errorEvaluator, Polynomial errorLocator, int[] errorLocations)
    {
        int[] derivativeCoefficients = new int[errorLocations.Length];
        for (int i = 1; i <= errorLocations.Length; i++)
        {
            derivativeCoefficients[errorLocations.Length - i] = base.galoisField.Multiply(i, errorLocator.Coefficients()[errorLocator.Coefficients().Length - 1 - i]);
        }
        Polynomial derivative = new Polynomial(base.galoisField, derivativeCoefficients);
        int[] values = new int[errorLocations.Length];
        for (int i = 0; i < errorLocations.Length; i++)
        {
            int locationInverse = base.galoisField.Inverse(errorLocations[i]);
            int numerator = base.galoisField.Subtract(0, errorEvaluator.Evaluate(locationInverse));
            int denominator = base.galoisField.Inverse(derivative.Evaluate(locationInverse));
            values[i] = base.galoisField.Multiply(numerator, denominator);
        }
        return values;
    }
}
