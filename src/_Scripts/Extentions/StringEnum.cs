using System;
using System.Reflection;

/// <description>Referrence site : <a href="http://www.codeproject.com/Tips/931460/Use-Enums-for-Strings-But-With-String-Value">[LINK] How to use String Value of Enum.</a>. </description>
public static class StringEnum {
    /// <summary>
    /// Gets the string value of an enum.
    /// </summary>
    /// <param name="value">The enum to get the string value from.</param>
    /// <returns>The string value.</returns>
    public static string GetStringValue(Enum value) {
        // Get the type
        Type type = value.GetType();

        // Get fieldinfo for this type
        FieldInfo fieldInfo = type.GetField(value.ToString());

        // Get the stringvalue attributes
        StringValue[] attribs = fieldInfo.GetCustomAttributes(
            typeof(StringValue), false) as StringValue[];

        // Return the first if there was a match.
        return attribs.Length > 0 ? attribs[0].Value : null;
    }
}
