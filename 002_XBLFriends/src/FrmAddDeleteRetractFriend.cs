using System.Windows.Forms;

namespace XBLFriends
{
    public class FrmAddDeleteRetractFriend : Form
    {
        public FrmAddDeleteRetractFriend(bool center) { }
        public void addFriend() { }
        public void deleteFriend(string gamertag) { }
        public void accept(string gamertag) { }
        public void retract(string gamertag) { }
    }
}
