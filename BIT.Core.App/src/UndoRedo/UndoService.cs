/*
 * Exposes one process-wide Mementor through a lazily created singleton; all instances would share
 * the static Mementor field.
 */
using System;

namespace BIT.Core.App.UndoRedo
{
    //Singleton instance
    public sealed class UndoService
    {
        private static readonly Lazy<UndoService> lazy =
         new Lazy<UndoService>(() => new UndoService());

        public static UndoService Instance => lazy.Value;

        private UndoService()
        {

        }

        private static readonly Mementor mementor = new Mementor(true);

        public Mementor Mementor => mementor;
    }
}
