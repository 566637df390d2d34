using System;
using System.Media;
using System.Windows.Forms;

namespace XBLFriends
{
    /// <summary>
    /// Chooses the sound that announces a friend; an empty file name is the default online.wav.
    /// </summary>
    public class FrmSoundNotification : Form
    {
        private Label labelGamerTag;
        private TextBox textBoxSound;
        private Button buttonBrowse;
        private Button buttonPlay;
        private Button buttonOk;
        private Button buttonCancel;

        private XBLRegistry _reg = new XBLRegistry();
        private string _gamertag;

        private void InitializeComponent()
        {
            this.labelGamerTag = new System.Windows.Forms.Label();
            this.textBoxSound = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.buttonPlay = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelGamerTag
            // 
            this.labelGamerTag.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
            this.labelGamerTag.Location = new System.Drawing.Point(12, 9);
            this.labelGamerTag.Name = "labelGamerTag";
            this.labelGamerTag.Size = new System.Drawing.Size(300, 18);
            // 
            // textBoxSound
            // 
            this.textBoxSound.Location = new System.Drawing.Point(12, 32);
            this.textBoxSound.Name = "textBoxSound";
            this.textBoxSound.Size = new System.Drawing.Size(300, 20);
            this.textBoxSound.TabIndex = 0;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(156, 58);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(75, 23);
            this.buttonBrowse.TabIndex = 1;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // buttonPlay
            // 
            this.buttonPlay.Location = new System.Drawing.Point(237, 58);
            this.buttonPlay.Name = "buttonPlay";
            this.buttonPlay.Size = new System.Drawing.Size(75, 23);
            this.buttonPlay.TabIndex = 2;
            this.buttonPlay.Click += new System.EventHandler(this.buttonPlay_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(156, 97);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 3;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(237, 97);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 4;
            // 
            // FrmSoundNotification
            // 
            this.AcceptButton = this.buttonOk;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(324, 132);
            this.Controls.Add(this.labelGamerTag);
            this.Controls.Add(this.textBoxSound);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.buttonPlay);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSoundNotification";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public FrmSoundNotification(string gamertag, bool center)
        {
            InitializeComponent();

            // Overrides the designer's CenterParent for callers that have no owner window.
            if (center)
            {
                this.StartPosition = FormStartPosition.CenterScreen;
            }

            _gamertag = gamertag;
            this.Text = language.SOUND_NOTIFY;
            this.labelGamerTag.Text = gamertag;
            this.textBoxSound.Text = _reg.getSoundOfFriend(gamertag);
            this.buttonBrowse.Text = language.BROWSE;
            this.buttonPlay.Text = language.PLAY;
            this.buttonOk.Text = language.OK;
            this.buttonCancel.Text = language.CANCEL;
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = language.SOUND_FILES;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.textBoxSound.Text = dialog.FileName;
                }
            }
        }

        private void buttonPlay_Click(object sender, EventArgs e)
        {
            string sound = XBLNotify.soundFile(this.textBoxSound.Text);
            // Loaded here, so a missing file throws here; it then plays off the UI thread. A
            // missing sound device plays nothing.
            try
            {
                SoundPlayer player = new SoundPlayer(sound);
                player.Load();
                player.Play();
            }
            catch (Exception) { }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            _reg.setSoundToFriend(_gamertag, this.textBoxSound.Text);
            this.DialogResult = DialogResult.OK;
        }
    }
}
