/*
 * Loads buff visual-effect prefabs from Resources by name and caches them in a shared dictionary,
 * and attaches or strips Buff components on units. AddBuff rolls against the buff's chance, finds
 * or adds the Buff component named by the data, and hands it a clone of the data. RemoveAllBuff
 * removes each Buff component's visual effects, clears its entries, resets it and then removes the
 * component.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffManager {
    
    public static Dictionary<string, GameObject> visualEffects = new Dictionary<string, GameObject>();
    
    public static GameObject GetVisualEffect(string name)
    {
        // Resources.Load returns null for a missing prefab, and that null is cached under the
        // name, so later calls return null without reloading until ReleaseVisualEffectsCache
        // clears the dictionary.
        if (!visualEffects.ContainsKey(name))
        {
            visualEffects.Add(name, Resources.Load("Prefabs/Buffs/" + name) as GameObject);
        }
        
        return visualEffects[name];
    }
    
    public static void PreloadVisualEffects()
    {
    }
    
    public static void ReleaseVisualEffectsCache()
    {
            visualEffects.Clear();       
    }
    
    public static void AddBuff(BuffData buffData, Unit target)
    {
        float random = Random.Range(0f, 1f);
        Debug.Log("Addbuff name:"+buffData.name+" buff chance: "+ buffData.chance);
        // A chance of 0 never applies the buff; a chance of 0.3 applies it when the roll falls
        // below 0.3.
        if (random < buffData.chance)
        {
            Buff buff = target.GetComponent(buffData.name) as Buff;
            
            if (buff == null)
            {
                // The buff's name is used as a component type name, so it must name a Buff
                // subclass for the cast to succeed.
                buff = target.gameObject.AddComponent(buffData.name) as Buff;
            }
            
            buff.AddBuff(buffData.Clone() as BuffData);
        }
    }
    
    public static void RemoveAllBuff(Unit target)
    {
        Buff[] buffs = target.GetComponents<Buff>();
        
        for (int i = 0; i < buffs.Length; ++i)
        {
            var bds = buffs[i].buffs.Values;
            
            foreach (BuffData bd in bds)
            {
                if (buffs[i].visualEffects.ContainsKey(bd.id))
                {
                    buffs[i].RemoveVisualEffects(bd.id);
                }
            }
            
            // Entries are cleared only after the loop above has read them to remove their visual
            // effects.
            buffs[i].buffs.Clear();
            buffs[i].ForceReset();
            Radical.RemoveComponent(target.gameObject, buffs[i].GetType());
        }
        
    }
}
