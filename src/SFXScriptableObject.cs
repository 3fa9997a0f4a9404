using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;


[CreateAssetMenu(menuName = "ScriptableObjects/SFXScriptableObject")]
public class SFXScriptableObject : ScriptableObject
{
    public SCSound[] allSounds;
    public Dictionary<string, AudioClip> SoundsByMap;


    public void Init()
    {
        // Rebuilt on every call, so entries from an earlier Init never remain.
        SoundsByMap = new Dictionary<string, AudioClip>();  // this is to create an empy instance everytime.  Dont need an upfront reset, since it gets scriptable object.

        for (int i = 0; i < allSounds.Length; ++i)
        {
            // Add throws on a duplicate or null soundName, so names must be unique and set.
            SoundsByMap.Add(allSounds[i].soundName, allSounds[i].soundClip);
        }
    }

    // Method to retrieve a sound effect based on its name
    public AudioClip GetSoundByName(string soundName)
    {
        // Throws if Init has not run or the name is unknown.
        return SoundsByMap[soundName];
    }
}
