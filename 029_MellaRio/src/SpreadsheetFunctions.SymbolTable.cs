/*
 * Keeps the settings, name tables and caches of a spreadsheet formula engine, and adds a few
 * numeric routines for statistical functions. Most tables are created lazily on first read, and
 * some come from the CalculationContext returned by GetCacheForEngine(afps) when that context is
 * loaded. Names given to RegisterName or the DependencyMap setter also go into cacheTable, keyed
 * by the text after '!', so the two tables stay in step. The numeric helpers build on one another:
 * SolveByBisection searches by calling IntegrateGaussian, and IsWithinTolerance compares values
 * against the Epsilon setting.
 */
using System;
using System.Collections;
using MellaRio.Calculation;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;
internal partial class SpreadsheetFunctions : IDisposable
{
    public Hashtable SymbolTable()
    {
            // When the engine's context is loaded, its own cellCache is used; otherwise the
            // instance field is used, so these are two separate tables.
            if (IsStateValid())
            {
                CalculationContext context = GetCacheForEngine(afps);
                if (context.cellCache == null)
                {
                    context.cellCache = new Hashtable();
                }
                return context.cellCache;
            }
            if (cellCache == null)
            {
                cellCache = new Hashtable();
            }
            return cellCache;
        }
    public static char QuoteCharacter
    {
        set { equalsChar = value; }
    }
    public bool IsRecalculating
    {
        get { return afpr; }
        set { afpr = value; }
    }
    internal bool IsStateValid()
    {
            // A missing context counts as not loaded.
            CalculationContext context = GetCacheForEngine(afps);
            if (context != null)
            {
                return context.isLoaded;
            }
            return false;
        }
    public int Depth
    {
        get { return pendingCount; }
        set
        {
            pendingCount = value;
            // Only a positive value switches caching on; setting zero leaves CachingEnabled as it
            // was.
            if (pendingCount > 0)
            {
                this.CachingEnabled = true;
            }
        }
    }
    public double Epsilon
    {
        get { return convergenceTolerance; }
        set { convergenceTolerance = value; }
    }
    private Hashtable FunctionTable()
    {
            if (functionTable == null)
            {
                functionTable = new Hashtable();
            }
            return functionTable;
        }
    public Exception LastError()
    { return lastError; }
    public Hashtable NameTable()
    { return functionTable2; }
    public bool IsDirty
    {
        get { return isDirty; }
        set { isDirty = value; }
    }
    public int PrecisionDigits
    {
        get { return cacheSize; }
        set { cacheSize = value; }
    }
    public static int DefaultPrecision()
    {
            // Zero means unset, so storing 0 through the setter makes the next read return 50
            // again.
            if (defaultPrecision == 0)
            {
                defaultPrecision=50;
            }
            return defaultPrecision;
        }

    public static void DefaultPrecision(int value)
    { defaultPrecision = value; }
    public Hashtable DependencyMap()
    {
            if (dependencyMap == null)
            {
                // cacheTable is created together with the map so RegisterPendingKey always has a
                // table to add to.
                dependencyMap = new Hashtable();
                cacheTable = new Hashtable();
            }
            return dependencyMap;
        }

    public void DependencyMap(Hashtable value)
    {
            dependencyMap = value;
            // Rebuilds the local-name index for the new map; a null value leaves a fresh empty map
            // after the call, because DependencyMap() recreates it.
            ProcessPendingKeys();
        }
    private void ProcessPendingKeys()
    {
        if (cacheTable == null)
        {
            cacheTable = new Hashtable();
        }
        // Cleared first so entries from the previous map do not survive.
        cacheTable.Clear();
        foreach (string key in DependencyMap().Keys)
        {
            RegisterPendingKey(key);
        }
    }
    private void RegisterPendingKey(string key)
    {
        int index = key.IndexOf('!');
        // Only sheet-qualified names are indexed, e.g. "SHEET1!TOTAL" is stored as "TOTAL"; when
        // two sheets share a local name, the first one registered wins.
        if (index > -1)
        {
            string localKey = key.Substring(index + 1);
            if (!cacheTable.ContainsKey(localKey))
            {
                cacheTable.Add(localKey, DependencyMap()[key]);
            }
        }
    }
    public static char ArgumentSeparator()
    {
            // A '\0' value, including one set on purpose, falls back to ','.
            if (argumentSeparator == 0)
            {
                argumentSeparator = ',';
            }
            return argumentSeparator;
        }

