namespace WelriTec
{
   /// <summary>
   /// Describes a distance.
   /// Distance can be converted automatically from one unit in another.
   /// </summary>
   internal struct UnitDistance : System.IFormattable  
   {
      /// <summary>
      /// One point in points.
      /// </summary>
      internal const double Point = 1d;

      /// <summary>
      /// One inch in points.
      /// </summary>
      internal const double Inch = 72d;

      /// <summary>
      /// One millimetre in points.
      /// </summary>
      internal const double Millimeter = 2.834645669291339;

      /// <summary>
      /// One centimetre in points.
      /// </summary>
      internal const double Centimeter = 28.346456692913385;

      /// <summary>
      /// One pixel in points.
      /// </summary>
      internal const double PixelInPoints = 0.75;

      /// <summary>
      /// One point in pixels.
      /// </summary>
      internal const double PointInPixels = 1.3333333333333333;

      /// <summary>
      /// Pixels per inch, fixed at 96.
      /// </summary>
      internal const double Presentation = 96d;

      /// <summary>
      /// One millimetre in pixels.
      /// </summary>
      internal const double MillimeterInPixels = 3.7795275590551185;

      /// <summary>
      /// One centimetre in pixels.
      /// </summary>
      internal const double CentimeterInPixels = 37.79527559055118;

      /// <summary>
      /// Unit, 1 <see cref="UnitGraphics.Point"/> = 1/72 inch.
      /// </summary>
      internal const double Unit = 1d;

      /// <summary>
      /// <see cref="UnitDistance"/> empty
      /// </summary>
      public static readonly UnitDistance Empty;

      /// <summary>
      /// Current value
      /// </summary>
      private double _valeur;


      /// <summary>
      /// Internal unit of measurement
      /// </summary>
      private UnitGraphics _unite;

      /// <summary>
      /// Constructs a new <see cref="UnitDistance"/> in points.
      /// </summary>
      public UnitDistance(double value)
      {
         _valeur = value;
         _unite = UnitGraphics.Point;
      }

      /// <summary>
      /// Constructs a new <see cref="UnitDistance"/> in the given unit.
      /// </summary>
      public UnitDistance(double value, UnitGraphics unith)
      {
         if (!System.Enum.IsDefined(typeof(UnitGraphics), unith))
         {
            throw new System.ComponentModel.InvalidEnumArgumentException(Res._Can_Not_Convert_Unit);
         }
         _valeur = value;
         _unite = unith;
      }

      /// <summary>
      /// Current value
      /// </summary>
      public double Valeur
      {
         get { return _valeur; }
      }
        
        /// <summary>
      /// Unit of measurement
      /// </summary>
      public UnitGraphics Unite
      {
         get { return _unite; }
      }

      /// <summary>
      /// Returns value of measure in units <see cref="UnitGraphics.Point"/> = 1/72 inch.
      /// </summary>
      public double InPoint
      {
         get
         {
            switch (_unite)
            {
               case UnitGraphics.Point:
                  return _valeur;
               case UnitGraphics.Inch:
                  return _valeur * Inch;
               case UnitGraphics.Centimeter:
                  return (_valeur * Inch)/2.54;
               case UnitGraphics.Presentation:
                  return _valeur * Inch/Presentation;
                  case UnitGraphics.Millimeter:
                  return (_valeur * Inch)/25.4;
               default:
                  throw new System.InvalidCastException();
            }
         }
         set
         {
            _valeur = value;
            _unite = UnitGraphics.Point;
         }
      }

        /// <summary>
        /// Returns value of the measure in units <see cref="UnitGraphics.Inch"/>.
        /// </summary>
        public double InInches
      {
         get
         {
            switch (_unite)
            {
               case UnitGraphics.Inch:
                  return _valeur;
               case UnitGraphics.Centimeter:
                  return _valeur/2.54;
               case UnitGraphics.Presentation:
                  return _valeur/Presentation;
               case UnitGraphics.Point:
                  return _valeur/Inch;
               case UnitGraphics.Millimeter:
                  return _valeur/25.4;
               default:
                  throw new System.InvalidCastException();
            }
         }
         set
         {
            _valeur = value;
            _unite = UnitGraphics.Inch;
         }
      }

