/*
 * Creates a password reset code that is valid for one hour, for a user of the session's account,
 * and saves it keyed by that user's name.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace IdServer
{
  public class GenerateCodeCtrl : IdServerBaseCtrl<PasswordControl>
  {
    public ResetCode generate (PasswordControl _object)
    {
      IdentifierMgr identifierMgr = new IdentifierMgr();
      Identifier identifier = identifierMgr.get(_object.userName);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, identifier != null, (int)ErrorId.INVALID_EMAIL);
      ApplicationManager.ErrorCtrl.assert(sessionInfo, identifier.accountId == sessionInfo.accountId, (int)ErrorId.INVALID_SESSION_ACCOUNT_ID);

      int code;
      using (RandomNumberGenerator random = RandomNumberGenerator.Create())
      {
        byte[] bytes = new byte[4];
        random.GetBytes(bytes);
        // Four random bytes form an unsigned value, and its remainder by 899999 lies in 0..899998.
        // The code therefore falls in 100000..999998 and always has six digits. For example,
        // 1,000,000 % 899999 = 100001, which gives the code 200001.
        code = 100000 + (int)(BitConverter.ToUInt32(bytes, 0) % 899999);
      }
      ResetCode resetCode = new ResetCode()
      {
        userName = _object.userName,
        validTo = DateTime.UtcNow.AddHours(1),
        code = code
      };

      new ResetCodeMgr().set(resetCode);
      return resetCode;
    }
  }
}
