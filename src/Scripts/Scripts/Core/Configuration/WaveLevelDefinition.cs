/*
 * Parses one "wave" element: its name, its "attribute" children into a hashtable, and each "unit"
 * child into parallel lists of names and count strings. Each unit also gets a map of its own child
 * elements. The lists keep units in document order, and the per-unit map is keyed so repeated unit
 * names in one wave stay separate. The string constructor sets no field, leaving every collection
 * null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;

public class WaveLevelDefinition
{
	private Hashtable attributeMap;
	private string waveName;
	/// <summary>
	/// unitKey and unitCount grow together, so index i holds the name and value text of the i-th
	/// unit.
	/// </summary>
	private List<string> unitKey;		// <unit Name="str">
	private List<string> unitCount;
	private Dictionary<string, Dictionary<string, string>> childUnitMap;

	protected static string OBJECT_ELEMENT = "level";
	private static string UNIT_ELEMENT = "unit";
	private static string WAVE_ELEMENT = "wave";
	private static string ATTRIBUTE_ELEMENT = "attribute";


	public WaveLevelDefinition(string level)
	{
		
	}
	
	public WaveLevelDefinition(XmlNode node)
	{
		this.attributeMap = new Hashtable();
		this.unitKey = new List<string>();
		this.unitCount = new List<string>();
		this.childUnitMap = new Dictionary<string, Dictionary<string, string>>();

		// A missing name attribute makes GetNamedItem return null, and reading Value then throws
		// NullReferenceException.
		this.waveName = node.Attributes.GetNamedItem("name").Value;
		XmlNodeList childNodeList = node.ChildNodes;

		for (int i = 0; i < childNodeList.Count; i++)
		{
			if (UNIT_ELEMENT.Equals(childNodeList[i].Name))
			{
				this.ParseUnit(childNodeList[i]);
			}
			else if (ATTRIBUTE_ELEMENT.Equals(childNodeList[i].Name))
			{
				this.ParseAttribute(childNodeList[i]);
			}	
		}

	}

	/**
	* waveName
	*/
	public string WaveName
	{
		get{ return waveName; }
		set{ waveName = value; }
	}
	
	/**
	 * unitCount
	 */
	public List<string> UnitCount
	{
		get{ return unitCount; }
		set{ unitCount = value; }
	}
	/**
	 * unitKey
	 */
	public List<string> UnitKey
	{
		get{ return unitKey; }
		set{ unitKey = value; }
	}
	
	/**
	 * <string unitName <string, string key->value>>
	 */
	public Dictionary<string, Dictionary<string, string>> ChildUnitMap
	{
		get{ return childUnitMap; }
		set{ childUnitMap = value; }
	}

	private void ParseAttribute(XmlNode node)
	{
		Assertion.Assert(ATTRIBUTE_ELEMENT.Equals(node.Name), "The specified node must be an '" + ATTRIBUTE_ELEMENT + "' node.");
		
		XmlAttributeCollection attributes = node.Attributes;
		string key = attributes.GetNamedItem("name").Value;
		Assertion.Assert(!Utils.IsEmpty(key), "name must not be null or empty.");
		
		string val = attributes.GetNamedItem("value").Value;
		Assertion.Assert(!Utils.IsEmpty(val), "value must not be null or empty.");
		// A repeated attribute name in one wave makes Hashtable.Add throw ArgumentException.
		attributeMap.Add(key, val);
	}

	private void ParseUnit(XmlNode node)
	{
		Assertion.Assert(UNIT_ELEMENT.Equals(node.Name), "The specified node must be an '" + UNIT_ELEMENT + "' node.");

		XmlAttributeCollection attributes = node.Attributes;
		string key = attributes.GetNamedItem("name").Value;		// <unit name="str">
		Assertion.Assert(!Utils.IsEmpty(key), "name must not be null or empty.");
		string val = attributes.GetNamedItem("value").Value;	// <unit value="int">
		Assertion.Assert(!Utils.IsEmpty(val), "value must not be null or empty.");

		this.unitKey.Add (key);
		this.unitCount.Add (val);

		XmlNodeList childNodeList = node.ChildNodes;
		Dictionary<string, string> tmpMap = new Dictionary<string, string>();

		for (int i = 0; i < childNodeList.Count; i++)
		{
			// Non-element nodes such as text and comments are skipped, but i still counts them, so
			// the key prefixes follow position among all child nodes.
			if (childNodeList[i].NodeType != XmlNodeType.Element)
			{
				continue;
			}
			XmlAttributeCollection tmpAttributes = childNodeList[i].Attributes;
			string subKey = tmpAttributes.GetNamedItem("name").Value;
			string subVal = tmpAttributes.GetNamedItem("value").Value;
			// The child's position, padded to two digits, prefixes its name: a child at index 1
			// named "hp" is stored as "01hp", so two children with the same name get different
			// keys.
			tmpMap.Add(i.ToString("00")+subKey, subVal);
		}

		// The count is read after the unit was added, so units "archer", "knight", "archer" become
		// "archer001", "knight002" and "archer003", giving repeated unit names different keys.
		this.childUnitMap.Add(key+this.unitKey.Count.ToString("000"), tmpMap);
	}


	/**
	* Key and Value
	*/

	public bool HasAttribute(string name)
	{
		return attributeMap[name] != null;
	}
	
	public string SetAttributeValue(string name, string value)
	{
		// Only existing names are changed; an unknown name returns null.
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

	public void VerifyCheck()
	{
		Debug.Log("keys size " + this.GetAttributeKeys().Count);
		foreach (String key in this.GetAttributeKeys())
		{
			Debug.Log("Key = " + key + " , Value = " + this.GetAttributeValue(key));
		}
	}

}
