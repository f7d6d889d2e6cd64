/// <exclude/>
internal class CalendarUserType : ParameterBase
{
	/// <summary>
	/// Shared instances for the predefined kinds; their values pass through the same whitespace
	/// removal as any other value.
	/// </summary>
	public static readonly CalendarUserType Individual = new CalendarUserType( "INDIVIDUAL" );
	public static readonly CalendarUserType Group = new CalendarUserType( "GROUP" );
	public static readonly CalendarUserType Resource = new CalendarUserType( "RESOURCE" );
	public static readonly CalendarUserType Room = new CalendarUserType( "ROOM" );
	public static readonly CalendarUserType Unknown = new CalendarUserType( "UNKNOWN" );

	private string _actualType ;

	/// <summary>
	/// The parameter name is always "CUTYPE"; only the value varies.
	/// </summary>
	public CalendarUserType( string actualType ) : base( "CUTYPE" )
	{
		_actualType = TextEncoder.RemoveWhitespace( actualType ) ;
	}

	/// <summary>
	/// Returns the value with its whitespace already removed by the constructor.
	/// </summary>
	protected internal override string GetValue()
	{
		return _actualType;
	}
}
