using System.IO;

internal class SaveRecord : RecordBase
{
	public bool IsFlagged
	{
		get
		{
			return (abgp & 512) == 512;
		}
		set
		{
			if (value)
			{
				abgp |= 512;
				return;
			}
			abgp &= 65023;
		}
	}

	private void ReadHeader(BinaryReader A_0)
	{
		abgk = StreamHelper.hya(A_0);
		abgl = StreamHelper.hya(A_0);
		abgm = StreamHelper.hya(A_0);
		abgn = StreamHelper.hya(A_0);
		abgo = StreamHelper.hya(A_0);
		abgp = StreamHelper.hya(A_0);
		abgq = StreamHelper.hya(A_0);
		abgr = A_0.ReadInt32();
		abgs = A_0.ReadByte();
		abgt = A_0.ReadByte();
		abgu = A_0.ReadBytes(12);
	}

	private void WriteHeader(BinaryWriter A_0)
	{
		StreamHelper.hxy(A_0, abgk);
		StreamHelper.hxy(A_0, abgl);
		StreamHelper.hxy(A_0, abgm);
		StreamHelper.hxy(A_0, abgn);
		StreamHelper.hxy(A_0, abgo);
		StreamHelper.hxy(A_0, abgp);
		StreamHelper.hxy(A_0, abgq);
		A_0.Write(abgr);
		A_0.Write(abgs);
		A_0.Write(abgt);
		A_0.Write(abgu);
	}

	private void ReadShortBlock(BinaryReader A_0)
	{
		abgw = A_0.ReadBytes(26);
		abgx = StreamHelper.hya(A_0);
	}

	private void WriteShortBlock(BinaryWriter A_0)
	{
		A_0.Write(abgw);
		StreamHelper.hxy(A_0, abgx);
	}

	private void ReadIntBlock(BinaryReader A_0)
	{
		abgz = StreamHelper.hxz(A_0);
		abha = A_0.ReadBytes(8);
		abhb = A_0.ReadInt32();
		abhc = A_0.ReadInt32();
		abhd = A_0.ReadInt32();
		abhe = A_0.ReadInt32();
		abhf = A_0.ReadInt32();
		abhg = A_0.ReadInt32();
		abhh = A_0.ReadInt32();
		abhi = A_0.ReadInt32();
		abhj = A_0.ReadBytes(44);
	}

	private void WriteIntBlock(BinaryWriter A_0)
	{
		StreamHelper.hxy(A_0, abgz);
		A_0.Write(abha);
		A_0.Write(abhb);
		A_0.Write(abhc);
		A_0.Write(abhd);
		A_0.Write(abhe);
		A_0.Write(abhf);
		A_0.Write(abhg);
		A_0.Write(abhh);
		A_0.Write(abhi);
		A_0.Write(abhj);
	}

