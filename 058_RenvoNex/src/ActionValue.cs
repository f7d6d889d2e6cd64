/// <summary>
///     Enumeration of the action values for the AlarmComponent
/// </summary>
internal class ActionValue : CalendarProperty
{
	#region Static Properties

	/// <summary>
	/// Plays a sound.
	/// </summary>
	public static readonly ActionValue Audio;

	/// <summary>
	/// Display a message
	/// </summary>
	public static readonly ActionValue Display;

	/// <summary>
	/// Sends an email
	/// </summary>
	public static readonly ActionValue Email;

	/// <summary>
	/// Performs a procedure
	/// </summary>
	public static readonly ActionValue Procedure;

	#endregion

	#region Privates

	/// <summary>
	/// The action keyword as given, with no check against the four predefined values.
	/// </summary>
	private string value;

	#endregion

	#region Constructors

	/// <summary>
	///     Default constructor
	/// </summary>
	public ActionValue()
		: base( "ACTION" )
	{
	}

	/// <summary>
	///     Create a new instance of ActionValue and assigns it the
	///     specified value.
	/// </summary>
	public ActionValue( string value )
		: base( "ACTION" )
	{
		this.value = value;
	}

	/// <summary>
	///     Create a new instance of ActionValue and assigns it the
	///     specified properties and value.
	/// </summary>
	public ActionValue( NamedNodeList properties, string value )
		: base( "ACTION", properties )
	{
		this.value = value;
	}

	#endregion

	#region Protected Internal Methods

	/// <summary>
	///     Sets the value of this property.
	/// </summary>
	/// <param name="value">The new value.</param>
	protected internal override void SetValue( string value )
	{
		this.value = value;
	}

	/// <summary>
	///     Gets the formatted value of this property.
	/// </summary>
	/// <returns>The value of this property as a string.</returns>
	protected internal override string GetValue()
	{
		return value;
	}

	#endregion

	/// <summary>
	///     Initializes the <see cref="ActionValue" /> class.
	/// </summary>
	static ActionValue()
	{
		// Shared instances: changing one through SetValue changes it for every user.
		Audio = ( new ActionValue( "AUDIO" ) );
		Display = ( new ActionValue( "DISPLAY" ) );
		Email = ( new ActionValue( "EMAIL" ) );
		Procedure = ( new ActionValue( "PROCEDURE" ) );
	}
}
