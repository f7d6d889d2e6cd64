/// <summary>
/// Field of integers modulo modulus: exp holds successive powers of the generator, log inverts the
/// first modulus-1 of them, and Add and Subtract wrap modulo size, Subtract adding size first so
/// the result stays non-negative.
/// </summary>
internal class ModularField : GaloisField
{
	internal ModularField(int modulus, int generator)
	{
		this.size = modulus;
		this.logTable = new int[modulus];
		this.expTable = new int[modulus];
		int num = 1;
		for (int i = 0; i < this.Size(); i++)
		{
			this.expTable[i] = num;
			num = num * generator % modulus;
		}
		for (int j = 0; j < modulus - 1; j++)
		{
			this.logTable[this.expTable[j]] = j;
		}
	}

	internal override int Subtract(int left, int right)
	{
		return (this.size + left - right) % this.size;
	}

	internal override int Add(int left, int right)
	{
		return (left + right) % this.size;
	}
}
