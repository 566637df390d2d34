// Stand-in engine for Mono's System.Windows.Forms.WebBrowser, for this project's runs and tests only:
// the DOM it hands to WinForms, a thin layer over HtmlAgilityPack (source text kept as written), and the
// form submission behind HtmlElement.InvokeMember("click").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HtmlAgilityPack;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
#pragma warning disable 67 // DOM events are never raised
    class Node : INode
    {
        internal HtmlNode N;
        internal Doc D;
        internal Node(Doc d, HtmlNode n) { D = d; N = n; }
        public override bool Equals(object o) => o is Node x && x.N == N;
        public override int GetHashCode() => N.GetHashCode();

        // WinForms' InvokeMember("click") asks the element for its Owner, then runs a script on it: remember who asked.
        public IDocument Owner { get { if (D != this) D.Asked = N; return D; } }

        public INode InsertBefore(INode newChild, INode refChild) => null;
        public INode ReplaceChild(INode newChild, INode oldChild) => null;
        public INode RemoveChild(INode child) => null;
        public INode AppendChild(INode child) => null;
        public void FireEvent(string eventName) { }
        public void AttachEventHandler(string eventName, EventHandler handler) { }
        public void DetachEventHandler(string eventName, EventHandler handler) { }
        public void AttachEventHandler(string eventName, Delegate handler) { }
        public void DetachEventHandler(string eventName, Delegate handler) { }
        public IAttributeCollection Attributes => null;
        public INodeList ChildNodes => null;
        public INode FirstChild => null;
        public INode LastChild => null;
        public string LocalName => N.Name;
        public INode Next => null;
        public INode Parent => null;
        public INode Previous => null;
        public NodeType Type => D == this ? NodeType.Document : NodeType.Element;
        public string Value { get => null; set { } }
        public IntPtr AccessibleObject => IntPtr.Zero;
        public event NodeEventHandler Click, DoubleClick, KeyDown, KeyPress, KeyUp, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseOver, MouseUp, OnFocus, OnBlur;

        internal Elems Find(string tag) => new Elems(D, N.Descendants().Where(x => x.NodeType == HtmlNodeType.Element && (tag == "*" || string.Equals(x.Name, tag, StringComparison.OrdinalIgnoreCase))));
        internal static string Attr(HtmlNode n, string name) { string v = n.GetAttributeValue(name, null); return v == null ? "" : HtmlEntity.DeEntitize(v); }
        internal static bool Has(HtmlNode n, string name) => n.Attributes[name] != null;
        internal static string Text(HtmlNode n) =>
            n.NodeType == HtmlNodeType.Text ? HtmlEntity.DeEntitize(((HtmlTextNode)n).Text)
            : n.NodeType == HtmlNodeType.Comment || n.Name == "script" || n.Name == "style" ? ""
            : n.Name == "br" ? "\r\n" : string.Concat(n.ChildNodes.Select(Text));
    }

    class Elem : Node, IElement
    {
        internal Elem(Doc d, HtmlNode n) : base(d, n) { }
        public string GetAttribute(string name) => Attr(N, name);
        public void SetAttribute(string name, string value) { N.SetAttributeValue(name, HtmlEntity.Entitize(value ?? "", true, true)).QuoteType = AttributeValueQuote.DoubleQuote; }
        public bool HasAttribute(string name) => Has(N, name);
        public IElementCollection GetElementsByTagName(string id) => Find(id);
        public string InnerHTML { get => Source(false); set => N.InnerHtml = value; }
        public string OuterHTML { get => Source(true); set { } }

        // The page's own text between the tags, as written: HtmlAgilityPack's InnerHtml/OuterHtml rewrite
        // void tags (<br /> becomes <br>). An element with no closing tag falls back to them.
        string Source(bool outer)
        {
            HtmlNode end = N.EndNode;
            if (end == null || end == N || end.OuterStartIndex < 0) return outer ? N.OuterHtml : N.InnerHtml;
            string text = N.OwnerDocument.Text;
            return outer ? text.Substring(N.OuterStartIndex, end.OuterStartIndex + end.OuterLength - N.OuterStartIndex)
                         : text.Substring(N.InnerStartIndex, end.OuterStartIndex - N.InnerStartIndex);
        }
        public string InnerText { get => N.ChildNodes.Count == 0 ? "" : string.Concat(N.ChildNodes.Select(Text)); set { } }
        public string OuterText { get => InnerText; set { } }
        public string TagName => N.Name.ToUpperInvariant();
        public bool Disabled
        {
            get => Has(N, "disabled");
            set { if (value) SetAttribute("disabled", "disabled"); else N.Attributes.Remove("disabled"); }
        }
        public IElementCollection All => Find("*");
        public IElementCollection Children => new Elems(D, N.ChildNodes.Where(x => x.NodeType == HtmlNodeType.Element));

        public IElement AppendChild(IElement child) => null;
        public void Blur() { }
        public void Focus() { }
        public void ScrollIntoView(bool alignWithTop) { }
        public int ClientWidth => 0;
        public int ClientHeight => 0;
        public int ScrollHeight => 0;
        public int ScrollWidth => 0;
        public int ScrollLeft { get => 0; set { } }
        public int ScrollTop { get => 0; set { } }
        public int OffsetHeight => 0;
        public int OffsetWidth => 0;
        public int OffsetLeft => 0;
        public int OffsetTop => 0;
        public IElement OffsetParent => null;
        public string Style { get => ""; set { } }
        public int TabIndex { get => 0; set { } }
        public System.IO.Stream ContentStream => null;
    }

    class Elems : ArrayList, IElementCollection
    {
        internal Elems(Doc d, IEnumerable<HtmlNode> nodes) : base(nodes.Select(n => new Elem(d, n)).ToList()) { }
        INode INodeList.this[int index] { get => (INode)base[index]; set => base[index] = value; }
        public new IElement this[int index] { get => (IElement)base[index]; set => base[index] = value; }
    }

    class Doc : Node, IDocument
    {
        readonly WebBrowser browser;
        readonly Uri uri;
        internal HtmlNode Asked; // the element whose Owner was asked for last

        internal Doc(WebBrowser b, string html, Uri u) : base(null, null)
        {
            var h = new HtmlDocument { OptionOutputOriginalCase = true };
            h.LoadHtml(html ?? "");
            browser = b; uri = u; D = this; N = h.DocumentNode;
        }

        public IElement GetElementById(string id) { var n = N.OwnerDocument.GetElementbyId(id ?? ""); return n == null ? null : new Elem(this, n); }
        public IElementCollection GetElementsByTagName(string id) => Find(id);
        public IElement DocumentElement => new Elem(this, N.Element("html") ?? N);
        public string Title { get { var t = N.Descendants("title").FirstOrDefault(); return t == null ? "" : Text(t).Trim(); } set { } }
        public string Url => uri.AbsoluteUri;
        public IElement Body { get { var b = N.Descendants("body").FirstOrDefault(); return b == null ? null : new Elem(this, b); } }
        public IElementCollection Forms => Find("form");
        public IElementCollection Images => Find("img");
        public IElementCollection Links => new Elems(this, N.Descendants("a").Where(a => Has(a, "href")));
        public IElementCollection Anchors => new Elems(this, N.Descendants("a").Where(a => Has(a, "name")));
        public string Domain => uri.Host;

        public IAttribute CreateAttribute(string name) => null;
        public IElement CreateElement(string tagName) => null;
        public IElement GetElement(int x, int y) => null;
        public void Write(string text) { }
        public IElement Active => null;
        public string ActiveLinkColor { get => ""; set { } }
        public IElementCollection Applets => new Elems(this, new HtmlNode[0]);
        public string Background { get => ""; set { } }
        public string BackColor { get => ""; set { } }
        public string Charset { get => "UTF-8"; set { } }
        public string Cookie { get => ""; set { } }
        public IDocumentType DocType => null;
        public string ForeColor { get => ""; set { } }
        public IDOMImplementation Implementation => null;
        public string LinkColor { get => ""; set { } }
        public IStylesheetList Stylesheets => null;
        public string VisitedLinkColor { get => ""; set { } }
        public IWindow Window => null;
        public event EventHandler LoadStopped;

        // HtmlElement.InvokeMember("click") arrives here as "eval ('click()');".
        public string InvokeScript(string script)
        {
            if (script == null || !script.Contains("click()") || Asked == null) return "";
            var el = Asked;
            if (el.Name == "a" && Attr(el, "href") != "") { browser.Start(new Uri(uri, Attr(el, "href").Trim()), null, null); return ""; }
            string type = Attr(el, "type").ToLowerInvariant();
            if (el.Name == "button" ? type != "" && type != "submit" : el.Name != "input" || type != "submit" && type != "image") return "";
            var form = el.Ancestors("form").FirstOrDefault();
            if (form != null) Submit(form, el);
            return "";
        }

        void Submit(HtmlNode form, HtmlNode clicked)
        {
            var data = new List<string>();
            foreach (var f in form.Descendants().Where(x => x.NodeType == HtmlNodeType.Element))
            {
                string name = Attr(f, "name"), type = Attr(f, "type").ToLowerInvariant(), v = null;
                if (name == "" || Has(f, "disabled") && f != clicked) continue;
                if (f.Name == "input")
                {
                    if (type == "submit" || type == "image" || type == "button" || type == "reset") { if (f == clicked) v = Attr(f, "value"); }
                    else if (type == "checkbox" || type == "radio") { if (Has(f, "checked")) v = Has(f, "value") ? Attr(f, "value") : "on"; }
                    else if (type != "file") v = Attr(f, "value");
                }
                else if (f.Name == "button") { if (f == clicked) v = Attr(f, "value"); }
                else if (f.Name == "textarea") v = Has(f, "value") ? Attr(f, "value") : Text(f);
                else if (f.Name == "select")
                {
                    var options = f.Descendants("option").ToList();
                    var o = options.FirstOrDefault(x => Has(x, "selected")) ?? options.FirstOrDefault();
                    if (o != null) v = Has(o, "value") ? Attr(o, "value") : Text(o).Trim();
                }
                if (v != null) data.Add(Esc(name) + "=" + Esc(v));
            }
            string query = string.Join("&", data), action = Attr(form, "action").Trim();
            var target = action == "" ? uri : new Uri(uri, action);
            if (Attr(form, "method").Trim().Equals("post", StringComparison.OrdinalIgnoreCase))
                browser.Start(target, Encoding.UTF8.GetBytes(query), "application/x-www-form-urlencoded");
            else
                browser.Start(new Uri(target.GetLeftPart(UriPartial.Path) + "?" + query), null, null);
        }

        static string Esc(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
    }
}
