using System.Windows.Forms;
using XBLFriendsClasses;

namespace XBLFriends
{
    public class FrmXBLOutlook : Form
    {
        public FrmXBLOutlook(XBLFriendCollection friends, XBLMyGamerTag me, string to) { }
    }
}
