/*
 * Builds and refreshes a TreeView of friends. Top-level group nodes are keyed by status or game
 * name, and friend nodes are keyed by gamertag, so a later fill updates, moves or adds nodes in
 * place instead of rebuilding the tree. Images go into the tree's ImageList under the same keys
 * the nodes use. Gamer tiles are downloaded over HTTP. Game tile addresses are cached in the
 * registry, and the files themselves in a gametiles folder beside the executable. fillList fixes
 * the order: tiles load before nodes are created so image keys resolve, empty groups are removed
 * only after friends have moved, and counts are written last.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using XBLFriendsClasses;
using System.Drawing;
using System.Xml;
using System.Collections;
using System.Threading;
using System.Net;

namespace XBLFriends
{
  public class XBLFillTreeView
  {
    /// <summary>
    /// The escaped game name is appended to this address, and the XML reply is scanned for a tile32
    /// element.
    /// </summary>
    private const String GAMETILE = "http://www.360voice.com/api/games-list.asp?name=";

    /// <summary>
    /// Orders nodes by the group order saved in the registry, then by name.
    /// </summary>
    public class NodeSorter : IComparer
    {
      private XBLRegistry _reg = new XBLRegistry();

      public NodeSorter()
      {
      }
      /// <summary>
      /// Groups compare by their registry order number, and a tie falls back to culture-aware name
      /// comparison. The sorter applies to every level, so friend nodes are also ranked by
      /// getGroupOrder of their gamertag before their name.
      /// </summary>
      public int Compare(object x, object y)
      {
        TreeNode tx = x as TreeNode;
        TreeNode ty = y as TreeNode;

        Int32 valor = _reg.getGroupOrder(tx.Name).CompareTo(_reg.getGroupOrder(ty.Name));

        if (valor == 0)
          valor = String.Compare(tx.Name, ty.Name);

        return valor; //compara por nombre del nodo
      }
    }

    XBLFriendCollection _oFriends;
    TreeView _treeView;
    /// <summary>
    /// Ends with a backslash so file names can be appended directly.
    /// </summary>
    String PATHGAMETILES = Application.StartupPath+"\\gametiles\\";
    private XBLRegistry _reg = new XBLRegistry();
    
    /// <summary>
    /// If the tiles folder cannot be created, the error is shown and construction still completes.
    /// </summary>
    public XBLFillTreeView(XBLFriendCollection oFriends, TreeView treeView)
    {
      _oFriends = oFriends;
      _treeView = treeView;

      var dirGameTiles = new DirectoryInfo(PATHGAMETILES);
      if (!dirGameTiles.Exists)
      {
        try
        {
          dirGameTiles.Create();
        }
        catch (Exception e)
        {
          MessageBox.Show(e.Message, language.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }

    /// <summary>
    /// An empty collection clears the whole tree instead of running the steps.
    /// </summary>
    public void fillList()
    {
      if (_oFriends.Count > 0)
      {
        loadGameTiles();
        createItems();
        loadGamerTiles();
        createSubItems();
        removeEmptyItems();
        sortItems();
        countItems();
        expandItems();
      }
      else
        _treeView.Nodes.Clear();
    }

    /// <summary>
    /// Adds a node only for groups not already present. Groups from earlier fills stay until
    /// removeEmptyItems finds them childless.
    /// </summary>
    private void createItems()
    {
      String keyGroup;
      TreeNode treeNode;

      foreach (XBLFriend oFriend in _oFriends)
      {
        keyGroup = getGroup(oFriend);

        if (_treeView.Nodes.IndexOfKey(keyGroup) == -1)
        {
          treeNode = new TreeNode(keyGroup);
          treeNode.Name = keyGroup;
          treeNode.ImageKey = oFriend.PLAYINGGAME;
          treeNode.SelectedImageKey = oFriend.PLAYINGGAME;
          treeNode.StateImageKey = oFriend.PLAYINGGAME;
          treeNode.NodeFont = new Font("Arial", 9, FontStyle.Bold);
          _treeView.Nodes.Add(treeNode);
        }
      }
    }

    /// <summary>
    /// Find searches all levels by gamertag key. No match adds a new node. A single match is
    /// updated, or moved when its parent group differs. More than one match is left untouched.
    /// </summary>
    private void createSubItems()
    {
      String keyGroup;
      TreeNode[] tn;
      TreeNode newTreeNode;
      TreeNode clonTreeNode;

      foreach (XBLFriend oFriend in _oFriends)
      {
        keyGroup = getGroup(oFriend);
        tn = _treeView.Nodes.Find(oFriend.GAMERCARD.GAMERCARD, true);

        if (tn.Length == 0)
        {
          newTreeNode = new TreeNode();
          updateFriend(newTreeNode, oFriend);
          _treeView.Nodes[keyGroup].Nodes.Add(newTreeNode);
        }
        else
          if (tn.Length == 1)
          {
            // A friend whose group changed is cloned into the new group before the old node is
            // taken out of its old group.
            if(tn[0].Parent.Name != keyGroup)
            {
              // Clone copies the node's properties before updateFriend overwrites them, and the
              // original is removed only after the copy is in place.
              clonTreeNode = (TreeNode) tn[0].Clone();
              updateFriend(clonTreeNode, oFriend);
              _treeView.Nodes[keyGroup].Nodes.Add(clonTreeNode);
              tn[0].Remove();
            }
            else
              updateFriend(tn[0], oFriend);
          }
      }
    }

    /// <summary>
    /// Takes a friend with no in-game status, gamertag Ann and score 1200, and a SCORE text of
    /// Score. The Text becomes "Ann - Score : 1200". With an empty description the tooltip "\nScore
    /// : 1200" is trimmed to "Score : 1200".
    /// </summary>
    private void updateFriend(TreeNode treeNode, XBLFriend friend)
    {
      var txt = friend.GAMERCARD.GAMERCARD;

      if (!String.IsNullOrEmpty(friend.STATUSINGAME))
        txt += " - " + friend.STATUSINGAME;
      else
        txt = txt + " - " + language.SCORE + " : " + friend.SCORE.ToString();

      var tt = friend.DESCRIPTION + "\n" + language.SCORE + " : " + friend.SCORE.ToString();

      //Informacion del amigo
      treeNode.Text = txt;
      treeNode.Name = friend.GAMERCARD.GAMERCARD;
      treeNode.ToolTipText = tt.TrimStart('\n').Replace("\n\n", "\n");
      // Image keys are the gamertag, the same key loadGamerTiles uses to store the tile.
      treeNode.ImageKey = friend.GAMERCARD.GAMERCARD;
      treeNode.SelectedImageKey = friend.GAMERCARD.GAMERCARD;
      treeNode.StateImageKey = friend.GAMERCARD.GAMERCARD;
    }

    /// <summary>
    /// Returns null on any exception, including the 5 second timeout. An unknown ContentLength of
    /// -1 makes ReadBytes throw, and a length over Int32.MaxValue overflows the checked cast, so
    /// both also give null.
    /// </summary>
    private Byte[] getImageFromURL(String url)
    {
      Byte[] array = null;
      try
      {
        var imgRequest = (HttpWebRequest)HttpWebRequest.Create(url);
        imgRequest.Timeout = 5000;
        var imgResponse = (System.Net.HttpWebResponse)imgRequest.GetResponse();
        var imgStream = imgResponse.GetResponseStream();
        var imgBinaryReader = new System.IO.BinaryReader(imgStream);
        var imageLength = imgResponse.ContentLength;
        array = imgBinaryReader.ReadBytes(checked((int)imageLength));
        // An unclosed response keeps its connection, and later requests to the host stall.
        imgResponse.Close();
      }
      catch (Exception)
      {        
      }

      return array;      
    }

    /// <summary>
    /// Returns the friend's status or the game name, which becomes the group node's key and label.
    /// </summary>
    private String getGroup(XBLFriend friend)
    {
      var result = String.Empty;

      // Away, offline and waiting friends, and friends in no game, always group by status, even
      // when grouping by game is chosen.
      if (_reg.getGroupByStatus() || String.IsNullOrEmpty(friend.PLAYINGGAME) || friend.STATUS == language.GROUP_AWAY || friend.STATUS == language.GROUP_OFFLINE || friend.STATUS == language.GROUP_WAITING)
        result = friend.STATUS;
      else
        result = friend.PLAYINGGAME;

      return result;
    }

    private void expandItems()
    {
      foreach (TreeNode node in _treeView.Nodes)
      {
        if (_reg.isExpandedGroup(node.Name))
          node.Expand();
        else
          node.Collapse();
      }
    }

    /// <summary>
    /// Rebuilds the text from Name each time, so repeated fills give "Online (3)" rather than
    /// stacking counts. Only direct children are counted.
    /// </summary>
    private void countItems()
    {
      foreach(TreeNode node in _treeView.Nodes)
      {
        node.Text = node.Name + " (" + node.GetNodeCount(false).ToString() + ")";
      }
    }

    /// <summary>
    /// Nodes are gathered first because removing from _treeView.Nodes inside its own foreach would
    /// break the enumeration.
    /// </summary>
    private void removeEmptyItems()
    {
      var arrayList = new ArrayList();
      foreach (TreeNode node in _treeView.Nodes)
      {
        if(node.GetNodeCount(false)==0)
          arrayList.Add(node);
      }

      foreach (TreeNode node in arrayList)
      {
        _treeView.Nodes.Remove(node);
      }
    }

    /// <summary>
    /// Downloads only tiles whose gamertag key is missing, so a failed download is tried again on
    /// the next fill.
    /// </summary>
    private void loadGamerTiles()
    {
      foreach(XBLFriend friend in _oFriends)
      {
        if (!_treeView.ImageList.Images.ContainsKey(friend.GAMERCARD.GAMERCARD))
        {
          var arrayByte = getImageFromURL(friend.GAMERTILE);

          if (arrayByte != null)
          {
            var bmp = new Bitmap(new MemoryStream(arrayByte));
            _treeView.ImageList.Images.Add(friend.GAMERCARD.GAMERCARD, bmp);
          }
        }
      }
    }

    /// <summary>
    /// Runs only when grouping by game. Dashboard entries are skipped.
    /// </summary>
    private void loadGameTiles()
    {
      if (!_reg.getGroupByStatus())
      {
        foreach (XBLFriend friend in _oFriends)
        {
          if (!String.IsNullOrEmpty(friend.PLAYINGGAME))
          {
            if ((String.Compare(friend.PLAYINGGAME, language.DASHBOARD) != 0) && !_treeView.ImageList.Images.ContainsKey(friend.PLAYINGGAME))
            {
              var gameTileUri = getGameTileUri(friend.PLAYINGGAME);

              if (!String.IsNullOrEmpty(gameTileUri))
              {
                var uri = new Uri(gameTileUri);
                // The disk cache is named after the last URI segment, so an address ending in
                // /tiles/1234.png is stored as 1234.png. Two games sharing a file name reuse one
                // file.
                var lastSegment = uri.Segments[uri.Segments.Length - 1];
                var fileInfo = new FileInfo(PATHGAMETILES + lastSegment);

                Bitmap bmp = null;
                if (fileInfo.Exists)
                {
                  bmp = new Bitmap(PATHGAMETILES + fileInfo.Name);
                }
                else
                {
                  var arrayByte = getImageFromURL(gameTileUri);

                  if (arrayByte != null)
                  {
                    bmp = new Bitmap(new MemoryStream(arrayByte));
                    bmp.Save(PATHGAMETILES + lastSegment);
                  }
                }

                if (bmp != null)
                  _treeView.ImageList.Images.Add(friend.PLAYINGGAME, bmp);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// The registry cache is tried first, and status group names never reach the network. A
    /// successful lookup is stored in the registry, while a failure is not cached and is retried on
    /// the next call.
    /// </summary>
    private String getGameTileUri(String game)
    {
      var uri = _reg.getGametile(game);

      if (String.IsNullOrEmpty(uri))
      {
        if (game != language.GROUP_AWAY && game != language.GROUP_BUSY && game != language.GROUP_ONLINE && game != language.GROUP_OFFLINE && game != language.GROUP_WAITING)
        {
          try
          {                       
            var reader = new XmlTextReader(GAMETILE+Uri.EscapeDataString(game));                       
            reader.DtdProcessing = DtdProcessing.Ignore;
            reader.MoveToContent();

            var stringDocument = reader.ReadOuterXml();
            reader.Close();

            int inicio, fin;
            inicio = stringDocument.IndexOf("<tile32>");
            if (inicio != -1)
            {              
              fin = stringDocument.IndexOf("</tile32>");
              if (fin != -1)
              {
                // The 8 is the length of "<tile32>". With "<r><tile32>U</tile32></r>", inicio is 3
                // and fin is 12, so Substring(11, 1) gives "U".
                uri = stringDocument.Substring(inicio + 8, fin - inicio - 8);
                _reg.setGametile(game, uri);
              }
            }
          }
          catch (Exception)
          {            
          }
        }
      }


      return uri;
    }
                
    private void sortItems()
    {
      // Assigning TreeViewNodeSorter sorts the whole tree at once, and later inserted nodes are
      // placed by it too.
      _treeView.TreeViewNodeSorter = new NodeSorter();
    }
  }
}
