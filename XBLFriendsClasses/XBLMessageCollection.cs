using System.Collections;

namespace XBLFriendsClasses {
	/// <summary>
	/// Summary description for XBLMessageCollection.
	/// </summary>
	public class XBLMessageCollection : CollectionBase{
		public XBLMessage this[int index] {
			get {
				return ((XBLMessage) List[index]);
			}
		}

		# region Méthodes
		public void add(XBLMessage msg) {
			List.Add(msg);
		}

		/// <summary>
		/// Copies every field onto the first entry with the same NUMBER; if none matches, nothing
		/// happens.
		/// </summary>
		public void update(XBLMessage msg) {
			foreach (XBLMessage m in List) {
				if (m.NUMBER == msg.NUMBER) {
					m.FROM = msg.FROM;
					m.RESUME = msg.RESUME;
					m.RECEIVEDATE = msg.RECEIVEDATE;
					m.MESSAGE = msg.MESSAGE;
					m.READED = msg.READED;
					m.VOCAL = msg.VOCAL;
					m.REPLY = msg.REPLY;
					m.FORWARD = msg.FORWARD;
					break;
				}
			}
		}


		/*
		 * Permet de retourner un instance d'un message.
		 */ 
		public XBLMessage getElementByNumber(int number) {
			XBLMessage msg=null;

			foreach (XBLMessage m in List) {
				if (m.NUMBER == number) {
					msg = m;
					break;
				}
			}

			return msg;
		}

		/*
		 * Permet de supprimer un message en fonction de son numéro 
		 * et donc de son message.
		 */
		public void delete(int number) {
			foreach (XBLMessage m in List) {
				if (m.NUMBER == number) {
					// Removing inside the foreach is only safe because break leaves the loop
					// before the next enumeration step.
					List.Remove(m);
					break;
				}
			}
		}
		# endregion 
	}
}