    public static void ArgumentSeparator(char value)
    { argumentSeparator = value; }
    public static char DecimalSeparator()
    {
            // A '\0' value falls back to '.'.
            if (decimalPointChar == 0)
            {
                decimalPointChar = '.';
            }
            return decimalPointChar;
        }

    public static void DecimalSeparator(char value)
    { decimalPointChar = value; }
    public string[] FormatTokens()
    {
            // Built once with seven entries; a value set through the setter replaces it until the
            // field is null again.
            if (afrn == null)
            {
                afrn = new string[] {
			RecordTableEnumerator.b("", 2),
			RecordTableEnumerator.b("", 2),
			RecordTableEnumerator.b("", 2),
			RecordTableEnumerator.b("", 2),
			RecordTableEnumerator.b("", 2),
			RecordTableEnumerator.b("", 2),
			RecordTableEnumerator.b("", 2)
		};
            }
            return afrn;
        }

    public void FormatTokens(string[] value)
    { afrn = value; }
    public bool IsProtected
    {
        get { return afro; }
        set { afro = value; }
    }
    public bool AllowBlanks()
    { return rethrowErrors; }

    public void AllowBlanks(bool value)
    { rethrowErrors = value; }
    public int RecursionLevel
    {
        get { return afrt; }
        set { afrt = value; }
    }
    private ArrayList SortedKeys()
    {
            // The sorted list is cached in PendingChanges, so later changes to nameTable are not
            // seen until it is reset to null; it stays null when there is no context or name
            // table.
            if (PendingChanges == null)
            {
                CalculationContext context = GetCacheForEngine(afps);
                if (context != null)
                {
                    if (context.nameTable != null)
                    {
                        string[] xstring = new string[context.nameTable.Keys.Count];
                        context.nameTable.Keys.CopyTo(xstring, 0);
                        PendingChanges = new ArrayList(xstring);
                        PendingChanges.Sort(new LengthComparer());
                    }
                }
            }
            return PendingChanges;
        }
    public bool IsCalculated()
    { return isCalculated; }

    public void IsCalculated(bool value)
    { isCalculated = value; }
    public bool HasFormula
    {
        get { return UseExtendedParsing; }
        set { UseExtendedParsing = value; }
    }
    private void RegisterSheetReference(string name)
    {
        string nameString = afok;
        CalculationContext context = GetCacheForEngine(afps);
        if (context.sheetCache != null)
        {
            // With a sheet cache present, an unqualified key is prefixed with the current sheet's
            // name so entries from different sheets are kept apart.
            if (nameString.IndexOf('!') == -1)
            {
                string tableStoreName = context.sheetNames[afps] as string;
                nameString = tableStoreName + nameString;
            }
        }
        // Each key maps to a nested Hashtable used as a set of names; repeated names are ignored.
        if (!GetRowNames().ContainsKey(nameString))
        {
            GetRowNames().Add(nameString, new Hashtable());
            ((Hashtable)GetRowNames()[nameString]).Add(name, name);
            return;
        }
        if (!((Hashtable)GetRowNames()[nameString]).ContainsKey(name))
        {
            ((Hashtable)GetRowNames()[nameString]).Add(name, name);
        }
    }
    public bool IsSuspended2()
    { return afse; }

    public void IsSuspended2(bool value)
    { afse = value; }
    public bool IsBusy2
    {
        get { return cachingEnabled; }
    }
    public bool CachingEnabled
    {
        set { cachingEnabled = value; }
    }
    internal void UnquoteText(ref string TheFormula)
    {
        if ((TheFormula.Length > 1) && (TheFormula[0] == '\u0092') && (TheFormula[TheFormula.Length - 1] == '\u0092'))
        {
            if ((TheFormula.Substring(1, TheFormula.Length - 2).IndexOf('\u0092')) == -1)
            {
                TheFormula = ExpandFormulas(TheFormula);
            }
        }
        // Strips one pair of the afsh[0] quote character, only when it both starts and ends the
        // text.
        if ((TheFormula.Length > 1) && (TheFormula[0] == afsh[0]) && (TheFormula[TheFormula.Length - 1] == afsh[0]))
        {
            TheFormula = TheFormula.Substring(1, TheFormula.Length - 2);
        }
    }
    public bool IsReadOnly
    {
        get { return afsp; }
        set { afsp = value; }
    }
    public bool IsHidden()
    { return isHidden; }

    public void IsHidden(bool value)
    { isHidden = value; }
    public bool IsLocked()
    { return isLocked; }

