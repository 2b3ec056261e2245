/*
 * Event data carrying a solver result type and a text message.
 */
using System;

namespace BIT.Core.Domain.Slvs
{
    public class SlvsResultEventArgs : EventArgs
    {
        public SlvsResultType Result { get; set; }
        public string Message { get; set; }
    }
}
