// Stand-in for Unity's UnityEngine.Assertions (engine stand-in, stubs/UnityEngine): a failed assertion throws
// AssertionException (Unity's raiseExceptions, on by default), or logs it when raiseExceptions is turned off.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        readonly string userMessage;

        public AssertionException(string message, string userMessage) : base(message) { this.userMessage = userMessage; }

        public override string Message => userMessage == null ? base.Message : base.Message + "\n" + userMessage;
    }

    /// <summary>
    /// These methods run in every build here; Unity marks them Conditional on UNITY_ASSERTIONS, so
    /// calls to them, arguments included, are stripped from builds without that symbol.
    /// </summary>
    public static class Assert
    {
        public static bool raiseExceptions = true;

        static void Fail(string message, string userMessage)
        {
            if (raiseExceptions) throw new AssertionException(message, userMessage);
            Debug.LogAssertion(userMessage == null ? message : message + "\n" + userMessage);
        }

        public static void IsTrue(bool condition) => IsTrue(condition, null);

        public static void IsTrue(bool condition, string message)
        {
            if (!condition) Fail("Value was False\nExpected: True", message);
        }

        public static void IsFalse(bool condition) => IsFalse(condition, null);

        public static void IsFalse(bool condition, string message)
        {
            if (condition) Fail("Value was True\nExpected: False", message);
        }

        static bool IsNullValue(object value) => value == null || (value is Object o && o == null);

        public static void IsNull<T>(T value) where T : class => IsNull(value, null);

        public static void IsNull<T>(T value, string message) where T : class
        {
            if (!IsNullValue(value)) Fail($"Value was not Null\nExpected: Null", message);
        }

        public static void IsNull(Object value, string message = null)
        {
            if (value != null) Fail("Value was not Null\nExpected: Null", message);
        }

        public static void IsNotNull<T>(T value) where T : class => IsNotNull(value, null);

        public static void IsNotNull<T>(T value, string message) where T : class
        {
            if (IsNullValue(value)) Fail("Value was Null\nExpected: Value was not Null", message);
        }

        public static void IsNotNull(Object value, string message = null)
        {
            if (value == null) Fail("Value was Null\nExpected: Value was not Null", message);
        }

        public static void AreEqual<T>(T expected, T actual) => AreEqual(expected, actual, null);

        public static void AreEqual<T>(T expected, T actual, string message) => AreEqual(expected, actual, message, EqualityComparer<T>.Default);

        public static void AreEqual<T>(T expected, T actual, string message, IEqualityComparer<T> comparer)
        {
            if (typeof(Object).IsAssignableFrom(typeof(T)) ? (object)expected as Object != (object)actual as Object : !comparer.Equals(actual, expected))
                Fail($"Values are not equal.\nExpected: {expected} == {actual}", message);
        }

        public static void AreNotEqual<T>(T expected, T actual) => AreNotEqual(expected, actual, null);

        public static void AreNotEqual<T>(T expected, T actual, string message)
        {
            if (EqualityComparer<T>.Default.Equals(actual, expected)) Fail($"Values are equal.\nExpected: {expected} != {actual}", message);
        }

        public static void AreApproximatelyEqual(float expected, float actual) => AreApproximatelyEqual(expected, actual, null);

        public static void AreApproximatelyEqual(float expected, float actual, string message) => AreApproximatelyEqual(expected, actual, 0.00001f, message);

        public static void AreApproximatelyEqual(float expected, float actual, float tolerance) => AreApproximatelyEqual(expected, actual, tolerance, null);

        public static void AreApproximatelyEqual(float expected, float actual, float tolerance, string message)
        {
            if (Math.Abs(actual - expected) > tolerance) Fail($"Values are not close enough.\nExpected: {expected} == {actual}", message);
        }

        public static void AreNotApproximatelyEqual(float expected, float actual, float tolerance = 0.00001f, string message = null)
        {
            if (Math.Abs(actual - expected) <= tolerance) Fail($"Values are close.\nExpected: {expected} != {actual}", message);
        }
    }
}
