/*
 * Draws debug shapes in the scene view as line segments through Debug.DrawLine and Debug.DrawRay,
 * for the given duration and with optional depth testing. Each method turns the default all-zero
 * color into white, so passing transparent black explicitly also gives white. Point builds on Ray,
 * RayPoint on Point, and every solid shape is a set of Line calls between computed corner or arc
 * points. Capsule also reuses Circle for its rims.
 */
using UnityEngine;

namespace SmartUnity.Debugs
{
    public static class Draw
    {
        public static void Line(Vector3 start, Vector3 end, Color color = new Color(), float duration = 0, bool depthTest = true)
        {
            color = color == new Color() ? Color.white : color;
            Debug.DrawLine(start, end, color, duration, depthTest);
        }
        
        public static void Ray(Vector3 start, Vector3 dir, Color color = new Color(), float duration = 0, bool depthTest = true)
        {
            color = color == new Color() ? Color.white : color;
            Debug.DrawRay(start, dir, color, duration, depthTest);
        }
        
        public static void RayPoint(Vector3 start, Vector3 dir, Color color = new Color(), float scale = 1, float duration = 0, bool depthTest = true)
        {
            color = color == new Color() ? Color.white : color;
            Debug.DrawRay(start, dir, color, duration, depthTest);
            Point(start, color, scale, duration, depthTest);
        }
        
        public static void Point(Vector3 position, Color color = new Color(), float scale = 1, float duration = 0, bool depthTest = true)
        {
            color = color == new Color() ? Color.white : color;
            // Three segments of length scale, one per world axis, each centred on position; with
            // scale 1 the vertical one runs from y + 0.5 down to y - 0.5.
            Ray(position + Vector3.up * (scale * 0.5f), -Vector3.up * scale, color, duration, depthTest);
            Ray(position + Vector3.right * (scale * 0.5f), -Vector3.right * scale, color, duration, depthTest);
            Ray(position + Vector3.forward * (scale * 0.5f), -Vector3.forward * scale, color, duration, depthTest);
        }
        
        public static void Cube(Vector3 center, Vector3 size, Color color = new Color(), float duration = 0, bool depthTest = true)
        {
            color = color == new Color() ? Color.white : color;
            // Corners are center plus or minus half the size on each axis: p1 to p4 go round the
            // bottom face (negative y), and p5 to p8 go round the top face in the same order. For
            // center zero and size 2 on each axis, p1 is (-1,-1,-1) and p7 is (1,1,1).
            Vector3 p1 = center + new Vector3(-size.x, -size.y, -size.z) * 0.5f;
            Vector3 p2 = center + new Vector3(size.x, -size.y, -size.z) * 0.5f;
            Vector3 p3 = center + new Vector3(size.x, -size.y, size.z) * 0.5f;
            Vector3 p4 = center + new Vector3(-size.x, -size.y, size.z) * 0.5f;
                                    
            Vector3 p5 = center + new Vector3(-size.x, size.y, -size.z) * 0.5f;
            Vector3 p6 = center + new Vector3(size.x, size.y, -size.z) * 0.5f;
            Vector3 p7 = center + new Vector3(size.x, size.y, size.z) * 0.5f;
            Vector3 p8 = center + new Vector3(-size.x, size.y, size.z) * 0.5f;
                                    
            // Four bottom edges, four top edges, then four verticals joining matching corners,
            // twelve edges in all.
            Line(p1, p2, color, duration, depthTest);
            Line(p2, p3, color, duration, depthTest);
            Line(p3, p4, color, duration, depthTest);
            Line(p4, p1, color, duration, depthTest);
                                
            Line(p5, p6, color, duration, depthTest);
            Line(p6, p7, color, duration, depthTest);
            Line(p7, p8, color, duration, depthTest);
            Line(p8, p5, color, duration, depthTest);
                                
            Line(p1, p5, color, duration, depthTest);
            Line(p2, p6, color, duration, depthTest);
            Line(p3, p7, color, duration, depthTest);
            Line(p4, p8, color, duration, depthTest);
        }
        
