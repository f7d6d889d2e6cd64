/// <summary>
/// MimeConverter subclass whose CreateInstance returns a new, stateless CalendarValueCopy.
/// </summary>
internal class CalendarValueCopy : MimeConverter
{
    public CalendarValueCopy()
    {
    }

    public override MimeConverter CreateInstance()
    {
        return new CalendarValueCopy();
	}
}