	private void ReadMainOffsets(BinaryReader A_0)
	{
		abhl = StreamHelper.hxz(A_0);
		abhm = StreamHelper.hxz(A_0);
		abhn = StreamHelper.hxz(A_0);
		abho = StreamHelper.hxz(A_0);
		abhp = StreamHelper.hxz(A_0);
		abhq = StreamHelper.hxz(A_0);
		abhr = StreamHelper.hxz(A_0);
		abhs = StreamHelper.hxz(A_0);
		abht = StreamHelper.hxz(A_0);
		abhu = StreamHelper.hxz(A_0);
		abhv = StreamHelper.hxz(A_0);
		abhw = StreamHelper.hxz(A_0);
		abhx = StreamHelper.hxz(A_0);
		abhy = StreamHelper.hxz(A_0);
		abhz = StreamHelper.hxz(A_0);
		abia = StreamHelper.hxz(A_0);
		abib = StreamHelper.hxz(A_0);
		abic = StreamHelper.hxz(A_0);
		abid = StreamHelper.hxz(A_0);
		abie = StreamHelper.hxz(A_0);
		abif = StreamHelper.hxz(A_0);
		abig = StreamHelper.hxz(A_0);
		abih = StreamHelper.hxz(A_0);
		abii = StreamHelper.hxz(A_0);
		abij = StreamHelper.hxz(A_0);
		abik = StreamHelper.hxz(A_0);
		abil = StreamHelper.hxz(A_0);
		abim = StreamHelper.hxz(A_0);
		abin = StreamHelper.hxz(A_0);
		abio = StreamHelper.hxz(A_0);
		abip = StreamHelper.hxz(A_0);
		abiq = StreamHelper.hxz(A_0);
		abir = StreamHelper.hxz(A_0);
		abis = StreamHelper.hxz(A_0);
		abit = StreamHelper.hxz(A_0);
		abiu = StreamHelper.hxz(A_0);
		abiv = StreamHelper.hxz(A_0);
		abiw = StreamHelper.hxz(A_0);
		abix = StreamHelper.hxz(A_0);
		abiy = StreamHelper.hxz(A_0);
		abiz = StreamHelper.hxz(A_0);
		abja = StreamHelper.hxz(A_0);
		abjb = StreamHelper.hxz(A_0);
		abjc = StreamHelper.hxz(A_0);
		abjd = StreamHelper.hxz(A_0);
		abje = StreamHelper.hxz(A_0);
		abjf = StreamHelper.hxz(A_0);
		abjg = StreamHelper.hxz(A_0);
		abjh = StreamHelper.hxz(A_0);
		abji = StreamHelper.hxz(A_0);
		abjj = StreamHelper.hxz(A_0);
		abjk = StreamHelper.hxz(A_0);
		abjl = StreamHelper.hxz(A_0);
		abjm = StreamHelper.hxz(A_0);
		abjn = StreamHelper.hxz(A_0);
		abjo = StreamHelper.hxz(A_0);
		abjp = StreamHelper.hxz(A_0);
		abjq = StreamHelper.hxz(A_0);
		abjr = StreamHelper.hxz(A_0);
		abjs = StreamHelper.hxz(A_0);
		abjt = StreamHelper.hxz(A_0);
		abju = StreamHelper.hxz(A_0);
		abjv = StreamHelper.hxz(A_0);
		abjw = StreamHelper.hxz(A_0);
		abjx = StreamHelper.hxz(A_0);
		abjy = StreamHelper.hxz(A_0);
		abjz = StreamHelper.hxz(A_0);
		abka = StreamHelper.hxz(A_0);
		abkb = StreamHelper.hxz(A_0);
		abkc = StreamHelper.hxz(A_0);
		abkd = StreamHelper.hxz(A_0);
		abke = StreamHelper.hxz(A_0);
		abkf = StreamHelper.hxz(A_0);
		abkg = StreamHelper.hxz(A_0);
		abkh = StreamHelper.hxz(A_0);
		abki = StreamHelper.hxz(A_0);
		abkj = StreamHelper.hxz(A_0);
		abkk = StreamHelper.hxz(A_0);
		abkl = StreamHelper.hxz(A_0);
		abkm = StreamHelper.hxz(A_0);
		abkn = StreamHelper.hxz(A_0);
		abko = StreamHelper.hxz(A_0);
		abkp = StreamHelper.hxz(A_0);
		abkq = StreamHelper.hxz(A_0);
		abkr = StreamHelper.hxz(A_0);
		abks = StreamHelper.hxz(A_0);
		abkt = StreamHelper.hxz(A_0);
		abku = StreamHelper.hxz(A_0);
		abkv = StreamHelper.hxz(A_0);
		abkw = StreamHelper.hxz(A_0);
		abkx = StreamHelper.hxz(A_0);
		abky = StreamHelper.hxz(A_0);
		abkz = StreamHelper.hxz(A_0);
		abla = StreamHelper.hxz(A_0);
		ablb = StreamHelper.hxz(A_0);
		ablc = StreamHelper.hxz(A_0);
		abld = StreamHelper.hxz(A_0);
		able = StreamHelper.hxz(A_0);
		ablf = StreamHelper.hxz(A_0);
		ablg = StreamHelper.hxz(A_0);
		ablh = StreamHelper.hxz(A_0);
		abli = StreamHelper.hxz(A_0);
		ablj = StreamHelper.hxz(A_0);
		ablk = StreamHelper.hxz(A_0);
		abll = StreamHelper.hxz(A_0);
		ablm = StreamHelper.hxz(A_0);
		abln = StreamHelper.hxz(A_0);
		ablo = StreamHelper.hxz(A_0);
		ablp = StreamHelper.hxz(A_0);
		ablq = StreamHelper.hxz(A_0);
		ablr = StreamHelper.hxz(A_0);
		abls = StreamHelper.hxz(A_0);
		ablt = StreamHelper.hxz(A_0);
		ablu = StreamHelper.hxz(A_0);
		ablv = StreamHelper.hxz(A_0);
		ablw = StreamHelper.hxz(A_0);
		ablx = StreamHelper.hxz(A_0);
		ably = StreamHelper.hxz(A_0);
		ablz = StreamHelper.hxz(A_0);
		abma = StreamHelper.hxz(A_0);
		abmb = StreamHelper.hxz(A_0);
		abmc = StreamHelper.hxz(A_0);
		abmd = StreamHelper.hxz(A_0);
		abme = StreamHelper.hxz(A_0);
		abmf = StreamHelper.hxz(A_0);
		abmg = StreamHelper.hxz(A_0);
		abmh = StreamHelper.hxz(A_0);
		abmi = StreamHelper.hxz(A_0);
		abmj = StreamHelper.hxz(A_0);
		abmk = StreamHelper.hxz(A_0);
		abml = StreamHelper.hxz(A_0);
		abmm = StreamHelper.hxz(A_0);
		abmn = StreamHelper.hxz(A_0);
		abmo = StreamHelper.hxz(A_0);
		abmp = StreamHelper.hxz(A_0);
		abmq = StreamHelper.hxz(A_0);
		abmr = StreamHelper.hxz(A_0);
		abms = StreamHelper.hxz(A_0);
		abmt = StreamHelper.hxz(A_0);
		abmu = StreamHelper.hxz(A_0);
		abmv = StreamHelper.hxz(A_0);
		abmw = StreamHelper.hxz(A_0);
		abmx = StreamHelper.hxz(A_0);
		abmy = StreamHelper.hxz(A_0);
		abmz = StreamHelper.hxz(A_0);
		abna = StreamHelper.hxz(A_0);
		abnb = StreamHelper.hxz(A_0);
		abnc = StreamHelper.hxz(A_0);
		abnd = StreamHelper.hxz(A_0);
		abne = StreamHelper.hxz(A_0);
		abnf = StreamHelper.hxz(A_0);
		abng = StreamHelper.hxz(A_0);
		abnh = StreamHelper.hxz(A_0);
		abni = StreamHelper.hxz(A_0);
		abnj = StreamHelper.hxz(A_0);
		abnk = StreamHelper.hxz(A_0);
		abnl = StreamHelper.hxz(A_0);
		abnm = StreamHelper.hxz(A_0);
		abnn = StreamHelper.hxz(A_0);
		abno = StreamHelper.hxz(A_0);
		abnp = StreamHelper.hxz(A_0);
		abnq = StreamHelper.hxz(A_0);
		abnr = StreamHelper.hxz(A_0);
		abns = StreamHelper.hxz(A_0);
		abnt = StreamHelper.hxz(A_0);
		abnu = StreamHelper.hxz(A_0);
		abnv = StreamHelper.hxz(A_0);
		abnw = StreamHelper.hxz(A_0);
		abnx = StreamHelper.hxz(A_0);
		abny = StreamHelper.hxz(A_0);
		abnz = StreamHelper.hxz(A_0);
		aboa = StreamHelper.hxz(A_0);
		abob = StreamHelper.hxz(A_0);
		aboc = StreamHelper.hxz(A_0);
		abod = StreamHelper.hxz(A_0);
		aboe = StreamHelper.hxz(A_0);
		abof = StreamHelper.hxz(A_0);
		abog = StreamHelper.hxz(A_0);
		aboh = StreamHelper.hxz(A_0);
		aboi = StreamHelper.hxz(A_0);
		aboj = StreamHelper.hxz(A_0);
		abok = StreamHelper.hxz(A_0);
		abol = StreamHelper.hxz(A_0);
		abom = StreamHelper.hxz(A_0);
		abon = StreamHelper.hxz(A_0);
		aboo = StreamHelper.hxz(A_0);
	}

