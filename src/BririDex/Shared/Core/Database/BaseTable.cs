/*
 * Stores values in string properties of table objects as JSON. A derived table passes a lambda
 * naming one of its string properties, and reflection reads or writes that property on this
 * instance. Serialization errors are logged and swallowed, so callers get null or the type's
 * default instead of an exception.
 */
using System;
using System.Reflection;
using System.Linq.Expressions;

using Newtonsoft.Json;

using BririDex.Shared.Core.Diagnostics;

namespace BririDex.Shared.Core.Database
{
  /// <summary>
  /// TABLE BASE DE DONNES
  /// </summary>
  public class BaseTable
  {
    public BaseTable()
    {
    }


    protected U DeserializeField<T,U>(Expression<Func<T, string>> oPropertyExpression)
      where T : BaseTable
    {
      Logger.Trace("[BaseTable:DeserializeField]");

      // Throws InvalidCastException unless the lambda body is a plain member access such as x =>
      // x.Data whose member is a property rather than a field.
      var oMemberExpression = (MemberExpression)oPropertyExpression.Body;
      var oPropertyInfo = (PropertyInfo)oMemberExpression.Member;

      string sValue = (string)oPropertyInfo.GetValue(this, null);

      return Deserialize<U>(sValue);
    }

    protected T Deserialize<T>(string s)
    {
      // On invalid JSON the exception is logged and this default is returned, for example null for
      // a class or 0 for int.
      T t = default(T);

      try
      {
        t = JsonConvert.DeserializeObject<T>(s);
      }
      catch(Exception e)
      {
        Logger.Trace("[BaseTable:Deserialize] EXCEPTION E=" + e.ToString());
      }
      
      return t;
    }


    protected void SerializeField<T>(object oObject, Expression<Func<T, string>> oPropertyExpression)
      where T : BaseTable
    {
      Logger.Trace("[BaseTable:SerializeField]");
      string sSerialize = Serialize(oObject);

      var oMemberExpression = (MemberExpression)oPropertyExpression.Body;
      var oPropertyInfo = (PropertyInfo)oMemberExpression.Member;
      
      // If Serialize failed, null is written into the property.
      oPropertyInfo.SetValue(this, sSerialize, null);
    }

    protected string Serialize(object o)
    {
      string s = null;

      try
      {
        s = JsonConvert.SerializeObject(o);
      }
      catch (Exception e)
      {
        Logger.Trace("[BaseTable:Serialize] EXCEPTION E=" + e.ToString());
      }

      return s;
    }

    public override string ToString()
    {
      return Utilities.StringUtilities.GetProperties(this);
    }
  }
}
