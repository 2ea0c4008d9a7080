// ReSharper disable InconsistentNaming
namespace Assets.Game.Enums
{
	public enum LanguageCode
	{
		/// <summary>
		/// Order matches LanguageIsoEnum, so each code and its three-letter form share a value.
		/// </summary>
		en,
		ar,
		fr,
		de,
		hi,
		id,
		it,
		ja,
		ko,
		ms,
		pl,
		pt,
		ru,
		es,
		th,
		tr
	}
}
