// Stand-in for UnityEngine.Assertions.Assert: a failed assertion logs an error, as Unity's do.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null)
        {
            if (!condition)
                Fail("Value was False", message);
        }

        public static void IsNotNull(object value, string message = null)
        {
            if (value == null || (value is Object o && o == null))
                Fail("Value was Null", message);
        }

        static void Fail(string what, string message)
        {
            Debug.LogError("Assertion failed. " + what + (message == null ? "" : "\n" + message));
        }
    }
}