        public static void LocalCube(Transform transform, Vector3 size, Color color = new Color(), Vector3 center = new Vector3(), float duration = 0, bool depthTest = true)
        {
            color = color == new Color() ? Color.white : color;
            // Same corners as Cube, but center and size are in the transform's local space, so
            // TransformPoint applies its position, rotation and scale to each corner.
            Vector3 p1 = transform.TransformPoint(center + new Vector3(-size.x, -size.y, -size.z) * 0.5f) ;
            Vector3 p2 = transform.TransformPoint(center + new Vector3(size.x, -size.y, -size.z) * 0.5f);
            Vector3 p3 = transform.TransformPoint(center + new Vector3(size.x, -size.y, size.z) * 0.5f);
            Vector3 p4 = transform.TransformPoint(center + new Vector3(-size.x, -size.y, size.z) * 0.5f);
                                    
            Vector3 p5 = transform.TransformPoint(center + new Vector3(-size.x, size.y, -size.z) * 0.5f);
            Vector3 p6 = transform.TransformPoint(center + new Vector3(size.x, size.y, -size.z) * 0.5f);
            Vector3 p7 = transform.TransformPoint(center + new Vector3(size.x, size.y, size.z) * 0.5f);
            Vector3 p8 = transform.TransformPoint(center + new Vector3(-size.x, size.y, size.z) * 0.5f);
                                    
            Line(p1, p2, color, duration, depthTest);
            Line(p2, p3, color, duration, depthTest);
            Line(p3, p4, color, duration, depthTest);
            Line(p4, p1, color, duration, depthTest);
                                
            Line(p5, p6, color, duration, depthTest);
            Line(p6, p7, color, duration, depthTest);
            Line(p7, p8, color, duration, depthTest);
            Line(p8, p5, color, duration, depthTest);
                                
            Line(p1, p5, color, duration, depthTest);
            Line(p2, p6, color, duration, depthTest);
            Line(p3, p7, color, duration, depthTest);
            Line(p4, p8, color, duration, depthTest);
        }
        
        public static void LocalCube(Matrix4x4 space, Vector3 size, Color color = new Color(), Vector3 center = new Vector3(), float duration = 0, bool depthTest = true)
        {
            color = color == new Color() ? Color.white : color;
            // MultiplyPoint3x4 uses only the top three rows of space, so the matrix applies
            // translation, rotation and scale but no projection.
            Vector3 p1 = space.MultiplyPoint3x4(center + new Vector3(-size.x, -size.y, -size.z) * 0.5f) ;
            Vector3 p2 = space.MultiplyPoint3x4(center + new Vector3(size.x, -size.y, -size.z) * 0.5f);
            Vector3 p3 = space.MultiplyPoint3x4(center + new Vector3(size.x, -size.y, size.z) * 0.5f);
            Vector3 p4 = space.MultiplyPoint3x4(center + new Vector3(-size.x, -size.y, size.z) * 0.5f);
                                    
            Vector3 p5 = space.MultiplyPoint3x4(center + new Vector3(-size.x, size.y, -size.z) * 0.5f);
            Vector3 p6 = space.MultiplyPoint3x4(center + new Vector3(size.x, size.y, -size.z) * 0.5f);
            Vector3 p7 = space.MultiplyPoint3x4(center + new Vector3(size.x, size.y, size.z) * 0.5f);
            Vector3 p8 = space.MultiplyPoint3x4(center + new Vector3(-size.x, size.y, size.z) * 0.5f);
                                    
            Line(p1, p2, color, duration, depthTest);
            Line(p2, p3, color, duration, depthTest);
            Line(p3, p4, color, duration, depthTest);
            Line(p4, p1, color, duration, depthTest);
                                
            Line(p5, p6, color, duration, depthTest);
            Line(p6, p7, color, duration, depthTest);
            Line(p7, p8, color, duration, depthTest);
            Line(p8, p5, color, duration, depthTest);
                                
            Line(p1, p5, color, duration, depthTest);
            Line(p2, p6, color, duration, depthTest);
            Line(p3, p7, color, duration, depthTest);
            Line(p4, p8, color, duration, depthTest);
        }
        
