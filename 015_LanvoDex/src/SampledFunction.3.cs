/*
 * Builds a sampled PDF function object. Each constructor first checks the domain, range and sample
 * arrays. The byte and int constructors then store domain and range as PdfArrays, write the size
 * array and the number 8 or 32 into the dictionary, and pass the sample bytes to the CMapDataSink
 * that was given to the base class.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Functions;

internal class SampledFunction : PdfFunction
{
    internal SampledFunction(float[] A_0, float[] A_1, int[] A_2, byte[] A_3)
        : this()
    {
        Validate(A_0, A_1, A_2, A_3);
        SetDomainAndRange(A_0, A_1);
        SetSamples(A_2, A_3);
    }

    internal SampledFunction(float[] A_0, float[] A_1, int[] A_2, int[] A_3)
        : this()
    {
        Validate(A_0, A_1, A_2, A_3);
        SetDomainAndRange(A_0, A_1);
        SetSamples(A_2, A_3);
    }

    internal SampledFunction(float[] A_0, float[] A_1, int[] A_2, float[] A_3, int A_4)
        : this()
    {
        Validate(A_0, A_1, A_2, A_3);
    }

    /// <summary>
    /// Every public constructor chains here, so each instance gets the sink and this dictionary
    /// entry set to 0 before any other setup runs.
    /// </summary>
    private SampledFunction()
        : base(new CMapDataSink())
    {
        int num = 2;
        base.Dictionary.SetProperty(PdfNamedAction.b("䕎潄慵", num), new PdfNumber(0));
    }

    /// <summary>
    /// The samples parameter is typed Array so that the byte, int and float overloads can share one
    /// check. Only its Length is read.
    /// </summary>
    private void Validate(float[] A_0, float[] A_1, int[] A_2, Array A_3)
    {
        int num5 = 4;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("瘤潬畭⁭極牴", num5));
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("潤䕎桺≳‬吠楨⁳澏污潴爠敥畱" +
                    "敩獥⁴漠琠⁨慤慴扵⁥癡捡步⵻", num5));
        }

        if (A_3 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("歓=‬洠湯汯⁭畡慲敭獮⁓歓捡敧癮汩牯⵻", num5));
        }

        int num = A_1.Length;
        int num2 = A_0.Length;
        int num3 = A_3.Length;
        if (num2 <= 0)
        {
            throw new ArgumentException(PdfNamedAction.b("漠濮汯潭⁮慴慲整獳⁓创湯汯⁭潤楍湥祳⁯乣牵⁳瑡⁬敬瑡⁯潮⁷湡⁤潣牯⁵污⁦略敲敓漮剠癯敲桴⁥捥潦敮⁳搠潣畮敭瑮⵳", num5), PdfNamedAction.b("漠濮汯潭⁮慴慲整獳⁓创湯汯⁭潤楍湥祳⁯乣牵⁳瑡⁬敬瑡⁯潮⁷湡⁤潣牯⁵污⁦略敲敓漮剠癯敲桴⁥捥潦敮⁳搠潣畮敭瑮⵳", num5));
        }

        if (num <= 0)
        {
            throw new ArgumentException(PdfNamedAction.b("漠濮汯潭⁮慴慲整獳⁓创湯汯⁭潤楍湥祳⁯乣牵⁳瑡⁬敬瑡⁯潮⁷湡⁤潣牯⁵污⁦略敲敓漮剠癯敲桴⁥捥潦敮⁳搠潣畮敭瑮⵳", num5), PdfNamedAction.b("漠濮汯潭⁮慴慲整獳⁓创湯汯⁭潤楍湥祳⁯乣牵⁳瑡⁬敬瑡⁯潮⁷湡⁤潣牯⁵污⁦略敲敓漮剠癯敲桴⁥捥潦敮⁳搠潣畮敭瑮⵳", num5));
        }

        // The integer division runs before the widening to double. With range 4 and domain 2, at
        // least 2 samples are needed. With range 3 and domain 1, the bound is 0, so any length
        // passes.
        double num4 = num * num2 / 4;
        if (num3 < num4)
        {
            throw new ArgumentException(PdfNamedAction.b("敖湣楴⁹瑯浭捡慨敮⁳潃敮楰⁧潹⁲楥敨⁲硥散摥⁥歓津屬潬畭⁭攠敭敢潒潳⹵", num5), PdfNamedAction.b("潤䕎桺≳‬吠楨⁳澏污潴爠敥畱" +
                    "敩獥⁴漠琠⁨慤慴扵⁥癡捡步⵻", num5));
        }
    }

    private void SetDomainAndRange(float[] A_0, float[] A_1)
    {
        base.Domain = new PdfArray(A_0);
        base.Range = new PdfArray(A_1);
    }

    private void SetSamples(int[] A_0, byte[] A_1)
    {
        int num = 15;
        // The as-cast gives null unless the dictionary is a CMapDataSink, and in that case the
        // SetData call would throw a NullReferenceException.
        CMapDataSink sink = base.Dictionary as CMapDataSink;
        base.Dictionary.SetProperty(PdfNamedAction.b("䕓捩湥⁣潤楍湥祳", num), new PdfArray(A_0));
        base.Dictionary.SetProperty(PdfNamedAction.b("䕓獩慔‸楂獴汰整捰浯湯敮瑮", num), new PdfNumber(8));
        sink.SetData(A_1);
    }

    private void SetSamples(int[] A_0, int[] A_1)
    {
        int num = 0;
        CMapDataSink sink = base.Dictionary as CMapDataSink;
        base.Dictionary.SetProperty(PdfNamedAction.b("䕓捩湥⁣潤楍湥祳", num), new PdfArray(A_0));
        base.Dictionary.SetProperty(PdfNamedAction.b("䕓獩慔‸楂獴汰整捰浯湯敮瑮", num), new PdfNumber(32));
        // Each int becomes four bytes in BitConverter's machine byte order. Three samples
        // therefore give 12 bytes, and on a little-endian machine the value 1 is written as 01 00
        // 00 00.
        byte[] array = new byte[A_1.Length * 4];
        int num3 = 0;
        int[] array2 = A_1;
        for (int num4 = 0; num4 < array2.Length; num4++)
        {
            int value = array2[num4];
            BitConverter.GetBytes(value).CopyTo(array, num3);
            num3 += 4;
        }

        sink.SetData(array);
    }
}
