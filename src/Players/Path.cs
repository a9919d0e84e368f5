/*
 * Records a trail of positions. A point is stored only once it lies at least a minimum distance
 * from the last stored one, while the latest position is always kept separately as the current
 * point. Each point carries its gap to the previous point and a running total, so lookups can step
 * back by distance or find a point by absolute total. AddPoint must be called at least once before
 * the lookup and trim methods, which read the current point. UpdateSize keeps the length from the
 * first stored point to the current one in step after each change.
 */
using SmartUnity.Debugs;
using System.Collections.Generic;
using UnityEngine;

namespace Players
{
    public class Path
    {
        /// <summary>
        /// A position plus its segment length to the previous point and its running total along the
        /// path.
        /// </summary>
        public class Point
        {
            public Vector3 position = default;
            public float magnitude = default;
            public float magnitudeWithPrevious = default;

            public Point(Vector3 _position, float _magnitude, float _magnitudeWithPrevious)
            {
                position = _position;
                magnitude = _magnitude;
                magnitudeWithPrevious = _magnitudeWithPrevious;
            }
            public Point(Vector3 _position, Point _previousPoint)
            {
                position = _position;
                // Example: a previous point at total 3 and 4 units away gives
                // magnitudeWithPrevious 4 and magnitude 7.
                magnitudeWithPrevious = (_previousPoint.position - position).magnitude;
                magnitude = _previousPoint.magnitude + magnitudeWithPrevious;

            }

            // Methods.
            public static Point Lerp(Point _pointA, Point _pointB, float _factor)
            {
                // The result is chained to point A, so its totals are measured from A.
                return new Point(OptimizedLerp(_pointA.position, _pointB.position, _factor), _pointA);
            }
        }

        // Attributes.
        private List<Point> points = default;
        /// <summary>
        /// Latest position, stored or not; its magnitudeWithPrevious is the gap back to the last
        /// stored point.
        /// </summary>
        private Point pointCurrent = default;
        private float size = default;
        /// <summary>
        /// Minimum spacing for storing a point; with the default 0 every added position is stored,
        /// since distances are never negative.
        /// </summary>
        private float magnitudeSave = default;

        // Properties.
        public List<Point> Points { get => points; }
        public Point PointCurrent { get => pointCurrent; }
        public float Size { get => size; }

        // Methods.
        public Path(float _magnitudeSave = 0.0f)
        {
            points = new List<Point>();
            size = 0.0f;
            magnitudeSave = _magnitudeSave;
        }
        public void AddPoint(Vector3 _position)
        {
            if (points.Count > 0)
            {
                pointCurrent = new Point(_position, points[points.Count - 1]);

                if (pointCurrent.magnitudeWithPrevious >= magnitudeSave)
                {
                    points.Add(pointCurrent);
                    // Rebuilt after storing, so the current point has a zero gap and a total equal
                    // to the last stored point's.
                    pointCurrent = new Point(_position, points[points.Count - 1]);
                }
            }
            else
            {
                pointCurrent = new Point(_position, 0.0f, 0.0f);
                points.Add(pointCurrent);
            }

            UpdateSize();
        }
        public void RemovePointSize(float _size)
        {
            // Does nothing when asked to keep more than the current length, or when two or fewer
            // points are stored.
            if (_size > size || points.Count <= 2)
                return;

            float segmentSize = 0.0f;
            // Walks back from the newest stored point summing segments; with segments 1,1,1,1 and
            // _size 2.5, the sum passes 2.5 at i = 2, so points 0 and 1 are dropped and points 2
            // to 4 remain.
            for (int i = points.Count - 1; i > 0; i--)
            {
                segmentSize += points[i].magnitudeWithPrevious;
                if (segmentSize > _size)
                {
                    size = segmentSize;
                    points.RemoveRange(0, i);
                    // Replaces the size set above with the current point's total minus the new
                    // first point's total.
                    UpdateSize();
                    return;
                }
            }
        }
        public void RemovePointAtStart(float _before)
        {
            if (_before > size || points.Count <= 2)
                return;

            // Starts with the current gap and, unlike RemovePointSize, removes the newest stored
            // points from index i on; with gap 0.5, unit segments and _before 1.2, only the last
            // stored point goes.
            float _magnitude = pointCurrent.magnitudeWithPrevious;
            for (int i = points.Count - 1; i > 0; i--)
            {
                _magnitude += points[i].magnitudeWithPrevious;
                if (_magnitude > _before)
                {
                    size -= _magnitude;
                    points.RemoveRange(i, points.Count - i);
                    UpdateSize();
                    return;
                }
            }
        }
        private void UpdateSize()
        {
            if (points.Count > 0)
                size = pointCurrent.magnitude - points[0].magnitude;
            else
                size = 0.0f;
        }
        private static Vector3 OptimizedLerp(Vector3 _vectorA, Vector3 _vectorB, float _factor)
        {
            // Clamps the factor to 0..1, so results never overshoot either end.
            if (_factor > 1.0f)
                _factor = 1.0f;
            else if (_factor < 0.0f)
                _factor = 0.0f;

            _vectorA.x = _vectorA.x + (_vectorB.x - _vectorA.x) * _factor;
            _vectorA.y = _vectorA.y + (_vectorB.y - _vectorA.y) * _factor;
            _vectorA.z = _vectorA.z + (_vectorB.z - _vectorA.z) * _factor;
            return _vectorA;
        }

