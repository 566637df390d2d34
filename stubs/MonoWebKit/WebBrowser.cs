// Stand-in engine for Mono's System.Windows.Forms.WebBrowser, for this project's runs and tests only.
// Mono loads it when MONO_BROWSER_ENGINE=webkit (assembly "mono-webkit", type Mono.WebKit.WebBrowser).
// It fetches pages with HttpWebRequest (default proxy, one cookie jar for the whole process), parses them
// with HtmlAgilityPack, submits forms on InvokeMember("click") and raises every event on the UI thread.
// No script, no rendering: only the members WinForms reaches do real work, the rest are one-line defaults.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
#pragma warning disable 67 // events WinForms hooks but this engine never raises
    public class WebBrowser : IWebBrowser, INavigation
    {
        static readonly CookieContainer Jar = new CookieContainer(); // shared by every engine of the process
        const string Empty = "<html><head></head><body></body></html>";
        SynchronizationContext ctx;
        Doc doc;
        int gen; // navigation number: a newer navigation (or Stop) drops the results of an older one

        // Load runs on the thread that creates the control: its events go back there, through WinForms' own
        // context even when a host (a test runner) has put another one in place.
        public bool Load(IntPtr handle, int width, int height)
        {
            ctx = SynchronizationContext.Current as System.Windows.Forms.WindowsFormsSynchronizationContext ?? new System.Windows.Forms.WindowsFormsSynchronizationContext();
            Initialized = true;
            return true;
        }
        public void Shutdown() { gen++; }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Activate() { }
        public void Deactivate() { }
        public void Resize(int width, int height) { }
        public void Render(byte[] data) { }
        public void Render(string html) { }
        public void Render(string html, string uri, string contentType) { }
        public void ExecuteScript(string script) { }
        public bool Initialized { get; private set; }
        public IWindow Window => null;
        public IDocument Document => doc;
        public bool Offline { get; set; }
        public INavigation Navigation => this;

        public event NodeEventHandler KeyDown, KeyPress, KeyUp, MouseClick, MouseDoubleClick, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseUp;
        public event EventHandler Focus;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event AlertEventHandler Alert;
        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event ProgressChangedEventHandler ProgressChanged;
        public event LoadFinishedEventHandler LoadFinished;
        public event StatusChangedEventHandler StatusChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event ContextMenuEventHandler ContextMenuShown;
        public event NavigationRequestedEventHandler NavigationRequested;

        // INavigation
        public bool Back() => false;
        public bool Forward() => false;
        public void Home() { }
        public void Reload() { if (doc != null) Go(doc.Url); }
        public void Reload(ReloadOption option) { Reload(); }
        public void Stop() { gen++; }
        public void Go(int index) { }
        public void Go(int index, bool relative) { }
        public void Go(string url, LoadFlags flags) { Go(url); }
        public bool CanGoBack => false;
        public bool CanGoForward => false;
        public int HistoryCount => 0;

        public void Go(string url)
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || Uri.TryCreate("http://" + url, UriKind.Absolute, out uri))
                Start(uri, null, null);
        }

        // Runs on the UI thread: LoadStarted there, the request on a pool thread, then the result back on the UI thread.
        internal void Start(Uri uri, byte[] body, string contentType)
        {
            var ui = ctx ?? (ctx = SynchronizationContext.Current ?? new SynchronizationContext());
            int g = ++gen;
            ui.Post(_ =>
            {
                if (g != gen) return;
                var e = new LoadStartedEventArgs(uri.AbsoluteUri, "");
                LoadStarted?.Invoke(this, e);
                if (e.Cancel || g != gen) return;
                ThreadPool.QueueUserWorkItem(__ =>
                {
                    Uri final = uri;
                    string html;
                    try { html = Fetch(ref final, body, contentType); }
                    catch (System.Exception) { html = Empty; } // network failure: an empty page, never an exception
                    ui.Post(___ => Finish(g, html, final), null);
                });
            }, null);
        }

        void Finish(int g, string html, Uri uri)
        {
            if (g != gen) return;
            try { doc = new Doc(this, html, uri); } catch (System.Exception) { doc = new Doc(this, Empty, uri); }
            LoadCommited?.Invoke(this, new LoadCommitedEventArgs(uri.AbsoluteUri));
            if (g == gen) LoadFinished?.Invoke(this, new LoadFinishedEventArgs(uri.AbsoluteUri));
        }

        // GET (body null) or POST; follows redirects itself so every Set-Cookie on the way lands in the jar.
        static string Fetch(ref Uri uri, byte[] body, string contentType)
        {
            for (int hop = 0; ; hop++)
            {
                var req = (HttpWebRequest)WebRequest.Create(uri);
                req.CookieContainer = Jar;
                req.AllowAutoRedirect = false;
                req.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; mono-webkit stand-in)";
                req.Timeout = 60000;
                if (body != null)
                {
                    req.Method = "POST";
                    req.ContentType = contentType;
                    req.ContentLength = body.Length;
                    using (var s = req.GetRequestStream()) s.Write(body, 0, body.Length);
                }
                HttpWebResponse resp;
                try { resp = (HttpWebResponse)req.GetResponse(); }
                catch (WebException we) when (we.Response is HttpWebResponse r) { resp = r; } // 404, 500: show the page
                using (resp)
                {
                    int code = (int)resp.StatusCode;
                    string location = resp.Headers["Location"];
                    if (code >= 300 && code < 400 && !string.IsNullOrEmpty(location) && hop < 20)
                    {
                        uri = new Uri(uri, location);
                        if (code != 307 && code != 308) { body = null; contentType = null; }
                        continue;
                    }
                    using (var rd = new StreamReader(resp.GetResponseStream(), Charset(resp.ContentType), true))
                        return rd.ReadToEnd();
                }
            }
        }

        static Encoding Charset(string contentType)
        {
            int i = (contentType ?? "").IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
            if (i >= 0)
                try { return Encoding.GetEncoding(contentType.Substring(i + 8).Split(';')[0].Trim(' ', '"', '\'')); } catch (ArgumentException) { }
            return new UTF8Encoding(false);
        }
    }
}
