/// <summary>
/// Holds one shared set of tuning values, both numeric and boolean, in a single instance that the
/// static constructor creates before first use. Callers reach it only through GetInstance, since
/// the constructor is private. Any setter changes the value for every caller, and the setters
/// neither check ranges nor lock.
/// </summary>
internal class SolverSettings
{
    /// <summary>
    /// Created once by the static constructor and never replaced, so GetInstance always returns the
    /// same object.
    /// </summary>
    private static SolverSettings instance;

    private double epsilon;

    private double damping;

    private double ratio;

    private double threshold;

    private bool useCache;

    private bool enabled;

    private bool allowReset;

    private bool verbose;

    private bool strict;

    private double weight;

    private double limit;

    static SolverSettings()
    {
        instance = new SolverSettings();
    }

    public static SolverSettings GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Sets the defaults: epsilon 0.01, damping 10, ratio 2, threshold 5, weight 1, limit 100, with
    /// strict off and the other flags on.
    /// </summary>
    private SolverSettings()
    {
        useCache = true;

        enabled = true;

        epsilon = 0.01;

        damping = 10;

        ratio = 2;

        threshold = 5;

        allowReset = true;

        verbose = true;

        strict = false;

        weight = 1;

        limit = 100;
    }

    public double GetWeight()
    {
        return weight;
    }

    /// <summary>
    /// Any double is accepted, including zero, negative values and NaN.
    /// </summary>
    public void SetWeight(double value)
    {
        weight = value;
    }

    public double GetLimit()
    {
        return limit;
    }

    public void SetLimit(double value)
    {
        limit = value;
    }

    public double GetEpsilon()
    {
        return epsilon;
    }

    public void SetEpsilon(double value)
    {
        epsilon = value;
    }

    public double GetDamping()
    {
        return damping;
    }

    public void SetDamping(double value)
    {
        damping = value;
    }

    public double GetRatio()
    {
        return ratio;
    }

    public void SetRatio(double value)
    {
        ratio = value;
    }

    public double GetThreshold()
    {
        return threshold;
    }

    public void SetThreshold(double value)
    {
        threshold = value;
    }

    public bool GetUseCache()
    {
        return useCache;
    }

    public void SetUseCache(bool value)
    {
        useCache = value;
    }

    public bool GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public bool GetAllowReset()
    {
        return allowReset;
    }

    public void SetAllowReset(bool value)
    {
        allowReset = value;
    }

    public bool GetVerbose()
    {
        return verbose;
    }

    public void SetVerbose(bool value)
    {
        verbose = value;
    }

    public bool GetStrict()
    {
        return strict;
    }

    public void SetStrict(bool value)
    {
        strict = value;
    }
}
