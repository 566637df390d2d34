/*
 * Signs in to the site in a hidden WebBrowser. It opens my profile page: when the browser's
 * cookies already sign it in, the page names my gamertag and the dialog closes with OK without
 * asking. Otherwise the site answers its sign-in form: the dialog asks the e-mail and password,
 * fills in the form and clicks, like XBLSendMessage; a refused sign-in shows the site's error and
 * asks again. With min, nothing is shown until a question is needed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using XBLFriendsClasses;

namespace XBLFriends
{
    public class FrmLogOn : Form
    {
        private const string GAMERTAG = "XbcGamerTag";
        private const string LOGIN = "login";
        private const string PASSWORD = "passwd";
        private const string SIGNINBUTTON = "SignInButton";
        private const string SIGNINERROR = "signinError";

        private string _hrefProfile = "http://live.xbox.com/xx-XX/profile/profile.aspx";

        private Label labelEmail;
        private TextBox textBoxEmail;
        private Label labelPassword;
        private TextBox textBoxPassword;
        private Label labelMessage;
        private Button buttonOk;
        private Button buttonCancel;

        private WebBrowser _webBrowser;
        private XBLMyGamerTag _myGamerTag;
        private XBLRegistry _reg = new XBLRegistry();

        private void InitializeComponent()
        {
            this.labelEmail = new Label();
            this.textBoxEmail = new TextBox();
            this.labelPassword = new Label();
            this.textBoxPassword = new TextBox();
            this.labelMessage = new Label();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            this.labelEmail.Location = new Point(12, 15);
            this.labelEmail.Size = new Size(110, 20);
            this.textBoxEmail.Location = new Point(125, 12);
            this.textBoxEmail.Size = new Size(180, 20);
            this.labelPassword.Location = new Point(12, 43);
            this.labelPassword.Size = new Size(110, 20);
            this.textBoxPassword.Location = new Point(125, 40);
            this.textBoxPassword.Size = new Size(180, 20);
            this.textBoxPassword.UseSystemPasswordChar = true;
            this.labelMessage.ForeColor = Color.DarkRed;
            this.labelMessage.Location = new Point(12, 68);
            this.labelMessage.Size = new Size(293, 32);
            this.buttonOk.Location = new Point(149, 103);
            this.buttonOk.Size = new Size(75, 23);
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(230, 103);
            this.buttonCancel.Size = new Size(75, 23);
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(317, 138);
            this.Controls.AddRange(new Control[] { this.labelEmail, this.textBoxEmail, this.labelPassword, this.textBoxPassword, this.labelMessage, this.buttonOk, this.buttonCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        public FrmLogOn(bool min, XBLMyGamerTag myGamerTag)
        {
            InitializeComponent();
            _myGamerTag = myGamerTag;

            this.Text = language.LOGON_TITLE;
            this.labelEmail.Text = language.EMAIL;
            this.labelPassword.Text = language.PASSWORD;
            this.labelMessage.Text = language.CONNECTING;
            this.buttonOk.Text = language.OK;
            this.buttonCancel.Text = language.CANCEL;
            ask(false);

            // Kept off the screen until the site asks a question.
            if (min)
            {
                this.StartPosition = FormStartPosition.Manual;
                this.Location = new Point(-10000, -10000);
                this.ShowInTaskbar = false;
            }

            _webBrowser = new WebBrowser();
            _webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowserDocumentCompleted);
            // The page arrives through the message loop, that is once the dialog runs. Not in
            // Load: Mono raises Load again when ShowInTaskbar changes.
            _webBrowser.Url = new Uri(_hrefProfile.Replace("xx-XX", _reg.getMyLanguage()));
        }

        private void webBrowserDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            HtmlDocument document = _webBrowser.Document;

            HtmlElement ele = document.GetElementById(GAMERTAG);
            if (ele != null)
            {
                _myGamerTag.GAMERTAG = ele.InnerText;
                this.DialogResult = DialogResult.OK;
                return;
            }

            // The sign-in form, with the site's error when the last try was refused; any other
            // page leaves only Cancel.
            ele = document.GetElementById(SIGNINERROR);
            if (document.GetElementById(LOGIN) != null)
            {
                this.labelMessage.Text = (ele != null) ? ele.InnerText : string.Empty;
                ask(true);
            }
            else
            {
                this.labelMessage.Text = language.NOT_CONNECTED;
            }

            if (this.Location.X == -10000)
            {
                this.ShowInTaskbar = true;
                this.CenterToScreen();
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            HtmlDocument document = _webBrowser.Document;
            document.GetElementById(LOGIN).SetAttribute("value", this.textBoxEmail.Text);
            document.GetElementById(PASSWORD).SetAttribute("value", this.textBoxPassword.Text);

            ask(false);
            this.labelMessage.Text = language.CONNECTING;

            HtmlElement button = document.GetElementById(SIGNINBUTTON);
            button.Enabled = true;
            button.InvokeMember("click");
        }

        private void ask(bool asking)
        {
            this.textBoxEmail.Enabled = asking;
            this.textBoxPassword.Enabled = asking;
            this.buttonOk.Enabled = asking;
            if (asking)
                this.textBoxPassword.Text = string.Empty;
        }
    }
}
