/*
 * Callback signature whose only argument is a sender of type System.Object.
 */
using System;

public delegate void UnitEventHandler(System.Object sender);
