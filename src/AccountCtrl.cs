/*
 * Reads accounts from the master store. adminQry returns every row with no filter, and get looks
 * up one account by exact name.
 */
using ApplicationManager;
using StoreManager;
using System.Collections.Generic;

namespace IdServer
{
  public class AccountCtrl : IdServerBaseCtrl<Account>
  {
    public AccountCtrl()
    {

    }

    public List<Account> adminQry ()
    {
      return new AccountMgr().qry();
    }

    public Account get (string _accountName)
    {
      StoreManager.Filter filter = new StoreManager.Filter();
      filter.add("accountName", "=", _accountName);
      List<Account> accounts = new AccountMgr().qry(filter);
      // If several rows share the name, the first row returned is used; if none match, the method
      // returns null.
      if (accounts.Count == 0)
        return null;
      else
        return accounts[0];
    }
  }
}
