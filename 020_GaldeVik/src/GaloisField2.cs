/*
 * Provides GF(256) arithmetic: the constructor builds power and logarithm tables from a reduction
 * value, Multiply, Inverse, Exp and Log read those tables, and Add is plain XOR. The static
 * constructor creates the two shared fields, and Monomial, Zero and One return GaloisPolynomial
 * values built on this instance.
 */
using System;

internal class GaloisField2
{
    internal static readonly GaloisField2 Field285;
    internal static readonly GaloisField2 Field301;
    /// <summary>
    /// expTable[i] holds 2 to the power i and is filled through index 255, which Inverse reads when
    /// a is 1.
    /// </summary>
    private readonly int[] expTable;
    private readonly int[] logTable;
    private readonly GaloisPolynomial zero;
    private readonly GaloisPolynomial one;

    private GaloisField2(int primitive)
    {
        expTable = new int[256];
        logTable = new int[256];
        int value = 1;
        for (int i = 0; i < 256; i++)
        {
            expTable[i] = value;
            value <<= 1;
            if (value >= 256)
            {
                // A doubling past 255 is reduced by XOR with the primitive; with 285, 128 doubles
                // to 256 and 256 ^ 285 gives 29, so expTable[8] is 29.
                value ^= primitive;
            }
        }

        // Only exponents 0 to 254 are mapped, so logTable[0] stays unused and Log rejects 0.
        for (int j = 0; j < 255; j++)
        {
            logTable[expTable[j]] = j;
        }

        zero = new GaloisPolynomial(this, new int[1]);
        one = new GaloisPolynomial(this, new int[]
        {
            1
        });
    }

    internal GaloisPolynomial Zero
    {
        get { return zero; }
    }

    internal GaloisPolynomial One
    {
        get { return one; }
    }

    internal GaloisPolynomial Monomial(int degree, int coefficient)
    {
        if (degree < 0)
        {
            throw new ArgumentException();
        }

        if (coefficient == 0)
        {
            return zero;
        }

        // For degree 3 and coefficient 5 this builds {5, 0, 0, 0}.
        int[] array = new int[degree + 1];
        array[0] = coefficient;
        return new GaloisPolynomial(this, array);
    }

    internal static int Add(int a, int b)
    {
        return a ^ b;
    }

    internal int Exp(int a)
    {
        return expTable[a];
    }

    internal int Log(int a)
    {
        if (a == 0)
        {
            throw new ArgumentException();
        }

        return logTable[a];
    }

    internal int Inverse(int a)
    {
        if (a == 0)
        {
            throw new ArithmeticException();
        }

        return expTable[255 - logTable[a]];
    }

    internal int Multiply(int a, int b)
    {
        if (a == 0 || b == 0)
        {
            return 0;
        }

        if (a == 1)
        {
            return b;
        }

        if (b == 1)
        {
            return a;
        }

        // Logs add modulo 255; for 2 times 2 the logs are 1 + 1, so the result is expTable[2],
        // which is 4.
        return expTable[(logTable[a] + logTable[b]) % 255];
    }

    internal bool IsSameField(GaloisField2 other)
    {
        // Compares references; the casts to object keep any overloaded operator from running.
        return (object)this == (object)other;
    }

    static GaloisField2()
    {
        Field285 = new GaloisField2(285);
        Field301 = new GaloisField2(301);
    }

    /// <summary>The field QR codes use (x^8 + x^4 + x^3 + x^2 + 1).</summary>
    internal static GaloisField2 QrCodeField
    {
        get { return Field285; }
    }
}
