/*
 * Stand-in web server for the Xbox Live web site (live.xbox.com), the gamercard host (card.mygamercard.net) and
 * 360voice's games list (www.360voice.com), for this project's runs and tests only. It listens on 127.0.0.1 and is
 * used as the HTTP proxy of those hosts: Request.Url keeps the requested host and path, and the host picks the
 * handler. State is one XML file (stubs/xboxlive.xml), read on each request and saved back when a request changes
 * it, so a person can edit it while the program runs. The pages are written the way the program's parsers
 * (XBLParse, XBLViewMessages, XBLSendMessage) read them. Run: mono XboxLiveServer.exe <port> <data file>
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace XboxLiveServer
{
  /// <summary>One request, read once: host, path, query, form and session cookie.</summary>
  class Req
  {
    public string Method, Host, Path, PathAndQuery, Token;
    public Dictionary<string, string> Query, Form = Parse("");

    public Req(HttpListenerRequest r)
    {
      Method = r.HttpMethod.ToUpperInvariant();
      Host = r.Url.Host.ToLowerInvariant();
      Path = r.Url.AbsolutePath;
      PathAndQuery = r.Url.PathAndQuery;
      Query = Parse(r.Url.Query.TrimStart('?'));
      if (r.HasEntityBody)
        using (var sr = new StreamReader(r.InputStream, Encoding.UTF8)) Form = Parse(sr.ReadToEnd());
      foreach (var c in (r.Headers["Cookie"] ?? "").Split(';'))
        if (c.Trim().StartsWith("XBLSession=")) Token = c.Trim().Substring(11);
    }

    static Dictionary<string, string> Parse(string s)
    {
      var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
      foreach (var kv in s.Split('&').Where(x => x.Length > 0))
      {
        int i = kv.IndexOf('=');
        Func<string, string> un = x => Uri.UnescapeDataString(x.Replace('+', ' '));
        d[un(i < 0 ? kv : kv.Substring(0, i))] = i < 0 ? "" : un(kv.Substring(i + 1));
      }
      return d;
    }

    public string Q(string k) { string v; return Query.TryGetValue(k, out v) ? v : ""; }
    public string F(string k) { string v; return Form.TryGetValue(k, out v) ? v : ""; }
  }

  class Reply
  {
    public int Status = 200;
    public string Type = "text/html; charset=utf-8", Location, Cookie;
    public byte[] Body = new byte[0];
  }

  static class Program
  {
    static string dataPath;
    static readonly object Gate = new object();
    /// <summary>Session tokens handed out at sign-in, each naming a gamertag (kept in memory only).</summary>
    static readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();

    static int Main(string[] args)
    {
      int port;
      if (args.Length != 2 || !int.TryParse(args[0], out port))
      {
        Console.Error.WriteLine("usage: mono XboxLiveServer.exe <port> <data file>");
        return 2;
      }
      dataPath = Path.GetFullPath(args[1]);
      if (!File.Exists(dataPath)) { Console.Error.WriteLine("data file not found: " + dataPath); return 2; }
      foreach (var m in Texts.Missing()) Console.Error.WriteLine("warning: missing beside the exe: " + m);
      // Mono's HttpListener matches a prefix's host against the requested host (live.xbox.com...), so only a
      // wildcard prefix takes proxy requests; it binds every interface, and Serve answers loopback clients only.
      var listener = new HttpListener();
      listener.Prefixes.Add("http://*:" + port + "/");
      listener.Start();
      Console.WriteLine("XboxLiveServer ready: proxy http://127.0.0.1:" + port + "/ data " + dataPath);
      Console.Out.Flush();
      while (true)
      {
        var ctx = listener.GetContext();
        ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
      }
    }

    static void Serve(HttpListenerContext ctx)
    {
      Reply r = new Reply();
      string what = ctx.Request.HttpMethod + " " + ctx.Request.Url;
      try
      {
        var q = new Req(ctx.Request);
        lock (Gate)
        {
          // Only loopback clients get a page here; any other address gets an empty 403 reply,
          // unlike the public sites, which answer clients from any address.
          if (!IPAddress.IsLoopback(ctx.Request.RemoteEndPoint.Address)) r.Status = 403;
          else if (q.Host == "live.xbox.com") new Site(q, r, Sessions).Live();
          else if (q.Host == "card.mygamercard.net") new Site(q, r, Sessions).Card();
          else if (q.Host == "www.360voice.com") new Site(q, r, Sessions).Voice();
          else Site.NotFound(r, 0);
        }
      }
      catch (Exception e)
      {
        r = new Reply { Status = 500, Type = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(e.ToString()) };
      }
      try
      {
        var res = ctx.Response;
        res.StatusCode = r.Status;
        res.ContentType = r.Type;
        res.AddHeader("Cache-Control", "no-cache");
        if (r.Location != null) res.RedirectLocation = r.Location;
        if (r.Cookie != null) res.AppendHeader("Set-Cookie", r.Cookie);
        res.ContentLength64 = r.Body.Length;
        res.OutputStream.Write(r.Body, 0, r.Body.Length);
        res.Close();
      }
      catch (Exception e)
      {
        Console.Error.WriteLine(what + ": " + e.Message);
        try { ctx.Response.Abort(); } catch (Exception) { }
      }
      Console.Error.WriteLine(r.Status + " " + what);
    }

    public static XDocument Load() { return XDocument.Load(dataPath); }

    public static void Save(XDocument doc)
    {
      var tmp = dataPath + ".tmp";
      using (var w = new StreamWriter(tmp, false, new UTF8Encoding(false))) { doc.Save(w); w.WriteLine(); }
      File.Copy(tmp, dataPath, true);
      File.Delete(tmp);
    }
  }

  /// <summary>The handlers of one request; the data file is read at the start and saved when changed.</summary>
  class Site
  {
    const string LIVE = "http://live.xbox.com";
    const string GT_BOX = "editRecipientsControl_gamertagTextbox", ADD_BTN = "editRecipientsControl_addNonFriendButton",
      COMPOSE_BTN = "editRecipientsControl_composeMessageButton", CV = "editRecipientsControl_cvGamertagTextbox",
      TEXT_BOX = "composeMessageControl_messageTextBox", SEND_BTN = "composeMessageControl_sendMessageButton";

    readonly Req q;
    readonly Reply r;
    readonly Dictionary<string, string> sessions;
    readonly XDocument doc = Program.Load();
    string lang = "en-US";
    int li;
    Dictionary<string, string> words;
    XElement me;

    public Site(Req q, Reply r, Dictionary<string, string> sessions) { this.q = q; this.r = r; this.sessions = sessions; }

    // ---- helpers ----
    static string A(XElement e, string name) { return e == null ? "" : ((string)e.Attribute(name) ?? ""); }
    static bool Same(string a, string b) { return string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase); }
    /// <summary>Html-encodes only &amp; &lt; &gt; " so accented words stay as the program's resources write them.</summary>
    static string H(string s) { return s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;"); }
    static string U(string s) { return Uri.EscapeDataString(s); }
    string W(string name) { string v; return words.TryGetValue(name, out v) ? v : name; }
    string T(string key, params object[] a) { return Texts.Get(key, li, a); }
    XElement Gamer(string tag) { return doc.Root.Elements("gamer").FirstOrDefault(g => Same(A(g, "tag"), tag)); }
    static XElement Friend(XElement g, string tag) { return g == null ? null : g.Elements("friend").FirstOrDefault(f => Same(A(f, "tag"), tag)); }
    string Tag { get { return A(me, "tag"); } }

    void Html(string title, string body, int status = 200)
    {
      r.Status = status;
      r.Body = Encoding.UTF8.GetBytes("<html>\n<head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /><title>" + H(title) +
        "</title></head>\n<body>\n" + body + "\n</body>\n</html>\n");
    }

    void Png(byte[] png) { r.Type = "image/png"; r.Body = png; }

    public static void NotFound(Reply r, int li)
    {
      r.Status = 404;
      r.Body = Encoding.UTF8.GetBytes("<html><head><title>404</title></head><body><p>" + Texts.Get("NOT_FOUND", li) + "</p></body></html>\n");
    }

    void Redirect(string pathAndQuery)
    {
      r.Status = 302;
      r.Location = pathAndQuery.StartsWith("/") ? LIVE + pathAndQuery : pathAndQuery;
      Html("Object moved", "<a href=\"" + H(r.Location) + "\">here</a>", 302);
    }

    void Save() { Program.Save(doc); }

    string StatusWord(XElement g)
    {
      switch (A(g, "status").ToLowerInvariant())
      {
        case "online": return W("GROUP_ONLINE");
        case "away": return W("GROUP_AWAY");
        case "busy": return W("GROUP_BUSY");
        default: return W("GROUP_OFFLINE");
      }
    }

    string GameWord(string game) { return Same(game, "dashboard") ? W("DASHBOARD") : game; }

    /// <summary>The p of a friend: the game line (joinable, br, in-game status) when playing, else his description.</summary>
    string Presence(XElement g)
    {
      string game = A(g, "game");
      if (g == null) return "";
      if (A(g, "status") == "offline" || game == "") return A(g, "description");
      var s = W("PLAYING_GAME") + " " + H(GameWord(game));
      if (A(g, "joinable") == "true") s += " - " + W("JOINABLE");
      if (A(g, "ingame") != "") s += "<br />" + H(A(g, "ingame"));
      return s;
    }

    // ---- live.xbox.com ----
    public void Live()
    {
      var seg = q.Path.Split('/');
      if (seg.Length == 4 && seg[1] == "tiles" && seg[2] == "gamer" && seg[3].EndsWith(".png"))
      {
        var g = Gamer(Uri.UnescapeDataString(seg[3].Substring(0, seg[3].Length - 4)));
        if (g == null) NotFound(r, 0); else Png(Pictures.GamerTile(A(g, "tag")));
        return;
      }
      if (seg.Length < 3 || !Regex.IsMatch(seg[1], "^[a-zA-Z]{2}-[a-zA-Z]{2}$")) { NotFound(r, 0); return; }
      lang = seg[1];
      li = Texts.Index(lang);
      words = Texts.Words(li);
      var rest = string.Join("/", seg.Skip(2)).ToLowerInvariant();
      if (rest == "signin.aspx") { SignIn(); return; }
      if (!rest.StartsWith("profile/")) { NotFound(r, li); return; }
      string tag;
      if (q.Token != null && sessions.TryGetValue(q.Token, out tag)) me = Gamer(tag);
      if (me == null) { Redirect("/" + lang + "/signin.aspx?ru=" + U(q.PathAndQuery)); return; }
      switch (rest)
      {
        case "profile/friends.aspx": Friends(); break;
        case "profile/profile.aspx": Profile(); break;
        case "profile/achievements/viewachievementsummary.aspx": Compare(); break;
        case "profile/messagecenter/viewmessages.aspx": Messages(); break;
        case "profile/messagecenter/viewmessage.aspx": OneMessage(); break;
        case "profile/messagecenter/removemessage.aspx": RemoveMessage(); break;
        case "profile/messagecenter/sendmessage.aspx": SendMessage(); break;
        case "profile/friendsmgmt.aspx": FriendsMgmt(); break;
        default: NotFound(r, li); break;
      }
    }

    void SignIn()
    {
      string ru = q.Q("ru");
      if (!ru.StartsWith("/")) ru = "/" + lang + "/profile/profile.aspx";
      string error = "";
      if (q.Method == "POST")
      {
        var g = doc.Root.Elements("gamer").FirstOrDefault(x => A(x, "email") != "" && Same(A(x, "email"), q.F("login")) && A(x, "password") == q.F("passwd"));
        if (g != null)
        {
          var token = Guid.NewGuid().ToString("N");
          sessions[token] = A(g, "tag");
          r.Cookie = "XBLSession=" + token + "; path=/";
          Redirect(ru);
          return;
        }
        error = "<div id=\"signinError\">" + T("SIGNIN_ERR") + "</div>\n";
      }
      Html(T("T_SIGNIN"), "<h1>" + T("T_SIGNIN") + "</h1>\n" + error +
        "<form id=\"signinForm\" method=\"post\" action=\"/" + lang + "/signin.aspx?ru=" + U(ru) + "\">\n" +
        "<label for=\"login\">" + T("EMAIL") + "</label> <input type=\"text\" id=\"login\" name=\"login\" value=\"" + H(q.F("login")) + "\" /><br />\n" +
        "<label for=\"passwd\">" + T("PASSWORD") + "</label> <input type=\"password\" id=\"passwd\" name=\"passwd\" /><br />\n" +
        "<input type=\"submit\" id=\"SignInButton\" name=\"SignInButton\" value=\"" + T("T_SIGNIN") + "\" />\n</form>");
    }

    /// <summary>The friends page, one tbody per friend in the order XBLParse reads its fields.</summary>
    void Friends()
    {
      var sb = new StringBuilder("<h1>" + T("T_FRIENDS") + "</h1>\n<div id=\"XbcShellBody\"><table class=\"XbcFriendsTable\">\n");
      foreach (var f in me.Elements("friend"))
      {
        string tag = A(f, "tag");
        var g = Gamer(tag);
        bool waiting = A(f, "waiting") == "true";
        sb.Append("<tbody>\n<tr><td class=\"XbcGamerTile\"><img src=\"" + LIVE + "/tiles/gamer/" + U(tag) + ".png\" alt=\"\" /></td>\n")
         .Append("<td class=\"XbcGamerTag\"><a href=\"" + LIVE + "/" + lang + "/profile/profile.aspx?pp=0&amp;GamerTag=" + U(tag) + "\">" + H(tag) +
             "</a><br /><strong>" + H(A(g, "score") == "" ? "0" : A(g, "score")) + "</strong></td>\n")
         .Append("<td class=\"XbcGamerPresence\"><h4 class=\"XbcLiveText\">" + (waiting ? W("GROUP_WAITING") : StatusWord(g)) +
             "</h4><p>" + (waiting ? "" : Presence(g)) + "</p></td></tr>\n</tbody>\n");
      }
      Html(T("T_FRIENDS"), sb.Append("</table></div>").ToString());
    }

    string Card(XElement g)
    {
      return "<p>" + T("SCORE") + ": <strong>" + H(A(g, "score")) + "</strong></p>\n<h4>" + StatusWord(g) + "</h4><p>" + Presence(g) + "</p>";
    }

    void Profile()
    {
      string other = q.Q("GamerTag");
      if (other == "")
      {
        Html(T("T_PROFILE"), "<h1><span id=\"XbcGamerTag\">" + H(Tag) + "</span></h1>\n" + Card(me));
        return;
      }
      var g = Gamer(other);
      Html(T("T_PROFILE"), g == null ? "<p>" + T("ERR_GT", H(other)) + "</p>"
        : "<h1 class=\"XbcProfileGamerTag\">" + H(A(g, "tag")) + "</h1>\n<img src=\"" + LIVE + "/tiles/gamer/" + U(A(g, "tag")) + ".png\" alt=\"\" />\n" + Card(g));
    }

    void Compare()
    {
      var g = Gamer(q.Q("compareTo"));
      Html(T("T_COMPARE"), g == null ? "<p>" + T("ERR_GT", H(q.Q("compareTo"))) + "</p>"
        : "<h1>" + T("T_COMPARE") + "</h1>\n<table id=\"CompareTable\"><tr><th>" + H(Tag) + "</th><th>" + H(A(g, "tag")) + "</th></tr>\n<tr><td>" +
         H(A(me, "score")) + "</td><td>" + H(A(g, "score")) + "</td></tr></table>");
    }

    // ---- messages ----
    XElement Message(string mx) { return me.Elements("message").FirstOrDefault(m => A(m, "mx") == mx.Trim()); }

    void Messages()
    {
      var sb = new StringBuilder("<h1>" + T("T_MESSAGES") + "</h1>\n<div id=\"XbcShellBody\"><table>\n<thead><tr><th id=\"From\">" + T("FROM") +
        "</th><th id=\"Summary\">" + T("SUBJECT") + "</th><th id=\"SentTime\">" + T("SENT") + "</th></tr></thead>\n");
      foreach (var m in me.Elements("message"))
        sb.Append("<tbody class=\"XbcMessage" + (A(m, "read") == "true" ? "Read" : "Unread") + "\"><tr><td class=XbcMessageListFrom headers=From>" +
          (A(m, "voice") == "true" ? "<img src=\"/img/VoiceAttach.gif\" alt=\"\" />" : "") +
          "<H4><a href=\"ViewMessage.aspx?mx=" + A(m, "mx") + "\">" + H(A(m, "from")) + "</a></H4></td>\n" +
          "<td class=XbcMessageListSubject headers=Summary>" + H(A(m, "subject")) + "</td>\n" +
          "<td class=XbcGamerDescription headers=SentTime><SCRIPT>void(0);</SCRIPT>" + H(A(m, "date")) + "<SCRIPT>void(0);</SCRIPT>" +
          H(A(m, "time")) + "</td></tr></tbody>\n");
      Html(T("T_MESSAGES"), sb.Append("</table></div>").ToString());
    }

    void Status(string title, string sentence)
    {
      Html(title, "<DIV class=\"XbcStatusMessage\"><p>" + sentence + "</p></DIV>");
    }

    void OneMessage()
    {
      var m = Message(q.Q("mx"));
      if (m == null) { Status(T("T_MESSAGES"), T("NO_MSG", H(q.Q("mx")))); return; }
      if (A(m, "read") != "true") { m.SetAttributeValue("read", "true"); Save(); }
      var lines = m.Value.Replace("\r\n", "\n").Split('\n').Select(H);
      Html(T("T_MESSAGES"), "<h2>" + T("FROM") + " " + H(A(m, "from")) + " - " + H(A(m, "subject")) + "</h2>\n" +
        "<div id=\"MessagePanel\"><DIV class=XbcMessageTextPanel><P>" + string.Join("<BR>", lines) + "</P></DIV></div>");
    }

    void RemoveMessage()
    {
      var m = Message(q.Q("mx"));
      if (m == null) { Status(T("T_MESSAGES"), T("NO_MSG", H(q.Q("mx")))); return; }
      m.Remove();
      Save();
      Status(T("T_MESSAGES"), T("DELETED"));
    }

    /// <summary>The three steps of sending: recipients, compose, send (see the spec's "Send message").</summary>
    void SendMessage()
    {
      var list = q.F("recipients").Split(';').Select(s => s.Trim()).Where(s => s != "").ToList();
      bool post = q.Method == "POST";
      if (post && q.Form.ContainsKey(ADD_BTN))
      {
        string typed = q.F(GT_BOX).Trim();
        if (typed != "" && !list.Any(x => Same(x, typed))) list.Add(typed);
        SendStep1(list, null);
        return;
      }
      bool compose = post && q.Form.ContainsKey(COMPOSE_BTN), send = post && q.Form.ContainsKey(SEND_BTN);
      if (!post && q.Q("gt").Trim() != "") { list = new List<string> { q.Q("gt").Trim() }; compose = true; }
      if (!compose && !send) { SendStep1(list, null); return; }
      var bad = list.FirstOrDefault(x => Gamer(x) == null);
      if (list.Count == 0 || bad != null) { SendStep1(list, bad == null ? T("NO_RCPT") : T("INVALID_GT", H(bad))); return; }
      if (compose)
      {
        Html(T("T_SEND"), SendForm(list, "<textarea id=\"" + TEXT_BOX + "\" name=\"" + TEXT_BOX + "\" rows=\"6\" cols=\"40\"></textarea><br />\n" +
          "<input type=\"submit\" id=\"" + SEND_BTN + "\" name=\"" + SEND_BTN + "\" value=\"" + T("SEND") + "\" />"));
        return;
      }
      string text = q.F(TEXT_BOX).Replace("\r\n", "\n"), flat = text.Replace('\n', ' ');
      var now = DateTime.Now;
      foreach (var g in list.Select(Gamer).Distinct())
      {
        int mx = g.Elements("message").Select(m => { int n; return int.TryParse(A(m, "mx"), out n) ? n : 0; }).DefaultIfEmpty(0).Max() + 1;
        g.Add(new XElement("message", new XAttribute("mx", mx), new XAttribute("from", Tag),
          new XAttribute("subject", flat.Length > 20 ? flat.Substring(0, 20) : flat),
          new XAttribute("date", now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)),
          new XAttribute("time", now.ToString("HH:mm", CultureInfo.InvariantCulture)),
          new XAttribute("read", "false"), new XAttribute("voice", "false"), text));
      }
      Save();
      Html(T("T_SEND"), "<div id=\"SendMsgStatusPanel\">" + T("MSG_SENT") + "</div>");
    }

    string SendForm(List<string> list, string inner)
    {
      return "<h1>" + T("T_SEND") + "</h1>\n<form method=\"post\" action=\"SendMessage.aspx\">\n" +
        "<input type=\"hidden\" name=\"recipients\" value=\"" + H(string.Join(";", list)) + "\" />\n" +
        "<p>" + T("TO") + " <span id=\"recipientsList\">" + H(string.Join("; ", list)) + "</span></p>\n" + inner + "\n</form>";
    }

    void SendStep1(List<string> list, string error)
    {
      Html(T("T_SEND"), SendForm(list,
        "<input type=\"text\" id=\"" + GT_BOX + "\" name=\"" + GT_BOX + "\" value=\"\" />\n" +
        "<input type=\"submit\" id=\"" + ADD_BTN + "\" name=\"" + ADD_BTN + "\" value=\"" + T("ADD") + "\" />\n" +
        "<input type=\"submit\" id=\"" + COMPOSE_BTN + "\" name=\"" + COMPOSE_BTN + "\" value=\"" + T("COMPOSE") + "\" />" +
        (error == null ? "" : "\n<span id=\"" + CV + "\">" + error + "</span>")));
    }

    // ---- friend management ----
    void FriendsMgmt()
    {
      string act = q.Q("act").ToLowerInvariant(), tag = q.Q("gt").Trim();
      var other = Gamer(tag);
      var mine = Friend(me, tag);
      string done = null;
      if (!new[] { "add", "accept", "retract", "delete" }.Contains(act)) done = T("ERR_ACT", H(q.Q("act")));
      else if (other == null && mine == null) done = T("ERR_GT", H(tag));
      else if (q.Method != "POST")
      {
        Html(T("T_MGMT"), "<h1>" + T("T_MGMT") + "</h1>\n<form method=\"post\" action=\"FriendsMgmt.aspx?act=" + act + "&amp;gt=" + U(tag) + "\">\n<p>" +
          T("ASK_" + act, H(tag)) + "</p>\n<input type=\"submit\" id=\"ConfirmButton\" name=\"ConfirmButton\" value=\"" + T("CONFIRM") + "\" />\n</form>");
        return;
      }
      else if (act == "add")
      {
        if (Same(tag, Tag)) done = T("ERR_SELF");
        else if (other == null) done = T("ERR_GT", H(tag));
        else if (mine != null) done = T("ERR_ALREADY", H(tag));
        else
        {
          me.Add(new XElement("friend", new XAttribute("tag", A(other, "tag")), new XAttribute("waiting", "true")));
          if (Friend(other, Tag) == null) other.Add(new XElement("friend", new XAttribute("tag", Tag), new XAttribute("waiting", "true")));
        }
      }
      else if (mine == null) done = T("ERR_NOT_IN", H(tag));
      else if (act != "delete" && A(mine, "waiting") != "true") done = T("ERR_NOT_WAITING", H(tag));
      else if (act == "accept")
      {
        mine.SetAttributeValue("waiting", null);
        var his = Friend(other, Tag);
        if (his != null) his.SetAttributeValue("waiting", null);
        else if (other != null) other.Add(new XElement("friend", new XAttribute("tag", Tag)));
      }
      else
      {
        mine.Remove();
        var his = Friend(other, Tag);
        if (his != null) his.Remove();
      }
      if (done == null) { Save(); done = T("DONE_" + act, H(other == null ? A(mine, "tag") : A(other, "tag"))); }
      Html(T("T_MGMT"), "<h1>" + T("T_MGMT") + "</h1>\n<div id=\"StatusPanel\">" + done + "</div>");
    }

    // ---- card.mygamercard.net: /<LANG>/lastgame/<tag>.png and /<LANG>/<tag>.png ----
    public void Card()
    {
      var p = q.Path.Substring(1).Split('/');
      bool last = p.Length == 3 && Same(p[1], "lastgame");
      string file = p[p.Length - 1];
      if (!(p.Length == 2 || last) || !file.EndsWith(".png", StringComparison.OrdinalIgnoreCase)) { NotFound(r, 0); return; }
      var g = Gamer(Uri.UnescapeDataString(file.Substring(0, file.Length - 4)));
      if (g == null || (last && A(g, "game") == "")) { NotFound(r, 0); return; }
      var c = p[0].ToUpperInvariant();
      li = c == "FR" ? 1 : c == "DE" ? 2 : 0;
      words = Texts.Words(li);
      Png(Pictures.Card(A(g, "tag"), A(g, "score"), StatusWord(g), last ? GameWord(A(g, "game")) : null));
    }

    // ---- www.360voice.com: /api/games-list.asp?name=GAME and /tiles/ID.png ----
    static string GameId(string name) { return new string(name.Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant(); }

    public void Voice()
    {
      var games = doc.Root.Elements("game").ToList();
      if (q.Path.Equals("/api/games-list.asp", StringComparison.OrdinalIgnoreCase))
      {
        var root = new XElement("games", "");
        var g = games.FirstOrDefault(x => Same(A(x, "name"), q.Q("name")));
        if (g != null)
          root.Add(new XElement("game", new XElement("name", A(g, "name")),
            new XElement("tile32", "http://www.360voice.com/tiles/" + GameId(A(g, "name")) + ".png")));
        r.Type = "text/xml; charset=utf-8";
        r.Body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + root.ToString(SaveOptions.DisableFormatting));
        return;
      }
      var m = Regex.Match(q.Path, "^/tiles/([a-z0-9]+)\\.png$");
      var game = m.Success ? games.FirstOrDefault(x => GameId(A(x, "name")) == m.Groups[1].Value) : null;
      if (game == null) NotFound(r, 0); else Png(Pictures.GameTile(A(game, "name")));
    }
  }
}
