// Written from its implementers: the mark of an iCalendar property or parameter whose value is TEXT (RFC 5545 3.3.11:
// SUMMARY, DESCRIPTION, LOCATION, UID, TZID, TZNAME, CN, ...). Nothing in the code tests it; the values are kept in
// their content-line (escaped) form, which OutlookMessage2.Calendar undoes (\N, \, and \;) where it reads them.
// The other renderings name the same mark IValueProperty (RenamedTypes.Mime.cs) and, on some text properties, IPropertyValue.
internal interface IPostalCode
{
}
