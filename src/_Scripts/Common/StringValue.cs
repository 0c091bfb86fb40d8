using System;

/// <description>Referrence site : <a href="http://www.codeproject.com/Tips/931460/Use-Enums-for-Strings-But-With-String-Value">[LINK] How to use String Value of Enum.</a> </description>
public class StringValue : Attribute {
    /// <summary>
    /// Set once by the constructor and read through StringEnum.GetStringValue.
    /// </summary>
    private string _value;

    public StringValue(string value) {
        _value = value;
    }

    public string Value {
        get { return _value; }
    }
}
