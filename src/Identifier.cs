/*
 * Stores login credentials keyed by user name. IdentifierMgr reads and writes the Identifier store
 * and hashes the password with BCrypt on every write. IdentifierViewMgr returns IdentifierView
 * objects instead: it reads the same row, then loads the owning account to copy its name, company
 * name and sso flag.
 */
using StoreManager;

namespace IdServer
{
  public class Identifier
  {
    public string userName;
    public string password;
    public int accountId;
    public int userId;
  }

  public class IdentifierMgr : GarvazoMasterManager<Identifier>
  {
    public IdentifierMgr()
    {
      dataObj = "Identifier";
    }

    override protected void setPrimaryKeys(object _keys)
    {
      addPrimaryKey("userName", (string)_keys, true);
    }

    override protected void setPrimaryKeys(Identifier _object)
    {
      addPrimaryKey("userName", _object.userName, true);
    }

    override protected void read(Identifier _object)
    {
      _object.userName = dbAdapter.String("userName");
      _object.password = dbAdapter.String("password");
      _object.accountId = dbAdapter.Integer("accountId").Value;
      _object.userId = dbAdapter.Integer("userId").Value;
    }

    override protected void setParams(Identifier _object)
    {
      setPrimaryKeys(_object);
      addParameter("accountId", _object.accountId);
      addParameter("userId", _object.userId);
      // Because every write hashes this field, password must hold plain text when set is called.
      // An object just returned by read holds the stored hash, not the plain password.
      addParameter("password", BCrypt.Net.BCrypt.HashPassword(_object.password));
      return;
    }
  }

  public class IdentifierView : Identifier
  {
    public string accountName;
    public string companyName;
    public bool? sso;
    public short? languageId;
  }

  public class IdentifierViewMgr : IdentifierMgr
  {
    readonly AccountMgr accountMgr;

    public IdentifierViewMgr()
    {
      accountMgr = new AccountMgr();
    }

    /// <summary>
    /// Overrides object creation so that lookups return IdentifierView. base.read fills the
    /// Identifier fields first, and the accountId it reads is then used for the account lookup.
    /// </summary>
    override protected Identifier factory()
    {
      IdentifierView identifierView = new IdentifierView();
      base.read(identifierView);

      Account account = accountMgr.get(identifierView.accountId);

      identifierView.accountName = account.accountName;
      identifierView.companyName = account.companyName;
      identifierView.sso = account.sso;
      return identifierView;
    }
  }
}
