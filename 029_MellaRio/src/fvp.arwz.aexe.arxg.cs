/*
 * Converts angles between degrees and radians through static methods; the private constructor
 * prevents instances.
 */
using System;

internal class AngleConverter {
    private AngleConverter() {
    }

    public static double DegreesToRadians(double degrees) {
        return (Math.PI / 180.0) * degrees;
    }

    public static double RadiansToDegrees(double radians) {
        return (180.0 / Math.PI) * radians;
    }
}
