/*
 * Sends a text message to one or more gamertags by driving the service's web message page in an
 * off-screen WebBrowser, one page load at a time. send and sendOne store the message, choose a
 * starting step in _turn and navigate. Every later step runs in webBrowserDocumentCompleted, which
 * reads _turn, fills in or clicks elements found by id, and moves _turn forward so that the page
 * load caused by each click lands on the next step. getNextFriend drains recipients from
 * _arrFriends and ends the recipient step when the list is empty. Outcomes and failures are
 * reported through message boxes.
 */
using System.Windows.Forms;
using System.Collections;

namespace XBLFriends
{
    public class XBLSendMessage
    {
        /// <summary>
        /// Before navigation, the xx-XX segment of both addresses is replaced with the value of
        /// _reg.getMyLanguage(). The second form takes a gamertag appended after gt=.
        /// </summary>
        private string _hrefSendMessage = "http://live.xbox.com/xx-XX/profile/MessageCenter/SendMessage.aspx";
        private string _hrefSendMessageOne = "http://live.xbox.com/xx-XX/profile/MessageCenter/SendMessage.aspx?gt=";
        private const string GAMERTAGTEXTBOX = "editRecipientsControl_gamertagTextbox";
        private const string ADDNONFRIENDBUTTON = "editRecipientsControl_addNonFriendButton";
        private const string COMPOSEMESSAGEBUTTON = "editRecipientsControl_composeMessageButton";
        private const string MESSAGETEXTBOX = "composeMessageControl_messageTextBox";
        private const string SENDMESSAGEBUTTON = "composeMessageControl_sendMessageButton";
        private const string OKBUTTON = "OkButton";
        private const string SENDMSGSTATUSPANEL = "SendMsgStatusPanel";
        /// <summary>
        /// If this element is present on the compose step, it is treated as a recipient error: its
        /// text is shown and the send stops.
        /// </summary>
        private const string RECIPIENTERROR = "editRecipientsControl_cvGamertagTextbox";

        private WebBrowser _webBrowser;

        private System.Uri _uriSendMessage;
        private ArrayList _arrFriends;

        private string _message;
        /// <summary>
        /// Step that the next DocumentCompleted will run: 0 adds recipients, 1 opens compose, 2
        /// fills and sends the message, 3 reads the result.
        /// </summary>
        private int _turn;

        private XBLRegistry _reg = new XBLRegistry();

        public XBLSendMessage()
        {
            _webBrowser = new WebBrowser();
            // Every step after the first navigation runs from this handler, because each scripted
            // click reloads the page.
            _webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowserDocumentCompleted);
        }

        public void send(string friends, string message)
        {
            // "a;b" gives the entries "a" and "b"; an empty string still gives one empty entry.
            _arrFriends = new ArrayList();
            foreach (var friend in friends.Split(';'))
            {
                _arrFriends.Add(friend);
            }

            if (_arrFriends.Count > 0)
            {
                _message = message;
                _turn = 0;
                // The address is built on the first send and reused afterwards, so the language is
                // read only once per instance.
                if (_uriSendMessage == null)
                {
                    _uriSendMessage = new System.Uri(_hrefSendMessage.Replace("xx-XX", _reg.getMyLanguage()));
                }
                _webBrowser.Url = _uriSendMessage;
            }
        }

        public void sendOne(string friend, string message)
        {
            _message = message;
            // Starts at step 2, because the gt= query already names the recipient, so the first
            // loaded page goes straight to message entry.
            _turn = 2;
            _webBrowser.Url = new System.Uri(_hrefSendMessageOne.Replace("xx-XX", _reg.getMyLanguage()) + friend);
        }

        private void webBrowserDocumentCompleted(object sender, System.EventArgs e)
        {
            HtmlDocument document = this._webBrowser.Document;
            if (_turn == 0)
            {
                HtmlElement ele = document.GetElementById(GAMERTAGTEXTBOX);
                if (ele != null)
                {
                    // For "a;b", the first load fills "b" and getNextFriend leaves _turn at 0. The
                    // add click then reloads the page, which fills "a", empties the list and sets
                    // _turn to 1.
                    ele.SetAttribute("value", getNextFriend());
                }
                else
                {
                    sendError();
                }

                ele = document.GetElementById(ADDNONFRIENDBUTTON);
                if (ele != null)
                {
                    // Enabled is forced on before each click, here and for the buttons below.
                    ele.Enabled = true;
                    ele.InvokeMember("click");
                }
                else
                {
                    sendError();
                }
            }
            else if (_turn == 1)
            {
                HtmlElement ele = document.GetElementById(COMPOSEMESSAGEBUTTON);
                if (ele != null)
                {
                    // _turn advances before the click because the click's page load re-enters this
                    // handler.
                    _turn = 2;
                    ele.Enabled = true;
                    ele.InvokeMember("click");
                }
                else
                {
                    sendError();
                }
            }
            else if (_turn == 2)
            {
                HtmlElement ele = document.GetElementById(RECIPIENTERROR);
                if (ele != null)
                {
                    // Returns without filling the message; _turn stays 2, so a later load of this
                    // page repeats this check.
                    MessageBox.Show(ele.InnerText, language.SEND_A_MESSAGE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                ele = document.GetElementById(MESSAGETEXTBOX);
                if (ele != null)
                {
                    ele.SetAttribute("value", _message);
                }
                else
                {
                    sendError();
                }

                ele = document.GetElementById(SENDMESSAGEBUTTON);
                if (ele != null)
                {
                    _turn = 3;
                    ele.Enabled = true;
                    ele.InvokeMember("click");
                }
                else
                {
                    sendError();
                }
            }
            else if (_turn == 3)
            {
                HtmlElement ele = document.GetElementById(SENDMSGSTATUSPANEL);
                if (ele != null)
                {
                    // The status panel's text is shown as the outcome of the send; _turn is left
                    // at 3.
                    MessageBox.Show(ele.InnerText, language.SEND_A_MESSAGE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    sendError();
                }
            }
        }

        private string getNextFriend()
        {
            string sFriend = string.Empty;

            if (_arrFriends.Count > 0)
            {
                // Recipients are taken from the end of the list, so they are added in the reverse
                // of the order given.
                sFriend = _arrFriends[_arrFriends.Count - 1].ToString();
                _arrFriends.RemoveAt(_arrFriends.Count - 1);
            }

            if (_arrFriends.Count == 0)
            {
                // This runs after the removal, so the last recipient is still returned while the
                // flow moves on to the compose step.
                _turn = 1;
            }

            return sFriend;
        }
 
        private void sendError()
        {
            MessageBox.Show(language.ERROR_SEND_MESSAGE, language.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
