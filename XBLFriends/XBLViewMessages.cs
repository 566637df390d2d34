/*
 * Drives one hidden WebBrowser through the console message pages and reads their HTML. count,
 * getMessages, getMessage and deleteMessage each store their target, raise a flag and navigate,
 * and the DocumentCompleted handler later picks a parser from those flags. Results never come back
 * from the public calls: they land in the passed LinkLabel and tray menu item, in the passed
 * collection, in the passed message's MESSAGE field, or in a message box. The stored targets are
 * overwritten by each new call. Before navigating, the xx-XX part of every service URL is replaced
 * with the language read from the registry.
 */
using System;
using XBLFriendsClasses;
using System.Windows.Forms;
using System.Media;


namespace XBLFriends
{
    /// <summary>
    /// This class allows to manage your xbl console messages
    /// </summary>
    public class XBLViewMessages
    {
        /// <summary>
        /// Id of the element that holds the message list; countMessages and parseMessages scan only
        /// the tbody rows inside it.
        /// </summary>
        private const string XBCSHELLBODY = "XbcShellBody";
        /// <summary>
        /// Class names that mark a row as read or unread; they are matched case-insensitively
        /// anywhere in the row's OuterHtml.
        /// </summary>
        private const string XBCMESSAGEREAD = "XbcMessageRead";
        private const string XBCMESSAGEUNREAD = "XbcMessageUnread";

        private const string MESSAGEPANEL = "MessagePanel";

        /// <summary>
        /// The text-panel and icon-action markers are searched in a DOM element's InnerHtml, while
        /// the status marker is searched in the raw DocumentText, so each keeps the quoting of the
        /// text it is matched against.
        /// </summary>
        private const string XBCMESSAGETEXTPANEL = "<DIV class=XbcMessageTextPanel>";
        private const string XBCSTATUSMESSAGE = "<DIV class=\"XbcStatusMessage\">";
        private const string XBCMESSAGEICONACTIONTEXT = "<DIV class=XbcMessageIconActionText>";

        /// <summary>
        /// When a row contains this substring, the message is flagged as having a voice attachment.
        /// </summary>
        private const string VOICEATTACH = "VoiceAttach";


        private string _hrefViewMessages = "http://live.xbox.com/xx-XX/profile/MessageCenter/ViewMessages.aspx";
        private string _hrefViewMessage = "http://live.xbox.com/xx-XX/profile/MessageCenter/ViewMessage.aspx";
        /// <summary>
        /// Ends with mx= so that the message number is appended directly.
        /// </summary>
        private string _hrefDeleteMessage = "http://live.xbox.com/xx-XX/profile/MessageCenter/RemoveMessage.aspx?bk=0&mx=";

        /// <summary>
        /// Built on the first count or getMessages call and reused afterwards, so later calls keep
        /// the language that was read at that time.
        /// </summary>
        private Uri _uriCountMessages;
        private Uri _uriGetMessages;

        /// <summary>
        /// Shared by all four operations; its DocumentCompleted event drives all of the parsing.
        /// </summary>
        public WebBrowser _webBrowser;
        private LinkLabel _link;
        private NotifyIcon _icon;

        private XBLMessageCollection _oMessages;
        private XBLMessage _message;

        /// <summary>
        /// Pending-operation flags; webBrowserDocumentCompleted tests them in the declared order
        /// and handles only the first one that is set, whose parser clears it.
        /// </summary>
        private bool _toCount = false;
        private bool _toList = false;
        private bool _toGetMsg = false;
        private bool _toDelete = false;

        //Classe de Stockage des informations du système
        private XBLRegistry _reg = new XBLRegistry();

        /// <summary>
        /// Default constructor
        /// </summary>
        public XBLViewMessages()
        {
            //controle de navigation web 
            _webBrowser = new WebBrowser();
            // Results are produced in this handler after a page loads, not in the calls that start
            // the navigation.
            _webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowserDocumentCompleted);
        }

        /// <summary>
        /// Count console messages
        /// Result : a text into passed link label
        /// Exception : none
        /// </summary>
        public void count(LinkLabel link,NotifyIcon icon)
        {
            // Kept for countMessages, which writes its result into this label and into item 1 of
            // the icon's context menu, so that menu needs at least two items.
            _link = link;
            _icon = icon;

            _toCount = true;
            if (_uriCountMessages == null)
                _uriCountMessages = new Uri(_hrefViewMessages.Replace("xx-XX", _reg.getMyLanguage()));
            _webBrowser.Url = _uriCountMessages;
        }

        /// <summary>
        /// Retrieve xbl console messages
        /// THere is no friend_collection as input
        /// Exception : none
        /// </summary>
        public void getMessages(XBLMessageCollection oMessages)
        {
            // Parsed messages are appended to this collection, which the caller owns, when the
            // page loads; it is not cleared here.
            _oMessages = oMessages;
            _toList = true;
            if (_uriGetMessages == null)
                _uriGetMessages = new Uri(_hrefViewMessages.Replace("xx-XX", _reg.getMyLanguage()));            
            _webBrowser.Url = _uriGetMessages;
        }

