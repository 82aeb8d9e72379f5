/*
 * Flies a thrown paper plane by steering its rigidbody. StartPhysics launches it along the
 * camera's view. UpdatePhysics is called each fixed step to push it with a randomly re-rolled
 * force under a speed cap and to turn the parent toward its velocity. CollisionManagement drops it
 * under gravity, freezes it after five seconds and hides the parent after ten.
 */
using UnityEngine;

public class PaperPlanePhysics : MonoBehaviour, IProjectilePhysics
{
    [SerializeField]
    private Rigidbody _rb;

    [SerializeField]
    private SkinnedMeshRenderer renderer;

    [SerializeField]
    private float forwardForce = 100f;

    /// <summary>
    /// Seconds since the steering force was last re-rolled; UpdatePhysics resets it to zero when it
    /// re-rolls.
    /// </summary>
    private float elapsedTime;
    [SerializeField]
    private Vector3 currentAppliedForce;

    [SerializeField]
    private Vector2 randomForceRange;

    [SerializeField]
    private float delayBeforeRecalculatingForce;

    public event System.Action<GameObject> onCollision;

    private void Awake()
    {
        // Starting at 90% of the delay makes the first re-roll come early: with a delay of 2, it
        // happens after about 0.2 s of updates, so the serialized starting force is used only
        // briefly.
        elapsedTime = delayBeforeRecalculatingForce * 0.9f;
    }

    public void SetRigidBody()
    {
        _rb.useGravity = false;
    }

    public void StartPhysics()
    {
        _rb.isKinematic = false;
        Vector3 cameraDir = Player.LocalPlayer.CustomPlayerCameraFPS.transform.forward;
        // VelocityChange ignores mass, so the launch speed is forwardForce times the fixed step,
        // e.g. 100 × 0.02 = 2.
        _rb.AddForce(forwardForce * cameraDir * Time.fixedDeltaTime, ForceMode.VelocityChange);
    }

    public void UpdatePhysics()
    {
        if (elapsedTime < delayBeforeRecalculatingForce)
        {
            elapsedTime += Time.fixedDeltaTime;
            _rb.AddForce(currentAppliedForce * Time.fixedDeltaTime);
            // Caps speed at the launch speed, so the steering force bends the path without pushing
            // it faster than it was thrown.
            _rb.linearVelocity = Vector3.ClampMagnitude(_rb.linearVelocity, forwardForce * Time.fixedDeltaTime);
        }
        else
        {
            // On the step that re-rolls, no force is applied and the speed is not clamped.
            elapsedTime = 0;
            RecalculateForce();
        }

        // LookRotation needs a non-zero direction, so the facing is kept while the plane is at
        // rest.
        if (_rb.linearVelocity != Vector3.zero)
        {
            transform.parent.rotation = Quaternion.LookRotation(_rb.linearVelocity);
        }
    }

    private void RecalculateForce()
    {
        int xRot = UnityEngine.Random.Range(-70, 70);
        int yRot = UnityEngine.Random.Range(-70, 70);
        int zRot = UnityEngine.Random.Range(0, 0);

        // Tilts the parent's forward direction by a random pitch and yaw; roll stays zero.
        Vector3 randomDirection = Quaternion.Euler(xRot, yRot, zRot) * transform.parent.forward;

        float xRand = UnityEngine.Random.Range(randomForceRange.x, randomForceRange.y);
        float yRand = UnityEngine.Random.Range(randomForceRange.x, randomForceRange.y);
        float zRand = UnityEngine.Random.Range(randomForceRange.x, randomForceRange.y);
        // Each axis of the tilted direction gets its own random magnitude from randomForceRange,
        // and the z part is negated.
        currentAppliedForce = new Vector3(xRand * randomDirection.x, yRand * randomDirection.y, -zRand * randomDirection.z);
    }

    public void CollisionManagement(string tag)
    {
        _rb.useGravity = true;
        Vector3 velocity = VectorMath.RemoveDotVector(VectorMath.RemoveDotVector(_rb.linearVelocity, Vector3.forward), Vector3.right);

        _rb.isKinematic = false;
        _rb.linearVelocity = velocity;
        renderer.SetBlendShapeWeight(0, 100);

        // Invoke finds these methods by name, so renaming either method silently stops its timer.
        Invoke("KillProjectile", 10);
        Invoke("SetKinematic", 5);
    }

    private void SetKinematic()
    {
        _rb.isKinematic = true;
    }

    private void KillProjectile()
    {
        transform.parent.gameObject.SetActive(false);
    }

}
