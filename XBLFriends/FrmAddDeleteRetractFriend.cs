/*
 * Adds, deletes, accepts or retracts a friend by driving the site's friend management page in
 * a hidden WebBrowser: the first loaded page is confirmed with its ConfirmButton, the next one
 * holds the site's answer in StatusPanel, which is shown. Each action pumps the message loop
 * until that answer is shown, so the caller may dispose the form as soon as it returns.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace XBLFriends
{
    public class FrmAddDeleteRetractFriend : Form
    {
        private const string HREF_FRIENDSMGMT = "http://live.xbox.com/xx-XX/profile/FriendsMgmt.aspx?act=";
        private const string CONFIRMBUTTON = "ConfirmButton";
        private const string STATUSPANEL = "StatusPanel";

        private Label labelGamerTag;
        private TextBox textBoxGamerTag;
        private Button buttonOk;
        private Button buttonCancel;
        private WebBrowser webBrowser;

        private XBLRegistry _reg = new XBLRegistry();
        private string _title;
        private bool _confirmed;
        private bool _done;

        private void InitializeComponent()
        {
            this.labelGamerTag = new System.Windows.Forms.Label();
            this.textBoxGamerTag = new System.Windows.Forms.TextBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // labelGamerTag
            // 
            this.labelGamerTag.Location = new System.Drawing.Point(12, 15);
            this.labelGamerTag.Name = "labelGamerTag";
            this.labelGamerTag.Size = new System.Drawing.Size(70, 18);
            // 
            // textBoxGamerTag
            // 
            this.textBoxGamerTag.Location = new System.Drawing.Point(88, 12);
            this.textBoxGamerTag.Name = "textBoxGamerTag";
            this.textBoxGamerTag.Size = new System.Drawing.Size(143, 20);
            this.textBoxGamerTag.TabIndex = 0;
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(75, 44);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(156, 44);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            // 
            // webBrowser
            // 
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Visible = false;
            this.webBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted);
            // 
            // FrmAddDeleteRetractFriend
            // 
            this.AcceptButton = this.buttonOk;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(243, 79);
            this.Controls.Add(this.labelGamerTag);
            this.Controls.Add(this.textBoxGamerTag);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.webBrowser);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmAddDeleteRetractFriend";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public FrmAddDeleteRetractFriend(bool center)
        {
            InitializeComponent();

            // Overrides the designer's CenterParent for callers that have no owner window.
            if (center)
            {
                this.StartPosition = FormStartPosition.CenterScreen;
            }

            this.Text = language.ADD_A_FRIEND;
            this.labelGamerTag.Text = language.GAMERTAG;
            this.buttonOk.Text = language.OK;
            this.buttonCancel.Text = language.CANCEL;
        }

        public void addFriend()
        {
            if (ShowDialog() == DialogResult.OK)
            {
                run("add", this.textBoxGamerTag.Text.Trim(), language.ADD_A_FRIEND);
            }
        }

        public void deleteFriend(string gamertag)
        {
            confirmAndRun("delete", gamertag, language.DELETE_FRIEND, language.CONFIRM_DELETE_FRIEND);
        }

        public void accept(string gamertag)
        {
            confirmAndRun("accept", gamertag, language.ACCEPT_FRIEND_REQUEST, language.CONFIRM_ACCEPT);
        }

        public void retract(string gamertag)
        {
            confirmAndRun("retract", gamertag, language.RETRACT_FRIEND_REQUEST, language.CONFIRM_RETRACT);
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // An empty gamertag keeps the dialog open.
            if (this.textBoxGamerTag.Text.Trim().Length == 0)
            {
                MessageBox.Show(language.EMPTY_GAMERTAG, language.ADD_A_FRIEND, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            this.DialogResult = DialogResult.OK;
        }

        private void confirmAndRun(string act, string gamertag, string title, string question)
        {
            if (MessageBox.Show(string.Format(question, gamertag), title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                run(act, gamertag, title);
            }
        }

        /// <summary>
        /// Loads the page of the act for the gamertag and returns when its answer has been shown.
        /// </summary>
        private void run(string act, string gamertag, string title)
        {
            _title = title;
            _confirmed = false;
            _done = false;
            this.webBrowser.Url = new Uri(HREF_FRIENDSMGMT.Replace("xx-XX", _reg.getMyLanguage()) + act + "&gt=" + gamertag);
            while (!_done)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            HtmlDocument document = this.webBrowser.Document;
            HtmlElement ele = document.GetElementById(CONFIRMBUTTON);
            if (!_confirmed && ele != null)
            {
                // _confirmed is set before the click, because the click's page load re-enters
                // this handler.
                _confirmed = true;
                ele.InvokeMember("click");
                return;
            }

            // The site's answer; a refusal may come at once (an unknown gamertag), and a page
            // with no answer (the sign-in page, for one) is an error.
            ele = document.GetElementById(STATUSPANEL);
            if (ele != null)
                MessageBox.Show(ele.InnerText, _title, MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show(language.ERROR, _title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            _done = true;
        }
    }
}
