/// <summary>
/// Serializable arguments for Animator.CrossFadeInFixedTime, passed whole through
/// Extentions.CrossFadeInFixedTime.
/// </summary>
[System.Serializable]
public struct CrossFadeSettings
{
    public string stateName;
    public float transitionDuration;
    public int layer;
    public float timeOffset;
}
