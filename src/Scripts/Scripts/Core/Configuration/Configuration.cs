/*
 * Loads a definition XML into a map by key and a list ordered by Id then key. It answers lookups
 * by key, by nested key path, by attribute values and by level number. ParseDefinitions must run
 * before any lookup, because both collections are built there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Configuration : MonoBehaviour {
	protected ConfigType configType;
	private Hashtable definitionMap;
	private List<Definition> definitionList;

	public TextAsset DefinitionXMLName { get; set; }
	public bool DefinitionsLoaded { get; set; }
	public DefinitionParser DefParser { get; private set; }

	public void ParseDefinitions() {
		Assertion.AssertNotNull(DefinitionXMLName, configType + " definition XML");
		DefParser = new DefinitionParser().ParseObject(DefinitionXMLName.text);
		definitionMap = DefParser.GetChildObjectMap() ?? new Hashtable();
		// Ordinal key order breaks Id ties the same way on every run.
		definitionList = definitionMap.Values.Cast<Definition>().OrderBy(d => d.Id).ThenBy(d => d.Key, System.StringComparer.Ordinal).ToList();
	}

	public ArrayList filterByAttributeMap(Dictionary<string, string> attributeMap) {
		// A definition matches only if every pair equals its attribute; an empty filter returns
		// all of them.
		return new ArrayList(definitionList.Where(d => attributeMap.All(pair => pair.Value.Equals(d.AttributeMap[pair.Key]))).ToList());
	}

	public Definition GetDefinitionByInternalKey(string key) {
		return (Definition) definitionMap[key];
	}

	public Definition GetDefinitionByKeyPath(ArrayList keyPath) {
		Hashtable map = definitionMap;
		Definition def = null;
		foreach (string key in keyPath) {
			Assertion.Assert(map != null && map[key] != null, "No definition at key path: " + key);
			def = (Definition) map[key];
			map = def.ChildObjectMap;
		}
		return def;
	}

	public ObjectLevelDefinition GetSpecificLevel(string key, int level) {
		foreach (ObjectLevelDefinition levelDef in GetDefinitionByInternalKey(key).LevelArray) {
			if (levelDef.LevelNum == level.ToString()) {
				return levelDef;
			}
		}
		// A level not in LevelArray gives a new definition with LevelNum "-1" and no attributes,
		// which callers can test for.
		ObjectLevelDefinition notUnlocked = new ObjectLevelDefinition("-1");
		notUnlocked.AttributeMap = new Hashtable();
		return notUnlocked;
	}
}
