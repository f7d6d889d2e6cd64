using System;
using System.Drawing;

/// <summary>
/// Owns everything stored in its tables: objects set here are disposed on replacement or by
/// Dispose, so callers must not dispose them.
/// </summary>
internal class ResourceCache2 : IDisposable
{
	////=-=-
	//*H*
	//  маска номера ячейки
	private const int SlotMask = 255;
	//  графический контекст
	private Graphics _g;
	// рисовальный бумага
	Image _gp;
	//  объекты проб
	object[] _probi;
	//  вспомогательные объекты
	object[] _fonty;
	#region свойства
	///=====
	//*P*  графический контекст
	public Graphics Canvas
	{
		get
		{
			// Returns null after Dispose.
			return _g;
		}
	}
	#endregion
	///===
	//*M*  конструктор - рисовальный бумагу создаёт
	public ResourceCache2()
	{
		// рисовальная бумага
		_gp = new Bitmap(1,1);
		//  графический контекст
		_g = Graphics.FromImage(_gp);
		// Both tables hold 256 entries, so any index masked with 0xFF is always in range; the
		// bounds checks never fail.
		_probi		=	new object[	256];
		_fonty		=	new object[	256]; 
	}
	//*M*
	////-=-=-=-=-=-=-=-=-=-=-=-=-=-=-
	// реализация IDisposable
	public void Dispose()
	{
		//  надо
		_Raspili();
	}

	////=-=-=-=-=
	////=-=-=-=
	//*M*
	//  получить шрифт
	public Font GetFont(int X_)
	{
		//  срезать
		X_	=	X_ & 0xFF;
		// The "as" cast returns null when the slot is empty or holds some other type. GetFont,
		// GetBrush and GetPen all read the main table, not the auxiliary one.
		return
		GetSlot(
				  X_	) as Font;
	}
	//*M*
	//  получить кисть
	public Brush GetBrush(int X_)
	{
		//  срезать
		X_	=	X_ & 0xFF;
		return
		GetSlot(
				  X_	) as Brush;
	}
	//*M*
	//  получить перо
	public Pen GetPen(int X_)
	{
		//  срезать
		X_	=	X_ & 0xFF;
		return
		GetSlot(
				  X_	) as Pen;
	}
	//*M*
	//  записать перо
	public void SetPen(int X_, Pen Z_)
	{
		//  срезать
		X_	=	X_ & 0xFF;
		SetSlot(
				  X_	, Z_  );
	}

	////=-=-=
	////=-
	//*M*
	//  проба - универсальный доступ  
	public object GetSlot(int X_)
	{
		//  объект
		object	Raspl_ireg_=	null;
		//  срезать
		X_	=	X_ & 0xFF;

		//  границы
		if(	X_	>=	0	&& 	X_	<	_probi.Length)
			Raspl_ireg_	=	_probi[X_] ;
		
		return	Raspl_ireg_;
	}
	//*M*
	//  проба - универсальный записыватель 
	public void SetSlot(int X_, object Raspl_ireg_)
	{
		//  срезать
		X_	=	X_ & 0xFF;
		//  границы
		if(	X_	>=	0	&& 	X_	<	_probi.Length)
		{
			//  надо подержать ?
			if(Raspl_ireg_	!= null)
			{
				//  освободить тот объект, в одноразовом переделе
				System.IDisposable Blamo_ = _probi[X_] as IDisposable;
				
				//  освободить старый
				if(Blamo_	!= null && !ReferenceEquals(Blamo_, Raspl_ireg_))
					Blamo_. Dispose();

				// Disposes the previous occupant before overwriting, unless the same object is
				// being stored again. A null value never reaches here, so passing null neither
				// clears nor disposes a slot.
				_probi[X_] = Raspl_ireg_;
			}
		}
	}
	////--
	//*M*
	//  вспомогательный объект - универсальный доступ  
	public object GetAuxSlot(int X_)
	{
		//  объект
		object	Raspl_ireg_=	null;
		//  срезать
		X_	=	X_ & 0xFF;

		//  границы
		if(	X_	>=	0	&& 	X_	<	_fonty.Length)
			Raspl_ireg_	=	_fonty[X_] ;
		
		return	Raspl_ireg_;
	}
	//*M*
	//  вспомогательный объект - универсальный записыватель 
	public void SetAuxSlot(int X_, object Raspl_ireg_)
	{
		//  срезать
		X_	=	X_ & 0xFF;
		//  надо подержать ?
		if(Raspl_ireg_	!=	null)
		{
			//  границы
			if(	X_	>=	0	&& 	X_	<	_fonty.Length)
			{
				//  освободить тот предмет
				System.IDisposable Blamo_ = _fonty[X_] as IDisposable;
				if(Blamo_	!= null)
					Blamo_. Dispose();
				// The old auxiliary object is disposed before replacement. Storing the same
				// instance twice disposes it and then keeps it.
				_fonty[X_] = Raspl_ireg_;
			}
		}
	}


	//*M*
	//  освободить всё 
	private void _Raspili()
	{
		//  по исполнителям
		if (_probi != null)
		{
			int	Poleten=	0;
			int	Aport=	_probi.Length;
			
			object	Remix_	=null;
			System.IDisposable	Blamo_ = null ;
			
			//  первый облёт
			while(	Poleten	<	Aport)
			{
				//  снять очередь
				Remix_	=	_probi[Poleten] ;

				Blamo_	=	
				Remix_	as	System.IDisposable;

				if(Blamo_	!= null)
					Blamo_. Dispose();

				// Clears each slot after disposing it, then drops the tables. A second Dispose
				// call skips all blocks, but any later Get or Set throws.
				_probi[Poleten] =	null;
				Poleten++;
			}
			_probi = null;
		}
		//  по вспомогательным объектам
		if (_fonty != null)
		{
			int	Poleten=	0;
			int	Aport=	_fonty.Length;
			
			object	Remix_	=null;
			System.IDisposable	Blamo_ = null ;
			
			//  второй облёт
			while(	Poleten	<	Aport)
			{
				//  снять очередь
				Remix_	=	_fonty[Poleten] ;

				Blamo_	=	
				Remix_	as	System.IDisposable;

				if(Blamo_	!= null)
					Blamo_. Dispose();

				_fonty[Poleten] =	null;
				Poleten++;
			}
			_fonty = null;
		}
		//  освободить графику
		if (_g != null)
		{
			// The graphics context is released before the 1x1 bitmap it draws on.
			_g.Dispose();
			_g =	null;
		}
		// проверить бумагу
		if(_gp	!= null)
		{
			_gp.Dispose();
			_gp =	null;
		}
	}
}