        // Returns the positions of some negative distances relative to the last position.
        public List<Vector3> GetPointsSize(List<float> _size, bool _sorted = true)
        {
            List<Vector3> positions = new List<Vector3>();
            int sizeIndex = 0;
            int sizeCount = _size.Count;
            int pointsCount = points.Count;
            if (!_sorted)
                _size.Sort();

            while (sizeCount > sizeIndex)
            {
                // Distances shorter than the current gap fall between the current point and the
                // last stored one.
                if (pointCurrent.magnitudeWithPrevious > _size[sizeIndex])
                {
                    positions.Add(OptimizedLerp(pointCurrent.position, points[pointsCount - 1].position, _size[sizeIndex] / pointCurrent.magnitudeWithPrevious));
                    sizeIndex++;
                    if (sizeIndex >= sizeCount)
                        break;
                }
                else
                {
                    float _magnitudeWithPrevious = pointCurrent.magnitudeWithPrevious;
                    float _magnitude = pointCurrent.magnitudeWithPrevious;
                    for (int i = pointsCount - 1; i > 0; i--)
                    {
                        Point _point = points[i];
                        _magnitude += _point.magnitudeWithPrevious;
                        // Serves every remaining distance that ends within this segment before
                        // moving further back.
                        while (_magnitude > _size[sizeIndex])
                        {
                            // Example: a current gap of 0.5 and a segment of 1 give _magnitude
                            // 1.5; distance 1 yields factor (1 - 0.5) / (1.5 - 0.5) = 0.5, halfway
                            // between points[i] and points[i - 1].
                            float factor = (_size[sizeIndex] - _magnitudeWithPrevious) / (_magnitude - _magnitudeWithPrevious);
                            positions.Add(OptimizedLerp(_point.position, points[i - 1].position, factor));
                            sizeIndex++;
                            if (sizeIndex >= sizeCount)
                                return positions;
                        }
                        _magnitudeWithPrevious = _magnitude;
                    }

                    // Distances past the oldest stored point get no position, so the result can be
                    // shorter than _size; an empty _size returns an empty list.
                    break;
                }
            }

            return positions;
        }

        /// <summary>
        /// Return the position of the absolute size in the path.
        /// </summary>
        public Vector3 GetPointSize(float _size)
        {
            if (pointCurrent.magnitudeWithPrevious > _size)
                return OptimizedLerp(pointCurrent.position, points[points.Count - 1].position, _size / pointCurrent.magnitudeWithPrevious);

            float _magnitudeWithPrevious = pointCurrent.magnitudeWithPrevious;
            float _magnitude = pointCurrent.magnitudeWithPrevious;
            for (int i = points.Count - 1; i > 0; i--)
            {
                Point _point = points[i];
                _magnitude += _point.magnitudeWithPrevious;
                if (_magnitude > _size)
                {
                    float factor = (_size - _magnitudeWithPrevious) / (_magnitude - _magnitudeWithPrevious);
                    return OptimizedLerp(_point.position, points[i - 1].position, factor);
                }
                _magnitudeWithPrevious = _magnitude;
            }

            // Returned when the distance reaches past the oldest stored point.
            return Vector3.zero;
        }
        /// <summary>
        /// _magnitude is an absolute running total, not a distance back from the current point;
        /// points must not be empty.
        /// </summary>
        public Point GetPointMagnitude(float _magnitude)
        {
            int pointsCount = points.Count;
            if (_magnitude >= points[0].magnitude && _magnitude < points[pointsCount - 1].magnitude)
            {
                for (int i = 1; i < pointsCount; i++)
                {
                    // The first stored point whose total passes the target; interpolating from its
                    // predecessor gives the exact spot.
                    if (points[i].magnitude > _magnitude)
                    {
                        float factor = (_magnitude - points[i - 1].magnitude) / (points[i].magnitude - points[i - 1].magnitude);
                        return Point.Lerp(points[i - 1], points[i], factor);
                    }
                }
            }
            else if (_magnitude >= points[pointsCount - 1].magnitude && _magnitude <= pointCurrent.magnitude)
            {
                // Returns the shared current point itself when it adds no gap, which avoids
                // dividing by zero.
                if (points[pointsCount - 1].magnitude == pointCurrent.magnitude)
                    return pointCurrent;
                float factor = (_magnitude - points[pointsCount - 1].magnitude) / (pointCurrent.magnitude - points[pointsCount - 1].magnitude);
                return Point.Lerp(points[pointsCount - 1], pointCurrent, factor);
            }

            // Null when the total lies before the first stored point or past the current one.
            return null;
        }


        public void Draw(Color _Color, float _scale)
        {
            // Only stored points are drawn; an unstored current position is not.
            foreach (Point point in points)
            {
                SmartUnity.Debugs.Draw.Point(point.position, _Color, _scale);
            }
        }
    }
}
