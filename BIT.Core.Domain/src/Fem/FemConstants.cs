/*
 * Holds the zero tolerance and the force indices whose sign surface calculations flip.
 */
namespace BIT.Core.Domain.Fem {
	public static class FemConstants
	{

		public static double epsilon = 0.000001;
		public static int[] StroiMechStrengthIndexChange = 
			new int[] {0, 1, 2, 3, 4, 11};
	}
}
