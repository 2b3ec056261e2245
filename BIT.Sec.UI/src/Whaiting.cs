using BIT.Core.Domain;
using BIT.Core.Domain.Params;
using BIT.Sec.App;
using BIT.Sec.Domain.Models;
using BIT.Sec.UI.Events;
using Prism.Events;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BIT.Sec.UI
{
    /// <summary>
    /// Collects the input of a constraint, fillet or bevel mode: the mode's [WhaitingFor] list gives
    /// one slot per expected element, and each picked item fills the first empty slot of its type.
    /// Every change is published; once all slots are filled, a new empty list starts for the next input.
    /// </summary>
    public class Whaiting
    {
        private readonly IEventAggregator _ea;
        private readonly IDialogService _dialogService;
        private ProfileRegim _regim;
        private TransferParams _current;

        public Whaiting(IEventAggregator ea, IDialogService dialogService)
        {
            _ea = ea;
            _dialogService = dialogService;
            ea.GetEvent<SetProfileRegimEvent>().Subscribe(RegimChanged);
            ea.GetEvent<TransferEntitiesToWhaitingEvent>().Subscribe(EntitiesPicked);
        }

        private void RegimChanged(ProfileRegim regim)
        {
            _regim = regim;
            Start();
        }

        private void Start()
        {
            var attribute = typeof(ProfileRegim).GetField(_regim.ToString()).GetCustomAttribute<WhaitingForAttribute>();
            _current = new TransferParams
            {
                TransferElements = (attribute?.WhaitingElementTypes ?? new List<EntityType>()).Select(t => new TransferElement(t)).ToList()
            };
            _ea.GetEvent<TransferSelectedEntitiesFromWhaitingEvent>().Publish(_current);
        }

        private void EntitiesPicked(IEnumerable<IParamBase> elements)
        {
            if (_current == null || elements == null) return;
            foreach (var element in elements)
            {
                var slot = _current.TransferElements.FirstOrDefault(s => s.Element == null && (int)s.Type == element.Type);
                if (slot == null) continue;
                slot.Element = element;
                (_current.AssignedElements ??= new List<IParamBase>()).Add(element);
            }
            if (_current.AssignedElements == null) return;
            // A new list, so that a view bound to the slots shows what has been picked so far.
            _current.TransferElements = _current.TransferElements.ToList();
            _ea.GetEvent<TransferSelectedEntitiesFromWhaitingEvent>().Publish(_current);
            if (_current.GetIsFinished()) Start();
        }
    }

    /// <summary>
    /// The slots a mode waits for, and the items picked so far (null while none is).
    /// </summary>
    public class TransferParams
    {
        public List<TransferElement> TransferElements { get; set; }

        public List<IParamBase> AssignedElements { get; set; }

        /// <summary>The picked items of this type, in the order of their slots.</summary>
        public IEnumerable<IParamBase> GetElements(EntityType type)
        {
            return TransferElements.Where(e => e.Type == type && e.Element != null).Select(e => e.Element);
        }

        public bool GetIsFinished()
        {
            return TransferElements.Count > 0 && TransferElements.All(e => e.Element != null);
        }
    }

    /// <summary>
    /// One slot: the type expected and the item picked for it.
    /// </summary>
    public class TransferElement
    {
        public TransferElement(EntityType type)
        {
            Type = type;
        }

        public EntityType Type { get; }

        public IParamBase Element { get; set; }

        public override string ToString() => $"{Type.ToName()}: {Element?.Name ?? "…"}";
    }
}
