/*
 * Static checks that throw InvalidOperationException with the given message when a condition is
 * false or an object is null.
 */
using System;

internal class Assertion
{
    private Assertion() { }

    public static void Assert(bool expression, string assertErrorMessage)
    {
        if (!expression)
        {
            throw new InvalidOperationException(assertErrorMessage);
        }
    }

    public static void AssertNotNull(object pointer, string name)
    {
        Assert(pointer != null, name + " should not be null");
    }
}
