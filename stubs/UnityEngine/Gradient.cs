// Stand-in for UnityEngine.Gradient (plain engine stand-in; members the game calls).
using System;

namespace UnityEngine
{
    // Colour and alpha keys blended linearly; outside the first and last key the end value holds.
    // A new gradient is opaque white, as in Unity.
    [Serializable]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.Fields)]
    public class Gradient
    {
        GradientColorKey[] m_ColorKeys =
        {
            new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f)
        };

        GradientAlphaKey[] m_AlphaKeys =
        {
            new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f)
        };

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            GradientColorKey[] ck = m_ColorKeys;
            if (ck != null && ck.Length > 0)
            {
                int i = Segment(ck.Length, k => ck[k].time, time);
                if (i < 0) c = ck[0].color;
                else if (i >= ck.Length - 1) c = ck[ck.Length - 1].color;
                else c = Color.Lerp(ck[i].color, ck[i + 1].color, Fraction(ck[i].time, ck[i + 1].time, time));
            }
            float alpha = 1f;
            GradientAlphaKey[] ak = m_AlphaKeys;
            if (ak != null && ak.Length > 0)
            {
                int i = Segment(ak.Length, k => ak[k].time, time);
                if (i < 0) alpha = ak[0].alpha;
                else if (i >= ak.Length - 1) alpha = ak[ak.Length - 1].alpha;
                else alpha = Mathf.Lerp(ak[i].alpha, ak[i + 1].alpha, Fraction(ak[i].time, ak[i + 1].time, time));
            }
            c.a = alpha;
            return c;
        }

        // Index of the last key at or before time; -1 when time is before the first key.
        static int Segment(int count, Func<int, float> keyTime, float time)
        {
            int i = -1;
            while (i + 1 < count && keyTime(i + 1) <= time) i++;
            return i;
        }

        static float Fraction(float t0, float t1, float time)
        {
            return t1 > t0 ? (time - t0) / (t1 - t0) : 0f;
        }
    }
}