	private void WriteMainOffsets(BinaryWriter A_0)
	{
		StreamHelper.hxy(A_0, abhl);
		StreamHelper.hxy(A_0, abhm);
		StreamHelper.hxy(A_0, abhn);
		StreamHelper.hxy(A_0, abho);
		StreamHelper.hxy(A_0, abhp);
		StreamHelper.hxy(A_0, abhq);
		StreamHelper.hxy(A_0, abhr);
		StreamHelper.hxy(A_0, abhs);
		StreamHelper.hxy(A_0, abht);
		StreamHelper.hxy(A_0, abhu);
		StreamHelper.hxy(A_0, abhv);
		StreamHelper.hxy(A_0, abhw);
		StreamHelper.hxy(A_0, abhx);
		StreamHelper.hxy(A_0, abhy);
		StreamHelper.hxy(A_0, abhz);
		StreamHelper.hxy(A_0, abia);
		StreamHelper.hxy(A_0, abib);
		StreamHelper.hxy(A_0, abic);
		StreamHelper.hxy(A_0, abid);
		StreamHelper.hxy(A_0, abie);
		StreamHelper.hxy(A_0, abif);
		StreamHelper.hxy(A_0, abig);
		StreamHelper.hxy(A_0, abih);
		StreamHelper.hxy(A_0, abii);
		StreamHelper.hxy(A_0, abij);
		StreamHelper.hxy(A_0, abik);
		StreamHelper.hxy(A_0, abil);
		StreamHelper.hxy(A_0, abim);
		StreamHelper.hxy(A_0, abin);
		StreamHelper.hxy(A_0, abio);
		StreamHelper.hxy(A_0, abip);
		StreamHelper.hxy(A_0, abiq);
		StreamHelper.hxy(A_0, abir);
		StreamHelper.hxy(A_0, abis);
		StreamHelper.hxy(A_0, abit);
		StreamHelper.hxy(A_0, abiu);
		StreamHelper.hxy(A_0, abiv);
		StreamHelper.hxy(A_0, abiw);
		StreamHelper.hxy(A_0, abix);
		StreamHelper.hxy(A_0, abiy);
		StreamHelper.hxy(A_0, abiz);
		StreamHelper.hxy(A_0, abja);
		StreamHelper.hxy(A_0, abjb);
		StreamHelper.hxy(A_0, abjc);
		StreamHelper.hxy(A_0, abjd);
		StreamHelper.hxy(A_0, abje);
		StreamHelper.hxy(A_0, abjf);
		StreamHelper.hxy(A_0, abjg);
		StreamHelper.hxy(A_0, abjh);
		StreamHelper.hxy(A_0, abji);
		StreamHelper.hxy(A_0, abjj);
		StreamHelper.hxy(A_0, abjk);
		StreamHelper.hxy(A_0, abjl);
		StreamHelper.hxy(A_0, abjm);
		StreamHelper.hxy(A_0, abjn);
		StreamHelper.hxy(A_0, abjo);
		StreamHelper.hxy(A_0, abjp);
		StreamHelper.hxy(A_0, abjq);
		StreamHelper.hxy(A_0, abjr);
		StreamHelper.hxy(A_0, abjs);
		StreamHelper.hxy(A_0, abjt);
		StreamHelper.hxy(A_0, abju);
		StreamHelper.hxy(A_0, abjv);
		StreamHelper.hxy(A_0, abjw);
		StreamHelper.hxy(A_0, abjx);
		StreamHelper.hxy(A_0, abjy);
		StreamHelper.hxy(A_0, abjz);
		StreamHelper.hxy(A_0, abka);
		StreamHelper.hxy(A_0, abkb);
		StreamHelper.hxy(A_0, abkc);
		StreamHelper.hxy(A_0, abkd);
		StreamHelper.hxy(A_0, abke);
		StreamHelper.hxy(A_0, abkf);
		StreamHelper.hxy(A_0, abkg);
		StreamHelper.hxy(A_0, abkh);
		StreamHelper.hxy(A_0, abki);
		StreamHelper.hxy(A_0, abkj);
		StreamHelper.hxy(A_0, abkk);
		StreamHelper.hxy(A_0, abkl);
		StreamHelper.hxy(A_0, abkm);
		StreamHelper.hxy(A_0, abkn);
		StreamHelper.hxy(A_0, abko);
		StreamHelper.hxy(A_0, abkp);
		StreamHelper.hxy(A_0, abkq);
		StreamHelper.hxy(A_0, abkr);
		StreamHelper.hxy(A_0, abks);
		StreamHelper.hxy(A_0, abkt);
		StreamHelper.hxy(A_0, abku);
		StreamHelper.hxy(A_0, abkv);
		StreamHelper.hxy(A_0, abkw);
		StreamHelper.hxy(A_0, abkx);
		StreamHelper.hxy(A_0, abky);
		StreamHelper.hxy(A_0, abkz);
		StreamHelper.hxy(A_0, abla);
		StreamHelper.hxy(A_0, ablb);
		StreamHelper.hxy(A_0, ablc);
		StreamHelper.hxy(A_0, abld);
		StreamHelper.hxy(A_0, able);
		StreamHelper.hxy(A_0, ablf);
		StreamHelper.hxy(A_0, ablg);
		StreamHelper.hxy(A_0, ablh);
		StreamHelper.hxy(A_0, abli);
		StreamHelper.hxy(A_0, ablj);
		StreamHelper.hxy(A_0, ablk);
		StreamHelper.hxy(A_0, abll);
		StreamHelper.hxy(A_0, ablm);
		StreamHelper.hxy(A_0, abln);
		StreamHelper.hxy(A_0, ablo);
		StreamHelper.hxy(A_0, ablp);
		StreamHelper.hxy(A_0, ablq);
		StreamHelper.hxy(A_0, ablr);
		StreamHelper.hxy(A_0, abls);
		StreamHelper.hxy(A_0, ablt);
		StreamHelper.hxy(A_0, ablu);
		StreamHelper.hxy(A_0, ablv);
		StreamHelper.hxy(A_0, ablw);
		StreamHelper.hxy(A_0, ablx);
		StreamHelper.hxy(A_0, ably);
		StreamHelper.hxy(A_0, ablz);
		StreamHelper.hxy(A_0, abma);
		StreamHelper.hxy(A_0, abmb);
		StreamHelper.hxy(A_0, abmc);
		StreamHelper.hxy(A_0, abmd);
		StreamHelper.hxy(A_0, abme);
		StreamHelper.hxy(A_0, abmf);
		StreamHelper.hxy(A_0, abmg);
		StreamHelper.hxy(A_0, abmh);
		StreamHelper.hxy(A_0, abmi);
		StreamHelper.hxy(A_0, abmj);
		StreamHelper.hxy(A_0, abmk);
		StreamHelper.hxy(A_0, abml);
		StreamHelper.hxy(A_0, abmm);
		StreamHelper.hxy(A_0, abmn);
		StreamHelper.hxy(A_0, abmo);
		StreamHelper.hxy(A_0, abmp);
		StreamHelper.hxy(A_0, abmq);
		StreamHelper.hxy(A_0, abmr);
		StreamHelper.hxy(A_0, abms);
		StreamHelper.hxy(A_0, abmt);
		StreamHelper.hxy(A_0, abmu);
		StreamHelper.hxy(A_0, abmv);
		StreamHelper.hxy(A_0, abmw);
		StreamHelper.hxy(A_0, abmx);
		StreamHelper.hxy(A_0, abmy);
		StreamHelper.hxy(A_0, abmz);
		StreamHelper.hxy(A_0, abna);
		StreamHelper.hxy(A_0, abnb);
		StreamHelper.hxy(A_0, abnc);
		StreamHelper.hxy(A_0, abnd);
		StreamHelper.hxy(A_0, abne);
		StreamHelper.hxy(A_0, abnf);
		StreamHelper.hxy(A_0, abng);
		StreamHelper.hxy(A_0, abnh);
		StreamHelper.hxy(A_0, abni);
		StreamHelper.hxy(A_0, abnj);
		StreamHelper.hxy(A_0, abnk);
		StreamHelper.hxy(A_0, abnl);
		StreamHelper.hxy(A_0, abnm);
		StreamHelper.hxy(A_0, abnn);
		StreamHelper.hxy(A_0, abno);
		StreamHelper.hxy(A_0, abnp);
		StreamHelper.hxy(A_0, abnq);
		StreamHelper.hxy(A_0, abnr);
		StreamHelper.hxy(A_0, abns);
		StreamHelper.hxy(A_0, abnt);
		StreamHelper.hxy(A_0, abnu);
		StreamHelper.hxy(A_0, abnv);
		StreamHelper.hxy(A_0, abnw);
		StreamHelper.hxy(A_0, abnx);
		StreamHelper.hxy(A_0, abny);
		StreamHelper.hxy(A_0, abnz);
		StreamHelper.hxy(A_0, aboa);
		StreamHelper.hxy(A_0, abob);
		StreamHelper.hxy(A_0, aboc);
		StreamHelper.hxy(A_0, abod);
		StreamHelper.hxy(A_0, aboe);
		StreamHelper.hxy(A_0, abof);
		StreamHelper.hxy(A_0, abog);
		StreamHelper.hxy(A_0, aboh);
		StreamHelper.hxy(A_0, aboi);
		StreamHelper.hxy(A_0, aboj);
		StreamHelper.hxy(A_0, abok);
		StreamHelper.hxy(A_0, abol);
		StreamHelper.hxy(A_0, abom);
		StreamHelper.hxy(A_0, abon);
		StreamHelper.hxy(A_0, aboo);
	}

