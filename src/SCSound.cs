/*
 * Inspector-editable pairs of sound name and clip, plus a holder for a name-to-clip dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SCSound
{
    public string soundName;
    public AudioClip soundClip;
}

public class SCSoundMap
{
    public Dictionary<string, AudioClip> AllClips = null;
}
