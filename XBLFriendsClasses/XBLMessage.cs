/*
 * Holds one received message: sender, summary, body, receive date kept as text, four flags, and a
 * number that identifies it in the message collection.
 */
using System;

namespace XBLFriendsClasses {
	/// <summary>
	/// Summary description for XBLMessage.
	/// </summary>
	public class XBLMessage {
		/// <summary>
		/// A value of -1 marks a message whose number was never set. The collection finds, updates
		/// and deletes messages by this value.
		/// </summary>
		private int _number = -1;
		private string _from = string.Empty;
		private string _resume = string.Empty;
		private string _message = string.Empty;
		/// <summary>
		/// Kept as the trimmed text given, with no date parsing.
		/// </summary>
		private string _receiveDate = string.Empty;
		/// <summary>
		/// These flags start false until set.
		/// </summary>
		private bool _readed;
		private bool _vocal;
		private bool _reply;
		private bool _forward;

		# region Propriétés
		public int NUMBER {
			get { 
				return _number;
			}
			set {
				_number = value;
			}
		}

		public string FROM {
			get { 
				return _from;
			}
			set {
				_from = value.Trim();
			}
		}

		public string RESUME {
			get { 
				return _resume;
			}
			set {
				_resume = value.Trim();
			}
		}

		public string MESSAGE {
			get { 
				return _message;
			}
			set {
				_message = value.Trim();
			}
		}
		public string RECEIVEDATE {
			get { 
				return _receiveDate;
			}
			set {
				_receiveDate = value.Trim();
			}
		}

		public bool READED {
			get { 
				return _readed;
			}
			set {
				_readed = value;
			}
		}

		public bool VOCAL {
			get { 
				return _vocal;
			}
			set {
				_vocal = value;
			}
		}
		public bool REPLY {
			get { 
				return _reply;
			}
			set {
				_reply = value;
			}
		}
		public bool FORWARD {
			get { 
				return _forward;
			}
			set {
				_forward = value;
			}
		}
		# endregion
	}
}
