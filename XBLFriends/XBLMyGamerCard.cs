/*
 * Shows the user's gamercard image in a PictureBox, loaded asynchronously. It first asks for the
 * last-game card. The LoadCompleted handler, attached in the constructor, falls back to the plain
 * card when that load fails or is cancelled. getMyGamerCard starts the chain, and both addresses
 * take the language code from the registry in place of XX.
 */
using System;
using System.Windows.Forms;

namespace XBLFriends
{
  public class XBLMyGamerCard
  {
    private PictureBox _pic;
    private String _gamerTag;

    /// <summary>
    /// XX is replaced by the registry language, and loadAsync appends the gamertag and ".png".
    /// </summary>
    private String _hrefMyGamerCardLastGame = "http://card.mygamercard.net/XX/lastgame/";
    private String _hrefMyGamerCardDefault = "http://card.mygamercard.net/XX/";

    private XBLRegistry _reg = new XBLRegistry();

    public XBLMyGamerCard(PictureBox pic, String gamerTag)
    {
      _pic = pic;
      _gamerTag = gamerTag;
      _pic.LoadCompleted += new System.ComponentModel.AsyncCompletedEventHandler(loadCompleted);
    }

    public void getMyGamerCard()
    {
      loadAsync(_hrefMyGamerCardLastGame.Replace("XX", _reg.getGamerCardLanguage()));
    }

    private void loadCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
    {
      // On any failure or cancellation of the last-game card the plain card is loaded instead; a
      // failed plain card is left as it is.
      if ((e.Error != null || e.Cancelled) && _pic.ImageLocation.StartsWith(_hrefMyGamerCardLastGame.Replace("XX", _reg.getGamerCardLanguage())))
      {
        loadAsync(_hrefMyGamerCardDefault.Replace("XX", _reg.getGamerCardLanguage()));
      }
    }

    private void loadAsync(String href)
    {
      // With language value L and gamertag Ann, the plain card base gives a path ending in
      // /L/Ann.png.
      _pic.LoadAsync(href + _gamerTag + ".png");
    }
  }
}
