using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[DebuggerStepThrough]
[DesignerCategory("code")]
internal partial class ObjectBase : CalendarNode
{
    public int GetIndex()
    {
        return this._index;
    }

    public void SetIndex(int value)
    {
        this._index = value;
    }

    public DayPosition GetLevel()
    {
        return this._level;
    }

    public void SetLevel(DayPosition value)
    {
        this._level = value;
    }

    internal override RecurrenceBase Build()
    {
        return new CalendarRecurrence(GetIndex(), (DayPositionCode)((int)GetLevel() + 1));
    }

    public ObjectBase()
    {
    }
}
