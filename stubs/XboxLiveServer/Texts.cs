/*
 * Words for the stand-in Xbox Live web site, card.mygamercard.net and 360voice's games list (this project's runs and
 * tests only). The presence words come from the program's own string resources (language*.resx copied beside the exe),
 * so the pages hold exactly what the program looks for; the server's own sentences are the small table below.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace XboxLiveServer
{
  static class Texts
  {
    /// <summary>Index into the sentence table: 0 English, 1 French, 2 German.</summary>
    public static int Index(string culture)
    {
      string c = (culture ?? "").ToLowerInvariant();
      return c.StartsWith("fr") ? 1 : c.StartsWith("de") ? 2 : 0;
    }

    /// <summary>The resx culture for an index: null is the neutral (English) language.resx.</summary>
    public static string Culture(int i) { return i == 1 ? "fr-FR" : i == 2 ? "de-DE" : null; }

    /// <summary>Reads the program's words: language.resx, then language.CULTURE.resx over it.</summary>
    public static Dictionary<string, string> Words(int i)
    {
      var d = new Dictionary<string, string>();
      var files = new List<string> { "language.resx" };
      if (Culture(i) != null) files.Add("language." + Culture(i) + ".resx");
      foreach (var f in files)
      {
        var p = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, f);
        if (!File.Exists(p)) continue;
        foreach (var e in XDocument.Load(p).Root.Elements("data"))
          if (e.Element("value") != null) d[(string)e.Attribute("name")] = e.Element("value").Value;
      }
      return d;
    }

    /// <summary>The resx files missing beside the exe (printed at start-up).</summary>
    public static IEnumerable<string> Missing()
    {
      return new[] { "language.resx", "language.fr-FR.resx", "language.de-DE.resx" }
        .Where(f => !File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, f)));
    }

    /// <summary>The server's own sentences: English, French, German.</summary>
    static readonly Dictionary<string, string[]> S = new Dictionary<string, string[]>
    {
      { "T_SIGNIN", new[] { "Sign in", "Connexion", "Anmelden" } },
      { "EMAIL", new[] { "E-mail address", "Adresse e-mail", "E-Mail-Adresse" } },
      { "PASSWORD", new[] { "Password", "Mot de passe", "Kennwort" } },
      { "SIGNIN_ERR", new[] { "The e-mail address or password is incorrect.", "L'adresse e-mail ou le mot de passe est incorrect.", "Die E-Mail-Adresse oder das Kennwort ist falsch." } },
      { "T_FRIENDS", new[] { "Friends", "Amis", "Freunde" } },
      { "T_PROFILE", new[] { "Profile", "Profil", "Profil" } },
      { "SCORE", new[] { "Gamerscore", "Score", "Gamerscore" } },
      { "T_COMPARE", new[] { "Compare achievements", "Comparer les succès", "Erfolge vergleichen" } },
      { "T_MESSAGES", new[] { "Messages", "Messages", "Nachrichten" } },
      { "FROM", new[] { "From", "De", "Von" } },
      { "SUBJECT", new[] { "Subject", "Objet", "Betreff" } },
      { "SENT", new[] { "Sent", "Envoyé", "Gesendet" } },
      { "DELETED", new[] { "The message was deleted.", "Le message a été supprimé.", "Die Nachricht wurde gelöscht." } },
      { "NO_MSG", new[] { "Message {0} does not exist.", "Le message {0} n'existe pas.", "Die Nachricht {0} existiert nicht." } },
      { "T_SEND", new[] { "Send a message", "Envoyer un message", "Nachricht senden" } },
      { "TO", new[] { "To:", "À :", "An:" } },
      { "ADD", new[] { "Add", "Ajouter", "Hinzufügen" } },
      { "COMPOSE", new[] { "Compose", "Rédiger", "Verfassen" } },
      { "SEND", new[] { "Send", "Envoyer", "Senden" } },
      { "INVALID_GT", new[] { "{0} is not a valid gamertag.", "{0} n'est pas un gamertag valide.", "{0} ist kein gültiger Gamertag." } },
      { "NO_RCPT", new[] { "Add at least one recipient.", "Ajoutez au moins un destinataire.", "Fügen Sie mindestens einen Empfänger hinzu." } },
      { "MSG_SENT", new[] { "Your message has been sent.", "Votre message a été envoyé.", "Ihre Nachricht wurde gesendet." } },
      { "T_MGMT", new[] { "Friends management", "Gestion des amis", "Freundesverwaltung" } },
      { "CONFIRM", new[] { "Confirm", "Confirmer", "Bestätigen" } },
      { "ASK_add", new[] { "Send a friend request to {0}?", "Envoyer une demande d'ami à {0} ?", "Freundschaftsanfrage an {0} senden?" } },
      { "ASK_accept", new[] { "Accept the friend request from {0}?", "Accepter la demande d'ami de {0} ?", "Freundschaftsanfrage von {0} annehmen?" } },
      { "ASK_retract", new[] { "Withdraw your friend request to {0}?", "Retirer votre demande d'ami à {0} ?", "Freundschaftsanfrage an {0} zurückziehen?" } },
      { "ASK_delete", new[] { "Remove {0} from your friends?", "Retirer {0} de vos amis ?", "{0} aus Ihren Freunden entfernen?" } },
      { "DONE_add", new[] { "A friend request was sent to {0}.", "Une demande d'ami a été envoyée à {0}.", "Eine Freundschaftsanfrage wurde an {0} gesendet." } },
      { "DONE_accept", new[] { "{0} is now your friend.", "{0} est maintenant votre ami.", "{0} ist jetzt Ihr Freund." } },
      { "DONE_retract", new[] { "Your friend request to {0} was withdrawn.", "Votre demande d'ami à {0} a été retirée.", "Ihre Freundschaftsanfrage an {0} wurde zurückgezogen." } },
      { "DONE_delete", new[] { "{0} was removed from your friends.", "{0} a été retiré de vos amis.", "{0} wurde aus Ihren Freunden entfernt." } },
      { "ERR_GT", new[] { "{0} is not a known gamertag.", "{0} n'est pas un gamertag connu.", "{0} ist kein bekannter Gamertag." } },
      { "ERR_SELF", new[] { "You cannot add yourself as a friend.", "Vous ne pouvez pas vous ajouter comme ami.", "Sie können sich nicht selbst als Freund hinzufügen." } },
      { "ERR_ALREADY", new[] { "{0} is already in your friends list.", "{0} est déjà dans votre liste d'amis.", "{0} ist bereits in Ihrer Freundesliste." } },
      { "ERR_NOT_IN", new[] { "{0} is not in your friends list.", "{0} n'est pas dans votre liste d'amis.", "{0} ist nicht in Ihrer Freundesliste." } },
      { "ERR_NOT_WAITING", new[] { "There is no pending friend request with {0}.", "Il n'y a aucune demande d'ami en attente avec {0}.", "Es gibt keine offene Freundschaftsanfrage mit {0}." } },
      { "ERR_ACT", new[] { "Unknown action: {0}.", "Action inconnue : {0}.", "Unbekannte Aktion: {0}." } },
      { "NOT_FOUND", new[] { "Page not found.", "Page introuvable.", "Seite nicht gefunden." } },
    };

    public static string Get(string key, int i, params object[] args)
    {
      return string.Format(S[key][i], args);
    }
  }
}
