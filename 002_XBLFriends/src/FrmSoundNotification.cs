using System.Windows.Forms;

namespace XBLFriends
{
    public class FrmSoundNotification : Form
    {
        public FrmSoundNotification(string gamertag, bool center) { }
    }
}
