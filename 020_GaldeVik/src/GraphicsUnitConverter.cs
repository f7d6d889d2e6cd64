/*
 * Converts GraphicsUnit values for property editing and does numeric unit conversion. The
 * converter narrows the enum's standard values to a shorter list and caches it. Six static helpers
 * turn a float between a GraphicsUnit and pixels, inches or millimetres; pixel conversions use the
 * caller's dpi. They share no state, and any unit without a case, such as World, yields 0.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;

internal class GraphicsUnitConverter:EnumConverter
{
    /// <summary>
    /// Passing GraphicsUnit to the base lets EnumConverter build its standard values and parse
    /// names from that enum.
    /// </summary>
    public GraphicsUnitConverter():base(typeof(GraphicsUnit))
    {
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        // Values is the base converter's cached collection, so the filtering below runs only while
        // that cache is still null.
        if (Values == null)
        {
            // The result is discarded because this call fills Values as a side effect, which the
            // next line copies.
            base.GetStandardValues(context);
            ArrayList arrayList = new ArrayList(Values);
            // Of GraphicsUnit's seven members, removing these four leaves Pixel, Inch and
            // Millimeter in the list shown to users.
            arrayList.Remove(GraphicsUnit.Display);
            arrayList.Remove(GraphicsUnit.World);
            arrayList.Remove(GraphicsUnit.Document);
            arrayList.Remove(GraphicsUnit.Point);
            // Storing the trimmed list back into Values makes later calls return it directly
            // instead of the full enum.
            Values = new StandardValuesCollection(arrayList);
        }
        return Values;
    }

    public static float ToPixels(GraphicsUnit unit, float dpi, float value)
    {
        // The zero default is what World, or any value not matched below, returns.
        float result = 0f;
        switch (unit)
        {
            case GraphicsUnit.Display:
                // Display is counted as 75 units per inch, so 75 Display units at 96 dpi give 96
                // pixels.
                result = value * dpi / 75f;
                break;
            case GraphicsUnit.Pixel:
                result = value;
                break;
            case GraphicsUnit.Point:
                result = value * dpi / 72f;
                break;
            case GraphicsUnit.Inch:
                result = value * dpi;
                break;
            case GraphicsUnit.Document:
                result = value * dpi / 300f;
                break;
            case GraphicsUnit.Millimeter:
                // Dividing by 25.4 mm per inch turns millimetres into inches first; 25.4 mm at 96
                // dpi gives 96 pixels.
                result = value * dpi / 25.4f;
                break;
        }
        return result;
    }

    public static float FromMillimeters(GraphicsUnit unit, float dpi, float value)
    {
        // Only the Pixel case reads dpi; the other cases use fixed factors, and Millimeter returns
        // value unchanged.
        float result = 0f;
        switch (unit)
        {
            case GraphicsUnit.Display:
                result = value * 0.339f;
                break;
            case GraphicsUnit.Pixel:
                result = value * 25.4f / dpi;
                break;
            case GraphicsUnit.Point:
                result = value * 0.353f;
                break;
            case GraphicsUnit.Inch:
                result = value * 25.4f;
                break;
            case GraphicsUnit.Millimeter:
                result = value;
                break;
            case GraphicsUnit.Document:
                result = value * 0.085f;
                break;
        }
        return result;
    }

    public static float ToMillimeters(GraphicsUnit unit, float dpi, float value)
    {
        // As in the other helpers, dpi is read only by the Pixel case.
        float result = 0f;
        switch (unit)
        {
            case GraphicsUnit.Display:
                result = value * 2.953f;
                break;
            case GraphicsUnit.Pixel:
                result = value * dpi / 25.4f;
                break;
            case GraphicsUnit.Point:
                result = value * 2.835f;
                break;
            case GraphicsUnit.Inch:
                result = value / 25.4f;
                break;
            case GraphicsUnit.Document:
                result = value * 11.811f;
                break;
            case GraphicsUnit.Millimeter:
                result = value;
                break;
        }
        return result;
    }

    public static float FromInches(GraphicsUnit unit, float dpi, float value)
    {
        float result = 0f;
        switch (unit)
        {
            case GraphicsUnit.Display:
                // Each factor here is units per inch, for example 2 inches become 150 Display
                // units or 600 Document units.
                result = value * 75f;
                break;
            case GraphicsUnit.Pixel:
                result = value * dpi;
                break;
            case GraphicsUnit.Point:
                result = value * 72f;
                break;
            case GraphicsUnit.Inch:
                result = value;
                break;
            case GraphicsUnit.Document:
                result = value * 300f;
                break;
            case GraphicsUnit.Millimeter:
                result = value * 25.4f;
                break;
        }
        return result;
    }

    public static float ToInches(GraphicsUnit unit, float dpi, float value)
    {
        float result = 0f;
        switch (unit)
        {
            case GraphicsUnit.Display:
                result = value / 75f;
                break;
            case GraphicsUnit.Pixel:
                // This is float division, so a dpi of 0 gives infinity, or NaN for a value of 0,
                // rather than an exception.
                result = value / dpi;
                break;
            case GraphicsUnit.Point:
                result = value / 72f;
                break;
            case GraphicsUnit.Inch:
                result = value;
                break;
            case GraphicsUnit.Document:
                result = value / 300f;
                break;
            case GraphicsUnit.Millimeter:
                result = value / 25.4f;
                break;
        }
        return result;
    }

    public static float FromPixels(GraphicsUnit unit, float dpi, float value)
    {
        float result = 0f;
        switch (unit)
        {
            case GraphicsUnit.Display:
                // Pixels become inches by dividing by dpi and then scale by 75 per inch; 96 pixels
                // at 96 dpi give 75.
                result = value * 75f / dpi;
                break;
            case GraphicsUnit.Pixel:
                result = value;
                break;
            case GraphicsUnit.Point:
                result = value * 72f / dpi;
                break;
            case GraphicsUnit.Inch:
                result = value / dpi;
                break;
            case GraphicsUnit.Document:
                result = value * 300f / dpi;
                break;
            case GraphicsUnit.Millimeter:
                result = value * 25.4f / dpi;
                break;
        }
        return result;
    }
}
