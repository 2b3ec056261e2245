/*
 * Six serializable directions: translations along X, Y and Z and rotations about them, numbered
 * implicitly 0 to 5, with Russian display descriptions.
 */
using System;
using System.ComponentModel;

namespace BIT.Core.Domain.Fem
{
    [Serializable]
    public enum FemDirectionType
    {
	    [Description("Вдоль X")] 
        X,

	    [Description("Вдоль Y")]
        Y,

	    [Description("Вдоль Z")]
        Z,

	    [Description("Вокруг X")]
        XAxis,

	    [Description("Вокруг Y")]
        YAxis,

	    [Description("Вокруг Z")]
        ZAxis,

    }
}
