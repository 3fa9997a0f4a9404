/*
 * A plain data holder that pairs an item key name with its sprite.
 */
using UnityEngine;


public class ItemInfo
{
    public string keyName;
    public Sprite img;
}
