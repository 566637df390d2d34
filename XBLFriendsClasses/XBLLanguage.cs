/*
 * Gives culture codes for French, English and German, plus an enum in matching order. Nothing here
 * maps one to the other.
 */
namespace XBLFriendsClasses {
	/// <summary>
	/// Summary description for XBLLanguage.
	/// </summary>
	public class XBLLanguage {
		public const string LANGUAGE_FRENCH				= "fr-FR";
		public const string LANGUAGE_ENGLISH			= "en-US";
		public const string LANGUAGE_GERMAN				= "de-DE";

		public enum MyLanguage {
			FRENCH,ENGLISH,GERMAN
		}

		public XBLLanguage() {
		}
	}
}
