/*
 * Sends the password reset mail. MailCtrl builds an SMTP client from app settings and sends from a
 * fixed sender address. StringCtrl looks up localized text by id in an XML file for the session's
 * language. MailCodeCtrl checks the user and a matching reset code that has not expired, fills the
 * mail body with the code and reset URL, and sends it to the user name as the address.
 */
using SharedClasses;
using System;
using System.Configuration;
using System.Linq;

namespace IdServer
{
  public static class MailCtrl
  {
    public static SMTP getSMTP(bool _isBodyHtml = false)
    {
      // int.Parse throws if smtp_port is missing or is not a number.
      string smtpPort = ConfigurationManager.AppSettings["smtp_port"];

      return new SMTP(ConfigurationManager.AppSettings["smtp_username"],
                      ConfigurationManager.AppSettings["smtp_password"],
                      ConfigurationManager.AppSettings["smtp_host"],
                      int.Parse(smtpPort),
                      _isBodyHtml);
    }

    public static void send (string _email, string _subject, string _body)
    {
      SMTP smtp = getSMTP();
      smtp.sendEmail("identity@mailer.example", _email, _subject, _body);
    }
  }


  public static class StringCtrl
  {
    public const int RESET_PASSWORD_MAIL_SUBJECT = 1;
    public const int RESET_PASSWORD_MAIL_BODY = 2;

    public static string stringValue (ApplicationManager.SessionInfo _sessionInfo, int _stringId)
    {
      string xmlFile = ConfigurationManager.AppSettings["xml-folder"] + @"\" + ConfigurationManager.AppSettings["strings-xml-file"];
      // Uses the first entry whose key matches, from the list for the session's language.
      XMLStore.KeyValue keyValue = XMLStore.xmlToList(xmlFile, _sessionInfo.languageId).FirstOrDefault(x => x.key == _stringId);
      return keyValue.value;
    }
  }

  public class MailCodeCtrl : IdServerBaseCtrl<MailCode>
  {
    public string mailCode (MailCode _object)
    {
      string subject = StringCtrl.stringValue(sessionInfo, StringCtrl.RESET_PASSWORD_MAIL_SUBJECT);
      string body = StringCtrl.stringValue(sessionInfo, StringCtrl.RESET_PASSWORD_MAIL_BODY);

      IdentifierMgr identifierMgr = new IdentifierMgr();
      Identifier identifier = identifierMgr.get(_object.userName);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, identifier != null, (int) ErrorId.INVALID_EMAIL);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, identifier.accountId == sessionInfo.accountId, (int) ErrorId.INVALID_SESSION_ACCOUNT_ID);

      ResetCodeMgr resetCodeMgr = new ResetCodeMgr();
      ResetCode resetCode = resetCodeMgr.get(_object.userName);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, resetCode != null, (int)ErrorId.INVALID_RESET_CODE);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, resetCode.code == _object.code, (int)ErrorId.INVALID_RESET_CODE);
      // This check does not expire the code, so the same code can be mailed again until
      // ResetPWCtrl uses it or its hour runs out.
      ApplicationManager.ErrorCtrl.assert(sessionInfo, resetCode.validTo > DateTime.UtcNow, (int)ErrorId.RESET_CODE_EXPIRED);

      // The body text is a format string: {0} receives the code and {1} receives the reset URL.
      body = string.Format(body, _object.code, _object.resetUrl);
      MailCtrl.send(_object.userName, subject, body);

      return "1";
    }
  }
}
