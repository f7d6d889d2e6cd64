internal class EanCheckDigit2:GaldeVik.IChecksum
{
	/// <summary>
	/// Calculates the modulo 10 check digit, weighting the digits 3 and 1 from the right
	/// </summary>
	/// <param name="strData"> Data for checking </param>
	/// <returns></returns>
	public string Calculate(string strData)
	{
		int s=0, w=0;
		for (int i=strData.Length-1;i>=0;i--)
		{
			s+=((int)(strData[i]-48))*(((w++)%2==0)?3:1);
		}
		return ((10-(s%10))%10).ToString();
	}
}
