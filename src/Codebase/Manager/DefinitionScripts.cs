/*
 * Holds one parsed definition: its key, numeric id, string attributes, child definitions, levels
 * and waves, all read and replaced through plain properties.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class Definition
{
	private string key;
	private int id;
	private Hashtable	attributeMap;
	private Hashtable	childObjectMap;
	private ArrayList	levelArray;
	private Hashtable waveArray;

	/// <summary>
	/// Neither constructor creates the collections; they stay null until set through the
	/// properties.
	/// </summary>
	public Definition()
	{
	}

	public Definition(string key)
	{
		this.key= key;
	}

	#region property
	public int Id { get{return id;} set{id= value;} }
	public string Key { get{return key;} set{key= value;} }

	public Hashtable AttributeMap	// <string, string>
	{ 
		get{return attributeMap;}
		set{ attributeMap= value; }
	}

	public Hashtable ChildObjectMap	// <string, Definition>
	{
		get{return childObjectMap;}
		set{childObjectMap= value;}
	}

	public ArrayList LevelArray { get{return levelArray;} set{levelArray= value;} }

	public Hashtable WaveArray{ get{return waveArray;} set{waveArray= value;} } 
	#endregion

	public string GetAttributeValue(string key) {
		// A missing key yields null from the Hashtable indexer, which trips the assertion before
		// the string cast.
		Assertion.Assert( attributeMap[key] != null, "AttributeMap not contain key :" + key );
		return (string) attributeMap[key];
	}
} // Definition
