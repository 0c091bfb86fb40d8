using System.Collections.Generic;
using System.Collections;
public static class Extensions {

    /// <summary>
    /// Converts an ArrayList into a typed List.
    /// </summary>
    public static List<T> ArrayToList<T>(this ArrayList arrayList) {
        var list = new List<T>(arrayList.Count);
        // foreach casts each element to T, so a mismatched element throws InvalidCastException.
        foreach (T x in arrayList) {
            list.Add(x);
        }
        return list;
    }

    public static List<Definition> ArrayToList(this ArrayList arrayList) {
        return arrayList.ArrayToList<Definition>();
    }

    /// <summary>
    /// Returns a new object that is a deep clone of the inputted object.
    /// The inputted object needs to be decoratd with [serializable] for this to work.
    /// </summary>
#pragma warning disable SYSLIB0011
    public static T DeepClone<T>(this T source)
    {
        // obj -> binary data
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        // Every object in the graph must be marked [Serializable], or serialization throws.
        formatter.Serialize(stream, source);
        
        // binary data -> new obj
        stream.Position = 0;
        
        // Deserialize reads from the current position, which the rewind above resets to the start.
        return (T)formatter.Deserialize(stream);
    }
}
