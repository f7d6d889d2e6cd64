using System;

internal abstract class RasterSourceBase : IDisposable
{
	protected RasterSourceBase()
	{
	}

	//Restituisce la riga associata all'indice passato ad argomento
	internal abstract int[] GetRowSpans(int vIndex);
	//Restituisce il contenuto della posizione specificata
	internal abstract byte GetPixel(int vX_Value, int vY_Value);
	//Restituisce la colonna associata all'indice passato ad argomento
	internal abstract int[] GetColumnSpans(int vIndex);
	internal abstract void Rewind();
	internal abstract void Prepare();

	// Width  del barcode
	internal abstract int Width
	{
		get;
	}
	// Height  del barcode
	internal abstract int Height
	{
		get;
	}

	//Rilascia risorse
	public abstract void Dispose();
}
