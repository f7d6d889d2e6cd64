/*
 * Stores an angle as one double and returns it raw as Degrees and, through Units conversions, as
 * Radians and Gradians. Only FromDegrees wraps the value; FromRadians and the constructors keep
 * what they are given. Equality and hashing both use the stored double exactly, with no tolerance.
 */
using System;

class Angle
{
    private double _pvsAngle;

    public Angle()
    {
        _pvsAngle = 0;
    }

    public Angle(double pvsAngle)
    {
        _pvsAngle = pvsAngle;
    }

    public double Degrees
    {
        get { return _pvsAngle; }
    }

    public double Radians
    {
        get { return Units.DegreesFromAngleUnits(Degrees); }
    }

    public double Gradians
    {
        get { return Units.AngleUnitsToDegreesRaw(Degrees); }
    }

    public static Angle FromDegrees(double value)
    {
        Angle pvlAngle = new Angle(value);
        pvlAngle.Normalize();
        return pvlAngle;
    }

    public static Angle FromRadians(double value)
    {
        return new Angle(Units.DegreesToAngleUnits(value));
    }

    public bool Equals(Angle other)
    {
        if (ReferenceEquals(null, other))
        {
            return false;
        }
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        return other._pvsAngle.Equals(_pvsAngle);
    }

    public override bool Equals(object pvsObject)
    {
        if (ReferenceEquals(null, pvsObject))
        {
            return false;
        }
        if (ReferenceEquals(this, pvsObject))
        {
            return true;
        }
        // This is an exact type test, so an instance of a derived class never equals an Angle.
        if (pvsObject.GetType() != typeof (Angle))
        {
            return false;
        }
        return Equals((Angle) pvsObject);
    }

    public override int GetHashCode()
    {
        return _pvsAngle.GetHashCode();
    }

    private void Normalize()
    {
        // If M is the unit value of 360, a stored -1.5M becomes -0.5M after the remainder, which
        // keeps the dividend's sign, and then 0.5M; exactly M stays M, and -M becomes 0.
        double pvlMaxAngle = Units.DegreesToAngleUnits(360);
        if (Math.Abs(_pvsAngle) > pvlMaxAngle)
        {
            _pvsAngle %= pvlMaxAngle;
        }
        if (_pvsAngle < 0.0)
        {
            _pvsAngle += pvlMaxAngle;
        }
    }
}