        public static void Circle(Vector3 position, Vector3 up, Color color = new Color(), float radius = 1, float duration = 0, bool depthTest = true)
        {
            color = color == new Color() ? Color.white : color;
            // Both _up and _right are scaled by radius, so the matrix below places points directly
            // on a circle of that radius.
            var _up = up.normalized * radius;
            // A vector halfway between _up and its opposite, used as the second in-plane axis; the
            // cross product then gives the other one.
            var _forward = Vector3.Slerp(_up, -_up, 0.5f);
            var _right = Vector3.Cross(_up, _forward).normalized* radius;

            Matrix4x4 matrix = new Matrix4x4();

            // The single-index setter is column-major, so indices 0 to 2 fill column 0 with
            // _right, 4 to 6 fill column 1 with _up, and 8 to 10 fill column 2 with _forward.
            // Everything else stays zero, so a local point (x, y, z) maps to x*_right + y*_up +
            // z*_forward with no translation.
            matrix[0] = _right.x;
            matrix[1] = _right.y;
            matrix[2] = _right.z;

            matrix[4] = _up.x;
            matrix[5] = _up.y;
            matrix[6] = _up.z;

            matrix[8] = _forward.x;
            matrix[9] = _forward.y;
            matrix[10] = _forward.z;

            Vector3 _lastPoint = position + matrix.MultiplyPoint3x4(new Vector3(Mathf.Cos(0), 0, Mathf.Sin(0)));
            Vector3 _nextPoint = Vector3.zero;

            // 91 steps of 4 degrees cover 0 to 360 inclusive. The first segment has zero length
            // because it starts at the angle-0 point, and the last one closes the loop back there,
            // leaving 90 visible segments.
            for (int i = 0; i < 91; i++)
            {
                _nextPoint.x = Mathf.Cos((i * 4) * Mathf.Deg2Rad);
                _nextPoint.z = Mathf.Sin((i * 4) * Mathf.Deg2Rad);
                _nextPoint.y = 0;
 
                // y stays 0, so every point lies in the plane of _right and _forward,
                // perpendicular to up.
                _nextPoint = position + matrix.MultiplyPoint3x4(_nextPoint);

                Line(_lastPoint, _nextPoint, color, duration, depthTest);
                _lastPoint = _nextPoint;
            }
        }
        
        public static void Sphere(Vector3 position, Color color = new Color(), float radius = 1, float duration = 0, bool depthTest = true)
        {
            color = color == new Color() ? Color.white : color;
            float angleStep = 10;
            // Three great circles fixed to the world axes: X in the YZ plane, Y in the XZ plane
            // and Z in the XY plane, all starting at angle 0.
            Vector3 _lastX = new Vector3(position.x, position.y + radius * Mathf.Sin(0), position.z + radius * Mathf.Cos(0));
            Vector3 _lastY = new Vector3(position.x + radius * Mathf.Cos(0), position.y, position.z + radius * Mathf.Sin(0));
            Vector3 _lastZ = new Vector3(position.x + radius * Mathf.Cos(0), position.y + radius * Mathf.Sin(0), position.z);

            // i runs from 1 to 36, so with 10-degree steps each circle gets 36 segments and closes
            // at 360 degrees.
            for (int i = 1; i < 37; i++)
            {
                Vector3 _nextX = new Vector3(position.x, position.y + radius * Mathf.Sin(angleStep * i * Mathf.Deg2Rad),
                    position.z + radius * Mathf.Cos(angleStep * i * Mathf.Deg2Rad));
                Vector3 _nextY = new Vector3(position.x + radius * Mathf.Cos(angleStep * i * Mathf.Deg2Rad), position.y,
                    position.z + radius * Mathf.Sin(angleStep * i * Mathf.Deg2Rad));
                Vector3 _nextZ = new Vector3(position.x + radius * Mathf.Cos(angleStep * i * Mathf.Deg2Rad),
                    position.y + radius * Mathf.Sin(angleStep * i * Mathf.Deg2Rad), position.z);

                Line(_lastX, _nextX, color, duration, depthTest);
                Line(_lastY, _nextY, color, duration, depthTest);
                Line(_lastZ, _nextZ, color, duration, depthTest);

                _lastX = _nextX;
                _lastY = _nextY;
                _lastZ = _nextZ;
            }
        }
        
