/*
 * Loads the friends page of the signed-in gamer in the hidden browser and keeps the friends read
 * from it. Its own DocumentCompleted handler is hooked in the constructor, before FrmMain's, so
 * FRIENDS is up to date when FrmMain fills the tree.
 */
using System.Windows.Forms;
using XBLFriendsClasses;

namespace XBLFriends
{
    public class XBLConnectFriends : XBLConnect
    {
        /// <summary>
        /// The xx-XX segment is replaced with the value of _reg.getMyLanguage() before navigation.
        /// </summary>
        private string _hrefFriends = "http://live.xbox.com/xx-XX/profile/Friends.aspx";

        private XBLFriendCollection _friends = new XBLFriendCollection();

        private XBLRegistry _reg = new XBLRegistry();

        public XBLConnectFriends()
        {
            _webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(friendsCompleted);
        }

        /// <summary>
        /// The friends of the last page loaded; empty before the first one.
        /// </summary>
        public XBLFriendCollection FRIENDS
        {
            get
            {
                return _friends;
            }
        }

        public void connect()
        {
            connect(_hrefFriends.Replace("xx-XX", _reg.getMyLanguage()));
        }

        /// <summary>
        /// Text of the tray tooltip: how many friends are online (neither offline nor waiting).
        /// </summary>
        public string getFriendsOnlineMessage()
        {
            int online = 0;
            foreach (XBLFriend friend in _friends)
            {
                if (friend.STATUS != language.GROUP_OFFLINE && friend.STATUS != language.GROUP_WAITING)
                    online++;
            }

            // A NotifyIcon text must stay under 64 characters.
            string message = string.Format(language.FRIENDS_ONLINE, online);
            return message.Length < 64 ? message : message.Substring(0, 63);
        }

        private void friendsCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            webBrowserDocumentCompleted();
            _friends = _parse.parseFriends();
        }
    }
}
