/*
 * Shared helpers: an in-place random shuffle, a lookup of a child by name, and scene-wide lookups
 * of players, character stats and enemies by their numeric ID. The ID lookups scan every matching
 * object in the scene and return the first match or null. The list helpers use them to resolve
 * many IDs at once. IsSentByPlayer uses the player lookup to check who sent an RPC.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
public static class Utility
{
    /// <summary>
    /// Fisher–Yates shuffle. Random.Range with ints excludes the upper bound, so n + 1 picks k from
    /// 0 to n. For 3 items: n = 2 swaps index 2 with one of 0..2, then n = 1 swaps index 1 with 0
    /// or 1. Lists of 0 or 1 items are left as they are.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static GameObject FindInChildren(GameObject gameObject, string name)
    {
        // The root object is searched too; only RectTransforms are looked at, so plain Transform
        // children are never found, and by default inactive children are skipped.
        RectTransform[] componentsInChildren = gameObject.GetComponentsInChildren<RectTransform>();
        foreach (RectTransform t in componentsInChildren)
        {
            if (t.name == name)
                return t.gameObject;
        }
        return null;
    }

    public static Player FindPlayerScriptByID(int ID)
    {
        // This scans the whole scene on every call, and by default inactive objects are left out.
        Player[] players = UnityEngine.Object.FindObjectsOfType<Player>();
        foreach (Player player in players)
        {
            if(ID == player.characterStatsBaseClass.BaseClassID)
            {
                return player;
            }
        }
        return null;
    }

    // Whether a ServerRpc that names the player of this ID came from that player's client (or ran on the server itself).
    public static bool IsSentByPlayer(ServerRpcParams serverRpcParams, int ID)
    {
        ulong sender = serverRpcParams.Receive.SenderClientId;
        // RPCs from the server's own client are accepted without looking up the player.
        if (sender == NetworkManager.ServerClientId)
        {
            return true;
        }
        Player player = FindPlayerScriptByID(ID);
        return player != null && player.OwnerClientId == sender;
    }
    public static CharacterStatsBaseClass FindCharacterStatsBaseClassByID(int ID)
    {
        CharacterStatsBaseClass[] players = UnityEngine.Object.FindObjectsOfType<CharacterStatsBaseClass>();
        foreach (CharacterStatsBaseClass player in players)
        {
            if(ID == player.BaseClassID)
            {
                return player;
            }
        }
        return null;
    }

    public static Enemy FindEnemyScriptByID(int ID)
    {
        Enemy[] enemies = UnityEngine.Object.FindObjectsOfType<Enemy>();
        foreach (Enemy enemy in enemies)
        {
            if (ID == enemy.BaseClassID)
            {
                return enemy;
            }
        }
        return null;
    }

    public static void MoveGameobject(GameObject gameObject , GameObject parent)
    {
        // Setting parent directly keeps the object's world position.
        gameObject.transform.parent = parent.transform;
    }

    /// <summary>
    /// An unknown ID adds a null entry rather than being skipped, so each result index matches its
    /// input index.
    /// </summary>
    public static List<CharacterStatsBaseClass> GetBaseClassesFromIntList(List<int> ids)
    {
        List<CharacterStatsBaseClass> baseClasses = new List<CharacterStatsBaseClass>();
        foreach (int id in ids)
        {
            baseClasses.Add(FindCharacterStatsBaseClassByID(id));
        };
        return baseClasses;
    }
    public static List<CharacterStatsBaseClass> GetBaseClassesFromIntArray(int[] ids)
    {
        List<CharacterStatsBaseClass> baseClasses = new List<CharacterStatsBaseClass>();
        foreach (int id in ids)
        {
            baseClasses.Add(FindCharacterStatsBaseClassByID(id));
        };
        return baseClasses;
    }
}
