/*
 * Marks methods, at most once each, with an optional integer Order that stays zero under the
 * parameterless constructor.
 */
using System;

namespace BIT.Sec.App
{
    [AttributeUsage(System.AttributeTargets.Method, AllowMultiple =false)]
    public class CommandAttribute : Attribute
    {
        public int Order;

        public CommandAttribute()
        {}

        public CommandAttribute(int order)
        {
            this.Order = order;
        }
    }
}
