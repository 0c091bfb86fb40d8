/*
 * Holds one "level" element: its levelNum text and a hashtable of name/value strings read from its
 * "attribute" children. Lookups return null for missing names. The two-argument GetAttributeValue
 * turns a fallback value into invariant-culture text, so callers can parse either result the same
 * way.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml;

[Serializable()]
public class ObjectLevelDefinition
{
	private string levelNum;
	private Hashtable attributeMap;
	private static string OBJECT_ELEMENT = "level";
	private static string ATTRIBUTE_ELEMENT = "attribute";

	public ObjectLevelDefinition() { }
	
	/// <summary>
	/// This constructor and the parameterless one leave attributeMap null.
	/// </summary>
	public ObjectLevelDefinition(string level)
	{
		this.levelNum = level;
	}

	public ObjectLevelDefinition(XmlNode node)
	{
		Assertion.Assert(ObjectLevelDefinition.OBJECT_ELEMENT.Equals(node.Name), 
                                "The specified node must be an '" + ObjectLevelDefinition.OBJECT_ELEMENT + "' node.");

		// levelNum is required; child elements other than "attribute" are ignored.
		this.LevelNum = node.Attributes.GetNamedItem("levelNum").Value;
		this.attributeMap = new Hashtable();
		XmlNodeList childNodeList = node.ChildNodes;
		for (int i = 0; i < childNodeList.Count; i++)
		{
			if (ATTRIBUTE_ELEMENT.Equals(childNodeList[i].Name))
			{
				this.ParseAttribute(childNodeList[i]);
			}
		}
	}

	public string LevelNum
	{
		get
		{
			return levelNum;
		}
		set
		{
			levelNum = value;
		}
	}

	/**
	* Key and Value
	*/
	public Hashtable AttributeMap
	{
		get
		{
			return attributeMap;
		}
		set
		{
			attributeMap = value;
		}
	}

	private void ParseAttribute(XmlNode node)
	{
		Assertion.Assert(ATTRIBUTE_ELEMENT.Equals(node.Name), "The specified node must be an '" + ATTRIBUTE_ELEMENT + "' node.");

		XmlAttributeCollection attributes = node.Attributes;
		string key = attributes.GetNamedItem("name").Value;
		Assertion.Assert(!Utils.IsEmpty(key), "name must not be null or empty.");

		string val = attributes.GetNamedItem("value").Value;
		Assertion.Assert(!Utils.IsEmpty(val), "value must not be null or empty.");
		// A repeated attribute name makes Hashtable.Add throw ArgumentException.
		attributeMap.Add(key, val);
	}

	public bool HasAttribute(string name)
	{
		return attributeMap[name] != null;
	}

	public string SetAttributeValue(string name, string value)
	{
		// Only existing names are updated; an unknown name adds nothing and returns null.
		if (attributeMap[name] != null)
		{
			attributeMap[name] = value;
		}
		else
		{
			return null;
		}

		return value;
	}

	public string GetAttributeValue(string name)
	{
		string val = null;
		if (attributeMap[name] != null)
		{
			val = (string)attributeMap[name];
		}
		return val;
	}

	public ArrayList GetAttributeKeys()
	{
		return new ArrayList(attributeMap.Keys);
	}

	public object GetAttributeValue(string name, object origValue)
	{
		object returnValue;
		string val = this.GetAttributeValue(name);
		if (val != null)
		{
			returnValue = val;
		}
		else
		{
			// Example: a fallback of 1.5f becomes "1.5" regardless of the current culture, and
			// float.Parse with InvariantCulture reads it back as 1.5.
			returnValue = Convert.ToString(origValue, System.Globalization.CultureInfo.InvariantCulture);
		}
		return returnValue;
	}

	public void VerifyCheck()
	{
		Debug.Log("keys size " + this.GetAttributeKeys().Count);
		foreach (String key in this.GetAttributeKeys())
		{
			Debug.Log("Key = " + key + " , Value = " + this.GetAttributeValue(key));
		}
	}
}
