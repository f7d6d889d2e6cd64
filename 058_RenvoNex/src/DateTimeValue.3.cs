/*
 * Models a date-time end condition: the EndCondition base gets the date, while a wrapped
 * DateTimeValue2 holds it with a time zone and a date-only flag, and the accessors forward to it.
 * Text is parsed by picking one of three exact formats.
 */
using System;
using System.Text;

/// <summary>
/// DateTime
/// </summary>
class DateTimeValue : EndCondition
{
  private const string DateTimeFormat = "yyyyMMdd\\THHmmss";   //  date - time
  private const string UtcDateTimeFormat = "yyyyMMdd\\THHmmss\\Z";//  UTC date - time
  private const string DateFormat = "yyyyMMdd";            //  date

  private DateTimeValue2 value;

  public virtual bool DateOnly()
  {
    return value.DateOnly();
  }
  public virtual void SetDateOnly(bool dateOnly)
  {
    value.SetDateOnly(dateOnly);
  }

  public virtual TimeZoneComponent2 GetTimeZone()
  {
    return value.GetTimeZone();
  }
  public virtual void SetTimeZone(TimeZoneComponent2 timeZone)
  {
    value.SetTimeZone(timeZone);
  }

  /// <summary>
  /// DateTime
  /// </summary>
  public static DateTime ParseDateTime(String text)
  {
    String format = DateFormat;
    // 'T' counts only at index 8, after eight date digits, and 'Z' only at index 15, after six
    // time digits; in any other case the date-only format applies.
    if (text.IndexOf('T') == 8)
    {
      format = DateTimeFormat;
      if (text.IndexOf('Z') == 15)
      {
        format = UtcDateTimeFormat;
      }
    }
    
    // With a null provider the current culture is used, and text that doesn't match the chosen
    // format throws FormatException.
    return DateTime.ParseExact(text, format, null);
  }

  public DateTimeValue() 
    : base()
  {
    value = new DateTimeValue2(DateTime.Now, TimeZoneComponent2.Instance());
  }
  public DateTimeValue(DateTime dateTime) 
    : base(dateTime)
  {
    value = new DateTimeValue2(dateTime, TimeZoneComponent2.Instance());
  }
  public DateTimeValue(DateTime dateTime, bool dateOnly) 
    : base(dateTime)
  {
    value = new DateTimeValue2(dateTime, TimeZoneComponent2.Instance(), dateOnly);
  }
  public DateTimeValue(String text) 
    : this(text, null)
  {}
  public DateTimeValue(DateTime dateTime, TimeZoneComponent2 timeZone) 
    : base(dateTime)
  {
    value = new DateTimeValue2(dateTime, timeZone);
  }

  public DateTimeValue(String text, TimeZoneComponent2 timeZone)
    : base( ParseDateTime(text) )
  {
    try
    {
      value = new DateTimeValue2(ParseDateTime(text), timeZone);
    }
    catch (Exception)
    {
      throw;
    }
  }
  public DateTimeValue(Boolean dateOnly) 
    : base()
  {
    value = new DateTimeValue2(DateTime.Now, TimeZoneComponent2.Instance(), dateOnly);
  }
  
  public override String ToString()
  {
    StringBuilder builder = new StringBuilder(base.ffe());

    // The result is the base.ffe() text, then 'T', then the wrapped value's string.
    builder.Append( 'T' );
    builder.Append(value.ToString());

    return builder.ToString();
  }
}
