/*
 * Holds a 2D contour's points and enumerates them. All access goes through the virtual
 * GetPoints/SetPoints pair, so a subclass can compute points instead of storing them. After the
 * parameterless constructor the backing list is null, and enumerating it throws until points are
 * set or the getter is overridden.
 */
using System.Collections.Generic;

namespace BIT.Core.Domain.Geometry
{
    [System.Serializable]
    public class Contour : IContour
    {
        private IList<IPoint> __points;
        protected IList<IPoint> _points
        {
            get => GetPoints();
            set => SetPoints(value);
        }
        public int Id { get; set; }

        public Contour()
        {
        }

        public Contour(IList<IPoint> points)
        {
            this.__points = points ?? throw new System.ArgumentNullException();
        }

        public IEnumerator<IPoint> GetEnumerator()
        {
            return this._points.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this._points.GetEnumerator();
        }

        protected virtual IList<IPoint> GetPoints()
        {
            return __points;
        }

        protected virtual void SetPoints(IList<IPoint> points)
        {
            __points = points;
        }
    }
}
