// Stand-in for the Unity engine (UnityEngine): the Quaternion struct.
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        /// <summary>
        /// AngleAxis is private here and serves only Euler, while Unity exposes
        /// Quaternion.AngleAxis as a public method.
        /// </summary>
        static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float h = angle * Mathf.Deg2Rad * 0.5f, s = Mathf.Sin(h);
            axis = axis.normalized;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, Mathf.Cos(h));
        }
        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z), t = 2f * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }
        static Quaternion Sc(Quaternion q, float s) => new Quaternion(q.x * s, q.y * s, q.z * s, q.w * s);
        static double D(Quaternion a, Quaternion b) => (double)a.x * b.x + (double)a.y * b.y + (double)a.z * b.z + (double)a.w * b.w;
        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        public static Quaternion Inverse(Quaternion q)
        {
            float n = Dot(q, q);
            return n < 1e-12f ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }
        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            Vector3 f = forward.normalized;
            if (f.sqrMagnitude < 0.5f) return identity;
            Vector3 r = Vector3.Cross(up, f);
            if (r.sqrMagnitude < 1e-8f) r = Vector3.Cross(Vector3.forward, f);
            if (r.sqrMagnitude < 1e-8f) r = Vector3.Cross(Vector3.right, f);
            r = r.normalized;
            Vector3 u = Vector3.Cross(f, r);
            float t = r.x + u.y + f.z, s;
            if (t > 0f) { s = Mathf.Sqrt(t + 1f) * 2f; return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s); }
            if (r.x > u.y && r.x > f.z) { s = Mathf.Sqrt(1f + r.x - u.y - f.z) * 2f; return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s); }
            if (u.y > f.z) { s = Mathf.Sqrt(1f + u.y - r.x - f.z) * 2f; return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s); }
            s = Mathf.Sqrt(1f + f.z - r.x - u.y) * 2f;
            return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
        }
        static Quaternion Mix(Quaternion a, Quaternion b, float wa, float wb)
        {
            Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
            float n = Mathf.Sqrt(Dot(q, q));
            return n < 1e-12f ? identity : Sc(q, 1f / n);
        }
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            return Mix(a, Dot(a, b) < 0f ? Sc(b, -1f) : b, 1f - t, t);
        }
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float d = Dot(a, b);
            if (d < 0f) { d = -d; b = Sc(b, -1f); }
            if (d > 0.9995f) return Lerp(a, b, t);
            float th = Mathf.Acos(d), sn = Mathf.Sin(th);
            return Mix(a, b, Mathf.Sin((1f - t) * th) / sn, Mathf.Sin(t * th) / sn);
        }
        static float Wrap(double rad)
        {
            double a = rad * 180.0 / Math.PI % 360.0;
            if (a < 0.0) a += 360.0;
            return a < 1e-4 || a > 360.0 - 1e-4 ? 0f : (float)a;
        }
        public Vector3 eulerAngles
        {
            get
            {
                double n = Math.Sqrt(D(this, this));
                if (n < 1e-12) return Vector3.zero;
                double qx = x / n, qy = y / n, qz = z / n, qw = w / n;
                double fx = 2 * (qx * qz + qw * qy), fy = 2 * (qy * qz - qw * qx), fz = 1 - 2 * (qx * qx + qy * qy);
                double c = Math.Sqrt(fx * fx + fz * fz), ex = Math.Atan2(-fy, c);
                if (c < 1e-7) return new Vector3(Wrap(ex), Wrap(Math.Atan2(2 * (qw * qy - qx * qz), 1 - 2 * (qy * qy + qz * qz))), 0f);
                return new Vector3(Wrap(ex), Wrap(Math.Atan2(fx, fz)), Wrap(Math.Atan2(2 * (qx * qy + qw * qz), 1 - 2 * (qx * qx + qz * qz))));
            }
            set { this = Euler(value); }
        }
    }
}