	private void ReadOffsets217(BinaryReader A_0)
	{
		abop = StreamHelper.hxz(A_0);
		aboq = StreamHelper.hxz(A_0);
		abor = StreamHelper.hxz(A_0);
		abos = StreamHelper.hxz(A_0);
		abot = StreamHelper.hxz(A_0);
		abou = StreamHelper.hxz(A_0);
		abov = StreamHelper.hxz(A_0);
		abow = StreamHelper.hxz(A_0);
		abox = StreamHelper.hxz(A_0);
		aboy = StreamHelper.hxz(A_0);
		aboz = StreamHelper.hxz(A_0);
		abpa = StreamHelper.hxz(A_0);
		abpb = StreamHelper.hxz(A_0);
		abpc = StreamHelper.hxz(A_0);
		abpd = StreamHelper.hxz(A_0);
		abpe = StreamHelper.hxz(A_0);
		abpf = StreamHelper.hxz(A_0);
		abpg = StreamHelper.hxz(A_0);
		abph = StreamHelper.hxz(A_0);
		abpi = StreamHelper.hxz(A_0);
		abpj = StreamHelper.hxz(A_0);
		abpk = StreamHelper.hxz(A_0);
		abpl = StreamHelper.hxz(A_0);
		abpm = StreamHelper.hxz(A_0);
		abpn = StreamHelper.hxz(A_0);
		abpo = StreamHelper.hxz(A_0);
		abpp = StreamHelper.hxz(A_0);
		abpq = StreamHelper.hxz(A_0);
		abpr = StreamHelper.hxz(A_0);
		abps = StreamHelper.hxz(A_0);
	}

