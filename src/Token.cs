/*
 * Stores refresh tokens by id with a bl flag. Sign-in stores new tokens with bl set to false, and
 * TokenCtrl sets it to true on logout or renewal, after which the token is rejected.
 */
using StoreManager;
using System;

namespace IdServer
{
  public class Token
  {
    public string id;
    public bool bl;
  }

  public class TokenMgr : GarvazoMasterManager<Token>
  {
    public TokenMgr()
    {
      dataObj = "Token";
    }

    override protected void setPrimaryKeys(object _keys)
    {
      addPrimaryKey("id", (string)_keys, true);
    }

    override protected void setPrimaryKeys(Token _object)
    {
      addPrimaryKey("id", _object.id, true);
    }

    override protected void read(Token _object)
    {
      _object.id = dbAdapter.String("id");
      _object.bl = dbAdapter.Bool("bl").Value;
    }

    override protected void setParams(Token _object)
    {
      setPrimaryKeys(_object);
      addParameter("bl", _object.bl);
    }
  }
}
