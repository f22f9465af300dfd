/*
 * Builds the tests' SQLite database once and supplies helpers for the tests. The helpers make
 * accounts and users with distinct ids and names, give sessions for them, and check for expected
 * errors and token claims. All tests share one database file and the counter last, so test
 * parallelization is switched off for the assembly.
 */
using ApplicationManager;
using ApplicationManager.JWTMiddleWare;
using IdServer;
using Microsoft.Data.Sqlite;
using Microsoft.IdentityModel.Tokens;
using StoreManager;
using System;
using System.Configuration;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Claims;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The tests' shared database and the accounts and users they store in it.
static class Data
{
  /// <summary>
  /// One counter serves account ids and user ids alike and is never reset, so no two rows made here
  /// share an id or a name.
  /// </summary>
  static int last;

  [ModuleInitializer]
  public static void createTables()
  {
    string connectionString = ConfigurationManager.AppSettings["MasterStoreConnectionString"];
    File.Delete(new SqliteConnectionStringBuilder(connectionString).DataSource);
    SqlAdapter db = new SqlAdapter();
    db.setConnectionString(connectionString);
    db.execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")), new());
  }

  public static Account account(bool? _sso = null)
  {
    last++;
    Account account = new Account() { accountId = last, accountName = "account" + last, companyName = "Company " + last,
                                      languageId = 1, timeZone = 2, trial = true, status = 3, timeAttendance = true, sso = _sso };
    new AccountMgr().set(account);
    return account;
  }

  // A user of the account, or of a new one, whose password is "pw".
  public static Identifier user(Account _account = null)
  {
    int accountId = (_account ?? account()).accountId;
    last++;
    Identifier identifier = new Identifier() { userName = "user" + last + "@test.example", password = "pw", accountId = accountId, userId = last };
    new IdentifierMgr().set(identifier);
    return identifier;
  }

  public static SessionInfo session(Identifier _user)
  {
    return new SessionInfo() { accountId = _user.accountId, languageId = 1 };
  }

  public static void fails(ErrorId _errorId, Action _job)
  {
    // Assert.Throws accepts only the exact Exception type, and the message must equal errorMsg's
    // text for the id, so any other error id fails the test.
    Assert.Equal(ErrorCtrl.errorMsg(null, (int)_errorId), Assert.Throws<Exception>(_job).Message);
  }

  // Both tokens are signed with the settings' key and carry the user's acc and usr.
  public static void carries(Identifier _user, JWT _jwt)
  {
    TokenValidationParameters parameters = new TokenValidationParameters()
    {
      ValidateIssuer = false,
      ValidateAudience = false,
      IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["jwt_key"]))
    };
    // ValidateToken also checks the signature and lifetime of each token. FindFirst gives null for
    // a missing claim, so a token without acc or usr fails here as well.
    foreach (string token in new[] { _jwt.accessToken, _jwt.refreshToken })
    {
      ClaimsPrincipal principal = new JwtSecurityTokenHandler().ValidateToken(token, parameters, out _);
      Assert.Equal(_user.accountId.ToString(), principal.FindFirst("acc").Value);
      Assert.Equal(_user.userId.ToString(), principal.FindFirst("usr").Value);
    }
  }
}
