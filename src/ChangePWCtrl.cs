/*
 * Changes a password. It first checks that the user exists, belongs to the session's account, and
 * supplied a current password that matches the stored BCrypt hash.
 */
using StoreManager;

namespace IdServer
{
  public class ChangePWCtrl : IdServerBaseCtrl<ChangePW>
  {
    protected override string set(ChangePW _object)
    {
      IdentifierMgr identifierMgr = new IdentifierMgr();
      Identifier identifier = identifierMgr.get(_object.userName);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, identifier != null, (int)ErrorId.INVALID_EMAIL);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, identifier.accountId == sessionInfo.accountId, (int)ErrorId.INVALID_SESSION_ACCOUNT_ID);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, BCrypt.Net.BCrypt.Verify(_object.oldPW, identifier.password), (int)ErrorId.INVALID_USERNAME_OR_PASSWORD);

      // The new password is placed on the object as plain text; IdentifierMgr.setParams hashes it
      // with BCrypt when set writes it.
      identifier.password = _object.newPW;

      return identifierMgr.set(identifier);
    }
  }
}