	private void WriteOffsets217(BinaryWriter A_0)
	{
		StreamHelper.hxy(A_0, abop);
		StreamHelper.hxy(A_0, aboq);
		StreamHelper.hxy(A_0, abor);
		StreamHelper.hxy(A_0, abos);
		StreamHelper.hxy(A_0, abot);
		StreamHelper.hxy(A_0, abou);
		StreamHelper.hxy(A_0, abov);
		StreamHelper.hxy(A_0, abow);
		StreamHelper.hxy(A_0, abox);
		StreamHelper.hxy(A_0, aboy);
		StreamHelper.hxy(A_0, aboz);
		StreamHelper.hxy(A_0, abpa);
		StreamHelper.hxy(A_0, abpb);
		StreamHelper.hxy(A_0, abpc);
		StreamHelper.hxy(A_0, abpd);
		StreamHelper.hxy(A_0, abpe);
		StreamHelper.hxy(A_0, abpf);
		StreamHelper.hxy(A_0, abpg);
		StreamHelper.hxy(A_0, abph);
		StreamHelper.hxy(A_0, abpi);
		StreamHelper.hxy(A_0, abpj);
		StreamHelper.hxy(A_0, abpk);
		StreamHelper.hxy(A_0, abpl);
		StreamHelper.hxy(A_0, abpm);
		StreamHelper.hxy(A_0, abpn);
		StreamHelper.hxy(A_0, abpo);
		StreamHelper.hxy(A_0, abpp);
		StreamHelper.hxy(A_0, abpq);
		StreamHelper.hxy(A_0, abpr);
		StreamHelper.hxy(A_0, abps);
	}

