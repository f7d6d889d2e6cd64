/*
 * An assembly-level attribute that holds a name, a level and an enabled flag, set once by the
 * constructor and read through getter-only properties.
 */
using System;

[AttributeUsage( AttributeTargets.Assembly )]
[global::System.Runtime.InteropServices.ComVisible(false)]
public sealed class ProductInfoAttribute : Attribute
{
	private string name;
	private bool enabled;
	private int level;

	public ProductInfoAttribute( string name, int level, bool enabled )
	{
		this.name = name;
		this.level = level;
		this.enabled = enabled;
	} 

	public string Name { get { return name; } } 
	public bool Enabled { get { return enabled; } } 
	public int Level { get { return level; } } 

}
