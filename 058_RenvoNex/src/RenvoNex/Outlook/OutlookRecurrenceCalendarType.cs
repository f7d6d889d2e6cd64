/*
 * Calendar kinds numbered zero to twelve, then from CAL_LUNAR_JAPANESE at fourteen through
 * KoreanLunar at twenty, and UmAlQura at twenty-three.
 */
namespace RenvoNex.Outlook
{
	public enum OutlookRecurrenceCalendarType
	{
		Default,
		Gregorian,
		GregorianUS,
		JapaneseEmperorEra,
		Taiwan,
		KoreanTangunEra,
		Hijri,
		Thai,
		HebrewLunar,
		GregorianMiddleEastFrench,
		GregorianArabic,
		GregorianTransliteratedEnglish,
		GregorianTransliteratedFrench,
		CAL_LUNAR_JAPANESE = 14,
		JapaneseLunar,
		SakaEra,
		LunarETOChinese,
		LunarETOKorean,
		LunarRokuyou,
		KoreanLunar,
		UmAlQura = 23
	}
}