        /// <summary>
        /// Returns value of the measure in units <see cref="UnitGraphics.Centimeter"/>.
        /// </summary>
        public double InCentimeter
      {
         get
         {
            switch (_unite)
            {
               case UnitGraphics.Centimeter:
                  return _valeur;
               case UnitGraphics.Point:
                  return _valeur*2.54/Inch;
               case UnitGraphics.Millimeter:
                  return _valeur/10;
               case UnitGraphics.Inch:
                  return _valeur*2.54;
               case UnitGraphics.Presentation:
                  return _valeur*2.54/Presentation;
               default:
                  throw new System.InvalidCastException();
            }
         }
         set
         {
            _valeur = value;
            _unite = UnitGraphics.Centimeter;
         }
      }

        /// <summary>
        /// Returns value of the measure in units <see cref="UnitGraphics.Millimeter"/>.
        /// </summary>
        public double InMillimetres
      {
         get
         {
            switch (_unite)
            {
               case UnitGraphics.Millimeter:
                  return _valeur;
               case UnitGraphics.Centimeter:
                  return _valeur*10;
               case UnitGraphics.Inch:
                  return _valeur*25.4;
               case UnitGraphics.Presentation:
                  return _valeur*25.4/Presentation;
               case UnitGraphics.Point:
                  return _valeur*25.4/Inch;
               default:
                  throw new System.InvalidCastException();
            }
         }
         set
         {
            _valeur = value;
            _unite = UnitGraphics.Millimeter;
         }
      }

        /// <summary>
        /// Returns value of the measure in units <see cref="UnitGraphics.Presentation"/>.
        /// The resolution is fixed at 96 pixels per inch.
        /// </summary>
        public double InPresentation
      {
         get
         {
            switch (_unite)
            {
               case UnitGraphics.Presentation:
                  return _valeur;
               case UnitGraphics.Inch:
                  return _valeur*Presentation;
               case UnitGraphics.Centimeter:
                  return _valeur*96/2.54;
               case UnitGraphics.Point:
                  return _valeur*Presentation/Inch;
               case UnitGraphics.Millimeter:
                  return _valeur*Presentation/25.4;
               default:
                  throw new System.InvalidCastException();
            }
         }
         set
         {
            _valeur = value;
            _unite = UnitGraphics.Presentation;
         }
      }

        /// <summary>
        /// Returns the value followed by its unit.
        /// </summary>
         /// <param name="formatProvider"></param>
        public string ToString(System.IFormatProvider formatProvider)
      {
         return Valeur.ToString(formatProvider) + UnitSuffix();
      }

      #region IFormattable Members

      string System.IFormattable.ToString(string format, System.IFormatProvider formatProvider)
      {
         return _valeur.ToString(format, formatProvider) + UnitSuffix();
      }

      #endregion


      /// <summary>
      /// Returns the value followed by its unit.
      /// </summary>
      public override string ToString()
      {
         return _valeur.ToString(System.Globalization.CultureInfo.InvariantCulture) + UnitSuffix();
      }

      private string UnitSuffix()
      {
         switch (_unite)
         {
            case UnitGraphics.Point:
               return StringResources.Unit_In_Point;
            case UnitGraphics.Inch:
               return StringResources.Unit_In_Inch;
            case UnitGraphics.Centimeter:
               return StringResources.Unit_In_Centimeter;
            case UnitGraphics.Presentation:
               return StringResources.Unit_In_Presentation;
            case UnitGraphics.Millimeter:
               return StringResources.Unit_In_Millimeter;
            default:
               throw new System.InvalidCastException();
         }
      }

