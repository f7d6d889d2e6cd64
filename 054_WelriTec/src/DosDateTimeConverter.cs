using System;
using System.IO;

/// <summary><p>
/// This class converts dates to and from the packed date-time value
/// used by the binary file format.
/// </p>
/// <p>
/// The class currently deals only with absolute times, i.e., on a standard
/// calendar, not with relative times (the ones you find that use durations.)
/// </p></summary>
internal class DosDateTimeConverter
{
   private const int BaseYear = 1900;

   internal static DateTime FromDosTime(int dt)
   {
      if (dt == 0)
      {
         //
         // If a date field holds all zeroes, that means the date is unspecified.
         // This is *not* the same as setting the time to 12:00 a.m. on January 1,
         // 1900. 
         //
         return DateTime.MinValue;
      }

      DateTime dtCoded;

      int iMinute = (dt & 0x3F);
      int iHour = ((dt & 0x7C0) >> 6);
      int iDay = ((dt & 0xF800) >> 11);
      int iMonth = ((dt & 0xF0000) >> 16);
      int iYear = (((dt & 0x1FF00000) >> 20) + BaseYear);

      try
      {
         dtCoded = new DateTime(iYear, iMonth, iDay, iHour, iMinute, 0);
      }
      catch (Exception)
      {
         dtCoded = DateTime.MinValue;
      }

      return dtCoded;
   }
   
   internal static int ToDosTime(DateTime dtim)
   {
      if (dtim.Year < BaseYear)
      {
         return 0;
      }

      int dt = 0;

      dt |= dtim.Minute;
      dt |= (dtim.Hour << 6);
      dt |= (dtim.Day << 11);
      dt |= (dtim.Month << 16);
      dt |= ((dtim.Year - BaseYear) << 20);
      dt |= ((int) dtim.DayOfWeek << 29);

      return dt;
   }


   /// <summary>
   /// Reads a packed date-time value and converts it to a date time.
   /// </summary>
   /// <param name="bReader">BinaryReader instance.</param>
   /// <returns>A date time instance.</returns>
   internal static DateTime ReadDosTime(BinaryReader bReader)
   {
      return FromDosTime(bReader.ReadInt32());
   }

   /// <summary>
   /// This method writes as a System.Int32, which corresponds with a DTTM in
   /// the spec.
   /// </summary>
   /// <param name="dt">The date time instance.</param>
   /// <param name="bw">The writer to save formatted data.</param>
   internal static void WriteDosTimeValue(DateTime dt, BinaryWriter bw)
   {
      bw.Write(ToDosTime(dt));
   }


   /// <summary>
   /// This method writes the date, converted to local time, as a System.Int32.
   /// </summary>
   /// <param name="dt">The date time instance.</param>
   /// <param name="bw">The writer to save formatted data.</param>
   internal static void WriteDosTime(DateTime dt, BinaryWriter bw)
   {
      if (dt == DateTime.MinValue)
      {
         WriteDosTimeValue(DateTime.MinValue, bw);
         return;
      }
      
      WriteDosTimeValue(dt.ToLocalTime(), bw);
   }
}