	private void ReadOffsets257(BinaryReader A_0)
	{
		abpt = StreamHelper.hxz(A_0);
		abpu = StreamHelper.hxz(A_0);
		abpv = StreamHelper.hxz(A_0);
		abpw = StreamHelper.hxz(A_0);
		abpx = StreamHelper.hxz(A_0);
		abpy = StreamHelper.hxz(A_0);
		abpz = StreamHelper.hxz(A_0);
		abqa = StreamHelper.hxz(A_0);
		abqb = StreamHelper.hxz(A_0);
		abqc = StreamHelper.hxz(A_0);
		abqd = StreamHelper.hxz(A_0);
		abqe = StreamHelper.hxz(A_0);
		abqf = StreamHelper.hxz(A_0);
		abqg = StreamHelper.hxz(A_0);
		abqh = StreamHelper.hxz(A_0);
		abqi = StreamHelper.hxz(A_0);
		abqj = StreamHelper.hxz(A_0);
		abqk = StreamHelper.hxz(A_0);
		abql = StreamHelper.hxz(A_0);
		abqm = StreamHelper.hxz(A_0);
		abqn = StreamHelper.hxz(A_0);
		abqo = StreamHelper.hxz(A_0);
		abqp = StreamHelper.hxz(A_0);
		abqq = StreamHelper.hxz(A_0);
		abqr = StreamHelper.hxz(A_0);
		abqs = StreamHelper.hxz(A_0);
		abqt = StreamHelper.hxz(A_0);
		abqu = StreamHelper.hxz(A_0);
		abqv = StreamHelper.hxz(A_0);
		abqw = StreamHelper.hxz(A_0);
		abqx = StreamHelper.hxz(A_0);
		abqy = StreamHelper.hxz(A_0);
		abqz = StreamHelper.hxz(A_0);
		abra = StreamHelper.hxz(A_0);
		abrb = StreamHelper.hxz(A_0);
		abrc = StreamHelper.hxz(A_0);
		abrd = StreamHelper.hxz(A_0);
		abre = StreamHelper.hxz(A_0);
		abrf = StreamHelper.hxz(A_0);
		abrg = StreamHelper.hxz(A_0);
		abrh = StreamHelper.hxz(A_0);
		abri = StreamHelper.hxz(A_0);
		abrj = StreamHelper.hxz(A_0);
		abrk = StreamHelper.hxz(A_0);
		abrl = StreamHelper.hxz(A_0);
		abrm = StreamHelper.hxz(A_0);
		abrn = StreamHelper.hxz(A_0);
		abro = StreamHelper.hxz(A_0);
		abrp = StreamHelper.hxz(A_0);
		abrq = StreamHelper.hxz(A_0);
		abrr = StreamHelper.hxz(A_0);
		abrs = StreamHelper.hxz(A_0);
		abrt = StreamHelper.hxz(A_0);
		abru = StreamHelper.hxz(A_0);
		abrv = StreamHelper.hxz(A_0);
		abrw = StreamHelper.hxz(A_0);
	}

	private void WriteOffsets257(BinaryWriter A_0)
	{
		StreamHelper.hxy(A_0, abpt);
		StreamHelper.hxy(A_0, abpu);
		StreamHelper.hxy(A_0, abpv);
		StreamHelper.hxy(A_0, abpw);
		StreamHelper.hxy(A_0, abpx);
		StreamHelper.hxy(A_0, abpy);
		StreamHelper.hxy(A_0, abpz);
		StreamHelper.hxy(A_0, abqa);
		StreamHelper.hxy(A_0, abqb);
		StreamHelper.hxy(A_0, abqc);
		StreamHelper.hxy(A_0, abqd);
		StreamHelper.hxy(A_0, abqe);
		StreamHelper.hxy(A_0, abqf);
		StreamHelper.hxy(A_0, abqg);
		StreamHelper.hxy(A_0, abqh);
		StreamHelper.hxy(A_0, abqi);
		StreamHelper.hxy(A_0, abqj);
		StreamHelper.hxy(A_0, abqk);
		StreamHelper.hxy(A_0, abql);
		StreamHelper.hxy(A_0, abqm);
		StreamHelper.hxy(A_0, abqn);
		StreamHelper.hxy(A_0, abqo);
		StreamHelper.hxy(A_0, abqp);
		StreamHelper.hxy(A_0, abqq);
		StreamHelper.hxy(A_0, abqr);
		StreamHelper.hxy(A_0, abqs);
		StreamHelper.hxy(A_0, abqt);
		StreamHelper.hxy(A_0, abqu);
		StreamHelper.hxy(A_0, abqv);
		StreamHelper.hxy(A_0, abqw);
		StreamHelper.hxy(A_0, abqx);
		StreamHelper.hxy(A_0, abqy);
		StreamHelper.hxy(A_0, abqz);
		StreamHelper.hxy(A_0, abra);
		StreamHelper.hxy(A_0, abrb);
		StreamHelper.hxy(A_0, abrc);
		StreamHelper.hxy(A_0, abrd);
		StreamHelper.hxy(A_0, abre);
		StreamHelper.hxy(A_0, abrf);
		StreamHelper.hxy(A_0, abrg);
		StreamHelper.hxy(A_0, abrh);
		StreamHelper.hxy(A_0, abri);
		StreamHelper.hxy(A_0, abrj);
		StreamHelper.hxy(A_0, abrk);
		StreamHelper.hxy(A_0, abrl);
		StreamHelper.hxy(A_0, abrm);
		StreamHelper.hxy(A_0, abrn);
		StreamHelper.hxy(A_0, abro);
		StreamHelper.hxy(A_0, abrp);
		StreamHelper.hxy(A_0, abrq);
		StreamHelper.hxy(A_0, abrr);
		StreamHelper.hxy(A_0, abrs);
		StreamHelper.hxy(A_0, abrt);
		StreamHelper.hxy(A_0, abru);
		StreamHelper.hxy(A_0, abrv);
		StreamHelper.hxy(A_0, abrw);
	}