      /// <summary>
      /// Constructs a new <see cref="UnitDistance"/> from a measure
      /// in <see cref="UnitGraphics.Point"/>.
      /// </summary>
      /// <param name="value"></param>
      /// <returns></returns>
      public static UnitDistance FromPoint(double value)
      {
         UnitDistance resultat;
         resultat._valeur = value;
         resultat._unite = UnitGraphics.Point;
         return resultat;
      }

      /// <summary>
      /// Constructs a new <see cref="UnitDistance"/> from a measure
      /// in <see cref="UnitGraphics.Inch"/>.
      /// </summary>
      /// <param name="value"></param>
      /// <returns></returns>
      public static UnitDistance FromInches(double value)
      {
         UnitDistance resultat;
         resultat._valeur = value;
         resultat._unite = UnitGraphics.Inch;
         return resultat;
      }

      /// <summary>
      /// Constructs a new <see cref="UnitDistance"/> from a measure
      /// in <see cref="UnitGraphics.Millimeter"/>.
      /// </summary>
      /// <param name="value"></param>
      /// <returns></returns>
      public static UnitDistance FromMillimeter(double value)
      {
         UnitDistance resultat;
         resultat._valeur = value;
         resultat._unite = UnitGraphics.Millimeter;
         return resultat;
      }

      /// <summary>
      /// Constructs a new <see cref="UnitDistance"/> from a measure in <see cref="UnitGraphics.Centimeter"/>.
      /// </summary>
      /// <param name="value"></param>
      /// <returns></returns>
      public static UnitDistance FromCentimeter(double value)
      {
         UnitDistance resultat;
         resultat._valeur = value;
         resultat._unite = UnitGraphics.Centimeter;
         return resultat;
      }

      /// <summary>
      /// Constructs a new <see cref="UnitDistance"/> from a measure
      /// in <see cref="UnitGraphics.Presentation"/>.
      /// </summary>
      /// <param name="value"></param>
      /// <returns></returns>
      public static UnitDistance FromPresentation(double value)
      {
         UnitDistance resultat;
         resultat._valeur = value;
         resultat._unite = UnitGraphics.Presentation;
         return resultat;
      }

      /// <summary>
      /// Constructs a new <see cref="UnitDistance"/> from a string such as 5.08cm or 25mm.
      /// </summary>
      /// <param name="value"></param>
      /// <returns></returns>
      public static UnitDistance FromString(string value)
      {
         UnitDistance resultat = new UnitDistance();
         int cptcaractere, longueurMax;
         double valeur;
         string tmp;
         char chiffre;

         value = value.Trim();
         value = value.Replace(',', '.');

         longueurMax = value.Length;
         cptcaractere = 0;
         for (; cptcaractere < longueurMax; cptcaractere++ )
         {
            chiffre = value[cptcaractere];
            if ( char.IsNumber(chiffre) || chiffre == '-' || chiffre == '+' || chiffre == '.' )
            {
               continue;
            }
            break;
         }

         try
         {
            valeur = double.Parse(value.Substring(0, cptcaractere).Trim(), System.Globalization.CultureInfo.InvariantCulture);
         }
         catch (System.Exception probleme)
         {
            valeur = 1;
            tmp = string.Format(Res._Can_Not_Convert_Value, value);
            throw new System.ArgumentException(tmp, probleme);
         }
         tmp = value.Substring(cptcaractere).Trim().ToLower();

         resultat._unite = UnitGraphics.Point;
         System.Collections.Generic.Dictionary<string, int> dico;
         dico = new System.Collections.Generic.Dictionary<string, int>(6);
         dico.Add("", 0);
         dico.Add("", 1);
         dico.Add("", 2);
         dico.Add("", 3);
         dico.Add("", 4);
         dico.Add("", 5);

         int val;
         if (!dico.TryGetValue(tmp, out val))
         {
            throw new System.ArgumentException(string.Concat(Res._Unknown_Unit_Type, tmp, Res._Unknown_Unit_Type));
         }
         switch (val)
         {
            case 0:
               resultat._unite = UnitGraphics.Centimeter;
               break;
            case 1:
               resultat._unite = UnitGraphics.Inch;
               break;
            case 2:
               resultat._unite = UnitGraphics.Millimeter;
               break;
            case 3:
            case 4:
               resultat._unite = UnitGraphics.Point;
               break;
            case 5:
               resultat._unite = UnitGraphics.Presentation;
               break;
         }
         resultat._valeur = valeur;
         return resultat;
      }

