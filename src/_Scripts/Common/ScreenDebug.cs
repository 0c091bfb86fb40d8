/*
 * Draws a toggleable on-screen panel for browsing the entries of the static screenMessage
 * dictionary. The Debug button flips trigger. While trigger is on, a one-row selection grid lists
 * the current keys, and the chosen key's text is shown in a scrolling text area. The dictionary is
 * public and static, so every instance shares it, and each construction replaces it with an empty
 * one.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenDebug : MonoBehaviour {

    public static Dictionary<string, string> screenMessage;
    private Vector2 scrollViewVector = Vector2.zero;
    private int selectionGridInt;
    private bool trigger;
    public ScreenDebug()
    {
        screenMessage = new Dictionary<string, string>();
    }

    public void OnGUI2()
    {
        Vector3 myPos = new Vector3(Screen.width/2 + 10 + 60,40,0);
        if(GUI.Button(new Rect(myPos.x,myPos.y - 20,100,20),"Debug")){
            trigger = !trigger;
        }
        if (!trigger) {
            return;
        }
        List<string> keyList = new List<string>(screenMessage.Keys);

        string[] keyStr = keyList.ToArray();
        selectionGridInt = GUI.SelectionGrid(new Rect(myPos.x,myPos.y,100,20),selectionGridInt,keyStr,keyStr.Length);
        
        // Drawing is skipped when nothing is selected or the key list has shrunk below the stored
        // index.
        if(selectionGridInt > -1 && selectionGridInt < keyStr.Length){
            scrollViewVector = GUI.BeginScrollView(new Rect(myPos.x,myPos.y+20,200,80),scrollViewVector,new Rect(0,0,400,200));
            GUI.TextArea(new Rect(0, 0, 400, 200), keyStr[selectionGridInt] + "\n=======\n"+screenMessage[keyStr[selectionGridInt]]);
            GUI.EndScrollView();
        }
    }
}
