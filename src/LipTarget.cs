/*
 * Tags an object as a lip target of a given type, with start and end transforms.
 */
using UnityEngine;

public class LipTarget : MonoBehaviour
{
    public ELipTarget LipTargetType;
    public Transform start;
    public Transform end;
}
