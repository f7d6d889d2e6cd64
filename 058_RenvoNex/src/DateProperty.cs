/*
 * Holds a date or date-time value for a calendar property and keeps its VALUE and TZID parameters
 * consistent with it. SetValue, ParseValue and the constructors route time-zone changes through
 * ApplyTimeZone, which updates the stored zone, the value's own zone and the TZID parameter
 * together. Text is parsed as a plain date when VALUE matches Date, otherwise as a DateTimeValue
 * in the current zone.
 */
using System;

internal abstract class DateProperty : CalendarProperty2
{
  private EndCondition dateValue;
  protected TimeZoneComponent2 TimeZone;

  public virtual EndCondition GetValue()
  {
    return this.dateValue;
  }

  public virtual void SetValue(EndCondition value)
  {
    // The field is assigned before ApplyTimeZone runs, so its type check sees the new value rather
    // than the old one.
    this.dateValue = value;
    if (value is DateTimeValue) {
      // VALUE is switched to DateTime only when a VALUE parameter is already present; otherwise
      // none is added.
      if (this.GetParameter("VALUE") != null) {
        this.GetParameters().AddOrReplace(ValueDataType.DateTime);
      }
      this.ApplyTimeZone(((DateTimeValue) value).GetTimeZone());
      return;
    }
    if (ObjectComparer.IsNotEqual(value, null)) {
      this.GetParameters().AddOrReplace(ValueDataType.Date);
    }
    this.ApplyTimeZone(null);
  }

  public virtual TimeZoneComponent2 GetTimeZone()
  {
    return this.TimeZone;
  }

  public virtual void SetTimeZone(TimeZoneComponent2 timeZone)
  {
    this.ApplyTimeZone(timeZone);
  }

  public virtual bool IsUtc()
  {
    return this.GetValue() is DateTimeValue ? ((DateTimeValue) this.GetValue()).DateOnly() : false;
  }

  public virtual void SetUtc(bool isUtc)
  {
    if (ObjectComparer.IsNotEqual(this.GetValue(), null) && this.GetValue() is DateTimeValue) {
      ((DateTimeValue) this.GetValue()).SetUtc(isUtc);
    }
    // Removes TZID even when the value is not a DateTimeValue, so clearing the zone always drops
    // that parameter.
    this.GetParameters().Remove(this.GetParameter("TZID"));
  }

  public DateProperty(string name, OptionList parameters)
      : base(name, parameters) { }

  public DateProperty(string name)
      : base(name) { }

  public DateProperty(string name, TimeZoneComponent2 timeZone)
      : base(name)
  {
    this.ApplyTimeZone(timeZone);
  }

  public void SetDateTime(DateTime date, bool isUtc)
  {
    this.dateValue = new DateTimeValue(date, isUtc);
  }

  public void SetDateTime(DateTime date)
  {
    this.dateValue = new DateTimeValue(date, this.TimeZone);
  }

  protected internal override void ParseValue(string text)
  {
    // A Date value carries no zone, so the zone and TZID are cleared before parsing.
    if (ValueDataType.Date.Matches(this.GetParameter("VALUE"))) {
      this.ApplyTimeZone(null);
      this.dateValue = new EndCondition(DateTimeValue.ParseDate(text));
      return;
    }
    this.dateValue = new DateTimeValue(text, this.TimeZone);
  }

  protected internal override string FormatValue()
  {
    return TextEncoder.Encode(this.GetValue());
  }

  private void ApplyTimeZone(TimeZoneComponent2 timeZone)
  {
    this.TimeZone = timeZone;
    // A null zone goes through SetUtc, which strips the TZID parameter.
    if (timeZone == null) {
      this.SetUtc(this.IsUtc());
      return;
    }
    // A non-null zone on a value that is not a DateTimeValue throws NotSupportedException; a null
    // value just records the zone and TZID.
    if (ObjectComparer.IsNotEqual(this.GetValue(), null) && !(this.GetValue() is DateTimeValue)) {
      throw new NotSupportedException("TimeZone can not applicable");
    }
    if (ObjectComparer.IsNotEqual(this.GetValue(), null)) {
      ((DateTimeValue) this.GetValue()).SetTimeZone(timeZone);
    }
    this.GetParameters().AddOrReplace(new TimeZoneNameProperty2(timeZone.GetId()));
  }

  internal override CalendarProperty2 Clone()
  {
    DateProperty copy = (DateProperty) base.CreateCopy();
    copy.TimeZone = this.TimeZone;
    // The zone is copied first so that reparsing the formatted text rebuilds the value in the same
    // zone.
    copy.ParseValue(this.FormatValue());
    return copy;
  }
}
