/*
 * Selectable map types: base, medieval or space (0 to 2).
 */
using UnityEngine;

public enum EMAP_TYPE
{
    BASE_MAP,
    MEDIEVAL_MAP,
    SPACE_MAP
}
