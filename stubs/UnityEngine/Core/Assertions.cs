// Stand-in for UnityEngine.Assertions (Unity engine): the game only imports the namespace; Assert logs a
// failed assertion like Unity's default (raiseExceptions off).
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static bool raiseExceptions { get; set; }

        public static void IsTrue(bool condition)
        {
            IsTrue(condition, null);
        }

        public static void IsTrue(bool condition, string message)
        {
            if (!condition)
            {
                Fail("Value was False", message);
            }
        }

        public static void IsFalse(bool condition)
        {
            IsFalse(condition, null);
        }

        public static void IsFalse(bool condition, string message)
        {
            if (condition)
            {
                Fail("Value was True", message);
            }
        }

        public static void IsNull(object value, string message = null)
        {
            if (!IsNullLike(value))
            {
                Fail("Value was not Null", message);
            }
        }

        public static void IsNotNull(object value, string message = null)
        {
            if (IsNullLike(value))
            {
                Fail("Value was Null", message);
            }
        }

        public static void AreEqual<T>(T expected, T actual, string message = null)
        {
            if (!EqualityComparer<T>.Default.Equals(expected, actual))
            {
                Fail("Values are not equal.\nExpected: " + expected + " == " + actual, message);
            }
        }

        public static void AreNotEqual<T>(T expected, T actual, string message = null)
        {
            if (EqualityComparer<T>.Default.Equals(expected, actual))
            {
                Fail("Values are equal.\nExpected: " + expected + " != " + actual, message);
            }
        }

        private static bool IsNullLike(object value)
        {
            var unityObject = value as Object;
            return value == null || (unityObject is not null && unityObject == null);
        }

        private static void Fail(string what, string message)
        {
            string text = "Assertion failure. " + what + (string.IsNullOrEmpty(message) ? string.Empty : "\n" + message);
            if (raiseExceptions)
            {
                throw new AssertionException(what, message);
            }
            Debug.LogAssertion(text);
        }
    }

    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage)
            : base(message + (string.IsNullOrEmpty(userMessage) ? string.Empty : "\n" + userMessage))
        {
        }
    }
}
