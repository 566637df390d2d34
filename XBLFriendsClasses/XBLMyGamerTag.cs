/*
 * Holds the user's own gamer tag. It starts empty and is trimmed on each set, so passing null
 * throws.
 */
using System;

namespace XBLFriendsClasses {
	/// <summary>
	/// Summary description for XBLMyGamerTag.
	/// </summary>
	public class XBLMyGamerTag {
		private string _myGamerTag;

		public XBLMyGamerTag() {
			_myGamerTag = string.Empty;
		}

		# region accessor
		public string GAMERTAG {
			get {
				return _myGamerTag;
			}
			set {
				_myGamerTag = value.Trim();
			}
		}
		# endregion
	}
}