    public void IsLocked(bool value)
    { isLocked = value; }
    public string CachedSignature()
    {
            // Rebuilt on every read from the current ArgumentSeparator, so a value stored through
            // the setter is replaced here.
            afst = RecordTableEnumerator.b("", 18) + ArgumentSeparator();
            return afst;
        }

    public void CachedSignature(string value)
    { afst = value; }
    public bool IsExported()
    { return afsy; }

    public void IsExported(bool value)
    { afsy = value; }
    public bool RegisterFunction(string name, StringTransform nce)
    {
        // Names are upper-cased with the invariant culture, so lookups ignore case; an existing
        // name is not replaced and the call returns false.
        name = name.ToUpper(CultureInfo.InvariantCulture);
        if (NameTable()[name] == null)
        {
            NameTable().Add(name, nce);
            return true;
        }
        return false;
    }
    public bool RegisterName(string name, string refer)
    {
        name = name.ToUpper(CultureInfo.InvariantCulture);
        if (DependencyMap()[name] == null)
        {
            DependencyMap().Add(name, refer);
            // Keeps cacheTable in step with the new entry.
            RegisterPendingKey(name);
            return true;
        }
        return false;
    }
    private double SumPowerSeries(int n, int x, double x1)
    {
        double fact = 1;
        // Sums binomial terms up to x: it starts from (1-x1)^n, and each step multiplies by
        // x1/(1-x1)·(n-i)/(i+1). For n=2, x=1, x1=0.5 the terms are 0.25 and 0.5, giving 0.75.
        double pw = 1 - x1;
        double s = 0;
        double num = fact * Math.Pow(pw, n);
        // Returns NaN when the first term is zero, e.g. x1=1 with n>0.
        if (num == 0.0)
            return Double.NaN;
        for (int i = 0; i <= x; i++)
        {
            s += num;
            num = num * x1 / pw * (n - i) / (i + 1);
            if (Double.IsInfinity(num))
                return Double.NaN;
            if (Double.IsNaN(num))
                return Double.NaN;
        }
        return s;
    }
    private bool IsWithinTolerance(double a, double b)
    {
        // Uses a relative difference when b is larger than Tolerance and an absolute one near
        // zero, where dividing by b would blow up.
        if (Math.Abs(b) > Tolerance)
            return Math.Abs((a - b) / b) < convergenceTolerance;
        else
            return Math.Abs(a - b) < convergenceTolerance;
    }
    private double IntegrateGaussian(double a, double n)
    {
        double d = n / 2d;
        // The integrand x^(n/2-1)·e^(-x/2) over [0,a] is evaluated at points x±d1 around the
        // interval's midpoint, with DensityTable as weights, CumulativeTable as offsets, and c as
        // the normalising factor.
        double c = 1 / (Math.Pow(2, d) * Math.Exp(this.LogGamma(d)));
        d = d - 1;
        double I = 0, A = a, x = (I + A) / 2, h = (A - I) / 2, d1;
        for (int i = 0; i < GammaDegree; i++)
        {
            d1 = CumulativeTable[i] * h;
            I = I + DensityTable[i] * (Math.Pow(x + d1, d) * Math.Exp(-(x + d1) / 2) + Math.Pow(x - d1, d) * Math.Exp(-(x - d1) / 2));
        }
        I = c * I * h;
        return I;
    }
    private double SolveByBisection(double tv, double x)
    {
        double a = tv, b = a / 2, c = 0;
        double eps = 0.0000001;
        int i = 100;
        int retries = 3;
        while (true)
        {
            // Since i starts at 100, this block runs at once: it halves a from tv and sets the
            // step b to a quarter of tv. Each new round halves the current a again, and after
            // three rounds of 100 steps without convergence -1 is returned.
            if (i == 100)
            {
                if (retries <= 0)
                    return -1;
                retries--;
                a = a / 2d;
                b = a / 2d;
                i = 0;
            }
            for (; i < 100; i++)
            {
                c = 1 - this.IntegrateGaussian(a, x);
                if (Math.Abs((c - tv) / tv) < eps)
                    return a;
                // If the upper tail 1-I is still above the target, a grows by b; otherwise the
                // step is halved and a shrinks.
                if (c > tv)
                    a = a + b;
                else
                {
                    b = b / 2d;
                    // Caps the step so a never drops below zero; it falls to half its value
                    // instead.
                    if (a - b < 0)
                        b = a / 2d;
                    a = a - b;
                }
            }
        }
    }
}
