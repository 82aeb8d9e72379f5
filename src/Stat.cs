/*
 * Defines per-player statistics that Mirror sends over the network. A Stat holds a value, the
 * roles it applies to and a set of value ranges, each tied to card content. SetStatRange copies
 * the card content of every range that contains the current value into hitRanges. The three static
 * classes provide Mirror writer and reader extensions for Stat, StatRange and StatCardContent.
 * Each Read method must take fields in the same order as its Write method writes them.
 */
using UnityEngine;
using System.Collections.Generic;
using Mirror;

[System.Serializable]
public class Stat
{
    public string name;
    public StatCardContent defaultCardContent;
    public bool isDefault;
    public bool higher;
    public float value;
    public List<ERole> roles;
    [HideInInspector]
    public List<StatCardContent> hitRanges;
    public StatRange[] interestRanges;
    public string spriteFileName;
    public bool is_count;

    /// <summary>
    /// Checks every interest range against value and adds the content of each match. Example: value
    /// 5 with ranges 0–3 and 4–10 adds only the second range's card content.
    /// </summary>
    public void SetStatRange()
    {
        if (interestRanges == null) return;
        for (int i = 0; i < interestRanges.Length; i++)
        {
            if (value.IsBetween(interestRanges[i].min, interestRanges[i].max))
                hitRanges.Add(interestRanges[i].statCardContent);
        }
    }

    /// <summary>
    /// Used by ReadStat's object initializer. Until assigned, the lists and array stay null.
    /// </summary>
    public Stat() { }

    /// <summary>
    /// Copies the roles and ranges into new collections, so later changes to the caller's list or
    /// array don't affect this stat. The StatRange objects themselves are shared. value starts at
    /// 0, and higher keeps its default of false.
    /// </summary>
    public Stat(string _name, StatCardContent _defaultCardContent, bool _isDefault, List<ERole> _roles, StatRange[] _interestRange, string _spriteFileName, bool _is_count)
    {
        name = _name;
        defaultCardContent = _defaultCardContent;
        isDefault = _isDefault;
        roles = new List<ERole>();
        roles.AddRange(_roles);
        value = 0;
        hitRanges = new List<StatCardContent>();
        interestRanges = new StatRange[_interestRange.Length];
        for (int i = 0; i < _interestRange.Length; i++)
        {
            interestRanges[i] = _interestRange[i];
        }
        spriteFileName = _spriteFileName;
        is_count = _is_count;
    }
}

[System.Serializable]
public class StatRange
{
    public float min;
    public float max;
    public StatCardContent statCardContent;
}

[System.Serializable]
public class Highlight
{
    public StatPlayerData playerData;
    public Stat stat;
}

[System.Serializable]
public class GameStats
{
    public StatPlayerData playerData;
    public List<Stat> stats = new List<Stat>();

    public void AddStat(Stat toAdd)
    {
        stats.Add(toAdd);
    }
}

public static class StatSerialize
{
    /// <summary>
    /// Mirror reads fields in order, so this sequence must match ReadStat field for field.
    /// </summary>
    public static void WriteStat(this NetworkWriter writer, Stat stat)
    {
        writer.WriteString(stat.name);
        writer.Write(stat.defaultCardContent);
        writer.WriteBool(stat.isDefault);
        writer.WriteBool(stat.higher);
        writer.WriteFloat(stat.value);
        writer.WriteList(stat.roles);
        // The list and array elements are written through the StatCardContent and StatRange
        // writers defined below.
        writer.WriteList(stat.hitRanges);
        writer.WriteArray(stat.interestRanges);
        writer.WriteString(stat.spriteFileName);
        writer.WriteBool(stat.is_count);
    }

    public static Stat ReadStat(this NetworkReader reader)
    {
        return new Stat()
        {
            name = reader.ReadString(),
            defaultCardContent = reader.Read<StatCardContent>(),
            isDefault = reader.ReadBool(),
            higher = reader.ReadBool(),
            value = reader.ReadFloat(),
            roles = reader.ReadList<ERole>(),
            hitRanges = reader.ReadList<StatCardContent>(),
            interestRanges = reader.ReadArray<StatRange>(),
            spriteFileName = reader.ReadString(),
            is_count = reader.ReadBool()
        };

    }
}

public static class StatRangeSerialize
{
    public static void WriteStatRange(this NetworkWriter writer, StatRange range)
    {
        writer.WriteFloat(range.min);
        writer.WriteFloat(range.max);
        writer.Write(range.statCardContent);
    }

    public static StatRange ReadStatRange(this NetworkReader reader)
    {
        return new StatRange()
        {
            min = reader.ReadFloat(),
            max = reader.ReadFloat(),
            statCardContent = reader.Read<StatCardContent>()
        };
    }
}
public static class StatCardContentSerialize
{
    /// <summary>
    /// Only title and categorie cross the network.
    /// </summary>
    public static void WriteStatCardContent(this NetworkWriter writer, StatCardContent content)
    {
        writer.WriteString(content.title);
        writer.WriteString(content.categorie);
    }

    public static StatCardContent ReadStatCardContent(this NetworkReader reader)
    {
        return new StatCardContent()
        {
            title = reader.ReadString(),
            categorie = reader.ReadString()
        };
    }
}
