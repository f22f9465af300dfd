/*
 * Base for the managers that use the master store. Each instance opens a SqlAdapter on the
 * MasterStoreConnectionString app setting and discards any session info passed to it.
 */
using ApplicationManager;
using StoreManager;
using System.Configuration;

namespace IdServer
{
  public abstract class GarvazoMasterManager<T> : ApplicationManager.BaseStoreManager<T> where T : new()
  {
    public GarvazoMasterManager()
    {
      dbAdapter = new SqlAdapter();
      dbAdapter.setConnectionString(ConfigurationManager.AppSettings["MasterStoreConnectionString"]);
    }

    override public void setSessionInfo(SessionInfo _sessionInfo)
    {
      return;
    }
  }
}
