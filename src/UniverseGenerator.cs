using System;
using System.Collections.Generic;
using UnityEngine;

/// 
///   Implement this interface for different universe generation shapes/behaviors
/// 
public abstract class UniverseGenerator : MonoBehaviour
{

    public string universe = "alpha";

    /// <summary>
    /// Arguments may come in either order. The result lies in [min, max).
    /// </summary>
    public static float Range(float min, float max, System.Random rand)
    {
        if (max < min)
        {
            float temp = min;
            min = max;
            max = temp;
        }

        float range = max - min;
        return min + (float)(range * rand.NextDouble());
    }

    /// <summary>
    /// Box-Muller transform.
    /// </summary>
    public static float NormalDistribution(float mean, float stdDeviation, System.Random random)
    {
        // Note that this method creates two normally distributed values at once so its not quite as efficient as using
        // it's not that much overhead though

        // get two numbers between 0 and 1
        float u1 = (float)(1.0 - random.NextDouble());
        // 1 - NextDouble lies in (0, 1], so Log(u1) is never taken of zero.
        float u2 = (float)(1.0 - random.NextDouble());

        // use trig to create a normal distribution for u1 (sin)
        float randStdNormal = Mathf.Sqrt(-2.0f*Mathf.Log(u1))*Mathf.Sin(2.0f*Mathf.PI*u2);

        // transform into desired distribution
        float randNormal = mean + stdDeviation*randStdNormal;

        return randNormal;
    }

    /// <summary>
    /// In-place Fisher-Yates shuffle. The same seed and list give the same order.
    /// </summary>
    public static void Shuffle<T>(List<T> list, System.Random random)
    {
        int n = list.Count;
        while (n > 1)
        {
            int k = (random.Next(0, n)%n);
            n--;
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public abstract void CreateUniverse(int seed, GameData gameData);
}
