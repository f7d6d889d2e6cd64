using System;
using System.Text;
using System.Collections;
using RenvoNex.Outlook;

// RecurrenceRule is RecurrenceRuleProperty (RecurrenceRuleProperty.cs) in another rendering, member for member (GetFrequency() =
// Recurrence, getOutlookRecurrence = ToRecurrence, same four constructors); RecurrenceRuleProperty is kept with its family
// (RecurrenceBase, SystemTimeRule, ZoneDataBuilder), this copy is kept out (RenamedTypes.Mime.cs).
#if RENVONEX_RRULE_COPY
/// <summary>
/// Implements calendar property RRULE.
/// </summary>
internal class RecurrenceRule : CalendarProperty
{
	private RecurrenceRule2 m_objValue;

	/// <summary>
	/// Gets recurrence value.
	/// </summary>
	public virtual RecurrenceRule2 GetFrequency()
	{
		return m_objValue;
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	public RecurrenceRule() : base("RRULE")
	{
		// With no text to parse, the rule defaults to daily with an interval of 1.
		m_objValue = new RecurrenceRule2("DAILY", 1);
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="group">The ICalnediar property group to which this property belongs to.</param>
	/// <param name="value">Property value.</param>
	public RecurrenceRule(NamedNodeList group,string value) : base("RRULE",group)
	{
		SetValue(value);
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="value">Property value.</param>
	public RecurrenceRule(RecurrenceRule2 value) : base("RRULE")
	{
		m_objValue = value;
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="group">The ICalnediar property group to which this property belongs to.</param>
	/// <param name="value">Property value.</param>
	public RecurrenceRule(NamedNodeList group,RecurrenceRule2 value) : base("RRULE",group)
	{
		m_objValue = value;
	}

	#region function Value

	/// <summary>
	/// Sets property value.
	/// </summary>
	protected internal override void SetValue(string value)
	{
	    // The whole text rule is parsed into a new value, which replaces the previous one.
	    m_objValue = new RecurrenceRule2(value);
	}

	/// <summary>
	/// Gets property value.
	/// </summary>
	protected internal override string GetValue()
	{
		return GetFrequency().ToString();
	}

	#endregion
	
	#region Internal methods

	internal static RecurrenceRuleBase getOutlookRecurrence(RecurrenceRule recur) 
	{
		RecurrenceRuleBase outlookRecurrence=null;

		// A negative interval from the rule is clamped to 0 before it is passed to any of the
		// pattern constructors below.
		int interval = recur.GetFrequency().Interval >= 0 ? recur.GetFrequency().Interval : 0;
		string mask=String.Empty;
		
		if(recur.GetFrequency().ByDay!=null && recur.GetFrequency().ByDay.Count>0)
		{
			// The first BYDAY code starts the mask. For example, days MO and WE give the mask
			// "MO,WE".
			StringBuilder str=new StringBuilder(((RecurrenceDay)recur.GetFrequency().ByDay[0]).GetDayCode());
			
// SEEING TO IT THAT THE NEXT ITEMS IN THE DAY ARRAY ARE THE COMMA DELIMITED 
// ITEMS
			for(int count=1;count<recur.GetFrequency().ByDay.Count;count++)
			{
				str.Append(",");
				str.Append(((RecurrenceDay)recur.GetFrequency().ByDay[count]).GetDayCode());
			}

			mask=str.ToString();
		}

	    // Only DAILY, WEEKLY, MONTHLY and YEARLY are mapped. Any other frequency name throws, so
	    // callers get no partial pattern.
	    switch (recur.GetFrequency().Frequency)
	    {
            case "DAILY":
                outlookRecurrence=new WeekStartCalendar(interval);
                break;
            case "WEEKLY":
                // Only the weekly pattern takes every BYDAY entry as its own day. Monthly and
                // yearly use the joined mask and the first entry's ordinal.
                outlookRecurrence = new WeeklyRecurrence(interval);
                
                if (recur.GetFrequency().ByDay != null && recur.GetFrequency().ByDay.Count>0)
                {
                    ArrayList days = new ArrayList();
                    foreach (RecurrenceDay day in recur.GetFrequency().ByDay)
                        days.Add(day.ToOutlookDay());

                    ((WeeklyRecurrence) outlookRecurrence).Days = (OutlookCalendarDay[])days.ToArray(typeof(OutlookCalendarDay));
                }

                break;
            case "MONTHLY":
                outlookRecurrence = new RecurrenceDayRule();
                outlookRecurrence.SetInterval(interval);

                if (recur.GetFrequency().ByMonthDay != null && recur.GetFrequency().ByMonthDay.Count>0)
                    ((RecurrenceDayRule)outlookRecurrence).SetStartOffset((int)recur.GetFrequency().ByMonthDay[0]);

                // The whole mask becomes one RecurrenceDay with ordinal 0. The week number comes
                // from the ordinal of the first BYDAY entry, where -1 means the last week.
                if (recur.GetFrequency().ByDay != null && !String.IsNullOrEmpty(mask))
                {
                    ((RecurrenceDayRule)outlookRecurrence).SetDay(new RecurrenceDay(mask,0).ToOutlookDay());

                    int weekNo = ((RecurrenceDay)recur.GetFrequency().ByDay[0]).GetOrdinal();

                    ((RecurrenceDayRule)outlookRecurrence).SetWeekStart(weekNo == -1 ? MeetingResponse.Last : (MeetingResponse)weekNo);
                }

                // This runs after the BYDAY block. When BYSETPOS is present, its first value
                // replaces the week set from the BYDAY ordinal, and -1 again maps to Last.
                if (recur.GetFrequency().BySetPosition != null && recur.GetFrequency().BySetPosition.Count>0)
                    ((RecurrenceDayRule)outlookRecurrence).SetWeekStart((int)recur.GetFrequency().BySetPosition[0] == -1 ? MeetingResponse.Last : (MeetingResponse)recur.GetFrequency().BySetPosition[0]);
                break;
	        case "YEARLY":
	            outlookRecurrence = new YearlyRecurrence();
	            // As in the monthly branch, the yearly pattern receives the interval
	            // here.
	            outlookRecurrence.SetInterval(interval);

                if (recur.GetFrequency().ByMonthDay != null && recur.GetFrequency().ByMonthDay.Count>0)
                    ((YearlyRecurrence)outlookRecurrence).DayOfMonth = (int)recur.GetFrequency().ByMonthDay[0];

                // The first BYMONTH value is cast straight to the month enum, so that enum must
                // match the rule's month numbering.
                if (recur.GetFrequency().ByMonth != null && recur.GetFrequency().ByMonth.Count>0)
                    ((YearlyRecurrence)outlookRecurrence).Month = (PermissionMask)recur.GetFrequency().ByMonth[0];

                // This follows the same rule as the monthly branch: the mask is the day, and the
                // first ordinal is the week, with -1 meaning Last.
                if (recur.GetFrequency().ByDay != null && !String.IsNullOrEmpty(mask))
                {
                    ((YearlyRecurrence)outlookRecurrence).Weekday = new RecurrenceDay(mask,0).ToOutlookDay();

                    int dayNo = ((RecurrenceDay)recur.GetFrequency().ByDay[0]).GetOrdinal();

                    ((YearlyRecurrence)outlookRecurrence).Occurrence = dayNo == -1 ? MeetingResponse.Last : (MeetingResponse)dayNo;
                }

                // BYSETPOS, when present, overrides the week taken from BYDAY. This is the same
                // order as in the monthly branch.
                if (recur.GetFrequency().BySetPosition != null && recur.GetFrequency().BySetPosition.Count>0)
                    ((YearlyRecurrence)outlookRecurrence).Occurrence = (int)recur.GetFrequency().BySetPosition[0] == -1 ? MeetingResponse.Last : (MeetingResponse)recur.GetFrequency().BySetPosition[0];
	            break;
            default:
                throw new FormatException("Unexpected value of Frequency property");
		}

        // UNTIL and COUNT are each applied when present. A count is applied only when it is zero
        // or more.
        if (recur.GetFrequency().Until!=null)
            outlookRecurrence.SetUntil(recur.GetFrequency().Until.GetDateTime());
        
        if (recur.GetFrequency().Count >= 0)
	        outlookRecurrence.SetCount(recur.GetFrequency().Count);

	    // The week start is set only when the rule names one.
	    if (!String.IsNullOrEmpty(recur.GetFrequency().WeekStart))
            outlookRecurrence.SetWeekStart(new RecurrenceDay(recur.GetFrequency().WeekStart).ToOutlookDay());
		
		return outlookRecurrence;
	}

	#endregion

}
#endif

/// <summary>
/// Implements calendar property POSTAL-CODE: Represents a postalcode.
/// </summary>
internal class PostalCode : CalendarProperty, IPostalCode
{
	#region Members

	private string m_Value;

	#endregion

	#region Constructor

	/// <summary>
	/// Default constructor.
	/// </summary>
	public PostalCode() : base("POSTAL-CODE")
	{
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="value">Property value.</param>
	public PostalCode(string value) : base("POSTAL-CODE")
	{
		SetValue(value);
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="group">The ICalnediar property group to which this property belongs to.</param>
	/// <param name="value">Property value.</param>
	public PostalCode(NamedNodeList group,string value) : base("POSTAL-CODE",group)
	{
		SetValue(value);
	}
	#endregion

	#region function Value

	/// <summary>
	/// Sets property value.
	/// </summary>
	protected internal override void SetValue(string value)
	{
		m_Value = value;
	}

	/// <summary>
	/// Gets property value.
	/// </summary>
	protected internal override string GetValue()
	{
		return m_Value;
	}

	#endregion

}

/// <summary>
/// Implements calendar property CATEGORIES: Represents the categories of the ICalendar object.
/// </summary>
internal class Categories : CalendarProperty
{
	#region Members

	private TextList m_Values;

	#endregion

	#region Constructor

	/// <summary>
	/// Default constructor.
	/// </summary>
	public Categories() : base("CATEGORIES")
	{
		m_Values = new TextList();
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="value">Property value.</param>
	public Categories(string value) : base("CATEGORIES")
	{
		SetValue(value);
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="group">The ICalnediar property group to which this property belongs to.</param>
	/// <param name="value">Property value.</param>
	public Categories(NamedNodeList group,string value) : base("CATEGORIES",group)
	{
		SetValue(value);
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="values">Property value.</param>
	public Categories(TextList values) : base("CATEGORIES")
	{
		m_Values = values;
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="group">The ICalnediar property group to which this property belongs to.</param>
	/// <param name="values">Property value.</param>
	public Categories(NamedNodeList group,TextList values) : base("CATEGORIES",group)
	{
		m_Values = values;
	}

	#endregion

	#region function Value

	/// <summary>
	/// Sets property value.
	/// </summary>
	protected internal override void SetValue(string value)
	{
		m_Values = new TextList(value);
	}

	/// <summary>
	/// Gets Multi value Value list.
	/// </summary>
	public TextList GetCategoryList()
	{
		return m_Values;
	}

	/// <summary>
	/// Gets property value.
	/// </summary>
	protected internal override string GetValue()
	{
		return GetCategoryList().ToString();
	}

	#endregion

}

/// <summary>
/// Implements calendar property ATTACH.
/// </summary>
internal class Attachment2 : CalendarProperty
{
	#region Members

	private Uri m_Value;
	private sbyte[] m_BinaryValue;

	#endregion

	#region Properties

	/// <summary>
	/// Gets Binary-Data value.
	/// </summary>
	public virtual sbyte[] GetBinaryContent()
	{
		return m_BinaryValue;
	}

	/// <summary>
	/// Sets Binary-Data value.
	/// </summary>
	public virtual void SetBinaryContent(sbyte[] value)
	{
		// Binary content and a Uri are mutually exclusive. Setting binary content clears the Uri.
		m_BinaryValue = value;
		m_Value = null;
	}

	/// <summary>
	/// Gets Uri value.
	/// </summary>
	public virtual Uri GetUri()
	{
		return m_Value;
	}

	/// <summary>
	/// Sets Uri value.
	/// </summary>
	public virtual void SetUri(Uri value)
	{
		m_Value = value;
		// Setting a Uri clears any binary content, keeping only one kind of value.
		m_BinaryValue = null;
	}

	#endregion

	#region Constructor

	/// <summary>
	/// Default constructor.
	/// </summary>
	public Attachment2() : base("ATTACH")
	{
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="group">The ICalnediar property group to which this property belongs to.</param>
	/// <param name="value">Property value.</param>
	public Attachment2(NamedNodeList group,string value) : base("ATTACH",group)
	{
		SetValue(value);
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="value">Property Binary-Data value.</param>
	public Attachment2(sbyte[] value) : base("ATTACH")
	{
		// Only this constructor adds the encoding and binary value-type parameters alongside the
		// data.
		GetParameters().Add(EncodingValues.Base64);
		GetParameters().Add(IcalValueType.BinaryValue);

		m_BinaryValue = value;
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="group">The ICalnediar property group to which this property belongs to.</param>
	/// <param name="value">Property Binary-Data value.</param>
	public Attachment2(NamedNodeList group,sbyte[] value) : base("ATTACH",group)
	{
		m_BinaryValue = value;
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="value">Property Uri value.</param>
	public Attachment2(Uri value) : base("ATTACH")
	{
		m_Value = value;
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="group">The ICalnediar property group to which this property belongs to.</param>
	/// <param name="value">Property Uri value.</param>
	public Attachment2(NamedNodeList group,Uri value) : base("ATTACH",group)
	{
		m_Value = value;
	}

	#endregion

	#region function Value

	/// <summary>
	/// Sets property value.
	/// </summary>
	protected internal override void SetValue(string value)
	{
		// When an ENCODING parameter is present, the text is inline base64 data, not a Uri.
		if(this.GetParameter("ENCODING") != null){
			m_BinaryValue = (sbyte[])(Array)Convert.FromBase64String(value);
			return;
		}

		// Relative text is accepted as well, so a value without a scheme does not throw here.
		m_Value = new Uri(value,UriKind.RelativeOrAbsolute);
	}

	/// <summary>
	/// Gets property value.
	/// </summary>
	protected internal override string GetValue()
	{
		// Only a Uri value has a text form. Binary-only attachments return null.
		if(GetUri() != null){
			return m_Value.ToString();
		}

		return null;
	}
	#endregion

}

// Comma-separated list of date/period items (ListItem, declared in no copy) with a shared time zone: named by nothing compiled
// (the iCalendar date lists of the kept rendering are DateTimeList/DateValue properties).
#if RENVONEX_VALUELIST_COPY
/// <summary>
/// This class represents collection of ListItem items, where all items are separated by comma.
/// </summary>
internal class ValueList : ArrayList
{
	#region Members

	private TimeZoneDefinition2 m_TimeZone;
	private bool m_IsInline;

	#endregion

	#region Properties

	/// <summary>
	/// Gets a value indicating whether items are inline.
	/// </summary>
	public virtual bool GetIsInline()
	{
		return m_IsInline;
	}

	/// <summary>
	/// Sets a value indicating whether items are inline.
	/// </summary>
	public virtual void SetIsInline(bool value)
	{
		// Making the items inline drops any time zone, both here and on each existing item. Inline
		// and time zone are kept mutually exclusive.
		foreach(ListItem o in this){
			o.SetIsInline(value);
		}
		m_TimeZone = null;
		m_IsInline = value;
	}

	/// <summary>
	/// Gets time zone of the items.
	/// </summary>
	public virtual TimeZoneDefinition2 GetTimeZone()
	{
		return m_TimeZone;
	}

	/// <summary>
	/// Sets time zone of the items.
	/// </summary>
	public virtual void SetTimeZone(TimeZoneDefinition2 value)
	{
		// Setting a time zone pushes it to every item and turns inline mode off.
		foreach(ListItem o in this){
			o.SetTimeZone(value);
		}
		m_TimeZone = value;
		m_IsInline = false;
	}

	#endregion

	#region Constructor

	/// <summary>
	/// Default constructor.
	/// </summary>
	public ValueList() : this(true)
	{
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="isInline">Specifies if items are inline.</param>
	public ValueList(bool isInline)
	{
		m_IsInline = isInline;
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="value">Comma separated values.</param>
	public ValueList(string value) : this()
	{
		// Each comma-separated token becomes one item. For example, "a,b" gives two items.
		StringTokenizer tokenizer = new StringTokenizer(value,",");
		while(tokenizer.HasMoreTokens()){
			AddItem((object)new ListItem(tokenizer.NextToken()));
		}
	}

	#endregion

	#region method ToString

	/// <summary>
	/// Gets whole collection as comma separated string.
	/// </summary>
	public override string ToString()
	{
		StringBuilder retVal = new StringBuilder();
		foreach(object item in this){
			// Every item is followed by a comma, and the last comma is cut off. An empty list
			// gives an empty string.
			retVal.Append(item.ToString()).Append(',');
		}
		if(retVal.Length > 0){
			return retVal.ToString(0,retVal.Length - 1);
		}
		return retVal.ToString();
	}

	#endregion

	#region method Add

	/// <summary>
	/// Adds item to collection.
	/// </summary>
	/// <param name="value">ListItem Item.</param>
	public bool AddItem(ListItem value)
	{
		// A new item follows the list's mode: it is either marked inline or given the list's time
		// zone.
		if(GetIsInline()){
			value.SetIsInline(true);
		}
		else{
			value.SetTimeZone(m_TimeZone);
		}
		// The result is true when the item was stored at any index, including 0.
		return base.Add(value) >= 0;
	}

	/// <summary>
	/// Adds item to collection.
	/// </summary>
	/// <param name="value">ListItem Item.</param>
	public bool AddItem(object value)
	{
		// This overload stores the item as given and applies neither inline mode nor the time
		// zone.
		return base.Add((ListItem)value) >= 0;
	}

	#endregion

	#region method Remove

	/// <summary>
	/// Removes specified ListItem item.
	/// </summary>
	/// <param name="item">ListItem item which to remove.</param>
	public bool RemoveItem(ListItem item)
	{
		// Presence is checked before removal, so the result tells whether anything was removed.
		bool contained = Contains(item);
		base.Remove(item);
		return contained;
	}

	#endregion

	#region method Simplify

	/// <summary>
	/// Joins items that cover, overlap or touch each other.
	/// </summary>
	/// <returns>Returns new collection if anything was joined, otherwise this.</returns>
	public ValueList Simplify()
	{
		// Each item is compared only with the item carried just before it. Covered, overlapping or
		// touching neighbours fold into that carried item, so only consecutive items are joined.
		ListItem previous = null;
		ListItem current = null;
		ValueList retVal = new ValueList();
		bool changed = false;

		foreach(ListItem item in this){
			current = item;
			// An inline item is not joined. The carried item is emitted before it, and carrying
			// starts again after it.
			if(current.GetIsInline()){
				if(previous != null){
					retVal.AddItem(previous);
				}
				retVal.AddItem(current);
				current = null;
				changed = true;
			}
			else if(previous != null){
				if(previous.Covers(current)){
					current = previous;
					changed = true;
				}
				else if(previous.Overlaps(current)){
					current = previous.Merge(current);
					changed = true;
				}
				else if(previous.IsAdjacent(current)){
					current = previous.Merge(current);
					changed = true;
				}
				else{
					// No join is possible here, so the carried item is final and is emitted.
					retVal.AddItem(previous);
				}
			}
			previous = current;
		}

		// The last carried item is never emitted inside the loop, so it is added here.
		if(previous != null){
			retVal.AddItem(previous);
		}

		// When nothing was joined, the same instance is returned rather than a copy.
		if(!changed){
			return this;
		}
		return retVal;
	}

	#endregion

	#region method Union

	/// <summary>
	/// Merges specified ValueList with this.
	/// </summary>
	/// <param name="collection">ValueList to merge with this collection.</param>
	/// <returns>Returns new collection what contains merged collections.</returns>
	public ValueList Union(ValueList collection)
	{
		// A null argument returns this same instance and does not produce a new collection.
		if(collection == null){
			return this;
		}

		ValueList retVal = new ValueList();
		// Existing items are copied as they are. Items from the other list go through AddItem, so
		// they take on this list's inline or time-zone mode.
		retVal.AddRange(this);
		foreach(ListItem item in collection){
			retVal.AddItem(item);
		}

		// Simplify folds the joined items, and returns the combined list itself when nothing
		// needed joining.
		return retVal.Simplify();
	}

	#endregion

	#region method Combine

	/// <summary>
	/// Removes items of specified ValueList from this.
	/// </summary>
	/// <param name="collection">ValueList which items to remove.</param>
	/// <returns>Returns new collection without the specified items.</returns>
	public ValueList Combine(ValueList collection)
	{
		if(collection == null){
			return this;
		}
		// A null or empty argument returns this same instance.
		if(collection.Count == 0){
			return this;
		}

		ValueList current = this;
		ValueList next = new ValueList();
		// Each removed item is subtracted from every remaining piece in turn. Later removals work
		// on the pieces left by earlier ones, so one item can split into several.
		foreach(ListItem removed in collection){
			foreach(ListItem item in current){
				next.AddRange(item.Subtract(removed));
			}
			current = next;
			// A fresh list is started for each removal, so pieces are never subtracted twice
			// within one pass.
			next = new ValueList();
		}

		return current;
	}

	#endregion

}
#endif