	private void ReadOffsets268(BinaryReader A_0)
	{
		abrx = StreamHelper.hxz(A_0);
		abry = StreamHelper.hxz(A_0);
		abrz = StreamHelper.hxz(A_0);
		absa = StreamHelper.hxz(A_0);
		absb = StreamHelper.hxz(A_0);
		absc = StreamHelper.hxz(A_0);
		absd = StreamHelper.hxz(A_0);
		abse = StreamHelper.hxz(A_0);
		absf = StreamHelper.hxz(A_0);
		absg = StreamHelper.hxz(A_0);
		absh = StreamHelper.hxz(A_0);
		absi = StreamHelper.hxz(A_0);
		absj = StreamHelper.hxz(A_0);
		absk = StreamHelper.hxz(A_0);
		absl = StreamHelper.hxz(A_0);
		absm = StreamHelper.hxz(A_0);
		absn = StreamHelper.hxz(A_0);
		abso = StreamHelper.hxz(A_0);
		absp = StreamHelper.hxz(A_0);
		absq = StreamHelper.hxz(A_0);
		absr = StreamHelper.hxz(A_0);
		abss = StreamHelper.hxz(A_0);
		abst = StreamHelper.hxz(A_0);
		absu = StreamHelper.hxz(A_0);
		absv = StreamHelper.hxz(A_0);
		absw = StreamHelper.hxz(A_0);
		absx = StreamHelper.hxz(A_0);
		absy = StreamHelper.hxz(A_0);
		absz = StreamHelper.hxz(A_0);
		abta = StreamHelper.hxz(A_0);
		abtb = StreamHelper.hxz(A_0);
		abtc = StreamHelper.hxz(A_0);
		abtd = StreamHelper.hxz(A_0);
		abte = StreamHelper.hxz(A_0);
		abtf = StreamHelper.hxz(A_0);
		abtg = StreamHelper.hxz(A_0);
		abth = StreamHelper.hxz(A_0);
		abti = StreamHelper.hxz(A_0);
		abtj = StreamHelper.hxz(A_0);
		abtk = StreamHelper.hxz(A_0);
		abtl = StreamHelper.hxz(A_0);
		abtm = StreamHelper.hxz(A_0);
		abtn = StreamHelper.hxz(A_0);
		abto = StreamHelper.hxz(A_0);
		abtp = StreamHelper.hxz(A_0);
		abtq = StreamHelper.hxz(A_0);
		abtr = StreamHelper.hxz(A_0);
		abts = StreamHelper.hxz(A_0);
		abtt = StreamHelper.hxz(A_0);
		abtu = StreamHelper.hxz(A_0);
		abtv = StreamHelper.hxz(A_0);
		abtw = StreamHelper.hxz(A_0);
		abtx = StreamHelper.hxz(A_0);
		abty = StreamHelper.hxz(A_0);
		abtz = StreamHelper.hxz(A_0);
		abua = StreamHelper.hxz(A_0);
	}

	private void WriteOffsets268(BinaryWriter A_0)
	{
		StreamHelper.hxy(A_0, abrx);
		StreamHelper.hxy(A_0, abry);
		StreamHelper.hxy(A_0, abrz);
		StreamHelper.hxy(A_0, absa);
		StreamHelper.hxy(A_0, absb);
		StreamHelper.hxy(A_0, absc);
		StreamHelper.hxy(A_0, absd);
		StreamHelper.hxy(A_0, abse);
		StreamHelper.hxy(A_0, absf);
		StreamHelper.hxy(A_0, absg);
		StreamHelper.hxy(A_0, absh);
		StreamHelper.hxy(A_0, absi);
		StreamHelper.hxy(A_0, absj);
		StreamHelper.hxy(A_0, absk);
		StreamHelper.hxy(A_0, absl);
		StreamHelper.hxy(A_0, absm);
		StreamHelper.hxy(A_0, absn);
		StreamHelper.hxy(A_0, abso);
		StreamHelper.hxy(A_0, absp);
		StreamHelper.hxy(A_0, absq);
		StreamHelper.hxy(A_0, absr);
		StreamHelper.hxy(A_0, abss);
		StreamHelper.hxy(A_0, abst);
		StreamHelper.hxy(A_0, absu);
		StreamHelper.hxy(A_0, absv);
		StreamHelper.hxy(A_0, absw);
		StreamHelper.hxy(A_0, absx);
		StreamHelper.hxy(A_0, absy);
		StreamHelper.hxy(A_0, absz);
		StreamHelper.hxy(A_0, abta);
		StreamHelper.hxy(A_0, abtb);
		StreamHelper.hxy(A_0, abtc);
		StreamHelper.hxy(A_0, abtd);
		StreamHelper.hxy(A_0, abte);
		StreamHelper.hxy(A_0, abtf);
		StreamHelper.hxy(A_0, abtg);
		StreamHelper.hxy(A_0, abth);
		StreamHelper.hxy(A_0, abti);
		StreamHelper.hxy(A_0, abtj);
		StreamHelper.hxy(A_0, abtk);
		StreamHelper.hxy(A_0, abtl);
		StreamHelper.hxy(A_0, abtm);
		StreamHelper.hxy(A_0, abtn);
		StreamHelper.hxy(A_0, abto);
		StreamHelper.hxy(A_0, abtp);
		StreamHelper.hxy(A_0, abtq);
		StreamHelper.hxy(A_0, abtr);
		StreamHelper.hxy(A_0, abts);
		StreamHelper.hxy(A_0, abtt);
		StreamHelper.hxy(A_0, abtu);
		StreamHelper.hxy(A_0, abtv);
		StreamHelper.hxy(A_0, abtw);
		StreamHelper.hxy(A_0, abtx);
		StreamHelper.hxy(A_0, abty);
		StreamHelper.hxy(A_0, abtz);
		StreamHelper.hxy(A_0, abua);
	}

