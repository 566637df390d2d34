using System.Windows.Forms;
using XBLFriendsClasses;

namespace XBLFriends
{
    public class FrmGamerCard : Form
    {
        public FrmGamerCard(XBLFriend friend) { }
    }
}
