/*
 * Shared constants: two runs of context menu positions, each numbered in sequence from zero, file
 * names for a sound and two images, and two web addresses. The values are compile-time constants,
 * so any code that uses them is rebuilt with them baked in. Changing one therefore needs a rebuild
 * of every user.
 */
using System.Resources;
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

using XBLFriendsClasses;

namespace XBLFriends
{
  public static class XBLConst
  {
    /// <summary>
    /// List menu positions run 0 to 8 without gaps. Inserting an entry in the middle means
    /// renumbering every later constant.
    /// </summary>
    public const Int32 CONTEXT_MENU_LIST_SEE_GAMERCARD = 0;
    public const Int32 CONTEXT_MENU_LIST_SEND_MESSAGE = 1;
    public const Int32 CONTEXT_MENU_LIST_COMPARE_ME = 2;
    public const Int32 CONTEXT_MENU_LIST_ADD_FRIEND = 3;
    public const Int32 CONTEXT_MENU_LIST_DELETE_FRIEND = 4;
    public const Int32 CONTEXT_MENU_LIST_ACCEPT = 5;
    public const Int32 CONTEXT_MENU_LIST_RETRACT = 6;
    public const Int32 CONTEXT_MENU_LIST_SOUND = 7;
    public const Int32 CONTEXT_MENU_LIST_EXIT = 8;

    /// <summary>
    /// Icon menu positions are a separate numbering from 0 to 6 that reuses the list values, so a
    /// list constant used on the icon menu still compiles but picks another entry.
    /// </summary>
    public const Int32 CONTEXT_MENU_ICON_XBLFRIENDS = 0;
    public const Int32 CONTEXT_MENU_ICON_VIEW_MESSAGES = 1;
    public const Int32 CONTEXT_MENU_ICON_SEND_MESSAGE = 2;
    public const Int32 CONTEXT_MENU_ICON_ADD_FRIEND = 3;
    public const Int32 CONTEXT_MENU_ICON_CONFIGURATION = 4;
    public const Int32 CONTEXT_MENU_ICON_ABOUT = 5;
    public const Int32 CONTEXT_MENU_ICON_EXIT = 6;

    /// <summary>
    /// These are bare file names with no folder, so the code that opens them decides where they are
    /// looked for.
    /// </summary>
    public const String SOUND_ONLINE = "online.wav";
    public const String BACKGROUND_IMAGE = "background.jpg";
    public const String LOGO_IMAGE = "logo.png";

    public const String DONATE_PAYPAL = "https://www.paypal.com/cgi-bin/webscr?cmd=_xclick&business=donate%40gamerlist%2eexample&item_name=XBLFRIENDS&no_shipping=2&no_note=1&tax=0&currency_code=EUR&lc=XX&bn=PP%2dDonationsBF&charset=UTF%2d8";
    public const String XBLFRIENDS_SITE = "http://www.gamerlist.example";
  }
}
