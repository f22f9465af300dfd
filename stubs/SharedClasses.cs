// Stand-in for the maker's SharedClasses library: mail through System.Net.Mail and the strings file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Xml.Linq;

namespace SharedClasses
{
  public class SMTP
  {
    public SmtpClient client;
    public bool isBodyHtml;

    public SMTP(string _username, string _password, string _host, int _port, bool _isBodyHtml)
    {
      client = new SmtpClient(_host, _port) { Credentials = new NetworkCredential(_username, _password) };
      isBodyHtml = _isBodyHtml;
    }

    public void sendEmail(string _from, string _to, string _subject, string _body)
    {
      client.Send(new MailMessage(_from, _to, _subject, _body) { IsBodyHtml = isBodyHtml });
    }
  }

  public static class XMLStore
  {
    public class KeyValue
    {
      public int key;
      public string value;
    }

    // _file is a Windows path relative to the program's folder.
    public static List<KeyValue> xmlToList(string _file, short _languageId)
    {
      string path = Path.Combine(AppContext.BaseDirectory, _file.Replace('\\', Path.DirectorySeparatorChar));
      return XDocument.Load(path).Root.Elements("KeyValue")
        .Where(x => (int)x.Attribute("languageId") == _languageId)
        .Select(x => new KeyValue() { key = (int)x.Attribute("key"), value = (string)x.Attribute("value") })
        .ToList();
    }
  }
}
