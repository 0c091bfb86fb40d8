using UnityEngine;
using System.Collections;

public class Utils {
    private const string DELIMITER = @"\";
    /// <summary>
    /// Seeds the Unity Randomizer with a LAWL random seed
    /// </summary>
    public static void SeedRandomizer() {
        // Time.time counts seconds since startup, so 1.2345 s gives seed 12345. Calls in the same
        // frame repeat the seed.
        Random.seed = (int)(Time.time * 10000);
    }

    public static bool IsEmpty(string str) {
        // Whitespace-only strings do not count as empty here.
        return (str == null || str.Length == 0);
    }

    public static string CombineArrayListToString(System.Collections.ArrayList convertArray) {
        Assertion.Assert(convertArray != null, "Array cannot be null");

        return CombineArrayListToString(convertArray, DELIMITER);
    }

    public static string CombineArrayListToString(System.Collections.ArrayList convertArray, string delimiter) {
        Assertion.Assert(convertArray != null, "Array cannot be null");

        string combinedString = string.Empty;

        for (int i = 0; i < convertArray.Count; i++) {
            // Null elements append nothing, and no delimiter follows the last item; for example,
            // a, b, c gives a\b\c.
            combinedString += convertArray[i];

            if (i != convertArray.Count - 1) {
                combinedString += delimiter;
            }
        }

        return combinedString;
    }

    /// <summary>
    /// Builds a hashtable from key and value pairs.
    /// Take a look at the description for an example of how to use
    /// </summary>
    /// <description>
    ///     eg. Hashtable ht = Hash("a", 5, "b", "detty", "c", 0.24f)</description>
    ///
    /// <param name="args">An even number of key and value pair arguments</param>
    /// <returns>A hashtable</returns>
    public static Hashtable Hash(params object[] args) {
        Hashtable hashTable = new Hashtable(args.Length / 2);
        // An odd count returns null, and a duplicate key makes Hashtable.Add throw.
        if (args.Length % 2 != 0) {
            Assertion.Assert(false, "Hash requires an even number of arguments!");
            return null;
        } else {
            for (int i = 0; i < args.Length - 1; i += 2)
                hashTable.Add(args[i], args[i + 1]);
            return hashTable;
        }
    }
}
