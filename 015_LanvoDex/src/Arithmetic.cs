using System. Collections. Generic ;
using System . Text ;

internal class Arithmetic
{
    public static double Add(double left , double right)
    {
        return left + right ;
    }
    public static double Subtract(double left, double right)
    {
        return left - right ;
    }
    public static double Abs(double value)
    {
        return System.Math.Abs(value);
    }
    public static double Negate(double value)
    {
        return -value;
    }
    public static double Divide(double left, double right)
    {
        return left / right;
    }

    public static double Multiply(double left, double right)
    {
        return left * right ;
    }
    public static double Sqrt(double value)
    {
        return System.Math .Sqrt( value );
    }   
}
