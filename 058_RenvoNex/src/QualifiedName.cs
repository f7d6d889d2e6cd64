using System;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;

/// <summary>
/// A name paired with a namespace; both parts take part in equality and hashing.
/// </summary>
internal class QualifiedName : System.Object {
	internal QualifiedName() {
	}

	/// <summary>
	/// Defaults the namespace to DAV: when only a name is given.
	/// </summary>
	internal QualifiedName(string name) : this(name, "DAV:") {
	}

	internal QualifiedName(string name, string nameSpace) {
		this.nameField = name;
		this.nameSpaceField = nameSpace;
	}

	private string nameField;

	internal string GetName() {
		return this.nameField;
	}

	internal void SetName(string value) {
		this.nameField = value;
	}

	private string nameSpaceField;

	internal string GetNamespaceUri() {
		return this.nameSpaceField;
	}

	internal void SetNamespaceUri(string value) {
		this.nameSpaceField = value;
	}

	public override bool Equals(object obj) {
		// The cast throws when obj is another type; a null obj throws on the member access that
		// follows.
		QualifiedName other = (QualifiedName)obj;
		return GetName() == other.GetName() && GetNamespaceUri() == other.GetNamespaceUri();
	}

	/// <summary>
	/// Retrieves the hashcode for the qualified name. This is a value
	/// calculated by joining the namespace with the name and then hashing them
	/// together
	/// </summary>
	/// <returns>Hashed value as an int</returns>
	public override int GetHashCode() {
		// Concatenating the parts means ("a","bc") and ("ab","c") share a hash, which is allowed
		// since Equals still tells them apart.
		return (GetNamespaceUri() + GetName()).GetHashCode();
	}
}