        /// <summary>
        /// Retrieve the body of a specified message
        /// Result : the body of the message
        /// Exception : none
        /// </summary>
        public void getMessage(XBLMessage message)
        {
            _message = message;
            _toGetMsg = true;
            // mx carries the message number; the body text is later written into this same message
            // object.
            _webBrowser.Url = new Uri(_hrefViewMessage.Replace("xx-XX", _reg.getMyLanguage()) + "?mx=" +message.NUMBER);

        }

        /// <summary>
        /// Delete a message
        /// </summary>
        public void deleteMessage(XBLMessage message)
        {
            // The deletion outcome is read from the page that this navigation loads.
            _message = message;
            _toDelete = true;
            _webBrowser.Url = new Uri(_hrefDeleteMessage.Replace("xx-XX", _reg.getMyLanguage()) +  message.NUMBER);
        }
        
        /// <summary>
        /// Call when browser completed its work
        /// </summary>
        private void webBrowserDocumentCompleted(object sender, EventArgs e)
        {
            // No operation runs when no document is loaded.
            HtmlDocument document = _webBrowser.Document;
            if (document != null)
            {
                // Only one operation is handled per load, in the order count, list, body, delete.
                if (_toCount)
                    countMessages(document);
                else if (_toList)
                    parseMessages(document);
                else if (_toGetMsg)
                    getBody(document);
                else if (_toDelete)
                    messageDeleted();
            }
        }
        
        /// <summary>
        /// Count the number of messages
        /// </summary>
        private void countMessages(HtmlDocument document)
        {
            _toCount = false;
            // Worked example: 3 read rows and 2 unread rows give nonRead 2 and total 3; total then
            // becomes 5, and the text ends with (2/5).
            int nonRead = 0;
            int total = 0;
            HtmlElement shellBody = document.GetElementById(XBCSHELLBODY);
            // If the list element is missing, both counts stay 0 and the text shows (0/0).
            if (shellBody != null)
            {
               HtmlElementCollection Elements = shellBody.GetElementsByTagName("tbody");
               // Each tbody is one message row; a row with neither marker is not counted.
               foreach (HtmlElement Elt in Elements)
               {
                   // The read test runs first, so a row whose HTML holds both markers counts as
                   // read.
                   if (Elt.OuterHtml.IndexOf(XBCMESSAGEREAD, StringComparison.CurrentCultureIgnoreCase) != -1)
                       total++;
                   else if (Elt.OuterHtml.IndexOf(XBCMESSAGEUNREAD, StringComparison.CurrentCultureIgnoreCase) != -1)
                   {
                       nonRead++;
                   }
               }
               //on travaille sur le total, non lu compris
               total += nonRead;
            }

            string text = language.SEE_MY_MESSAGES + " (" + nonRead.ToString() + "/" + total.ToString() + ")";
            _link.Text = text;
            _icon.ContextMenuStrip.Items[XBLConst.CONTEXT_MENU_ICON_VIEW_MESSAGES].Text = text;

        }

        /// <summary>
        /// Parse all messages
        /// </summary>
        private void parseMessages(HtmlDocument document)
        {
            _toList = false;
            // Each tbody that contains an H4 becomes one XBLMessage appended to _oMessages; rows
            // without an H4 are skipped.
            HtmlElement shellBody = document.GetElementById(XBCSHELLBODY);
            if (shellBody != null)
            {
                HtmlElementCollection Elements = shellBody.GetElementsByTagName("tbody");
                foreach (HtmlElement Elt in Elements)
                {
                    // When neither marker is found, readed stays false, the same as for an unread
                    // row.
                    bool readed = false;
                    bool vocal = false;
                    if (Elt.OuterHtml.IndexOf(XBCMESSAGEREAD, StringComparison.CurrentCultureIgnoreCase) != -1)
                        readed = true;
                    else if (Elt.OuterHtml.IndexOf(XBCMESSAGEUNREAD, StringComparison.CurrentCultureIgnoreCase) != -1)
                        readed = false;

                    if (Elt.OuterHtml.IndexOf(VOICEATTACH, StringComparison.CurrentCultureIgnoreCase) != -1)
                        vocal = true;

                    string toParse = Elt.InnerHtml;
                    // The H4 marks the sender cell; iOffset then moves forward through the row, so
                    // each getData call resumes after the previous field.
                    int iOffset = toParse.IndexOf("<H4>", StringComparison.CurrentCultureIgnoreCase);
                    // The text between mx= and the next quote goes through short.Parse, so an
                    // empty or non-numeric number throws FormatException out of the handler.
                    if (iOffset != -1)
                    {
                        //on peut parser notre message
                        XBLMessage oMsg = new XBLMessage();

                        //recuperation du numéro du message
                        oMsg.NUMBER = short.Parse(getData(toParse, "mx=", "\"", ref iOffset));
                        // Resumes after the closing quote of the mx value, so the next text
                        // between > and < is the sender name.
                        oMsg.FROM = getData(toParse, ">", "<", ref iOffset);

                        // The subject and time cells are found by searching the row from its
                        // start, not from the sender position.
                        iOffset = toParse.IndexOf("<TD class=XbcMessageListSubject headers=Summary>", StringComparison.CurrentCultureIgnoreCase);
                        if (iOffset != -1)
                        {
                            oMsg.RESUME = getData(toParse, ">", "<", ref iOffset);

                            iOffset = toParse.IndexOf("<TD class=XbcGamerDescription headers=SentTime>", StringComparison.CurrentCultureIgnoreCase);
                            if (iOffset != -1)
                            {
                                // The sent time is two texts, each following a closing SCRIPT tag;
                                // they are joined with a space, and a missing part becomes an
                                // empty string.
                                string receiveDate = getData(toParse, "</SCRIPT>", "<", ref iOffset);
                                receiveDate += " " + getData(toParse, "</SCRIPT>", "<", ref iOffset);
                                oMsg.RECEIVEDATE = receiveDate;
                            }
                        }

                        oMsg.READED = readed;
                        oMsg.VOCAL = vocal;

                        _oMessages.add(oMsg);
                    }
                }
            }
        }

