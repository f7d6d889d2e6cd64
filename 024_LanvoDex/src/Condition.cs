/// <summary>
/// Abstract expression node that subclasses evaluate to a double against a context object. The two
/// public Evaluate overloads build a fresh context, empty or from the given values, and pass it to
/// the protected Evaluate. The static factories wrap an int, a string or a pair of conditions in
/// concrete node objects whose logic lives in those classes.
/// </summary>
internal abstract class Condition
{
    #region 方法

    protected internal abstract double Evaluate(spr4821 context);

    public double EvaluateEmpty()
    {
        return this.Evaluate(new spr4821());
    }

    public double Evaluate(params spr10743[] values)
    {
        return this.Evaluate(new spr4821(values));
    }

    public static Condition FromInt(int value)
    {
        return new spr6307(value);
    }

    public static Condition FromString(string value)
    {
        return new spr9593(value);
    }

    public static Condition And(Condition left, Condition right)
    {
        return new spr5552(left, right);
    }

    public static Condition Or(Condition left, Condition right)
    {
        return new belsarel732(left, right);
    }

    public static Condition Xor(Condition left, Condition right)
    {
        return new spr7880(left, right);
    }

    public static Condition Sequence(Condition left, Condition right)
    {
        return new spr10120(left, right);
    }

    #endregion
}
