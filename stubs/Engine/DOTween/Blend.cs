// Stand-in for DOTween's value plug-ins: how a tween blends vectors, colours and rotations between start and end.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class Blend
    {
        internal static Vector3 LerpVector3(Vector3 from, Vector3 to, float t, bool snapping)
        {
            Vector3 value = new Vector3(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t), Lerp(from.z, to.z, t));
            if (snapping)
            {
                value = new Vector3((float)Math.Round(value.x), (float)Math.Round(value.y), (float)Math.Round(value.z));
            }
            return value;
        }

        internal static Vector2 LerpVector2(Vector2 from, Vector2 to, float t, bool snapping)
        {
            Vector2 value = new Vector2(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t));
            if (snapping)
            {
                value = new Vector2((float)Math.Round(value.x), (float)Math.Round(value.y));
            }
            return value;
        }

        internal static Color LerpColor(Color from, Color to, float t)
        {
            return new Color(Lerp(from.r, to.r, t), Lerp(from.g, to.g, t), Lerp(from.b, to.b, t), Lerp(from.a, to.a, t));
        }

        internal static Quaternion EulerShortest(Vector3 from, Vector3 to, float t)
        {
            return Quaternion.Euler(
                from.x + Wrap(to.x - from.x) * t,
                from.y + Wrap(to.y - from.y) * t,
                from.z + Wrap(to.z - from.z) * t);
        }

        internal static float Lerp(float from, float to, float t)
        {
            return from + (to - from) * t;
        }

        private static float Wrap(float degrees)
        {
            degrees %= 360f;
            if (degrees > 180f)
            {
                degrees -= 360f;
            }
            else if (degrees < -180f)
            {
                degrees += 360f;
            }
            return degrees;
        }
    }
}
