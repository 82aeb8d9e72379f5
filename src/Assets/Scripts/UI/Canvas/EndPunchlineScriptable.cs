/*
 * An asset holding guilty and not-guilty punchline texts; both lists start empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndPunchlineScriptable : ScriptableObject
{
    public List<string> guiltyPunchLines = new List<string>();
    public List<string> notGuiltyPunchLines = new List<string>();
}
