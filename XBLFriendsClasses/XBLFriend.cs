/*
 * Holds one friend-list entry: tile image address, description, score, status texts, game being
 * played and an owned gamer card. String setters trim their input, so passing null throws.
 */
using System;

namespace XBLFriendsClasses {

	public class XBLFriend {
		private const string _hrefLiveXbox = "http://live.xbox.com";
		private string _gamerTile;
		private string _description;
		private int _score;
		private string _statusText;
		private string _playingGame;
		private string _statusInGame;
		private XBLGamerCard _gamerCard;

		#region Accessor
		public XBLFriend() {
			_gamerTile = string.Empty;
			_description = string.Empty;
			_score = 0;
			_statusText = string.Empty;
			_playingGame = string.Empty;
			_gamerCard = new XBLGamerCard();
		}
		/// <summary>
		/// A value that starts with http after trimming is stored as is. Any other value is treated
		/// as a path on the live host, so "/tile.jpg" becomes the host constant followed by
		/// "/tile.jpg".
		/// </summary>
		public string GAMERTILE {
			get {
				return _gamerTile;
			}
			set {
				if (value.Trim().StartsWith("http")) {
					_gamerTile = value.Trim();
				}
				else {
					_gamerTile = _hrefLiveXbox + value.Trim();
				}
			}
		}
		
		public string DESCRIPTION {
			get {
				return _description;
			}
			set {
				_description = value.Trim();
			}
		}
		
		public string PLAYINGGAME {
			get {
				return _playingGame;
			}
			set {
				_playingGame = value.Trim();
			}
		}

		/// <summary>
		/// Negative scores are clamped, so -5 is stored as 0.
		/// </summary>
		public int SCORE {
			get {
				return _score;
			}
			set {
				if (value >= 0) {
					_score = value;
				}
				else {
					_score = 0;
				}
			}
		}
		
		public XBLGamerCard GAMERCARD {
			get {
				return _gamerCard;
			}
		}
		
		public string STATUS {
			get {
				return _statusText;
			}
			set {
				_statusText = value.Trim();
			}
		}
		
		public string STATUSINGAME {
			get {
				return _statusInGame;
			}
			set {
				_statusInGame = value.Trim();
			}
		}
		# endregion
	}
}
