using System;
using System.Diagnostics;
using System.Windows.Forms;
using XBLFriendsClasses;

namespace XBLFriends
{
    /// <summary>
    /// Shows a gamer's gamertag and card picture; a click on the picture opens his profile.
    /// </summary>
    public class FrmGamerCard : Form
    {
        private Label labelGamerTag;
        private PictureBox picGamerCard;

        private XBLFriend _friend;

        private void InitializeComponent()
        {
            this.labelGamerTag = new System.Windows.Forms.Label();
            this.picGamerCard = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picGamerCard)).BeginInit();
            this.SuspendLayout();
            // 
            // labelGamerTag
            // 
            this.labelGamerTag.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
            this.labelGamerTag.Location = new System.Drawing.Point(12, 9);
            this.labelGamerTag.Name = "labelGamerTag";
            this.labelGamerTag.Size = new System.Drawing.Size(199, 18);
            this.labelGamerTag.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // picGamerCard
            // 
            this.picGamerCard.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picGamerCard.ErrorImage = null;
            this.picGamerCard.InitialImage = null;
            this.picGamerCard.Location = new System.Drawing.Point(12, 30);
            this.picGamerCard.Name = "picGamerCard";
            this.picGamerCard.Size = new System.Drawing.Size(199, 135);
            this.picGamerCard.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picGamerCard.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picGamerCard_MouseClick);
            // 
            // FrmGamerCard
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(223, 177);
            this.Controls.Add(this.labelGamerTag);
            this.Controls.Add(this.picGamerCard);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FrmGamerCard";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.picGamerCard)).EndInit();
            this.ResumeLayout(false);
        }

        public FrmGamerCard(XBLFriend friend)
        {
            InitializeComponent();

            _friend = friend;
            this.Text = language.SEE_GAMERCARD;
            this.labelGamerTag.Text = friend.GAMERCARD.GAMERCARD;
            new XBLMyGamerCard(this.picGamerCard, friend.GAMERCARD.GAMERCARD).getMyGamerCard();
        }

        private void picGamerCard_MouseClick(object sender, MouseEventArgs e)
        {
            Process.Start(_friend.GAMERCARD.LINK);
        }
    }
}
