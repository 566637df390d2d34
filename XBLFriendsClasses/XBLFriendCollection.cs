/*
 * Keeps friends in insertion order, with typed indexing and lookups keyed on the gamer card's tag,
 * compared case-sensitively.
 */
using System;
using System.Collections;

namespace XBLFriendsClasses {
	/// <summary>
	/// Summary description for XBLFriendCollection.
	/// </summary>
	public class XBLFriendCollection : CollectionBase {
		public XBLFriend this[int index] {
			get {
				return ((XBLFriend) List[index]);
			}
		}

		# region Méthodes
		public void add(XBLFriend friend) {
			List.Add(friend);
		}

		/// <summary>
		/// Copies only the status onto the first stored friend whose tag matches. Without a match
		/// nothing changes.
		/// </summary>
		public void update(XBLFriend friend) {
			foreach (XBLFriend f in List) {
				if (string.Compare(f.GAMERCARD.GAMERCARD,friend.GAMERCARD.GAMERCARD) == 0) {
					f.STATUS = friend.STATUS;
					break;
				}
			}
		}

		/*
		 * Permet de retourner un instance d'un favori en fonction de son nom.
		 */ 
		public XBLFriend getElementByGamerTag(string gamertag) {
			XBLFriend friend=null;

			foreach (XBLFriend f in List) {
				if (string.Compare(f.GAMERCARD.GAMERCARD,gamertag) == 0) {
					friend = f;
					break;
				}
			}

			return friend;
		}


		/// <summary>
		/// Makes a shallow copy: the new list holds the same friend objects, so edits made through
		/// it show in the collection.
		/// </summary>
		public ArrayList Clone() {
			ArrayList al = new ArrayList(List.Count);

			foreach (XBLFriend f in List) {
				al.Add(f);
			}

			return al;
		}
		# endregion 
	}
}
