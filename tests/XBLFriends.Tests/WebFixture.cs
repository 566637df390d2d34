/*
 * Test helpers: the stand-in site runs on a free port with its own copy of the data file, the
 * process's proxy points at it, the stand-in browser engine is loaded, and the WinForms message
 * loop is pumped while a page flow runs. Message boxes are answered as they open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XBLFriends.Tests
{
    /// <summary>
    /// Tests in the "web" collection share one WebFixture, built before the first of them and
    /// disposed after the last.
    /// </summary>
    [CollectionDefinition("web")]
    public class WebCollection : ICollectionFixture<WebFixture> { }

    public class WebFixture : IDisposable
    {
        /// <summary>
        /// These fill the sign-in form, and ME is the signed-in gamer whose messages the tests
        /// seed.
        /// </summary>
        public const string EMAIL = "player@example.com";
        public const string PASSWORD = "xbox360";
        public const string ME = "PlayerOne";

        public readonly string DataFile;
        private readonly int _port;
        private Process _server;

        public WebFixture()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // Each fixture works on its own temporary copy, so edits by tests and by the site
            // never touch the copy in the output folder.
            DataFile = Path.Combine(Path.GetTempPath(), "xboxlive-" + Guid.NewGuid().ToString("N") + ".xml");
            File.Copy(Path.Combine(bin, "xboxlive.xml"), DataFile);
            // Binding to port 0 lets the system pick a free port; the listener stops at once so
            // the server can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _server = startServer();
            // Requests through the default proxy, such as those for the site's host, go to the
            // local server on that port.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", _port);
            // Selects the engine Mono's WebBrowser uses; it is set before any browser is created.
            Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
        }

        private Process startServer()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // The server gets the port and the data file path as arguments, with the paths quoted.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "XboxLiveServer.exe") + "\" " + _port + " \"" + DataFile + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            var server = Process.Start(start);
            // Blocks until the server prints its first line, so no request goes out before it
            // answers.
            server.StandardOutput.ReadLine();
            return server;
        }

        /// <summary>
        /// The site keeps its sessions in memory: a new server has signed everybody out.
        /// </summary>
        public void SignOut()
        {
            _server.Kill();
            // Waiting for exit before restarting frees the port for the new process.
            _server.WaitForExit();
            _server = startServer();
        }

        /// <summary>
        /// Loads the file anew on each access; changes to the returned document are lost unless
        /// saved, as Edit does.
        /// </summary>
        public XDocument Data { get { return XDocument.Load(DataFile); } }

        public static XElement Gamer(XDocument data, string tag)
        {
            // First throws when no gamer has the tag.
            return data.Root.Elements("gamer").First(g => (string)g.Attribute("tag") == tag);
        }

        public void Edit(Action<XDocument> change)
        {
            var data = Data;
            // The change works on a fresh load, and the whole document is saved back over the
            // file.
            change(data);
            data.Save(DataFile);
        }

        /// <summary>
        /// Signs the shared cookie store in through the site's form, as a person would.
        /// </summary>
        public void SignIn()
        {
            using (var browser = new WebBrowser())
            {
                browser.Url = new Uri("http://live.xbox.com/en-US/profile/profile.aspx");
                // Waits for either the login field, meaning signed out, or the gamertag element,
                // meaning already signed in; without the login field the method returns early.
                Ui.PumpUntil(() => browser.Document != null && (browser.Document.GetElementById("login") != null || browser.Document.GetElementById("XbcGamerTag") != null));
                if (browser.Document.GetElementById("login") == null)
                    return;
                browser.Document.GetElementById("login").SetAttribute("value", EMAIL);
                browser.Document.GetElementById("passwd").SetAttribute("value", PASSWORD);
                browser.Document.GetElementById("SignInButton").InvokeMember("click");
                // Sign-in succeeds only once the gamertag element appears on the page that
                // follows.
                Assert.True(Ui.PumpUntil(() => browser.Document != null && browser.Document.GetElementById("XbcGamerTag") != null));
            }
        }

        public void Dispose()
        {
            // Kill is wrapped because the server may already have exited; the data copy is deleted
            // afterwards.
            try { _server.Kill(); } catch (Exception) { }
            File.Delete(DataFile);
        }
    }

    public static class Ui
    {
        /// <summary>
        /// Polls done every 10 ms and runs queued window messages in between, so timers, browser
        /// events and page work progress on this thread. It returns false after the timeout, 20 s
        /// by default, for the callers to assert.
        /// </summary>
        public static bool PumpUntil(Func<bool> done, int milliseconds = 20000)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                    return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        public static void Pump(int milliseconds)
        {
            // The condition never holds, so this pumps for the full time.
            PumpUntil(() => false, milliseconds);
        }

        /// <summary>
        /// Until disposed, every message box that opens on this thread is answered with the given
        /// result; the texts it showed are collected.
        /// </summary>
        public sealed class MessageBoxes : IDisposable
        {
            public readonly List<string> Texts = new List<string>();
            /// <summary>
            /// A Windows Forms timer ticks on this thread, and only while messages are pumped,
            /// including inside a message box's own modal loop.
            /// </summary>
            private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();

            public MessageBoxes(DialogResult answer)
            {
                _timer.Interval = 50;
                _timer.Tick += (s, e) =>
                {
                    // The list is copied because answering a box closes it and changes OpenForms.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // Only visible message box forms count; an answered box closes, so it is
                        // not recorded twice.
                        if (form.GetType().Name != "MessageBoxForm" || !form.Visible)
                            continue;
                        Texts.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                        form.DialogResult = answer;
                    }
                };
                _timer.Start();
            }

            public void Dispose()
            {
                // Disposing the timer stops the answering, and boxes opened later stay open.
                _timer.Dispose();
            }
        }
    }
}
