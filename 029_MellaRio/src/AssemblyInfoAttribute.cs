/*
 * Declares an assembly-only attribute holding a string value, an integer level and an enabled
 * flag, all fixed by its constructor and read through getters.
 */
#pragma warning disable
[System.Runtime.InteropServices.ComVisible(false)]
[System.AttributeUsage(System.AttributeTargets.Assembly)]
public sealed class AssemblyInfoAttribute : System.Attribute{string value;bool isEnabled;int level;public AssemblyInfoAttribute(string value,int level,bool isEnabled){this.value=value;this.level = level;this.isEnabled=isEnabled;}public string Value{get{return value;}}
public bool IsEnabled{get{return isEnabled;}}public int Level{get{return level;}}}