        /// <summary>
        /// Parse one message
        /// </summary>
        private void getBody(HtmlDocument document)
        {
            _toGetMsg = false;
            // Writes the body into the message passed to getMessage; if the message panel or the
            // text panel is missing, MESSAGE is left unchanged.
            HtmlElement messagePanel = document.GetElementById(MESSAGEPANEL);
            if (messagePanel != null)
            {
                string toParse = messagePanel.InnerHtml;
                int iOffset = toParse.IndexOf(XBCMESSAGETEXTPANEL, StringComparison.CurrentCultureIgnoreCase);
                if (iOffset != -1)
                {
                    //on supprime les sauts de ligne des messages
                    toParse = toParse.Replace("<BR>","\n");
                    // BR tags have just become newlines. If the icon-action block exists its text
                    // is used; otherwise the first paragraph after the text panel is used.
                    int iDataOffset = toParse.IndexOf(XBCMESSAGEICONACTIONTEXT, StringComparison.CurrentCultureIgnoreCase);
                    if (iDataOffset != -1)
                        _message.MESSAGE = getData(toParse, XBCMESSAGEICONACTIONTEXT, "<", ref iOffset);
                    else
                        _message.MESSAGE = getData(toParse, "<P>", "<", ref iOffset);
                }
            }
        }

        /// <summary>
        /// Check if message deleted
        /// </summary>
        private void messageDeleted()
        {
            _toDelete = false;
            // Reads the raw page source rather than the DOM and shows the text of the first
            // paragraph after the status div in a message box; no box appears if either one is
            // absent.
            int iOffsetStatus = _webBrowser.DocumentText.IndexOf(XBCSTATUSMESSAGE, StringComparison.CurrentCultureIgnoreCase);
            if (iOffsetStatus != -1)
            {
                int iOffsetP = _webBrowser.DocumentText.IndexOf("<p>", iOffsetStatus);
                int iOffsetEndP = _webBrowser.DocumentText.IndexOf("</p>", iOffsetStatus);

                if (iOffsetP != -1 && iOffsetEndP != -1)
                {
                    // Skips the 3 characters of <p>: with <p> at 10 and </p> at 17, Substring(13,
                    // 4) returns the 4 characters between them.
                    string sStatus = _webBrowser.DocumentText.Substring(iOffsetP + 3,(iOffsetEndP - iOffsetP -3));
                    MessageBox.Show(sStatus,language.DELETING_OF_MESSAGE, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }

        /// <summary>
        /// Returns the trimmed text between the first start found at or after since and the next
        /// end, compared case-insensitively, and moves since to the end marker so that calls can be
        /// chained. Example: on mx=42" &gt;Bob&lt; with since 0, start mx= and end " give 42 and
        /// leave since on the quote; then start &gt; and end &lt; give Bob. On any miss it returns
        /// an empty string and leaves since unchanged.
        /// </summary>
        private string getData(string toParse, string start, string end, ref int since)
        {
            int i = toParse.IndexOf(start, since, StringComparison.CurrentCultureIgnoreCase);
            if (i == -1) return string.Empty;
            i += start.Length;
            int iEnd = toParse.IndexOf(end, i, StringComparison.CurrentCultureIgnoreCase);
            if (iEnd == -1) return string.Empty;
            // For a one-character end this adds nothing, so the end marker is left out of the
            // result.
            iEnd += end.Length - 1;
            
            since = iEnd;
            return toParse.Substring(i, iEnd - i).Trim();
        }
    }
}
