/*
 * Holds a read-only level and enabled flag, which default to zero and false, and formats both into
 * text.
 */
using Spire.CompoundFile.Doc;


internal class Coordinate
{
	
	readonly bool isEnabled;
	
	readonly int level;
	
	internal Coordinate() : this(0, false)
	{
	}
	
	internal Coordinate(int level) : this(level, false)
	{
	}
	
	internal Coordinate(int level, bool isEnabled)
	{
	    this.level = level;
		this.isEnabled = isEnabled;
	}
	
	
	internal bool IsEnabled()
	{
		return this.isEnabled;
	}
	
	
	internal int GetLevel()
	{
		return this.level;
	}
	
	public override string ToString()
	{
		int num = 1;
		string format = ClipboardData.b(null, num);
		object arg;
		// When disabled, the first format argument is null, which string.Format writes as empty
		// text.
		if (!this.IsEnabled())
		{
			arg = null;
		}
		else
		{
			arg = ClipboardData.b(null, num);
		}
		return string.Format(format, arg, this.GetLevel());
	}
}
