using UnityEngine;

/// <summary>
/// Aiming helpers for leading moving targets and steering toward a heading.
/// </summary>
public static class Intercept
{
    /// <summary>
    /// Signed angle in degrees, on the ground plane, from the transform's forward to the
    /// direction; positive turns right (clockwise seen from above), e.g. +90 for transform.right.
    /// </summary>
    public static float DeltaDegrees(Transform transform, Vector3 direction)
    {
        Vector3 forward = transform.forward;
        forward.y = 0;
        direction.y = 0;
        float angle = Vector3.Angle(forward, direction);
        if (Vector3.Cross(forward, direction).y < 0)
        {
            angle = -angle;
        }
        return angle;
    }

    /// <summary>
    /// The point to aim a shot of shotSpeed at so it meets a target moving at constant velocity.
    /// Velocities are taken relative to the shooter; when no meeting is possible the target's
    /// present position is returned.
    /// </summary>
    public static Vector3 FirstOrderIntercept(Vector3 shooterPosition, Vector3 shooterVelocity, float shotSpeed,
        Vector3 targetPosition, Vector3 targetVelocity)
    {
        Vector3 relativePosition = targetPosition - shooterPosition;
        Vector3 relativeVelocity = targetVelocity - shooterVelocity;
        float t = FirstOrderInterceptTime(shotSpeed, relativePosition, relativeVelocity);
        return targetPosition + t * relativeVelocity;
    }

    /// <summary>
    /// Smallest positive time t with |relativePosition + relativeVelocity * t| = shotSpeed * t, or 0.
    /// </summary>
    static float FirstOrderInterceptTime(float shotSpeed, Vector3 relativePosition, Vector3 relativeVelocity)
    {
        float velocitySquared = relativeVelocity.sqrMagnitude;
        if (velocitySquared < 0.001f)
        {
            // A still target: the shot simply flies the distance.
            return shotSpeed > 0 ? relativePosition.magnitude / shotSpeed : 0f;
        }

        float a = velocitySquared - shotSpeed * shotSpeed;
        float b = 2f * Vector3.Dot(relativeVelocity, relativePosition);
        float c = relativePosition.sqrMagnitude;

        if (Mathf.Abs(a) < 0.001f)
        {
            // Shot and target equally fast: the quadratic becomes linear.
            float t = -c / b;
            return Mathf.Max(t, 0f);
        }

        float discriminant = b * b - 4f * a * c;
        if (discriminant > 0f)
        {
            float root = Mathf.Sqrt(discriminant);
            float t1 = (-b + root) / (2f * a);
            float t2 = (-b - root) / (2f * a);
            if (t1 > 0f)
            {
                return t2 > 0f ? Mathf.Min(t1, t2) : t1;
            }
            return Mathf.Max(t2, 0f);
        }
        if (discriminant < 0f)
        {
            // The target outruns the shot.
            return 0f;
        }
        return Mathf.Max(-b / (2f * a), 0f);
    }
}
