/*
 * Wraps a SecDataRow so that its Row list becomes a change-tracking collection of SecParamWr
 * wrappers, registered against the model's own list; a null Row list throws ArgumentException.
 */
using BIT.Core.App.Wrapper;
using BIT.Sec.Domain.Models;
using System;
using System.Linq;

namespace BIT.Sec.App.Wrapper
{
  public class SecDataRowWr : ModelWrapper<SecDataRow>
  {
    public SecDataRowWr(SecDataRow model)
      : base(model)
    {
    }
    public ChangeTrackingCollection<SecParamWr> Row { get; private set; }

    protected override void InitializeCollectionProperties(SecDataRow model)
    {
      if (model.Row == null)
        throw new ArgumentException("Коллекция 'Row' должна быть инициализирована");
      Row = new ChangeTrackingCollection<SecParamWr>(model.Row.Select(e => new SecParamWr(e)));
      this.RegisterCollection(Row, model.Row);
    }
  }
}
