/*
 * Revokes and rotates refresh tokens held in the Token store. A token must be known and not
 * already flagged. logout flags it. renew flags it and issues a new access and refresh pair whose
 * refresh token is stored unflagged, so each refresh token can be used only once.
 */
using ApplicationManager;
using ApplicationManager.JWTMiddleWare;
using StoreManager;
using System;

namespace IdServer
{
  public enum RenewTokenStatus
  {
    SUCCESS = 1,
    UNKNOWN_TOKEN = 2,
    BACK_LISTED_TOKEN = 3
  }

  public class TokenCtrl : IdServerBaseCtrl<Token>
  {
    public TokenCtrl ()
    {
      model = new TokenMgr();
    }

    public void logout (string _refreshToken)
    {
      Token token = model.get(_refreshToken);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, token != null, (int)ErrorId.UNKNOWN_TOKEN);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, !token.bl, (int)ErrorId.BLACK_LISTED_TOKEN);

      token.bl = true;
      model.set(token);
    }

    public void renew (JWT _current)
    {
      TokenMgr tokenMgr = new TokenMgr();
      Token token = tokenMgr.get(_current.refreshToken);
      if (token == null)
        throw new Exception(ErrorCtrl.errorMsg(sessionInfo, (int)ErrorId.UNKNOWN_TOKEN));
      if (token.bl)
        throw new Exception(ErrorCtrl.errorMsg(sessionInfo, (int)ErrorId.BLACK_LISTED_TOKEN));

      // The old token is flagged before the new pair is issued, so a second renew with the same
      // token fails the blacklist check.
      token.bl = true;
      tokenMgr.set(token);
      _current.accessToken = JWTCtrl.renew(token.id, false);
      _current.refreshToken = JWTCtrl.renew(token.id, true);

      tokenMgr.set(new Token()
      {
        id = _current.refreshToken,
        bl = false
      });

      return;
    }
  }
}
