/*
 * Tests sign-in by user name, sign-in within a given account, the password check for the session's
 * user, and renewing and logging out with the refresh token. Every sign-in stores its refresh
 * token, and TokenMgr.get(token).bl tells whether that token has been black-listed. Data.carries
 * checks that both tokens hold the user's acc and usr claims.
 */
using ApplicationManager;
using ApplicationManager.JWTMiddleWare;
using IdServer;
using Xunit;

public class SignInTests
{
  [Fact]
  public void signInGivesTokensAndStoresTheRefreshToken()
  {
    Identifier user = Data.user();
    JWTView jwt = (JWTView)new IdentifierCtrl().signIn(user.userName, "pw");
    Assert.Equal("Company " + user.accountId, jwt.companyName);
    Data.carries(user, jwt);
    Assert.False(new TokenMgr().get(jwt.refreshToken).bl);
  }

  [Fact]
  public void signInRefusesAWrongPasswordAndAnUnknownEmail()
  {
    Identifier user = Data.user();
    Data.fails(ErrorId.INVALID_USERNAME_OR_PASSWORD, () => new IdentifierCtrl().signIn(user.userName, "wrong"));
    // An unknown address gives the same error as a wrong password.
    Data.fails(ErrorId.INVALID_USERNAME_OR_PASSWORD, () => new IdentifierCtrl().signIn("nobody@test.example", "pw"));
  }

  [Fact]
  public void signIn2GivesTokensForAUserOfTheAccount()
  {
    Identifier user = Data.user();
    JWT jwt = new IdentifierCtrl().signIn2(user.accountId, user.userName, "pw");
    Data.carries(user, jwt);
    Assert.False(new TokenMgr().get(jwt.refreshToken).bl);
  }

  [Fact]
  public void signIn2RefusesAnUnknownAccountAnotherAccountsUserAndAWrongPassword()
  {
    Identifier user = Data.user();
    // Account -1 is refused with INVALID_SESSION_ACCOUNT_ID, while an existing account that the
    // user is not in gives INVALID_USERNAME_OR_PASSWORD.
    Data.fails(ErrorId.INVALID_SESSION_ACCOUNT_ID, () => new IdentifierCtrl().signIn2(-1, user.userName, "pw"));
    Data.fails(ErrorId.INVALID_USERNAME_OR_PASSWORD, () => new IdentifierCtrl().signIn2(Data.account().accountId, user.userName, "pw"));
    Data.fails(ErrorId.INVALID_USERNAME_OR_PASSWORD, () => new IdentifierCtrl().signIn2(user.accountId, user.userName, "wrong"));
  }

  [Fact]
  public void fullCheckPassesOnlyTheSessionsUserWithItsPassword()
  {
    Identifier user = Data.user();
    new IdentifierCtrl() { sessionInfo = Data.session(user) }.fullCheck(user.userName, "pw");
    Data.fails(ErrorId.INVALID_USERNAME_OR_PASSWORD, () => new IdentifierCtrl() { sessionInfo = Data.session(user) }.fullCheck(user.userName, "wrong"));
    // The right password still fails when the session belongs to a user of another account.
    Data.fails(ErrorId.INVALID_USERNAME_OR_PASSWORD, () => new IdentifierCtrl() { sessionInfo = Data.session(Data.user()) }.fullCheck(user.userName, "pw"));
  }

  [Fact]
  public void renewReplacesTheTokensOnce()
  {
    Identifier user = Data.user();
    JWT jwt = new IdentifierCtrl().signIn(user.userName, "pw");
    // renew overwrites the tokens in jwt, so the old refresh token is kept to check that it is
    // black-listed and can't renew again.
    string old = jwt.refreshToken;
    new TokenCtrl().renew(jwt);
    Data.carries(user, jwt);
    Assert.True(new TokenMgr().get(old).bl);
    Assert.False(new TokenMgr().get(jwt.refreshToken).bl);
    Data.fails(ErrorId.BLACK_LISTED_TOKEN, () => new TokenCtrl().renew(new JWT() { refreshToken = old }));
    Data.fails(ErrorId.UNKNOWN_TOKEN, () => new TokenCtrl().renew(new JWT() { refreshToken = "never stored" }));
  }

  [Fact]
  public void logoutBlackListsTheTokenOnce()
  {
    JWT jwt = new IdentifierCtrl().signIn(Data.user().userName, "pw");
    new TokenCtrl().logout(jwt.refreshToken);
    Assert.True(new TokenMgr().get(jwt.refreshToken).bl);
    // A second logout of the same token is refused.
    Data.fails(ErrorId.BLACK_LISTED_TOKEN, () => new TokenCtrl().logout(jwt.refreshToken));
    Data.fails(ErrorId.UNKNOWN_TOKEN, () => new TokenCtrl().logout("never stored"));
  }
}