        public static void Capsule(Vector3 start, Vector3 end, float radius = 1, Color color = new Color(), float duration = 0, bool depthTest = true)
        {
            color = color == new Color() ? Color.white : color;
            // Each end is first pushed out by radius along the axis; the next line still gets the
            // same direction, because start only moved backwards along it.
            start -= (end - start).normalized * radius;
            end += (end - start).normalized * radius;
            
            var up = (end - start).normalized * radius;
            var forward = Vector3.Slerp(up, -up, .5f);
            var right = Vector3.Cross(up, forward).normalized * radius;

            var height = (start - end).magnitude;
            // height is the original length L plus 2*radius, so sideLength is L/2 and start and
            // end land back on the given points. For start (0,0,0), end (0,4,0) and radius 1: the
            // ends extend to y -1 and y 5, height is 6, sideLength is 2 and middle is at y 2, so
            // start returns to y 0 and end to y 4. If start equals end, every axis is zero and all
            // lines collapse onto one point.
            var sideLength = Mathf.Max(0, (height * .5f) - radius);
            var middle = (end + start) * .5f;
            start = middle + ((start - middle).normalized * sideLength);
            end = middle + ((end - middle).normalized * sideLength);
            
            // Radial circles
            Circle(start, up, color, radius, duration, depthTest);
            // The rim at end uses -up, which still gives a circle perpendicular to the axis.
            Circle(end, -up, color, radius, duration, depthTest);
            
            // Side lines
            Line(start + right, end + right, color, duration, depthTest);
            Line(start - right, end - right, color, duration, depthTest);

            // forward and right are both radius long and perpendicular to the axis, so these four
            // lines are the sides at quarter turns.
            Line(start + forward, end + forward, color, duration, depthTest);
            Line(start - forward, end - forward, color, duration, depthTest);
            
            // Each arc is split into 25 segments: step i joins the Slerp points at i/25 and
            // (i-1)/25, running from the rim direction at 0 to the pole at 1.
            for (var i = 1; i < 26; i++)
            {
                // Start endcap
                Line(Vector3.Slerp(right, -up, i / 25f) + start, Vector3.Slerp(right, -up, (i - 1) / 25f) + start, color, duration, depthTest);
                Line(Vector3.Slerp(-right, -up, i / 25f) + start, Vector3.Slerp(-right, -up, (i - 1) / 25f) + start, color, duration, depthTest);
                Line(Vector3.Slerp(forward, -up, i / 25f) + start, Vector3.Slerp(forward, -up, (i - 1) / 25f) + start, color, duration, depthTest);
                Line(Vector3.Slerp(-forward, -up, i / 25f) + start, Vector3.Slerp(-forward, -up, (i - 1) / 25f) + start, color, duration, depthTest);
                
                // End endcap
                Line(Vector3.Slerp(right, up, i / 25f) + end, Vector3.Slerp(right, up, (i - 1) / 25f) + end, color, duration, depthTest);
                Line(Vector3.Slerp(-right, up, i / 25f) + end, Vector3.Slerp(-right, up, (i - 1) / 25f) + end, color, duration, depthTest);
                Line(Vector3.Slerp(forward, up, i / 25f) + end, Vector3.Slerp(forward, up, (i - 1) / 25f) + end, color, duration, depthTest);
                Line(Vector3.Slerp(-forward, up, i / 25f) + end, Vector3.Slerp(-forward, up, (i - 1) / 25f) + end, color, duration, depthTest);
            }
        }
    }
}
