/*
 * Forwards every Stream member it overrides unchanged to the stream given at construction.
 * Subclasses can replace single operations and inherit pass-through for the rest.
 */
using System.IO;

internal abstract class  StreamWrapper  : Stream 
{

	/// <summary>
	/// Used by every override here with no null check, so a null stream makes the first call throw
	/// NullReferenceException.
	/// </summary>
	protected  System .IO .Stream innerStream ;

	protected StreamWrapper (System .IO .Stream stream ){

		this .innerStream =stream ;

	}

	public override void  Flush (){

				this .innerStream .Flush ();	}

	public override long  Seek (long offset ,System .IO .SeekOrigin origin ){

				return this .innerStream .Seek (offset ,origin );	} 

	public override void  SetLength (long value ){

				this .innerStream .SetLength (value );	}

	/// <summary>
	/// Returns whatever count the inner stream returns, which may be less than requested or 0 at
	/// end of stream.
	/// </summary>
	public override int  Read (byte[] buffer ,int offset ,int count ){
	
				return this .innerStream .Read (buffer ,offset ,count );	}

	public override void  Write (byte[] buffer ,int offset ,int count ){ 

				this .innerStream .Write (buffer ,offset ,count );	}

	public override bool  CanRead	 {	

		get {		

		return this .innerStream .CanRead ;	} }

	public override bool  CanSeek	 {	 
	
	get {
			return this .innerStream .CanSeek ;	} }

	public override bool  CanWrite	 {	

		get {	
			return this .innerStream .CanWrite ;	} }

	public override long  Length	 {	

		get {
			return this .innerStream .Length ;	} }

	public override long  Position	 {	

		get {
				return this .innerStream .Position ;	}	

		set {
			this .innerStream .Position =value ;	} }
	

}
