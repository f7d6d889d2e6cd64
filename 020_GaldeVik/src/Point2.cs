/*
 * Holds a mutable 2D point of two doubles; the three getter and setter pairs all read and write
 * the same two fields.
 */
using System;

class Point2 {
    internal double XCoordinate;
    internal double YCoordinate;

    internal Point2(double x, double y) {
        this.XCoordinate = x;
        this.YCoordinate = y;
    }

    /// <summary>
    /// Copies the coordinates, so later changes to one point leave the other alone.
    /// </summary>
    internal Point2(Point2 other) : this(other.XCoordinate, other.YCoordinate) { }

    internal double GetX() { return this.XCoordinate; }
    internal double GetY() { return this.YCoordinate; }

    /// <summary>
    /// Euclidean distance: from (0,0) to (3,4), dx is -3, dy is -4 and the result is 5.
    /// </summary>
    internal double DistanceTo(Point2 other) {
        double dx = this.XCoordinate - other.GetXValue();
        double dy = this.YCoordinate - other.GetYValue();
        return Math.Sqrt(dx * dx + dy * dy);
    }

    internal double DistanceTo(double x, double y) {
        double dx = x - GetXValue();
        double dy = y - GetYValue();
        return Math.Sqrt(dx * dx + dy * dy);
    }

    internal double GetXValue() {
        return this.XCoordinate;
    }

    internal void SetXValue(double value) {
        this.XCoordinate = value;
    }

    internal double GetYValue() {
        return this.YCoordinate;
    }

    internal void SetYValue(double value) {
        this.YCoordinate = value;
    }

    internal double GetXCoordinate() {
        return this.XCoordinate;
    }

    internal void SetXCoordinate(double value) {
        this.XCoordinate = value;
    }

    internal double GetYCoordinate() {
        return this.YCoordinate;
    }

    internal void SetYCoordinate(double value) {
        this.YCoordinate = value;
    }

    /// <summary>
    /// Exact comparison with no tolerance; a NaN coordinate never matches, and a null argument
    /// throws.
    /// </summary>
    internal bool EqualsPoint(Point2 other) {
        if (this.XCoordinate == other.XCoordinate) {
            return this.YCoordinate == other.YCoordinate;
        }
        return false;
    }
}
