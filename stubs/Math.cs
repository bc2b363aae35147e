// Stand-in for Unity (not the engine): vectors, rotations and float math. Vector and quaternion
// products hand on to System.Numerics; Unity's Euler angles turn about z, then x, then y.
using System;
using System.Globalization;
using NVector3 = System.Numerics.Vector3;
using NQuaternion = System.Numerics.Quaternion;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public float magnitude => ((NVector3)this).Length();
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : default;

        public static implicit operator NVector3(Vector3 v) => new NVector3(v.x, v.y, v.z);
        public static implicit operator Vector3(NVector3 v) => new Vector3(v.X, v.Y, v.Z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => (NVector3)a + (NVector3)b;
        public static Vector3 operator -(Vector3 a, Vector3 b) => (NVector3)a - (NVector3)b;
        public static Vector3 operator *(Vector3 v, float f) => (NVector3)v * f;
        public static Vector3 operator *(float f, Vector3 v) => (NVector3)v * f;
        public static Vector3 operator /(Vector3 v, float f) => (NVector3)v / f;

        public static float Distance(Vector3 a, Vector3 b) => NVector3.Distance(a, b);
        public static float Dot(Vector3 a, Vector3 b) => NVector3.Dot(a, b);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var toTarget = target - current;
            return toTarget.magnitude <= maxDistanceDelta ? target : current + toTarget.normalized * maxDistanceDelta;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static implicit operator NQuaternion(Quaternion q) => new NQuaternion(q.x, q.y, q.z, q.w);
        public static implicit operator Quaternion(NQuaternion q) => new Quaternion { x = q.X, y = q.Y, z = q.Z, w = q.W };

        public static Quaternion identity => NQuaternion.Identity;

        public static Quaternion Euler(float x, float y, float z) =>
            NQuaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad);

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => NQuaternion.Lerp(a, b, Math.Clamp(t, 0f, 1f));
        public static Quaternion Inverse(Quaternion rotation) => NQuaternion.Inverse(rotation);
        public static Quaternion operator *(Quaternion a, Quaternion b) => (NQuaternion)a * (NQuaternion)b;
        public static Vector3 operator *(Quaternion rotation, Vector3 point) => NVector3.Transform(point, rotation);

        /// <summary>Angles in degrees, each in 0..360, read back from the rotated axes.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                Vector3 forward = this * Vector3.forward, right = this * new Vector3(1f, 0f, 0f), up = this * new Vector3(0f, 1f, 0f);
                return new Vector3(
                    Wrap(MathF.Asin(Math.Clamp(-forward.y, -1f, 1f))),
                    Wrap(MathF.Atan2(forward.x, forward.z)),
                    Wrap(MathF.Atan2(right.y, up.y)));
            }
        }

        static float Wrap(float radians) => (radians * Mathf.Rad2Deg % 360f + 360f) % 360f;
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180f / MathF.PI;
        public const float Deg2Rad = MathF.PI / 180f;

        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Abs(float f) => Math.Abs(f);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        /// <summary>
        /// Near zero this stub accepts differences up to 1e-6, where Unity's tolerance drops to a
        /// few times float.Epsilon.
        /// </summary>
        public static bool Approximately(float a, float b) => Math.Abs(a - b) <= 1e-6f * Math.Max(1f, Math.Max(Math.Abs(a), Math.Abs(b)));
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);

        /// <summary>
        /// Critically damped smoothing toward an angle over one frame, the short way round 360: the
        /// exact step of a spring with stiffness (2 / smoothTime)^2.
        /// </summary>
        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
        {
            // Unity's SmoothDampAngle approximates the exponential with a polynomial and clamps
            // any overshoot past the target to the target. This stub uses the exact exponential
            // and lets the result overshoot.
            var offset = ((current - target) % 360f + 540f) % 360f - 180f;
            var omega = 2f / Math.Max(smoothTime, 1e-4f);
            var dt = Time.deltaTime;
            var decay = MathF.Exp(-omega * dt);
            var drift = currentVelocity + omega * offset;
            var next = (offset + drift * dt) * decay;
            currentVelocity = (currentVelocity - omega * drift * dt) * decay;
            return target + next;
        }
    }
}
