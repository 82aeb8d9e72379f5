/*
 * Small helpers: canvas-group fades as coroutines, time and string formatting, range checks and
 * remapping, a depth-first child search, and a crossfade that takes a CrossFadeSettings.
 */
using System.Collections;
using UnityEngine;

public static class Extentions
{
    /// <summary>
    /// A plain, non-extension form of the fade with no delay.
    /// </summary>
    public static IEnumerator FadeCo(CanvasGroup canvasGroup, float targetAlpha, float duration)
    {
        return canvasGroup.FadeCo(targetAlpha, duration, 0);
    }

    public static IEnumerator FadeCo(this CanvasGroup canvasGroup, float targetAlpha, float duration, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        float startAlpha = canvasGroup.alpha;
        float elapsedTime = 0;
        // Alpha is lerped from its value at the start of the fade. With a duration of 0.25 and
        // frames of 0.1 seconds, it reaches 40% and 80%, then the clamped lerp hits the target. A
        // duration of 0 or less skips the loop.
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            canvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, elapsedTime / duration);
            yield return null;
        }
        // Setting the exact target at the end covers the skipped loop and any rounding.
        canvasGroup.alpha = targetAlpha;
    }

    public static string GetTimeWithFormat(this float seconds)
    {
        int totalSeconds = Mathf.FloorToInt(seconds);
        // The value is floored to whole seconds. For example, 125.7 gives 125, shown as "02:05".
        return $"{totalSeconds / 60:00}:{totalSeconds % 60:00}";
    }

    public static bool IsBetween(this float value, float min, float max)
    {
        // Both ends are inclusive.
        return value >= min && value <= max;
    }

    public static float Remap(this float value, float fromMin, float fromMax, float toMin, float toMax)
    {
        // Not clamped. For example, 5 from 0..10 to 0..100 gives 50, and 15 gives 150. Equal
        // fromMin and fromMax divide by zero.
        return (value - fromMin) / (fromMax - fromMin) * (toMax - toMin) + toMin;
    }

    public static string Truncate(this string value, int maxLength)
    {
        if (string.IsNullOrEmpty(value) || value.Length <= maxLength) return value;
        return value.Substring(0, maxLength);
    }

    public static string SetSubString(this string value, int maxLength, string suffix)
    {
        if (string.IsNullOrEmpty(value) || value.Length <= maxLength) return value;
        // The suffix is added only when the text is cut, so the result is longer than maxLength.
        // For example, "hello" with 3 and "..." gives "hel...".
        return value.Substring(0, maxLength) + suffix;
    }

    public static Transform FindRecursive(this Transform parent, string name)
    {
        // Depth first: each child is checked before its own descendants, and the first match in
        // child order wins. The parent itself is never matched.
        foreach (Transform child in parent)
        {
            if (child.name == name) return child;

            Transform found = child.FindRecursive(name);
            if (found != null) return found;
        }
        return null;
    }

    public static void CrossFadeInFixedTime(this Animator animator, CrossFadeSettings settings)
    {
        animator.CrossFadeInFixedTime(settings.stateName, settings.transitionDuration, settings.layer, settings.timeOffset);
    }
}
