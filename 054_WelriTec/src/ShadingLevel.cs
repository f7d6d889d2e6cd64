/*
 * Stores a shading level kept within 0 to 255, with a zero test and a shallow clone.
 */
using WelriTec.Collections;
using WelriTec.Fields.Shape;
using WelriTec.Documents;


using WelriTec.Fields;
using WelriTec.Documents;



internal class ShadingLevel : CloneableBase
{
	private int _level;

	public bool IsInherited
	{
		get { return false; }
	}

	public CloneableBase Clone()
	{
		return (CloneableBase)MemberwiseClone();
	}
	
	
	internal int Level
	{
		get { return _level; }
		// Clamps into 0 to 255: 300 stores 255, and -5 stores 0.
		set { _level = value <= 0xFF ? (value < 0 ? 0 : value) : 0xFF; }
	}
	
	
	
	
	internal bool IsZero
	{
		get { return _level == 0; }
	}
}
