/*
 * Writes a message to Unity's console when its level's switch equals 1.
 */
using UnityEngine;

public class Msg {
    private static int[] messageOnOff = { 1, 1, 1 };

    public static void Log(LogLevel level, string log) {

        // The level's integer value indexes messageOnOff, so levels 0 to 2 each have their own
        // switch.
        if (messageOnOff[(int)level] == 1) {
            Debug.Log(log);
        }
    }
}
