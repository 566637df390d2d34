/*
 * Pairs a gamer tag with a link to its card. Both start empty and are trimmed on every set, so
 * tags compare cleanly in the friend collection.
 */
using System;

namespace XBLFriendsClasses {
	/// <summary>
	/// Summary description for XBLGamerCard.
	/// </summary>
	public class XBLGamerCard {
		private string _gamerCard;
		private string _gamerCardLink;

		public XBLGamerCard() {
			_gamerCard = string.Empty;
			_gamerCardLink = string.Empty;
		}

		#region Accessor
		public string GAMERCARD {
			get {
				return _gamerCard;
			}
			set {
				_gamerCard = value.Trim();
			}
		}

		public string LINK {
			get {
				return _gamerCardLink;
			}
			set {
				_gamerCardLink = value.Trim();
			}
		}
		#endregion
	}
}
