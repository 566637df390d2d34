/*
 * The messages window. An OutlookBar on the left switches between the inbox (the messages read by
 * XBLViewMessages, the selected one's body, reply, forward and delete) and a new message
 * (recipients typed or picked from the friends, "a;b" for several, sent by XBLSendMessage).
 * XBLViewMessages answers when its page has loaded, so pageLoaded, hooked after the class's own
 * handler, shows what that handler has just filled in.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OutlookStyleControls;
using XBLFriendsClasses;

namespace XBLFriends
{
    public class FrmXBLOutlook : Form
    {
        private XBLFriendCollection _friends;
        private XBLMyGamerTag _me;
        private XBLRegistry _reg = new XBLRegistry();
        private XBLViewMessages _view = new XBLViewMessages();
        private XBLSendMessage _send = new XBLSendMessage();
        private XBLMessageCollection _messages = new XBLMessageCollection();
        /// <summary>
        /// The message being replied to (or forwarded, when _forward is set) by the new message.
        /// </summary>
        private XBLMessage _answered;
        private bool _forward;

        private OutlookBar _bar = new OutlookBar();
        private OutlookBarButton _inboxButton, _newButton;
        private Panel _inbox = new Panel(), _new = new Panel();
        private ListView _list = new ListView();
        private TextBox _body = new TextBox(), _to = new TextBox(), _text = new TextBox();
        private Font _bold;

        public FrmXBLOutlook(XBLFriendCollection friends, XBLMyGamerTag me, string to)
        {
            _friends = friends;
            _me = me;
            this.Size = new Size(640, 420);
            _bar.Dock = DockStyle.Left;
            _bar.Width = 150;
            _inboxButton = _bar.Add(language.INBOX, null);
            _newButton = _bar.Add(language.NEW_MESSAGE, Properties.Resources.send);
            _bar.ButtonClicked += new EventHandler(barClicked);

            _list.Name = "list";
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.MultiSelect = false;
            _list.HideSelection = false;
            _list.Dock = DockStyle.Top;
            _list.Height = 170;
            _list.Columns.Add(string.Empty, 40);
            _list.Columns.Add(language.FROM, 110);
            _list.Columns.Add(language.SUBJECT, 170);
            _list.Columns.Add(language.DATE, 120);
            _list.SelectedIndexChanged += new EventHandler(listSelected);
            _bold = new Font(_list.Font, FontStyle.Bold);
            _body.Name = "body";
            _body.Multiline = _body.ReadOnly = true;
            _body.ScrollBars = ScrollBars.Vertical;
            _body.Dock = DockStyle.Fill;
            _inbox.Dock = DockStyle.Fill;
            _inbox.Controls.AddRange(new Control[] { _body, _list, buttons(new string[] { language.REPLY, language.FORWARD, language.DELETE }, replyClick, forwardClick, deleteClick) });

            Button toButton = new Button();
            toButton.Name = toButton.Text = language.TO;
            toButton.ContextMenuStrip = new ContextMenuStrip();
            toButton.ContextMenuStrip.Opening += new CancelEventHandler(friendsOpening);
            toButton.Dock = DockStyle.Left;
            toButton.Click += new EventHandler(toClick);
            _to.Name = "recipients";
            _to.Dock = DockStyle.Fill;
            Panel toPanel = new Panel();
            toPanel.Dock = DockStyle.Top;
            toPanel.Height = toButton.Height;
            toPanel.Controls.AddRange(new Control[] { _to, toButton });
            _text.Name = "message";
            _text.Multiline = true;
            _text.ScrollBars = ScrollBars.Vertical;
            _text.Dock = DockStyle.Fill;
            _new.Dock = DockStyle.Fill;
            _new.Controls.AddRange(new Control[] { _text, toPanel, buttons(new string[] { language.SEND }, sendClick) });

            this.Controls.AddRange(new Control[] { _inbox, _new, _bar });
            _view._webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(pageLoaded);
            this.FormClosed += delegate { _view._webBrowser.Dispose(); };

            if (to.Length == 0)
                showInbox();
            else
                showNew(to == "EMPTY" ? string.Empty : to, string.Empty);
        }

        /// <summary>
        /// A bottom row of buttons, named by their texts.
        /// </summary>
        private Control buttons(string[] texts, params EventHandler[] clicks)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.Dock = DockStyle.Bottom;
            panel.Height = 32;
            for (int i = 0; i < texts.Length; i++)
            {
                Button button = new Button();
                button.Name = button.Text = texts[i];
                button.Click += clicks[i];
                panel.Controls.Add(button);
            }
            return panel;
        }

        private void barClicked(object sender, EventArgs e)
        {
            if (sender == _inboxButton)
                showInbox();
            else
            {
                _answered = null;
                showNew(string.Empty, string.Empty);
            }
        }

        private void showInbox()
        {
            _bar.SelectedButton = _inboxButton;
            this.Text = language.INBOX;
            _inbox.BringToFront();
            _messages.Clear();
            fillInbox();
            _view.getMessages(_messages);
        }

        private void showNew(string to, string text)
        {
            _bar.SelectedButton = _newButton;
            this.Text = language.NEW_MESSAGE;
            _new.BringToFront();
            _to.Text = to;
            _text.Text = text;
        }

        private void fillInbox()
        {
            _list.Items.Clear();
            _body.Text = string.Empty;
            foreach (XBLMessage msg in _messages)
            {
                string marks = (msg.VOCAL ? "♪" : "") + (_reg.isReply(_me.GAMERTAG, msg.NUMBER) ? "↩" : "") + (_reg.isForward(_me.GAMERTAG, msg.NUMBER) ? "↪" : "");
                ListViewItem item = new ListViewItem(new string[] { marks, msg.FROM, msg.RESUME, msg.RECEIVEDATE });
                item.Tag = msg;
                if (!msg.READED)
                    item.Font = _bold;
                _list.Items.Add(item);
            }
        }

        private XBLMessage selected()
        {
            return _list.SelectedItems.Count == 1 ? (XBLMessage)_list.SelectedItems[0].Tag : null;
        }

        private void pageLoaded(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // The list page changes the number of messages; a message page fills the selected
            // message's body.
            if (_list.Items.Count != _messages.Count)
                fillInbox();
            else if (selected() != null)
                _body.Text = selected().MESSAGE.Replace("\n", Environment.NewLine);
        }

        private void listSelected(object sender, EventArgs e)
        {
            XBLMessage msg = selected();
            if (msg != null)
            {
                // The site marks a message read when it is shown.
                msg.READED = true;
                _list.SelectedItems[0].Font = _list.Font;
                _body.Text = string.Empty;
                _view.getMessage(msg);
            }
        }

        private void replyClick(object sender, EventArgs e)
        {
            answer(false);
        }

        private void forwardClick(object sender, EventArgs e)
        {
            answer(true);
        }

        /// <summary>
        /// A new message answering the selected one: a reply goes to its sender, a forward holds
        /// its body.
        /// </summary>
        private void answer(bool forward)
        {
            XBLMessage msg = selected();
            if (msg != null)
            {
                _answered = msg;
                _forward = forward;
                showNew(forward ? string.Empty : msg.FROM, forward ? msg.MESSAGE : string.Empty);
            }
        }

        private void deleteClick(object sender, EventArgs e)
        {
            XBLMessage msg = selected();
            if (msg != null && MessageBox.Show(language.CONFIRM_DELETE_MESSAGE, language.DELETE, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                _view.deleteMessage(msg);
                _messages.delete(msg.NUMBER);
                _reg.deleteMailTrace(_me.GAMERTAG, msg.NUMBER);
                fillInbox();
            }
        }

        private void toClick(object sender, EventArgs e)
        {
            Control button = (Control)sender;
            button.ContextMenuStrip.Show(button, new Point(0, button.Height));
        }

        private void friendsOpening(object sender, CancelEventArgs e)
        {
            ContextMenuStrip menu = (ContextMenuStrip)sender;
            menu.Items.Clear();
            foreach (XBLFriend friend in _friends)
                menu.Items.Add(friend.GAMERCARD.GAMERCARD, null, new EventHandler(friendPicked));
        }

        private void friendPicked(object sender, EventArgs e)
        {
            string tag = ((ToolStripItem)sender).Text;
            _to.Text = _to.Text.Trim().Length == 0 ? tag : _to.Text.TrimEnd(';', ' ') + ";" + tag;
        }

        private void sendClick(object sender, EventArgs e)
        {
            string to = _to.Text.Trim();
            if (to.Length == 0)
                MessageBox.Show(language.EMPTY_RECIPIENT, language.SEND_A_MESSAGE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            else if (_text.Text.Trim().Length == 0)
                MessageBox.Show(language.EMPTY_MESSAGE, language.SEND_A_MESSAGE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            else
            {
                if (to.IndexOf(';') == -1)
                    _send.sendOne(to, _text.Text);
                else
                    _send.send(to, _text.Text);
                if (_answered != null && _forward)
                    _reg.setForward(_me.GAMERTAG, _answered.NUMBER, true);
                else if (_answered != null)
                    _reg.setReply(_me.GAMERTAG, _answered.NUMBER, true);
                _answered = null;
            }
        }
    }
}
