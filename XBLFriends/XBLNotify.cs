using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Media;
using System.Threading;
using System.Windows.Forms;

namespace XBLFriends
{
    /// <summary>
    /// Announces the friends whose status changed: their sounds, then a balloon tip or a popup,
    /// as chosen in the options.
    /// </summary>
    public class XBLNotify
    {
        private XBLRegistry _reg = new XBLRegistry();

        public void ShowNotification(ArrayList gamertags, NotifyIcon icon)
        {
            if (gamertags.Count == 0)
                return;

            if (_reg.getEarNotifySound())
            {
                ArrayList sounds = new ArrayList();
                foreach (string gamertag in gamertags)
                    sounds.Add(soundFile(_reg.getSoundOfFriend(gamertag)));
                // The sounds play one after another off the UI thread; a sound that fails is skipped.
                Thread player = new Thread(delegate ()
                {
                    foreach (string sound in sounds)
                    {
                        try
                        {
                            new SoundPlayer(sound).PlaySync();
                        }
                        catch (Exception) { }
                    }
                });
                player.IsBackground = true;
                player.Start();
            }

            if (_reg.getSeeVisualNotification())
            {
                string text = string.Format(language.NEW_STATUS, string.Join(", ", (string[])gamertags.ToArray(typeof(string))));
                if (_reg.isToolTipNotification())
                    icon.ShowBalloonTip(5000, language.XBOX_LIVE, text, ToolTipIcon.Info);
                else
                    showPopup(text);
            }
        }

        /// <summary>
        /// The file a chosen sound plays: an empty one is the default online.wav beside the exe.
        /// </summary>
        public static string soundFile(string sound)
        {
            return string.IsNullOrEmpty(sound) ? Path.Combine(Application.StartupPath, XBLConst.SOUND_ONLINE) : sound;
        }

        /// <summary>
        /// A small window at the bottom right of the screen that closes itself after 5 seconds.
        /// </summary>
        private void showPopup(string text)
        {
            Form popup = new Form();
            Label label = new Label();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Text = text;
            popup.Controls.Add(label);
            popup.Text = language.XBOX_LIVE;
            popup.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            popup.ShowInTaskbar = false;
            popup.TopMost = true;
            popup.BackColor = SystemColors.Info;
            popup.StartPosition = FormStartPosition.Manual;
            popup.Size = new Size(220, 80);
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            popup.Location = new Point(area.Right - popup.Width, area.Bottom - popup.Height);
            timer.Interval = 5000;
            timer.Tick += delegate { timer.Dispose(); popup.Close(); };
            timer.Start();
            popup.Show();
        }
    }
}
