// Stand-in internals for UnityEngine physics queries: convex shapes (point/segment/box cores with a radius),
// GJK distance, sweeps by conservative advancement and penetration by separating axes. No dynamics.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StubPhysics
{
    internal struct D3
    {
        public double x, y, z;
        public D3(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public D3(Vector3 v) { x = v.x; y = v.y; z = v.z; }
        public Vector3 V => new Vector3((float)x, (float)y, (float)z);
        public static D3 operator +(D3 a, D3 b) => new D3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static D3 operator -(D3 a, D3 b) => new D3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static D3 operator -(D3 a) => new D3(-a.x, -a.y, -a.z);
        public static D3 operator *(D3 a, double s) => new D3(a.x * s, a.y * s, a.z * s);
        public static D3 operator *(double s, D3 a) => new D3(a.x * s, a.y * s, a.z * s);
        public static double Dot(D3 a, D3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static D3 Cross(D3 a, D3 b) => new D3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public double Len2 => x * x + y * y + z * z;
        public double Len => Math.Sqrt(Len2);
        public D3 Unit { get { double l = Len; return l > 1e-15 ? this * (1.0 / l) : new D3(0, 0, 0); } }
        public static D3 Min(D3 a, D3 b) => new D3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        public static D3 Max(D3 a, D3 b) => new D3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
        public double this[int i] => i == 0 ? x : i == 1 ? y : z;
        // Rotates v by q (normalised first; a zero quaternion counts as identity).
        public static D3 Rotate(Quaternion q, D3 v)
        {
            // Unity's Quaternion * Vector3 uses q as given, so a non-unit quaternion also scales
            // or skews the vector there. This stub first divides by the norm n, which keeps only
            // the rotation; for example, q doubled in length rotates v here exactly as the unit q
            // would.
            double qx = q.x, qy = q.y, qz = q.z, qw = q.w, n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
            if (n < 1e-12) return v;
            qx /= n; qy /= n; qz /= n; qw /= n;
            var u = new D3(qx, qy, qz);
            var t = 2.0 * Cross(u, v);
            return v + qw * t + Cross(u, t);
        }
    }

    internal enum CoreKind { Point, Segment, Box }

    // A convex core (point, segment or oriented box) swept by a radius.
    internal struct Shape
    {
        public CoreKind kind;
        public D3 c, p1;          // point / box centre / segment start; segment end
        public D3 a0, a1, a2, h;  // box unit axes and half extents
        public double r;

        public static Shape Sphere(D3 c, double r) => new Shape { kind = CoreKind.Point, c = c, r = r };
        public static Shape Capsule(D3 p0, D3 p1, double r) => new Shape { kind = CoreKind.Segment, c = p0, p1 = p1, r = r };
        public static Shape Box(D3 c, D3 a0, D3 a1, D3 a2, D3 h) => new Shape { kind = CoreKind.Box, c = c, a0 = a0, a1 = a1, a2 = a2, h = h };

        // Box from a centre, a rotation and three scaled half-axis vectors (any lengths).
        public static Shape Box(D3 c, D3 e0, D3 e1, D3 e2)
        {
            double l0 = e0.Len, l1 = e1.Len, l2 = e2.Len;
            D3 u0 = l0 > 1e-15 ? e0 * (1 / l0) : new D3(1, 0, 0), u1 = l1 > 1e-15 ? e1 * (1 / l1) : new D3(0, 1, 0);
            D3 u2 = l2 > 1e-15 ? e2 * (1 / l2) : D3.Cross(u0, u1).Unit;
            return Box(c, u0, u1, u2, new D3(l0, l1, l2));
        }

        public D3 Center => kind == CoreKind.Segment ? (c + p1) * 0.5 : c;

        public D3 Support(D3 d)
        {
            switch (kind)
            {
                case CoreKind.Segment: return D3.Dot(c, d) >= D3.Dot(p1, d) ? c : p1;
                case CoreKind.Box:
                    return c + a0 * (D3.Dot(a0, d) >= 0 ? h.x : -h.x) + a1 * (D3.Dot(a1, d) >= 0 ? h.y : -h.y) + a2 * (D3.Dot(a2, d) >= 0 ? h.z : -h.z);
                default: return c;
            }
        }

        public Shape Moved(D3 off) { var s = this; s.c = c + off; s.p1 = p1 + off; return s; }

        public Bounds ToBounds()
        {
            Aabb(out var min, out var max);
            return new Bounds(((min + max) * 0.5).V, (max - min).V);
        }

        public void Aabb(out D3 min, out D3 max)
        {
            D3 e;
            switch (kind)
            {
                case CoreKind.Segment: min = D3.Min(c, p1); max = D3.Max(c, p1); break;
                case CoreKind.Box:
                    e = new D3(Math.Abs(a0.x) * h.x + Math.Abs(a1.x) * h.y + Math.Abs(a2.x) * h.z,
                               Math.Abs(a0.y) * h.x + Math.Abs(a1.y) * h.y + Math.Abs(a2.y) * h.z,
                               Math.Abs(a0.z) * h.x + Math.Abs(a1.z) * h.y + Math.Abs(a2.z) * h.z);
                    min = c - e; max = c + e; break;
                default: min = c; max = c; break;
            }
            var rr = new D3(r, r, r);
            min -= rr; max += rr;
        }

        // Directions whose separating planes matter for penetration (box faces, segment axis).
        public void Axes(List<D3> list)
        {
            if (kind == CoreKind.Box) { list.Add(a0); list.Add(a1); list.Add(a2); }
            else if (kind == CoreKind.Segment) list.Add((p1 - c).Unit);
        }
    }

    internal static class Geometry
    {
        struct SV { public D3 w, a, b; }

        // Distance between the cores of A and B (0 when the cores touch); pa/pb are the closest points on each core.
        public static double CoreDistance(in Shape A, in Shape B, out D3 pa, out D3 pb)
        {
            var s = new SV[4];
            var lam = new double[4];
            D3 v = A.Center - B.Center;
            if (v.Len2 < 1e-24) v = new D3(1, 0, 0);
            s[0] = Sup(A, B, -v);
            lam[0] = 1; int n = 1;
            v = s[0].w;
            double vv = v.Len2;
            for (int iter = 0; iter < 64; iter++)
            {
                if (vv < 1e-24) break;
                var sv = Sup(A, B, -v);
                if (vv - D3.Dot(v, sv.w) <= 1e-12 * vv + 1e-24) break;
                bool dup = false;
                for (int i = 0; i < n; i++) if ((s[i].w - sv.w).Len2 < 1e-26) dup = true;
                if (dup) break;
                s[n++] = sv;
                n = Closest(s, lam, n);
                if (n == 4) { vv = 0; break; }
                D3 nv = new D3(0, 0, 0);
                for (int i = 0; i < n; i++) nv += s[i].w * lam[i];
                double nvv = nv.Len2;
                v = nv;
                if (nvv >= vv) { vv = nvv; break; }
                vv = nvv;
            }
            pa = new D3(0, 0, 0); pb = new D3(0, 0, 0);
            for (int i = 0; i < n; i++) { pa += s[i].a * lam[i]; pb += s[i].b * lam[i]; }
            if (n == 4) return 0;
            return vv < 1e-24 ? 0 : Math.Sqrt(vv);
        }

        static SV Sup(in Shape A, in Shape B, D3 d)
        {
            var a = A.Support(d); var b = B.Support(-d);
            return new SV { a = a, b = b, w = a - b };
        }

        // Reduces the simplex s[0..n) to the sub-simplex nearest the origin; writes barycentric weights; returns its size
        // (4 = origin inside the tetrahedron).
        static int Closest(SV[] s, double[] lam, int n)
        {
            if (n == 2) return Segment(s, lam, 0, 1);
            if (n == 3) return Triangle(s, lam, 0, 1, 2);
            // tetrahedron
            int[][] faces = { new[] { 0, 1, 2, 3 }, new[] { 0, 2, 3, 1 }, new[] { 0, 3, 1, 2 }, new[] { 1, 3, 2, 0 } };
            double best = double.MaxValue; SV[] bs = null; double[] bl = null; int bn = 0; bool anyOutside = false;
            foreach (var f in faces)
            {
                D3 a = s[f[0]].w, b = s[f[1]].w, c = s[f[2]].w, d = s[f[3]].w;
                var nrm = D3.Cross(b - a, c - a);
                double sp = D3.Dot(-a, nrm), sd = D3.Dot(d - a, nrm);
                bool outside = sd * sd < 1e-30 || sp * sd < 0;
                if (!outside) continue;
                anyOutside = true;
                var ts = new[] { s[f[0]], s[f[1]], s[f[2]], default };
                var tl = new double[4];
                int tn = Triangle(ts, tl, 0, 1, 2);
                D3 p = new D3(0, 0, 0);
                for (int i = 0; i < tn; i++) p += ts[i].w * tl[i];
                if (p.Len2 < best) { best = p.Len2; bs = ts; bl = tl; bn = tn; }
            }
            if (!anyOutside) { lam[0] = lam[1] = lam[2] = lam[3] = 0.25; return 4; }
            for (int i = 0; i < bn; i++) { s[i] = bs[i]; lam[i] = bl[i]; }
            return bn;
        }

        static int Segment(SV[] s, double[] lam, int ia, int ib)
        {
            SV A = s[ia], B = s[ib];
            var ab = B.w - A.w;
            double den = ab.Len2, t = den > 1e-30 ? -D3.Dot(A.w, ab) / den : 0;
            if (t <= 0) { s[0] = A; lam[0] = 1; return 1; }
            if (t >= 1) { s[0] = B; lam[0] = 1; return 1; }
            s[0] = A; s[1] = B; lam[0] = 1 - t; lam[1] = t; return 2;
        }

        static int Triangle(SV[] s, double[] lam, int ia, int ib, int ic)
        {
            SV A = s[ia], B = s[ib], C = s[ic];
            D3 a = A.w, b = B.w, c = C.w, ab = b - a, ac = c - a;
            double d1 = D3.Dot(ab, -a), d2 = D3.Dot(ac, -a);
            if (d1 <= 0 && d2 <= 0) { s[0] = A; lam[0] = 1; return 1; }
            double d3 = D3.Dot(ab, -b), d4 = D3.Dot(ac, -b);
            if (d3 >= 0 && d4 <= d3) { s[0] = B; lam[0] = 1; return 1; }
            double vc = d1 * d4 - d3 * d2;
            if (vc <= 0 && d1 >= 0 && d3 <= 0) { double t = d1 / (d1 - d3); s[0] = A; s[1] = B; lam[0] = 1 - t; lam[1] = t; return 2; }
            double d5 = D3.Dot(ab, -c), d6 = D3.Dot(ac, -c);
            if (d6 >= 0 && d5 <= d6) { s[0] = C; lam[0] = 1; return 1; }
            double vb = d5 * d2 - d1 * d6;
            if (vb <= 0 && d2 >= 0 && d6 <= 0) { double t = d2 / (d2 - d6); s[0] = A; s[1] = C; lam[0] = 1 - t; lam[1] = t; return 2; }
            double va = d3 * d6 - d5 * d4;
            if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0) { double t = (d4 - d3) / ((d4 - d3) + (d5 - d6)); s[0] = B; s[1] = C; lam[0] = 1 - t; lam[1] = t; return 2; }
            double sum = va + vb + vc;
            if (Math.Abs(sum) < 1e-300) return Segment(s, lam, ia, ib);
            double den = 1 / sum, v = vb * den, w = vc * den;
            s[0] = A; s[1] = B; s[2] = C; lam[0] = 1 - v - w; lam[1] = v; lam[2] = w; return 3;
        }

        public const double Touch = 1e-6;

        public static bool Overlap(in Shape A, in Shape B) => CoreDistance(A, B, out _, out _) - A.r - B.r <= Touch;

        public static bool AabbOverlap(in Shape A, in Shape B)
        {
            A.Aabb(out var amin, out var amax); B.Aabb(out var bmin, out var bmax);
            return amin.x <= bmax.x + Touch && bmin.x <= amax.x + Touch && amin.y <= bmax.y + Touch && bmin.y <= amax.y + Touch
                && amin.z <= bmax.z + Touch && bmin.z <= amax.z + Touch;
        }

        // Could A, moved along unit u by up to maxDist, reach B's bounding box? (slab test, infinite distance allowed)
        public static bool SweptAabb(in Shape A, D3 u, double maxDist, in Shape B)
        {
            A.Aabb(out var amin, out var amax); B.Aabb(out var bmin, out var bmax);
            D3 o = (amin + amax) * 0.5, e = (amax - amin) * 0.5;
            double t0 = 0, t1 = maxDist;
            for (int i = 0; i < 3; i++)
            {
                double lo = bmin[i] - e[i] - Touch, hi = bmax[i] + e[i] + Touch, oi = o[i], di = u[i];
                if (Math.Abs(di) < 1e-15) { if (oi < lo || oi > hi) return false; continue; }
                double ta = (lo - oi) / di, tb = (hi - oi) / di;
                if (ta > tb) { var tmp = ta; ta = tb; tb = tmp; }
                t0 = Math.Max(t0, ta); t1 = Math.Min(t1, tb);
                if (t0 > t1) return false;
            }
            return true;
        }

        // Moves A along unit u; first contact with B within maxDist. initial = already overlapping at the start.
        public static bool Sweep(in Shape A, D3 u, double maxDist, in Shape B, out double t, out D3 point, out D3 normal, out bool initial)
        {
            t = 0; initial = false; point = default; normal = -u;
            const double tol = 1e-5;
            double gap = double.MaxValue; D3 wa = default, n = u;
            for (int iter = 0; iter < 96; iter++)
            {
                double dist = CoreDistance(A.Moved(u * t), B, out var pa, out var pb);
                gap = dist - A.r - B.r;
                if (gap <= tol) break;
                n = (pb - pa) * (1 / dist);
                double vn = D3.Dot(u, n);
                if (vn <= 1e-12) return false;
                t += gap / vn;
                // A's witness point carried along: at contact the witness points of the touching step are unreliable
                // (the simplex may enclose the origin), so the point and normal come from the last step before it.
                wa = pa + u * (gap / vn);
                if (t > maxDist) return false;
            }
            if (gap > 1e-4) return false;
            if (t == 0 && gap <= tol) { initial = true; return true; }
            point = wa + n * A.r;
            normal = -n;
            return true;
        }

        // Direction to move A out of B and the depth; false when they do not overlap.
        public static bool Penetration(in Shape A, in Shape B, out D3 dir, out double depth)
        {
            dir = default; depth = 0;
            double dist = CoreDistance(A, B, out var pa, out var pb);
            double sum = A.r + B.r;
            if (dist - sum > Touch) return false;
            if (dist > 1e-9) { dir = (pa - pb) * (1 / dist); depth = Math.Max(0, sum - dist); return true; }
            var axes = new List<D3>();
            A.Axes(axes); int na = axes.Count; B.Axes(axes); int nb = axes.Count;
            for (int i = 0; i < na; i++) for (int j = na; j < nb; j++) axes.Add(D3.Cross(axes[i], axes[j]));
            axes.Add(A.Center - B.Center);
            axes.Add(new D3(1, 0, 0)); axes.Add(new D3(0, 1, 0)); axes.Add(new D3(0, 0, 1));
            double best = double.MaxValue;
            foreach (var ax in axes)
            {
                var L = ax.Unit;
                if (L.Len2 < 0.5) continue;
                double maxA = D3.Dot(A.Support(L), L) + A.r, minA = D3.Dot(A.Support(-L), L) - A.r;
                double maxB = D3.Dot(B.Support(L), L) + B.r, minB = D3.Dot(B.Support(-L), L) - B.r;
                double up = maxB - minA, down = maxA - minB;
                if (up < best) { best = up; dir = L; }
                if (down < best) { best = down; dir = -L; }
            }
            if (best <= 0) return false;
            depth = best;
            return true;
        }

        // Closest point on the shape's surface to p (p itself when inside).
        public static D3 ClosestPoint(in Shape S, D3 p)
        {
            double dist = CoreDistance(Shape.Sphere(p, 0), S, out _, out var pb);
            if (dist <= S.r) return p;
            return pb + (p - pb) * (S.r / dist);
        }
    }
}
