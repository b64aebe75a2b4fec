/*
 * Carries the outcome of a card operation as a success flag, a list of payload objects and a list
 * of error messages. Both lists start empty, and addError and addData recreate a list that a
 * caller has set to null before appending.
 */
using System;
using System.Collections.Generic;

namespace Bridaza.Transmit.Utils.IcSign
{
  public class ResultType
  {
    /// <summary>
    /// Defaults to false, so a new instance reports failure until Result is set.
    /// </summary>
    private bool _result;
    /// <summary>
    /// 原始数据
    /// </summary>
    private IList<System.Object> _data;

    private IList<string> _error;
    
    /// <summary>
    /// 结果
    /// </summary>
    public bool Result
    {
      get { return _result; }
      set { _result = value; }
    }

    /// <summary>
    /// 原始数据
    /// </summary>
    public IList<System.Object> Data
    {
      get { return _data; }
      set { _data = value; }
    }

    /// <summary>
    /// 错误信息
    /// </summary>
    public IList<string> Error
    {
      get { return _error; }
      set { _error = value; }
    }

    public ResultType()
    {
      _data      = new List<System.Object>();
      _error     = new List<string>();
    }

    public void addError(string errInfo)
    {
      if (Error == null)
      {
        Error = new List<string>();
      }
      Error.Add(errInfo);
    }

    public void addData(Object info)
    {
      if (Data == null)
      {
        Data = new List<Object>();
      }
      Data.Add(info);
    }
  }
}
