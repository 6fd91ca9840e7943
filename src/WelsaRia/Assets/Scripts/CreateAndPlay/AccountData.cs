using System;
using System.Collections.Generic;

// The account as it is saved in the database: its characters and how many it may have
[Serializable]
public class AccountData
{
    public int CharacterSlots = 4;
    public List<string> playerNames = new List<string>();
}
