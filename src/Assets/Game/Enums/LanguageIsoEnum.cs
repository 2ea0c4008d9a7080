namespace Assets.Game.Enums
{
	/// <summary>
	/// Order mirrors LanguageCode, so casting between the two keeps the language.
	/// </summary>
	public enum LanguageIsoEnum
	{
		ENG, //en
		ARA,//ar
		FRA,//fr
		DEU,//de
		HIN,//hi
		IND,//id
		ITA,//it
		JPN,//ja
		KOR,//ko
		MSA,//ms
		POL,//pl
		POR,//pt
		RUS,//ru
		SPA,//es
		THA,//th
		TUR//tr
	}
}
