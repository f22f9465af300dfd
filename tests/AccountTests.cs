/*
 * Tests how AccountCtrl lists and finds accounts and how IdentifierCtrl registers users, finds
 * them and checks addresses. Each test makes its own rows through Data, and all tests share one
 * database. Results are therefore picked out by id or name rather than counted.
 */
using ApplicationManager;
using IdServer;
using System.Linq;
using Xunit;

public class AccountTests
{
  [Fact]
  public void adminQryGivesEveryAccountAsStored()
  {
    Account plain = Data.account(), sso = Data.account(true);
    var accounts = new AccountCtrl().adminQry();
    // adminQry also lists the accounts made by every other test, so each expected account is found
    // by its id.
    Assert.Equivalent(plain, accounts.Single(x => x.accountId == plain.accountId));
    Assert.Equivalent(sso, accounts.Single(x => x.accountId == sso.accountId));
  }

  [Fact]
  public void getFindsTheAccountByName()
  {
    Account account = Data.account();
    Assert.Equivalent(account, new AccountCtrl().get(account.accountName));
    Assert.Null(new AccountCtrl().get("no such account"));
  }

  [Fact]
  public void registeringStoresTheIdentifier()
  {
    Identifier identifier = new Identifier() { userName = "new@test.example", password = "pw", accountId = Data.account().accountId, userId = 1 };
    Assert.Equal("1", new IdentifierCtrl().set(Data.session(identifier), identifier));
    Identifier stored = new IdentifierMgr().get(identifier.userName);
    Assert.True(BCrypt.Net.BCrypt.Verify("pw", stored.password));
    // The stored password is a BCrypt hash, so it is checked with Verify. The plain password is
    // then put back so that only the other fields are compared.
    stored.password = identifier.password;
    Assert.Equivalent(identifier, stored);
  }

  [Fact]
  public void registeringRefusesAnotherAccountAndATakenName()
  {
    Identifier user = Data.user();
    // The user's name is already taken, yet the error is INVALID_SESSION_ACCOUNT_ID, so the
    // session's account is checked before the name.
    Data.fails(ErrorId.INVALID_SESSION_ACCOUNT_ID, () => new IdentifierCtrl().set(new SessionInfo() { accountId = -1 }, user));
    Data.fails(ErrorId.EMAIL_IN_USE, () => new IdentifierCtrl().set(Data.session(user), user));
  }

  [Fact]
  public void getGivesTheUserWithItsAccount()
  {
    Account account = Data.account(false);
    Identifier user = Data.user(account);
    IdentifierView view = (IdentifierView)new IdentifierCtrl().get(user.userName);
    Assert.Equal((user.userId, account.accountName, account.companyName, account.sso), (view.userId, view.accountName, view.companyName, view.sso));
    Assert.Null(new IdentifierCtrl().get("nobody@test.example"));
  }

  [Fact]
  public void checkRefusesATakenAddress()
  {
    new IdentifierCtrl().check("free@test.example");
    Data.fails(ErrorId.EMAIL_IN_USE, () => new IdentifierCtrl().check(Data.user().userName));
  }
}
