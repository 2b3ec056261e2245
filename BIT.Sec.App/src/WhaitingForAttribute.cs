/*
 * Field attribute holding a list of EntityType values copied from its constructor arguments;
 * passing none yields an empty list.
 */
using BIT.Sec.Domain.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIT.Sec.App
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class WhaitingForAttribute : Attribute
    {
        public List<EntityType> WhaitingElementTypes;

        public WhaitingForAttribute(params EntityType[] entityTypes)
        {
            WhaitingElementTypes = entityTypes.ToList();
        }
    }
}
