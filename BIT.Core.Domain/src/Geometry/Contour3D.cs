/*
 * Wraps a non-null list of 3D points and enumerates it in stored order; the constructor keeps the
 * given list itself.
 */
using System.Collections.Generic;

namespace BIT.Core.Domain.Geometry
{
	public class Contour3D : IContour3D
	{
		protected IList<IPoint3D> _points { get; set; }

		public Contour3D(IList<IPoint3D> points)
		{
			this._points = points ?? throw new System.ArgumentNullException();
		}

		public IEnumerator<IPoint3D> GetEnumerator()
		{
			return this._points.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this._points.GetEnumerator();
		}
	}
}