      /// <summary>
      /// Constructs a new <see cref="UnitDistance"/> from an integer
      /// </summary>
      /// <remarks>
      /// The value is taken as expressed in <see cref="UnitGraphics.Point"/> = 1/72 inch.
      /// </remarks>
      /// <param name="value"></param>
      /// <returns></returns>
      public static UnitDistance FromInt32(int value)
      {
         UnitDistance resultat;
         resultat._valeur = value;
         resultat._unite = UnitGraphics.Point;
         return resultat;
      }
        
        /// <summary>
        /// Constructs a new <see cref="UnitDistance"/> from a double.
        /// </summary>
        /// <remarks>
        /// The value is taken as expressed in <see cref="UnitGraphics.Point"/> 
        /// = 1/72 inch.
        /// </remarks>
        /// <param name="value"></param>
        /// <returns></returns>
        public static UnitDistance FromDouble(double value)
      {
         UnitDistance resultat;
         resultat._valeur = value;
         resultat._unite = UnitGraphics.Point;
         return resultat;
      }


      /// <summary>
      /// Returns the value in points.
      /// </summary>
      /// <param name="a"></param>
      /// <returns></returns>
      public static double ToDouble(UnitDistance a)
      {
         return a.InPoint;
      }

      /// <summary>
      /// Indicates if these two values are identical
      /// </summary>
      /// <param name="a"></param>
      /// <param name="b"></param>
      /// <returns></returns>
      public static bool Equals(UnitDistance a, UnitDistance b)
      {
         return a._unite == b._unite && a._valeur == b._valeur;
      }

      /// <summary>
      /// Indicates if these two values are different
      /// </summary>
      /// <param name="a"></param>
      /// <param name="b"></param>
      /// <returns></returns>
      public static bool NotEquals(UnitDistance a, UnitDistance b)
      {
         return !Equals(a, b);
      }

      /// <summary>
      /// Indicates if these two values are identical
      /// </summary>
      /// <param name="value"></param>
      /// <returns></returns>
      public override bool Equals(object value)
      {
         if (value is UnitDistance)
         {
            return Equals(this, (UnitDistance) value);
         }
         return false;
      }

        /// <summary>
        /// Returns the associated hash code
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
      {
         return _valeur.GetHashCode() ^ _unite.GetHashCode();
      }

        /// <summary>
        /// Converts a string representing a dimension
        /// </summary>
        public static UnitDistance Parse(string value)
      {
         UnitDistance resultat;
         resultat = FromString(value);
         return resultat;
      }

      /// <summary>
      /// Converts the value to the given unit
      /// </summary>
      /// <param name="value"></param>
      public void UnitIs(UnitGraphics value)
      {
         if (_unite == value)
         {
            return;
         }
         switch (value)
         {
            case UnitGraphics.Point:
               _valeur = InPoint;
               break;
            case UnitGraphics.Inch:
               _valeur = InInches;
               break;
            case UnitGraphics.Centimeter:
               _valeur = InCentimeter;
               break;
            case UnitGraphics.Presentation:
               _valeur = InPresentation;
               break;
            case UnitGraphics.Millimeter:
               _valeur = InMillimetres;
               break;
            default:
               throw new System.ArgumentException(Res._Can_Not_Convert_Unit + value + Res._Can_Not_Convert_Unit);
         }
         _unite = value;
      }
   }
}
