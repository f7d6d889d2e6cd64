/// <summary>
/// Arithmetic over a binary extension field held as exp and log tables. The constructor walks
/// powers of two, doubling and XOR-reducing by the primitive once a value reaches size; for size 8
/// and primitive 11 this gives 1,2,4,3,6,7,5,1. Multiply adds logs modulo size-1 and returns 0 if
/// either operand is 0, Inverse reads exp at size-1-log, and Add and Subtract are both XOR.
/// </summary>
internal class GaloisField
{
	public int[] ExpTable()
	{
		return this.expTable;
	}

	public int[] LogTable()
	{
		return this.logTable;
	}

	public int Size()
	{
		return this.size;
	}

	internal GaloisField()
	{
	}

	internal GaloisField(int primitive, int size)
	{
		this.size = size;
		this.expTable = new int[this.Size()];
		this.logTable = new int[this.Size()];
		int num = 1;
		for (int i = 0; i < this.Size(); i++)
		{
			this.expTable[i] = num;
			if (i + 1 < this.Size())
			{
				this.logTable[this.expTable[i]] = i;
			}
			num <<= 1;
			if (num >= this.Size())
			{
				num ^= primitive;
			}
		}
	}

	internal int Inverse(int value)
	{
		return this.expTable[this.Size() - 1 - this.logTable[value]];
	}

	internal int Multiply(int left, int right)
	{
		int result;
		if (left == 0)
		{
			result = 0;
		}
		else if (right == 0)
		{
			result = 0;
		}
		else
		{
			int num = this.logTable[left];
			int num2 = this.logTable[right];
			int num3 = num + num2;
			if (num3 >= this.Size() - 1)
			{
				num3 -= this.Size() - 1;
			}
			result = this.expTable[num3];
		}
		return result;
	}

	internal virtual int Subtract(int left, int right)
	{
		return left ^ right;
	}

	internal virtual int Add(int left, int right)
	{
		return left ^ right;
	}

	protected int[] expTable;

	protected int[] logTable;

	protected int size;
}
