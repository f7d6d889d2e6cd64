/// <summary>
/// Holds an X and a Y CoordinateAxis, built from two strings or two doubles, or from 0 for both
/// when no arguments are given. Both setters replace null with an axis of 0, so X and Y never
/// return null.
/// </summary>
internal class Coordinate
{
   private CoordinateAxis xAxis;
   private CoordinateAxis yAxis;
   internal Coordinate( string x, string y )
   {
      X = new CoordinateAxis( x );
      Y = new CoordinateAxis( y );
   }
   internal Coordinate( double x, double y )
   {
      X = new CoordinateAxis( x );
      Y = new CoordinateAxis( y );
   }
   internal Coordinate(  )
   {
      X = new CoordinateAxis( 0d );
      Y = new CoordinateAxis( 0d );
   }
   internal CoordinateAxis X
   {
      set
      {
         xAxis = value ?? new CoordinateAxis( 0d );
      }
      get
      {
         return xAxis;
      }
   }
   internal CoordinateAxis Y
   {
      set
      {
         yAxis = value ?? new CoordinateAxis( 0d );
      }
      get
      {
         return yAxis;
      }
   }
}
