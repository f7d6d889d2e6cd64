/*
 * Base for cell records that adds a third 16-bit field at offset 4 and a set of typed value
 * accessors. Each public accessor forwards to a protected virtual hook. The defaults here report
 * an Unknown type, empty text and a null value, while the typed getters and every setter throw.
 * Subclasses override the hooks for the types they hold, and every type test goes through t().
 */
using System;
using System.Text;
using MellaRio.File;
using Spire.DataExport.ResourceMgr;

internal class sprdr : ellania
{
	/// <summary>
	/// Set only when the owner is a spraq and otherwise null, so callers of ab() must allow for a
	/// missing container.
	/// </summary>
	private spraq container;
	
	public sprdr(spraz owner, ushort code, ushort size, byte[] data) : 
		base(owner, code, size, data)
	{
		if (owner is spraq)
		{
			container = owner as spraq;
		}
		else
		{
			container = null;
		}
	}
	
	/// <summary>
	/// The default reports Unknown, which makes aa() true and every other type test false.
	/// </summary>
	protected virtual BiffCellType c()
	{
		return BiffCellType.Unknown;
	}

	protected virtual bool f()
	{
		return false;
	}

	protected virtual string b()
	{
		return string.Empty;
	}
	
	/// <summary>
	/// This setter and the typed getters and setters below throw unless a subclass overrides them.
	/// Each message is formatted with q() and a per-type name.
	/// </summary>
	protected virtual void a(string value)
	{
		throw new Exception(string.Format(ResManager.GetResourceManager().GetString(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("萰羲讲绪锾榴:筏峢寤椘璸趂灦掫欘岗绹讛瑮釨汨嗌贯缱凖己鍩牋可牃幟", 18)), q(), Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("湬矮蘸殤緐", 18)));
	}

	protected virtual bool g()
	{
		throw new Exception(string.Format(ResManager.GetResourceManager().GetString(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("萰羲讲绪锾榴:筏峢寤椘璸趂灦掫欘岗绹讛瑮釨汨嗌贯缱凖己鍩牋可牃幟", 11)), q(), Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("湫盨朩幍", 11)));
	}

	protected virtual void b(bool value)
	{
		throw new Exception(string.Format(ResManager.GetResourceManager().GetString(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("萰羲讲绪锾榴:筏峢寤椘璸趂灦掫欘岗绹讛瑮釨汨嗌贯缱凖己鍩牋可牃幟", 14)), q(), Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("湫盨朩幍", 14)));
	}

	protected virtual double e()
	{
		throw new Exception(string.Format(ResManager.GetResourceManager().GetString(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("萰羲讲绪锾榴:筏峢寤椘璸趂灦掫欘岗绹讛瑮釨汨嗌贯缱凖己鍩牋可牃幟", 7)), q(), Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("湨睃顑寐", 7)));
	}

	protected virtual void a(double value)
	{
		throw new Exception(string.Format(ResManager.GetResourceManager().GetString(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("萰羲讲绪锾榴:筏峢寤椘璸趂灦掫欘岗绹讛瑮釨汨嗌贯缱凖己鍩牋可牃幟", 5)), q(), Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("湨睃顑寐", 5)));
	}

	protected virtual DateTime h()
	{
		throw new Exception(string.Format(ResManager.GetResourceManager().GetString(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("萰羲讲绪锾榴:筏峢寤椘璸趂灦掫欘岗绹讛瑮釨汨嗌贯缱凖己鍩牋可牃幟", 13)), q(), Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("湪盳朸灄", 13)));
	}

	protected virtual void a(DateTime value)
	{
		throw new Exception(string.Format(ResManager.GetResourceManager().GetString(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("萰羲讲绪锾榴:筏峢寤椘璸趂灦掫欘岗绹讛瑮釨汨嗌贯缱凖己鍩牋可牃幟", 12)), q(), Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("湪盳朸灄", 12)));
	}

	protected virtual object a()
	{
		return null;
	}

	protected virtual void a(object value)
	{
		throw new Exception(string.Format(ResManager.GetResourceManager().GetString(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("萰羲讲绪锾榴:筏峢寤椘璸趂灦掫欘岗绹讛瑮釨汨嗌贯缱凖己鍩牋可牃幟", 2)), q(), Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("湭畣", 2)));
	}

	public spraq ab()
	{
		return container;
	}

	public ushort w()
	{
		return sprhx.b(ai(), 4);
	}

	public void a(ushort value)
	{
		sprhx.a(ai(), 4, value);
	}

	/// <summary>
	/// Passes the offset-4 value to a() on the object reached through am().s().c().f(), and returns
	/// that result's i().
	/// </summary>
	public ushort ac()
	{
		return am().s().c().f().a(w()).i();
	}

	public BiffCellType t()
	{
		return c();
	}

	public bool p()
	{
		return f();
	}

	public bool o()
	{
		return t() == BiffCellType.String;
	}

	public bool s()
	{
		return t() == BiffCellType.Boolean;
	}

	public bool z()
	{
		return t() == BiffCellType.Numeric;
	}

	public bool k()
	{
		return t() == BiffCellType.DateTime;
	}

	/// <summary>
	/// True only for a DateTime cell whose time of day is zero down to the millisecond. l() is
	/// called for each component, so a subclass that reports DateTime must override h() or this
	/// throws.
	/// </summary>
	public bool x()
	{
		if (t() != BiffCellType.DateTime)
		{
			return false;
		}
		if (l().Hour != 0)
		{
			return false;
		}
		if (l().Minute != 0)
		{
			return false;
		}
		if (l().Second != 0)
		{
			return false;
		}
		return l().Millisecond == 0;
	}

	/// <summary>
	/// Returns false for any non-DateTime cell before l() is read; otherwise it compares the year,
	/// month and day against zero.
	/// </summary>
	public bool ad()
	{
		if (t() != BiffCellType.DateTime)
		{
			return false;
		}
		if (l().Year != 0)
		{
			return false;
		}
		if (l().Month != 0)
		{
			return false;
		}
		return l().Day == 0;
	}

	public bool aa()
	{
		return t() == BiffCellType.Unknown;
	}

	/// <summary>
	/// The public accessors from here on only forward to the protected hooks, so their behaviour is
	/// set entirely by overrides.
	/// </summary>
	public string r()
	{
		return b();
	}

	public void b(string value)
	{
		a(value);
	}

	public bool u()
	{
		return g();
	}

	public void c(bool value)
	{
		b(value);
	}

	public double v()
	{
		return e();
	}

	public void b(double value)
	{
		a(value);
	}

	public DateTime l()
	{
		return h();
	}

	public void b(DateTime value)
	{
		a(value);
	}

	/// <summary>
	/// j() and y() both return the a() hook, and b(object) and c(object) both forward to a(object).
	/// </summary>
	public object j()
	{
		return a();
	}

	public void b(object value)
	{
		a(value);
	}

	public object y()
	{
		return a();
	}

	public void c(object value)
	{
		a(value);
	}

	/// <summary>
	/// Joins the offset-2 value formatted by sprhx.b with the offset-0 value formatted by sprhx.a.
	/// The throwing hooks use the result to label the record in their messages.
	/// </summary>
	public string q()
	{
		return sprhx.b(ae()) + sprhx.a(af());
	}
}
