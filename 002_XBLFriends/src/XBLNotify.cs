using System.Collections;
using System.Windows.Forms;

namespace XBLFriends
{
    public class XBLNotify
    {
        public void ShowNotification(ArrayList gamertags, NotifyIcon icon) { }
    }
}
