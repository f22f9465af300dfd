// Stand-in for the maker's ApplicationManager library (session, errors, controllers, store managers),
// written from its callers in src/.
using StoreManager;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ApplicationManager
{
  public class SessionInfo
  {
    public int accountId;
    public short languageId;
  }

  public static class ErrorCtrl
  {
    public static string errorMsg(SessionInfo _sessionInfo, int _errorId)
    {
      return "Error " + _errorId;
    }

    public static void assert(SessionInfo _sessionInfo, bool _condition, int _errorId)
    {
      if (!_condition)
        throw new Exception(errorMsg(_sessionInfo, _errorId));
    }
  }

  public abstract class ApplicationController<T> where T : new()
  {
    public SessionInfo sessionInfo;
    public BaseStoreManager<T> model;
    public BaseStoreManager<T> viewModel;

    protected abstract int serviceId();
    public abstract void securityCheck(SessionInfo _sessionInfo, Structure.AccessType _accessType);
    protected abstract void ruleCheck(SessionInfo _sessionInfo, T _instance, Structure.AccessType _accessType);
    protected abstract void log(object _object, Structure.TrxType _trxType);

    protected virtual string set(T _object)
    {
      return model.set(_object);
    }

    public string set(SessionInfo _sessionInfo, T _object)
    {
      sessionInfo = _sessionInfo;
      securityCheck(_sessionInfo, Structure.AccessType.WRITE);
      ruleCheck(_sessionInfo, _object, Structure.AccessType.WRITE);
      string status = set(_object);
      log(_object, Structure.TrxType.SET);
      return status;
    }
  }

  public abstract class BaseStoreManager<T> where T : new()
  {
    public SqlAdapter dbAdapter;
    public string dataObj;
    readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

    public virtual void setSessionInfo(SessionInfo _sessionInfo)
    {
    }

    protected abstract void setPrimaryKeys(object _keys);
    protected abstract void setPrimaryKeys(T _object);
    protected abstract void read(T _object);
    protected abstract void setParams(T _object);

    protected virtual T factory()
    {
      T instance = new T();
      read(instance);
      return instance;
    }

    protected void addPrimaryKey(string _name, object _value, bool _isKey)
    {
      addParameter(_name, _value);
    }

    protected void addParameter(string _name, object _value, bool _required = true)
    {
      parameters[_name] = _value;
    }

    public T get(object _keys)
    {
      parameters.Clear();
      setPrimaryKeys(_keys);
      Filter filter = new Filter();
      foreach (KeyValuePair<string, object> key in parameters)
        filter.add(key.Key, "=", key.Value);
      return qry(filter).FirstOrDefault();
    }

    public List<T> qry()
    {
      return qry(new Filter());
    }

    public List<T> qry(Filter _filter)
    {
      return dbAdapter.query("SELECT * FROM " + dataObj + _filter.where(), _filter.values, factory);
    }

    public string set(T _object)
    {
      parameters.Clear();
      setParams(_object);
      string sql = "INSERT OR REPLACE INTO " + dataObj + " (" + string.Join(", ", parameters.Keys)
                 + ") VALUES (@" + string.Join(", @", parameters.Keys) + ")";
      return dbAdapter.execute(sql, parameters).ToString();
    }

    public string masterRef(object _object)
    {
      parameters.Clear();
      setPrimaryKeys((T)_object);
      return string.Join(",", parameters.Values);
    }
  }
}

namespace ApplicationManager.Structure
{
  public enum AccessType
  {
    WRITE
  }

  public enum TrxType
  {
    SET
  }
}
