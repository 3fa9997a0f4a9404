/// <summary>
/// Serializable pair naming a quest and the error message text kept with it.
/// </summary>
[System.Serializable]
public struct FLockedLogic
{
    public string LockedByQuest;
    public string LockedErrorMessage;
}
