/*
 * Base controller for this service. It turns the framework's security check, rule check and
 * logging hooks into no-ops and reports service id 0. It also defines the error ids that
 * controllers pass to ErrorCtrl.
 */
using ApplicationManager;
using StoreManager;

namespace IdServer
{
  public class IdServerBaseCtrl<T> : ApplicationManager.ApplicationController<T> where T : new()
  {
    protected override int serviceId()
    {
      return 0;
    }

    override public void securityCheck(SessionInfo _sessionInfo, ApplicationManager.Structure.AccessType trxType)
    {
      return;
    }

    override protected void ruleCheck(SessionInfo _sessionInfo, T _instance, ApplicationManager.Structure.AccessType _accessType)
    {
      return;
    }

    /// <summary>
    /// Returns null when no model was assigned, which happens in controllers whose constructor sets
    /// none.
    /// </summary>
    protected virtual string masterKey(object _object)
    {
      if (model != null)
        return model.masterRef(_object);
      else
        return null;
    }

    override protected void log(object _object, ApplicationManager.Structure.TrxType trxType)
    {
      return;
    }
  }

  /// <summary>
  /// The values are cast to int and passed to ErrorCtrl as ids. Their numbers are fixed and do not
  /// follow a sequence.
  /// </summary>
  public enum ErrorId
  {
    INVALID_USERNAME_OR_PASSWORD = 103,
    INVALID_SESSION_USER_ID = 104,
    INVALID_SESSION_ACCOUNT_ID = 105,
    INACTIVE_USER_ERROR = 301,
    UNKNOWN_TOKEN = 307,
    BLACK_LISTED_TOKEN = 308,
    INVALID_EMAIL = 404,
    USER_DELETION_ONLY_SUPER_USER = 406,
    USER_DELETION_ONLY_USER = 407,
    ROW_DUPLICATE = 408,
    INVALID_EMAIL_ATTACHMENT = 413,
    EMAIL_EDIT_NOT_ALLOWED = 416,
    EMAIL_IN_USE = 417,
    INVALID_RESET_CODE = 418,
    RESET_CODE_EXPIRED = 419,
  }
}
