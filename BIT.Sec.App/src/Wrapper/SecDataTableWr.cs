/*
 * Wraps a SecDataTable for change tracking. Name and IsSystem go through the base class's value
 * store, and each has an original value and a changed flag. Headers and Rows become tracked
 * collections registered against the model's lists.
 */
using BIT.Core.App.Wrapper;
using BIT.Sec.Domain.Models;
using System;
using System.Linq;

namespace BIT.Sec.App.Wrapper
{
  public class SecDataTableWr : ModelWrapper<SecDataTable>
  {
    public SecDataTableWr(SecDataTable model)
      : base(model)
    {
    }

    public string Name
    {
      get { return GetValue<string>(); }
      set { SetValue(value); }
    }
    /// <summary>
    /// The original value is looked up by the literal string "Name", which has to keep matching the
    /// property name.
    /// </summary>
    public string NameOriginalValue
    {
      get { return GetOriginalValue<string>("Name"); }
    }

    public bool NameIsChanged
    {
      get { return GetIsChanged("Name"); }
    }



    public bool IsSystem
    {
      get { return GetValue<bool>(); }
      set { SetValue(value); }
    }
    public bool IsSystemOriginalValue
    {
      get { return GetOriginalValue<bool>("IsSystem"); }
    }

    public bool IsSystemIsChanged
    {
      get { return GetIsChanged("IsSystem"); }
    }

    public ChangeValueCollection<string> Headers { get; private set; }
    public ChangeTrackingCollection<SecDataRowWr> Rows { get; private set; }

    /// <summary>
    /// Headers is checked and built before Rows, and a null list in either throws
    /// ArgumentException. Each row gets its own SecDataRowWr, which in turn requires its Row list.
    /// </summary>
    protected override void InitializeCollectionProperties(SecDataTable model)
    {
      if (model.Headers == null)
        throw new ArgumentException("Коллекция 'Headers' должна быть инициализирована");
      Headers = new ChangeValueCollection<string>(model.Headers.Select(e => e));
      this.RegisterValueCollection(Headers, model.Headers);

      if (model.Rows == null)
        throw new ArgumentException("Коллекция 'Rows' должна быть инициализирована");
      Rows = new ChangeTrackingCollection<SecDataRowWr>(model.Rows.Select(e => new SecDataRowWr(e)));
      this.RegisterCollection(Rows, model.Rows);
    }
  }
}
