/*
 * Spins the model on every physics step while a rotate flag is set, treating the speeds as degrees
 * per FixedUpdate. Turning right adds yspeed about Y and turning left subtracts it, while x and z
 * keep the same sign both ways. If both flags are set, right wins because it is checked first.
 */
using UnityEngine;

public class RotateModelCustomisation : MonoBehaviour
{
    [SerializeField] private float xspeed;
    [SerializeField] private float yspeed;
    [SerializeField] private float zspeed;

    private bool isRotatingRight;
    private bool isRotatingLeft;
    private void FixedUpdate()
    {
        if (isRotatingRight)
        {
            transform.Rotate(new Vector3(xspeed, yspeed, zspeed));
        }
        else if (isRotatingLeft)
        {
            transform.Rotate(new Vector3(xspeed, -yspeed, zspeed));
        }
    }

    public void StartRotateRight()
    {
        isRotatingRight = true;
    }

    public void StopRotateRight()
    {
        isRotatingRight = false;
    }
    
    public void StartRotateLeft()
    {
        isRotatingLeft = true;
    }

    public void StopRotateLeft()
    {
        isRotatingLeft = false;
    }
}
