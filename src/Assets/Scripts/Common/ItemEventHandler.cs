/*
 * Callback signature passing a GameEventType, a sender object and a Hashtable of arguments.
 */
using System;
using System.Collections;

public delegate void ItemEventHandler(GameEventType eventType, System.Object sender, Hashtable args); 
