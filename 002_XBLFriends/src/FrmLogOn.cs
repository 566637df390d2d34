using System.Windows.Forms;
using XBLFriendsClasses;

namespace XBLFriends
{
    public class FrmLogOn : Form
    {
        public FrmLogOn(bool min, XBLMyGamerTag myGamerTag) { }
    }
}
