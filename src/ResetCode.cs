/*
 * Stores one reset code per user name along with its expiry time. GenerateCodeCtrl writes it, and
 * MailCodeCtrl and ResetPWCtrl read it back to check the code and its expiry.
 */
using StoreManager;
using System;

namespace IdServer
{
  public class ResetCode
  {
    public string userName;
    public int code;
    public DateTime validTo;
  }

  public class ResetCodeMgr : GarvazoMasterManager<ResetCode>
  {
    public ResetCodeMgr()
    {
      dataObj = "ResetCode";
    }

    override protected void setPrimaryKeys(object _keys)
    {
      addPrimaryKey("userName", (string)_keys, true);
    }

    override protected void setPrimaryKeys(ResetCode _object)
    {
      addPrimaryKey("userName", _object.userName, true);
    }

    override protected void read(ResetCode _object)
    {
      _object.userName = dbAdapter.String("userName");
      _object.code = dbAdapter.Integer("code").Value;
      // validTo must not be null, because .Value on an empty result throws.
      _object.validTo = dbAdapter.Date("validTo").Value;
    }

    override protected void setParams(ResetCode _object)
    {
      setPrimaryKeys(_object);
      addParameter("code", _object.code);
      addParameter("validTo", _object.validTo);
      return;
    }
  }
}
