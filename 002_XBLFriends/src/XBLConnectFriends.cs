using XBLFriendsClasses;

namespace XBLFriends
{
    public class XBLConnectFriends : XBLConnect
    {
        public XBLFriendCollection FRIENDS = new XBLFriendCollection();
        public void connect() { }
        public string getFriendsOnlineMessage() { return string.Empty; }
    }
}
