// Stand-in for the engine's AnimationCurve, Keyframe and Gradient, evaluated for real.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        /// <summary>
        /// A plain array that Evaluate reads directly, so setting one element changes the curve;
        /// Unity's keys property returns a copy, and the curve changes only when a whole array is
        /// assigned back.
        /// </summary>
        public Keyframe[] keys;

        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        // Hermite interpolation between keys; clamped outside the first and last key.
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            Keyframe last = keys[keys.Length - 1];
            if (t >= last.time) return last.value;
            int i = 0;
            while (t > keys[i + 1].time) i++;
            Keyframe a = keys[i], b = keys[i + 1];
            float dt = b.time - a.time;
            float u = (t - a.time) / dt, u2 = u * u, u3 = u2 * u;
            return (2f * u3 - 3f * u2 + 1f) * a.value + (u3 - 2f * u2 + u) * dt * a.outTangent
                + (-2f * u3 + 3f * u2) * b.value + (u3 - u2) * dt * b.inTangent;
        }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha, time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        /// <summary>
        /// Public arrays that Evaluate reads directly, unlike Unity's colorKeys and alphaKeys
        /// properties, which hand out copies.
        /// </summary>
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };


        public Color Evaluate(float t)
        {
            Color c = Color.white;
            for (int i = 0; i < colorKeys.Length; i++)
            {
                if (i == 0 && t <= colorKeys[0].time) { c = colorKeys[0].color; break; }
                if (i == colorKeys.Length - 1) { c = colorKeys[i].color; break; }
                GradientColorKey a = colorKeys[i], b = colorKeys[i + 1];
                if (t <= b.time) { c = Color.Lerp(a.color, b.color, (t - a.time) / Mathf.Max(b.time - a.time, 1e-6f)); break; }
            }
            float alpha = 1f;
            for (int i = 0; i < alphaKeys.Length; i++)
            {
                if (i == 0 && t <= alphaKeys[0].time) { alpha = alphaKeys[0].alpha; break; }
                if (i == alphaKeys.Length - 1) { alpha = alphaKeys[i].alpha; break; }
                GradientAlphaKey a = alphaKeys[i], b = alphaKeys[i + 1];
                if (t <= b.time) { alpha = Mathf.Lerp(a.alpha, b.alpha, (t - a.time) / Mathf.Max(b.time - a.time, 1e-6f)); break; }
            }
            c.a = alpha;
            return c;
        }
    }
}
