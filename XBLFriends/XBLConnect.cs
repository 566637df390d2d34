/*
 * Wraps a WebBrowser for subclasses: connect points it at a link, and webBrowserDocumentCompleted
 * passes the loaded page's HTML text to a new XBLParse kept in _parse.
 */
using System;
using System.Windows.Forms;


namespace XBLFriends
{
    public class XBLConnect
    {
       
        public System.Windows.Forms.WebBrowser _webBrowser;
        protected XBLParse _parse;

        protected XBLConnect()
        {
            _webBrowser = new WebBrowser();
        }
        protected void connect(string link)
        {
            _webBrowser.Url = new Uri(link);
        }
        protected void webBrowserDocumentCompleted()
        {
            _parse = new XBLParse(_webBrowser.DocumentText);
        }
    }
}
