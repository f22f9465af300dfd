/*
 * Tests changing a password, generating a reset code, mailing that code and resetting the password
 * with it. Each test uses a fresh user from Data. The generate helper makes each reset code and
 * stores it under the user's name. The mail test runs a netDumbster SMTP server on the configured
 * port to catch the sent message. A password counts as set when signIn with it returns without
 * throwing.
 */
using ApplicationManager;
using IdServer;
using netDumbster.smtp;
using System;
using System.Configuration;
using Xunit;

public class PasswordTests
{
  /// <summary>
  /// The session is set on the controller directly, because generate takes only the user name.
  /// </summary>
  static ResetCode generate(Identifier _user)
  {
    return new GenerateCodeCtrl() { sessionInfo = Data.session(_user) }.generate(new PasswordControl() { userName = _user.userName });
  }

  [Fact]
  public void changingThePasswordReplacesIt()
  {
    Identifier user = Data.user();
    new ChangePWCtrl().set(Data.session(user), new ChangePW() { userName = user.userName, oldPW = "pw", newPW = "new" });
    new IdentifierCtrl().signIn(user.userName, "new");
    Data.fails(ErrorId.INVALID_USERNAME_OR_PASSWORD, () => new IdentifierCtrl().signIn(user.userName, "pw"));
  }

  [Fact]
  public void changingThePasswordRefusesAWrongOldPasswordAnUnknownUserAndAnotherAccount()
  {
    Identifier user = Data.user();
    Data.fails(ErrorId.INVALID_USERNAME_OR_PASSWORD, () => new ChangePWCtrl().set(Data.session(user), new ChangePW() { userName = user.userName, oldPW = "wrong", newPW = "new" }));
    Data.fails(ErrorId.INVALID_EMAIL, () => new ChangePWCtrl().set(Data.session(user), new ChangePW() { userName = "nobody@test.example", oldPW = "pw", newPW = "new" }));
    // Data.user() makes a user in a new account, so the session's account differs from the user's
    // account even though the old password is right.
    Data.fails(ErrorId.INVALID_SESSION_ACCOUNT_ID, () => new ChangePWCtrl().set(Data.session(Data.user()), new ChangePW() { userName = user.userName, oldPW = "pw", newPW = "new" }));
  }

  [Fact]
  public void generateStoresASixDigitCodeForAnHour()
  {
    Identifier user = Data.user();
    ResetCode code = generate(user);
    Assert.InRange(code.code, 100000, 999999);
    // The code lives for an hour from generation. Its validTo must fall after now plus 59 minutes,
    // which allows a minute's slack, and no later than now plus an hour, all in UTC.
    Assert.InRange(code.validTo, DateTime.UtcNow.AddMinutes(59), DateTime.UtcNow.AddHours(1));
    Assert.Equivalent(code, new ResetCodeMgr().get(user.userName));
  }

  [Fact]
  public void mailCodeMailsTheStoredCode()
  {
    Identifier user = Data.user();
    ResetCode code = generate(user);
    MailCodeCtrl ctrl = new MailCodeCtrl() { sessionInfo = Data.session(user) };
    using (SimpleSmtpServer server = SimpleSmtpServer.Start(int.Parse(ConfigurationManager.AppSettings["smtp_port"])))
    {
      Assert.Equal("1", ctrl.mailCode(new MailCode() { userName = user.userName, code = code.code, resetUrl = "https://id.example/reset" }));
      SmtpMessage mail = Assert.Single(server.ReceivedEmail);
      Assert.Equal(user.userName, mail.ToAddresses[0].Address);
      Assert.Equal("Password reset code", mail.Subject);
      Assert.Equal("Your password reset code is " + code.code + ". Enter it at https://id.example/reset", mail.MessageParts[0].BodyData);
      // mailCode compares the given code with the stored one, so a code one above the stored one
      // is refused with INVALID_RESET_CODE.
      Data.fails(ErrorId.INVALID_RESET_CODE, () => ctrl.mailCode(new MailCode() { userName = user.userName, code = code.code + 1 }));
    }
  }

  [Fact]
  public void resetSetsThePasswordWithTheStoredCode()
  {
    Identifier user = Data.user();
    ResetPWCtrl ctrl = new ResetPWCtrl() { sessionInfo = Data.session(user) };
    int code = generate(user).code;
    ctrl.reset(new ResetPW() { userName = user.userName, code = code, password = "reset" });
    new IdentifierCtrl().signIn(user.userName, "reset");
    // Using the same code a second time gives RESET_CODE_EXPIRED, so a reset uses up its code.
    Data.fails(ErrorId.RESET_CODE_EXPIRED, () => ctrl.reset(new ResetPW() { userName = user.userName, code = code, password = "again" }));
  }

  [Fact]
  public void resetRefusesAWrongOrExpiredCode()
  {
    Identifier user = Data.user();
    ResetPWCtrl ctrl = new ResetPWCtrl() { sessionInfo = Data.session(user) };
    Data.fails(ErrorId.INVALID_RESET_CODE, () => ctrl.reset(new ResetPW() { userName = user.userName, code = generate(user).code + 1, password = "reset" }));
    // Replaces the generated code with one that ended a minute ago, so giving the matching code
    // still fails as expired.
    new ResetCodeMgr().set(new ResetCode() { userName = user.userName, code = 123456, validTo = DateTime.UtcNow.AddMinutes(-1) });
    Data.fails(ErrorId.RESET_CODE_EXPIRED, () => ctrl.reset(new ResetPW() { userName = user.userName, code = 123456, password = "reset" }));
  }
}
