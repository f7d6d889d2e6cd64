using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Xml.Serialization;

[GeneratedCode("System.Xml", "2.0.50727.3053")]
[Serializable]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal partial class YearMonthDate : AbstractEntity
{
    [SpecialName]
    public int Year()
    {
        while (true)
        {
            while (true)
            {
                return this.year;
            }
        }
    }

    [SpecialName]
    public void SetYear(int value)
    {
        while (true)
        {
            while (true)
            {
                this.year = value;
                return;
            }
        }
    }

    [SpecialName]
    public RenvoNex.Implementation.Webservice.Reference.MonthNamesType Month()
    {
        while (true)
        {
            while (true)
            {
                return this.month;
            }
        }
    }

    [SpecialName]
    public void SetMonth(RenvoNex.Implementation.Webservice.Reference.MonthNamesType value)
    {
        while (true)
        {
            while (true)
            {
                this.month = value;
                return;
            }
        }
    }

    internal override RecurrencePattern ToCalendarMonth()
    {
        while (true)
        {
            while (true)
            {
                return new RecurrenceBuilder(this.Year(), (RenvoNex.Implementation.Parsing.Calendar.CalendarMonth)((int)this.Month() + 1));
            }
        }
    }
}
