/*
 * Defines a family of exceptions rooted at StoreException, whose subclasses separate kinds of
 * store failure so callers can catch one kind or the whole family through the base type. Each
 * class forwards its constructors to its base unchanged and adds no state of its own.
 */
using System;

class StoreException : Exception 
{ 
	public StoreException() : base() { } 
	public StoreException(string str) : base(str) { } 
	public StoreException(string str, Exception ex) : base(str, ex) { } 
	/// <summary>
	/// This serialization constructor lets the runtime rebuild the exception, message included,
	/// from SerializationInfo; each subclass chains through it to Exception.
	/// </summary>
	protected StoreException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { } 
}  
class StoreFullException : StoreException  
{ 
	public StoreFullException() : base() { } 
	public StoreFullException(string str) : base(str) { } 
	public StoreFullException(string str, Exception ex) : base(str, ex) { } 
	protected StoreFullException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { } 
}  
class StoreAccessException : StoreException  
{ 
	public StoreAccessException() : base() { } 
	public StoreAccessException(string str) : base(str) { } 
	public StoreAccessException(string str, Exception ex) : base(str, ex) { } 
	protected StoreAccessException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { } 
}  
/// <summary>
/// Unlike the full, access and config exceptions, this type and StoreStateException have no
/// constructor taking an inner exception, so a cause cannot be attached when one is thrown.
/// </summary>
class StoreKeyException : StoreException  
{ 
	public StoreKeyException() : base() { } 
	public StoreKeyException(string str) : base(str) { } 
	protected StoreKeyException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { } 
}  
class StoreStateException : StoreException  
{ 
	public StoreStateException() : base() { } 
	public StoreStateException(string str) : base(str) { } 
	protected StoreStateException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { } 
}  
class StoreConfigException : StoreException  
{ 
	public StoreConfigException() : base() { } 
	public StoreConfigException(string str) : base(str) { } 
	public StoreConfigException(string str, Exception ex) : base(str, ex) { } 
	protected StoreConfigException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { } 
}
