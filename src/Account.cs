/*
 * Maps rows of the Accounts store to Account objects and back. AccountMgr supplies the hooks its
 * generic base calls: the accountId key used for lookups, a reader that fills each field from the
 * current row, and the parameter list used for writes.
 */
using StoreManager;

namespace IdServer
{
  public class Account
  {
    public int accountId;
    public string accountName;
    public short languageId;
    public short timeZone;
    public bool trial;
    public string companyName;
    public short status;
    public bool timeAttendance;
    public bool? sso;
  }

  public class AccountMgr : GarvazoMasterManager<Account>
  {
    public AccountMgr()
    {
      dataObj = "Accounts";
    }

    override protected void setPrimaryKeys(object _keys)
    {
      addPrimaryKey("accountId", (int)_keys, true);
    }

    override protected void setPrimaryKeys(Account _object)
    {
      addPrimaryKey("accountId", _object.accountId, true);
    }

    override protected void read(Account _object)
    {
      // Every column except sso is read through .Value, so a null in any of them throws
      // InvalidOperationException. sso stays nullable and can come back as null.
      _object.accountId = dbAdapter.Integer("accountId").Value;
      _object.languageId = dbAdapter.Short("languageId").Value;
      _object.accountName = dbAdapter.String("accountName");
      _object.companyName = dbAdapter.String("companyName");
      _object.timeZone = dbAdapter.Short("timeZone").Value;
      _object.trial = dbAdapter.Bool("trial").Value;
      _object.timeAttendance = dbAdapter.Bool("timeAttendance").Value;
      _object.status = dbAdapter.Short("status").Value;
      _object.sso = dbAdapter.Bool("sso");
    }

    override protected void setParams(Account _object)
    {
      // The key is added first through setPrimaryKeys, so every write carries accountId along with
      // the other columns.
      setPrimaryKeys(_object);
      addParameter("accountName", _object.accountName);
      addParameter("languageId", _object.languageId);
      addParameter("timeZone", _object.timeZone);
      addParameter("trial", _object.trial);
      addParameter("status", _object.status, false);
      addParameter("timeAttendance", _object.timeAttendance);
      addParameter("companyName", _object.companyName);
      addParameter("sso", _object.sso, false);
    }
  }
}
