/*
 * Handles user credentials: creating identifiers, looking them up with their account details, and
 * signing in. model reads plain Identifier rows, while viewModel adds account fields. Both sign-in
 * methods verify the password against its BCrypt hash and issue an access JWT and a refresh JWT
 * carrying the account and user ids. They also record the refresh token as not blacklisted, so
 * TokenCtrl can later renew or revoke it.
 */
using ApplicationManager;
using System;
using JWTMiddleWare = ApplicationManager.JWTMiddleWare;

namespace IdServer
{
  public class IdentifierCtrl : IdServerBaseCtrl<Identifier>
  {
    public IdentifierCtrl ()
    {
      model = new IdentifierMgr();
      viewModel = new IdentifierViewMgr();
    }

    /// <summary>
    /// This path only creates identifiers. The account must be the session's, and check rejects any
    /// user name that is already stored, so an existing identifier cannot be changed here.
    /// </summary>
    protected override string set(Identifier _object)
    {
      if (_object.accountId != sessionInfo.accountId)
        throw new Exception(ErrorCtrl.errorMsg(sessionInfo, (int)ErrorId.INVALID_SESSION_ACCOUNT_ID));

      check(_object.userName);
      return base.set(_object);
    }

    public Identifier get (string _userName)
    {
      return viewModel.get(_userName);
    }

    public void check (string _email)
    {
      Identifier identifier = model.get(_email);
      if (identifier != null)
        throw new Exception(ErrorCtrl.errorMsg(sessionInfo, (int)ErrorId.EMAIL_IN_USE));
    }

    public JWTMiddleWare.JWT signIn (string _email, string _password)
    {
      Identifier identifier = viewModel.get(_email);
      // An unknown user and a wrong password raise the same error, so the reply does not reveal
      // which check failed.
      if (identifier == null || !BCrypt.Net.BCrypt.Verify(_password, identifier.password))
        throw new Exception(ErrorCtrl.errorMsg(sessionInfo, (int)ErrorId.INVALID_USERNAME_OR_PASSWORD));

      AccountMgr accountMgr = new AccountMgr();
      Account account = accountMgr.get(identifier.accountId);

      // JWT Auth
      JWTMiddleWare.JWTView jwt = new JWTMiddleWare.JWTView();

      var claims = new[]
                   {
                    new System.Security.Claims.Claim("acc", identifier.accountId.ToString()),
                    new System.Security.Claims.Claim("usr", identifier.userId.ToString()),
                   };

      // The second argument selects the token kind: false for the access token and true for the
      // refresh token.
      jwt.accessToken = JWTMiddleWare.JWTCtrl.generateJwtToken(claims, false);
      jwt.refreshToken = JWTMiddleWare.JWTCtrl.generateJwtToken(claims, true);
      jwt.companyName = account.companyName;

      TokenMgr tokenMgr = new TokenMgr();
      // Only the refresh token is recorded. TokenCtrl.renew and TokenCtrl.logout look tokens up by
      // this id.
      tokenMgr.set(new Token()
      {
        id = jwt.refreshToken,
        bl = false
      });

      return jwt;
    }

    public void fullCheck(string _email, string _password)
    {
      Identifier identifier = viewModel.get(_email);
      // Both checks report the same error, so a user from another account looks the same as a
      // wrong password.
      ApplicationManager.ErrorCtrl.assert(sessionInfo, identifier != null && identifier.accountId == sessionInfo.accountId, (int)ErrorId.INVALID_USERNAME_OR_PASSWORD);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, identifier != null && BCrypt.Net.BCrypt.Verify(_password, identifier.password), (int) ErrorId.INVALID_USERNAME_OR_PASSWORD);
    }

    /// <summary>
    /// Signs in to a named account: the account must exist and the identifier must belong to it.
    /// Unlike signIn, it does not fill companyName.
    /// </summary>
    public JWTMiddleWare.JWT signIn2(int _accountId, string _email, string _password)
    {
      AccountMgr accountMgr = new AccountMgr();
      Account account = accountMgr.get(_accountId);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, account != null, (int)ErrorId.INVALID_SESSION_ACCOUNT_ID);

      Identifier identifier = viewModel.get(_email);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, identifier != null && BCrypt.Net.BCrypt.Verify(_password, identifier.password), (int)ErrorId.INVALID_USERNAME_OR_PASSWORD);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, identifier.accountId == account.accountId, (int)ErrorId.INVALID_USERNAME_OR_PASSWORD);

      // JWT Auth
      JWTMiddleWare.JWTView jwt = new JWTMiddleWare.JWTView();

      var claims = new[]
                   {
                    new System.Security.Claims.Claim("acc", identifier.accountId.ToString()),
                    new System.Security.Claims.Claim("usr", identifier.userId.ToString()),
                   };

      jwt.accessToken = JWTMiddleWare.JWTCtrl.generateJwtToken(claims, false);
      jwt.refreshToken = JWTMiddleWare.JWTCtrl.generateJwtToken(claims, true);

      TokenMgr tokenMgr = new TokenMgr();
      tokenMgr.set(new Token()
      {
        id = jwt.refreshToken,
        bl = false
      });

      return jwt;
    }
  }
}