	private void ReadOffsets274(BinaryReader A_0)
	{
		abub = A_0.ReadBytes(152);
	}

	private void WriteOffsets274(BinaryWriter A_0)
	{
		A_0.Write(abub);
	}

	protected override void Read(BinaryReader A_0)
	{
		ReadHeader(A_0);
		abgv = StreamHelper.hya(A_0);
		ReadShortBlock(A_0);
		abgy = StreamHelper.hya(A_0);
		ReadIntBlock(A_0);
		abhk = StreamHelper.hya(A_0);
		ReadMainOffsets(A_0);
		if (abgl >= 217)
		{
			ReadOffsets217(A_0);
		}
		if (abgl >= 257)
		{
			ReadOffsets257(A_0);
		}
		if (abgl >= 268)
		{
			ReadOffsets268(A_0);
		}
		if (abgl >= 274)
		{
			ReadOffsets274(A_0);
		}
	}

	protected override void Write(BinaryWriter A_0)
	{
		WriteHeader(A_0);
		StreamHelper.hxy(A_0, abgv);
		WriteShortBlock(A_0);
		StreamHelper.hxy(A_0, abgy);
		WriteIntBlock(A_0);
		StreamHelper.hxy(A_0, abhk);
		WriteMainOffsets(A_0);
		if (abgl >= 217)
		{
			WriteOffsets217(A_0);
		}
		if (abgl >= 257)
		{
			WriteOffsets257(A_0);
		}
		if (abgl >= 268)
		{
			WriteOffsets268(A_0);
		}
		if (abgl >= 274)
		{
			WriteOffsets274(A_0);
		}
	}

	public void Advance(long A_0, long A_1)
	{
		if (abil > A_0)
		{
			abil += A_1;
		}
		if (ablh > A_0)
		{
			ablh += A_1;
		}
		if (abix > A_0)
		{
			abix += A_1;
		}
		if (abld > A_0)
		{
			abld += A_1;
		}
		if (abiv > A_0)
		{
			abiv += A_1;
		}
		if (abit > A_0)
		{
			abit += A_1;
		}
		if (ablz > A_0)
		{
			ablz += A_1;
		}
		if (abiz > A_0)
		{
			abiz += A_1;
		}
		if (abir > A_0)
		{
			abir += A_1;
		}
		if (ablv > A_0)
		{
			ablv += A_1;
		}
		if (abnz > A_0)
		{
			abnz += A_1;
		}
		if (abkr > A_0)
		{
			abkr += A_1;
		}
		if (abkt > A_0)
		{
			abkt += A_1;
		}
		if (abjd > A_0)
		{
			abjd += A_1;
		}
		if (abjf > A_0)
		{
			abjf += A_1;
		}
		if (ablr > A_0)
		{
			ablr += A_1;
		}
		if (abkp > A_0)
		{
			abkp += A_1;
		}
		if (abkn > A_0)
		{
			abkn += A_1;
		}
		if (abkh > A_0)
		{
			abkh += A_1;
		}
		if (abjb > A_0)
		{
			abjb += A_1;
		}
		if (abmt > A_0)
		{
			abmt += A_1;
		}
		if (abmf > A_0)
		{
			abmf += A_1;
		}
		if (ablp > A_0)
		{
			ablp += A_1;
		}
		if (abnd > A_0)
		{
			abnd += A_1;
		}
		if (abnx > A_0)
		{
			abnx += A_1;
		}
		if (abln > A_0)
		{
			abln += A_1;
		}
		if (abll > A_0)
		{
			abll += A_1;
		}
		if (abmz > A_0)
		{
			abmz += A_1;
		}
		if (abol > A_0)
		{
			abol += A_1;
		}
		if (abjh > A_0)
		{
			abjh += A_1;
		}
		if (abmv > A_0)
		{
			abmv += A_1;
		}
		if (abmb > A_0)
		{
			abmb += A_1;
		}
		if (abjn > A_0)
		{
			abjn += A_1;
		}
		if (abjr > A_0)
		{
			abjr += A_1;
		}
		if (abjp > A_0)
		{
			abjp += A_1;
		}
		if (abjl > A_0)
		{
			abjl += A_1;
		}
		if (abjt > A_0)
		{
			abjt += A_1;
		}
		if (abjz > A_0)
		{
			abjz += A_1;
		}
		if (abkv > A_0)
		{
			abkv += A_1;
		}
		if (ablj > A_0)
		{
			ablj += A_1;
		}
		if (abip > A_0)
		{
			abip += A_1;
		}
		if (abjv > A_0)
		{
			abjv += A_1;
		}
		if (abjx > A_0)
		{
			abjx += A_1;
		}
		if (abjj > A_0)
		{
			abjj += A_1;
		}
	}
}
