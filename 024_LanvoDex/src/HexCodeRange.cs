/*
 * Parses a string such as U+41, U+41-5A or U+4? into an inclusive range of hex code values, then
 * tests single characters or integers against that range.
 */
using System;

internal class HexCodeRange {
	private int low = 0;
	private int high = 0;
	
	public HexCodeRange(String s){
		if(s.StartsWith("U+")){
			if(s.Length>2) {
				s = s.Substring(2);
				int i=s.IndexOf('-');
				String s1;
				String s2;
				if(i!=-1){
					s1 = s.Substring(0,i);
					s2 = s.Substring(i+1);
				}
				else {
					s1 = s;s2=s;
					// A ? widens a single value into a range, so U+4? gives low 0x40 and high
					// 0x4F.
					if(s.IndexOf('?')!=-1) {
						s1 = s.Replace('?','0');
						s2 = s.Replace('?','F');
					}
				}
				try {
					low = Convert.ToInt32(s1,16);
					high = Convert.ToInt32(s2,16);
				}
				catch(Exception) {
					// Any non-hex part makes Convert.ToInt32 throw, which resets both bounds to
					// -1.
					low = -1;
					high = -1;
				}
				return;
			}
		}
		low = -1;
		high = -1;
	}
	
	public virtual bool Contains(String s){
		if(s.Length==1) return Contains((int)s[0]);
		return false;
	}
	
	public virtual bool Contains(int i){
		return i>=low && i<=high;
	}
}
