/*
 * Sets a new password using a reset code. The user must belong to the session's account, and the
 * stored code must match and still be within its validity time.
 */
using ApplicationManager;
using System;

namespace IdServer
{
  public class ResetPWCtrl : IdServerBaseCtrl<ResetPW>
  {
    public string reset (ResetPW _object)
    {
      IdentifierMgr identifierMgr = new IdentifierMgr();
      Identifier identifier = identifierMgr.get(_object.userName);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, identifier != null, (int)ErrorId.INVALID_EMAIL);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, identifier.accountId == sessionInfo.accountId, (int)ErrorId.INVALID_SESSION_ACCOUNT_ID);

      ResetCodeMgr codeMgr = new ResetCodeMgr();
      ResetCode resetCode = codeMgr.get(_object.userName);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, resetCode != null, (int) ErrorId.INVALID_RESET_CODE);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, resetCode.code == _object.code, (int) ErrorId.INVALID_RESET_CODE);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, resetCode.validTo > DateTime.UtcNow, (int) ErrorId.RESET_CODE_EXPIRED);

      // Moving validTo to the current time makes any later check of validTo > UtcNow fail, so each
      // code works only once. The code is expired before the new password is written.
      resetCode.validTo = DateTime.UtcNow;
      codeMgr.set(resetCode);
      identifier.password = _object.password;
      return identifierMgr.set(identifier);
    }
  }
}
