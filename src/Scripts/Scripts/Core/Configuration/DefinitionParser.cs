/*
 * Turns an XML "object" element into a tree of configuration data. The constructor reads the
 * element's name and optional id, then routes each child element by tag. "attribute" pairs go into
 * a hashtable, "level" entries into a list in document order, and "wave" entries into a table
 * keyed by wave name. Nested "object" elements are parsed by recursively building another parser
 * and converting it to a Definition, so a child's own subtree is complete before it is stored.
 * VerifyCheck logs the collected tree.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml;

public class DefinitionParser {
	private string name;						// object's name
	private int id;
	private Hashtable attributeMap;              // the hash table that holds the object's properties
	private Hashtable childObjectMap;            // the hash table that holds the child objects
	private ArrayList levelArray;                // the level data for the definition
	/// <summary>
	/// Keyed by each wave's WaveName, not by position; a second wave with the same name makes
	/// Hashtable.Add throw ArgumentException.
	/// </summary>
	private Hashtable waveLevelArray;            // the level data for the definition
	protected static string OBJECT_ELEMENT = "object";
	
	
	private static string ATTRIBUTE_ELEMENT = "attribute";		// Hashtable attributes
	
	public DefinitionParser() { }

	public DefinitionParser(XmlNode node) 
	{
        // The name attribute is required: GetNamedItem returns null when it is missing, so reading
        // Value fails before the assertion below runs.
        this.name = node.Attributes.GetNamedItem("name").Value;
		
		// The id is optional and becomes -1 when absent; a non-numeric id makes int.Parse throw
		// FormatException.
		if( node.Attributes.GetNamedItem("id") != null ){
			this.id = int.Parse(node.Attributes.GetNamedItem("id").Value);
		}else{
			this.id = -1;
		}
		
        Assertion.Assert(!Utils.IsEmpty(this.name), "The name of the object must not be null.");
		
        // childObjectMap is not created here but on the first nested object, so it stays null for
        // an object without children.
        this.attributeMap = new Hashtable();
		this.levelArray = new ArrayList();
		this.waveLevelArray = new Hashtable();
        XmlNodeList childNodeList = node.ChildNodes;
		// Children are dispatched by tag name; text, comments and elements with any other tag are
		// skipped.
		foreach( XmlNode n in childNodeList ){
            if (OBJECT_ELEMENT.Equals(n.Name))
            {
              	this.ParseChildObject(n);
            }
			else if (ATTRIBUTE_ELEMENT.Equals(n.Name))
			{
				this.ParseAttribute(n);
			}
			else if ("level".Equals(n.Name))
			{
				this.ParseLevel(n);
			}
			else if ("wave".Equals(n.Name))
			{
				this.ParseWaveLevel(n);
			}
        }
	}
	
	public DefinitionParser ParseObject(string xmlText)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xmlText);
	    // The document's first child node is taken as the root and must be named "object"; the
	    // method reads no state of the instance it is called on.
	    XmlNode node = doc.FirstChild;
        Assertion.Assert(OBJECT_ELEMENT.Equals(node.Name), "The root element must be '" + OBJECT_ELEMENT + "'.");
        return new DefinitionParser(node);
	}
	
	private void ParseLevel(XmlNode node)
	{
		ObjectLevelDefinition def = new ObjectLevelDefinition(node);
		this.levelArray.Add(def);
	}
	
	private void ParseWaveLevel(XmlNode node)
	{
		WaveLevelDefinition def = new WaveLevelDefinition(node);
		this.waveLevelArray.Add(def.WaveName, def);
	}
	
	private void ParseAttribute(XmlNode node)
	{
		Assertion.Assert(ATTRIBUTE_ELEMENT.Equals(node.Name), "The specified node must be an '" + ATTRIBUTE_ELEMENT + "' node.");
		
		XmlAttributeCollection attributes = node.Attributes;
		string key = attributes.GetNamedItem("name").Value;			// <attribute name="string">
		Assertion.Assert(!Utils.IsEmpty(key), "name must not be null or empty.");
		
		string val = attributes.GetNamedItem("value").Value;		// <attribute value="int">
		Assertion.Assert(!Utils.IsEmpty(val), "value must not be null or empty.");
		// Hashtable.Add throws ArgumentException when the same attribute name appears twice in one
		// object.
		attributeMap.Add(key, val);
	}
	
	private void ParseChildObject(XmlNode node)
	{
        if (this.childObjectMap == null)
        {
            this.childObjectMap = new Hashtable();
        }
		
		// The child parser handles its own attributes, levels, waves and nested objects before it
		// is converted and stored under its name; duplicate child names throw ArgumentException.
		DefinitionParser defParser = new DefinitionParser(node);
		this.childObjectMap.Add(defParser.GetName(), this.ConvertToDefinition(defParser));
	}

    protected Definition ConvertToDefinition(DefinitionParser defParser)
    {
		Definition def = new Definition();
		def.Id = defParser.GetId();
		def.Key = defParser.GetName();
		def.AttributeMap = defParser.GetAttributeMap();
		def.ChildObjectMap = defParser.ChildObjectMap();
		def.LevelArray = defParser.GetLevelArray();
		def.WaveArray = defParser.GetWaveLevelArray();
		return def;
    }
	
	public int GetId()
	{
		return this.id;
	}
	
	public string GetName()
	{
		return this.name;
	}
	
	public int GetTotalChildren()
	{
		return this.childObjectMap.Count;
	}
	
	public Hashtable GetAttributeMap()
	{
		return this.attributeMap;
	}
	
	public Hashtable GetChildObjectMap()
	{
		return this.childObjectMap;
	}
	
	/**
	 * Returns the array of <code>ObjectLevelDefinition</code> objects for this definition.
	 */
	public ArrayList GetLevelArray()
	{
		Assertion.Assert(this.levelArray != null, "Level Array was not found.");
		return this.levelArray;
	}
	
	public Hashtable GetWaveLevelArray()
	{
		Assertion.Assert(this.waveLevelArray != null, "Level Array was not found.");
		return this.waveLevelArray;
	}
	
	public ArrayList GetAttributeKeys()
	{
		// Returns a new list copied from the keys, so changing it does not alter the attribute
		// map.
		return new ArrayList(this.attributeMap.Keys);
	}
	
	public string GetAttributeValue(string name)
	{
		// A missing name yields null from the Hashtable indexer, which the assertion reports;
		// HasAttribute makes the same null test without asserting.
		string val = (string)this.attributeMap[name];
        Assertion.Assert(val != null, "Value for the specified attribute ," + name + " was not found.");
		return val;
	}
	
	public bool HasAttribute(string name)
	{
		return this.attributeMap[name] != null;
	}
	
	public Hashtable ChildObjectMap()
	{
		return this.childObjectMap;
	}
	
	public void VerifyCheck()
	{
		Debug.Log("===== level array =====");
		if( levelArray != null ){
			Debug.Log("level array size = " + levelArray.Count);
			for (int i = 0; i < levelArray.Count; i++)
			{
				ObjectLevelDefinition levelDef = levelArray[i] as ObjectLevelDefinition;
				
				Debug.Log("level array : " + i);
				levelDef.VerifyCheck();
			}
		}
		
		Debug.Log("===== attribute map =====");
		if( attributeMap != null ){
			Debug.Log("attributeMap size = " + attributeMap.Keys.Count);
			foreach (string key in attributeMap.Keys)
			{
				Debug.Log("attributemap key " + key + ", value " + attributeMap[key]);
			}
		}
		
		Debug.Log("===== child object =====");
		if( childObjectMap != null ){
			Debug.Log("childobject size = " + childObjectMap.Count);
			foreach (string
				key in childObjectMap.Keys)
			{
				Debug.Log("childobject key " + key + " verify call");
				Definition child = (Definition)childObjectMap[key];
				// Each child Definition is wrapped in a throwaway parser carrying its attribute
				// map, child map and level list, so the same logging recurses through every
				// nesting depth.
				DefinitionParser def = new DefinitionParser();
				def.attributeMap = child.AttributeMap;
				def.childObjectMap = child.ChildObjectMap;
				def.levelArray = child.LevelArray;
				def.VerifyCheck();
				Debug.Log("childobject key " + key + " verify end");
			}
		}
	}
}
