/*
 * Tool contract: rest and hand transforms, current target, in-interaction flag, and UseTool.
 */
using UnityEngine;

public interface ITool
{
    public Transform RestTr { get; }
    public Transform HandTr { get; }

    public IToolInteractble ToolInteractble { get; }

    public bool InInteraction { get; }

    public void UseTool();
}
