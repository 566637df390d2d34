/*
 * Pictures for the stand-in Xbox Live web site (gamer tiles), card.mygamercard.net (gamercards) and 360voice's games
 * list (game tiles), for this project's runs and tests only. Drawn with System.Drawing from the data and encoded as PNG.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace XboxLiveServer
{
  static class Pictures
  {
    /// <summary>A stable colour from a text (FNV-1a hash), so a gamer or game always gets the same picture.</summary>
    static Color Hue(string s, int light)
    {
      uint h = 2166136261;
      foreach (char c in s.ToLowerInvariant()) h = (h ^ c) * 16777619;
      return Color.FromArgb(light + (int)(h % 120), light + (int)(h / 120 % 120), light + (int)(h / 14400 % 120));
    }

    static Font Bold(float size) { return new Font(FontFamily.GenericSansSerif, size, FontStyle.Bold, GraphicsUnit.Pixel); }

    static Graphics Open(Bitmap b)
    {
      var g = Graphics.FromImage(b);
      g.SmoothingMode = SmoothingMode.AntiAlias;
      g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
      return g;
    }

    static byte[] Png(Bitmap b)
    {
      using (var ms = new MemoryStream()) { b.Save(ms, ImageFormat.Png); return ms.ToArray(); }
    }

    static void Centered(Graphics g, string text, Font f, Brush br, RectangleF r)
    {
      using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
        g.DrawString(text, f, br, r, sf);
    }

    /// <summary>A gamer tile: a round face in the tag's colour with the tag's first letter.</summary>
    static void DrawGamer(Graphics g, string tag, Rectangle r)
    {
      using (var bg = new SolidBrush(Hue(tag, 40))) g.FillRectangle(bg, r);
      using (var face = new SolidBrush(Hue(tag + "#", 110))) g.FillEllipse(face, r.X + r.Width / 8, r.Y + r.Height / 8, r.Width * 3 / 4, r.Height * 3 / 4);
      using (var f = Bold(r.Height * 0.45f))
        Centered(g, tag.Substring(0, 1).ToUpperInvariant(), f, Brushes.White, r);
    }

    /// <summary>A game tile: a dark square with a band in the name's colour and the initials of its words.</summary>
    static void DrawGame(Graphics g, string name, Rectangle r)
    {
      g.FillRectangle(Brushes.Black, r);
      using (var band = new SolidBrush(Hue(name, 60))) g.FillRectangle(band, r.X, r.Y + r.Height / 4, r.Width, r.Height / 2);
      var initials = new string(name.Split(' ').Where(w => w.Length > 0).Take(2).Select(w => char.ToUpperInvariant(w[0])).ToArray());
      using (var f = Bold(r.Height * 0.38f))
        Centered(g, initials, f, Brushes.White, r);
    }

    public static byte[] GamerTile(string tag)
    {
      using (var b = new Bitmap(32, 32)) { using (var g = Open(b)) DrawGamer(g, tag, new Rectangle(0, 0, 32, 32)); return Png(b); }
    }

    public static byte[] GameTile(string name)
    {
      using (var b = new Bitmap(32, 32)) { using (var g = Open(b)) DrawGame(g, name, new Rectangle(0, 0, 32, 32)); return Png(b); }
    }

    /// <summary>A gamercard 199x135: tile, gamertag, score, status and, when given, the last game.</summary>
    public static byte[] Card(string tag, string score, string status, string lastGame)
    {
      using (var b = new Bitmap(199, 135))
      {
        using (var g = Open(b))
        using (var bg = new LinearGradientBrush(new Rectangle(0, 0, 199, 135), Color.FromArgb(20, 20, 20), Color.FromArgb(60, 130, 30), 90f))
        using (var small = new Font(FontFamily.GenericSansSerif, 11, GraphicsUnit.Pixel))
        using (var big = Bold(14))
        {
          g.FillRectangle(bg, 0, 0, 199, 135);
          g.DrawRectangle(Pens.LightGreen, 0, 0, 198, 134);
          g.DrawString(tag, big, Brushes.White, 6, 5);
          DrawGamer(g, tag, new Rectangle(6, 28, 64, 64));
          g.DrawString("G " + score, big, Brushes.Gold, 78, 32);
          g.DrawString(status, small, Brushes.White, 78, 56);
          if (lastGame != null)
          {
            DrawGame(g, lastGame, new Rectangle(6, 98, 32, 32));
            g.DrawString(lastGame, small, Brushes.White, new RectangleF(42, 100, 152, 30));
          }
        }
        return Png(b);
      }
    }
  }
}
