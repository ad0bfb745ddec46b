/*
 * Drives a player that always moves forward along its local x axis, turns with A and D, jumps with
 * the Jump button when a downward raycast finds ground, and sprints briefly with F. Update reads
 * input and sets the smoothed move amount, run state and grounded flag. FixedUpdate then moves the
 * Rigidbody by that amount in local space. After Die, both loops stop handling movement and input.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PlayerController : MonoBehaviour
{

    public float mouseSensitivityX = 250f;
    public float mouseSensitivityY = 250f;
    public float walkSpeed = 6f;
    public float jumpForce = 220;
    public float rotationSpeed = 1f;
    public float jumpCooldown = 0.005f;

    public float runDelay = 5f;
    /// <summary>
    /// Factor applied to walkSpeed while running, so the default run speed is 18.
    /// </summary>
    private float runMult = 3f;


    public LayerMask groundedMask;
    public Animator animator;

    private bool grounded;
    private Vector3 moveAmount;
    private Vector3 smoothMoveVelocity;
    private float verticalLookRotation;
    private Transform cameraTransform;
    private Rigidbody rb;
    private SphereCollider sphereCollider;
    private bool isDead;
    private bool running = false;
    private float lastRun;
    private float speed;

    void Awake()
    {
        speed = walkSpeed;
        sphereCollider = GetComponent<SphereCollider>();
        Cursor.lockState = CursorLockMode.Locked;
        cameraTransform = Camera.main.transform;
        rb = GetComponent<Rigidbody>();
        rb.freezeRotation = true;

    }

    void Update()
    {
        if (isDead == false)
        {
            // The move direction is fixed to local +x, so the player never stops. SmoothDamp eases
            // speed changes over about 0.15 seconds.
            var Horizontal = new Vector3(x: 1, y: 0, z: 0);

            Vector3 moveDir = Horizontal.normalized;
            Vector3 targetMoveAmount = moveDir * speed;
            moveAmount = Vector3.SmoothDamp(moveAmount, targetMoveAmount, ref smoothMoveVelocity, 0.15f);

            if (Input.GetButtonDown("Jump") && grounded == true)
            {
                Jump();
                running = false;
                speed = walkSpeed;
                animator.SetBool("isRunning", false);

            }

            // Boost sets running only if runDelay seconds have passed since the last run began.
            // With runDelay 5, a press 3 seconds after the last start leaves speed at walkSpeed.
            if (Input.GetKeyDown(KeyCode.F) && running == false && grounded == true)
            {
                Boost();
                if (running) speed = walkSpeed * runMult;
            }

            // Ends a run two seconds after it starts. While not running, this also resets speed to
            // walkSpeed every frame.
            if(Time.time - lastRun > 2)
            {
                animator.SetBool("isRunning", false);
                running = false;
                speed = walkSpeed;
            }

            // Cast along the player's own down, which the attractor turns toward the planet. It
            // reaches 4 units and hits only groundedMask layers.
            Ray groundedCheckRay = new Ray(transform.position, -transform.up);
            RaycastHit hit;
            float rayLength = 4f;

            if (Physics.Raycast(groundedCheckRay, out hit, rayLength, groundedMask))
            {
                grounded = true;
            }
            else
            {
                grounded = false;
            }

            // A wins when both keys are held.
            if (Input.GetKey(KeyCode.A) == true)
            {
                transform.Rotate(Vector3.up, -rotationSpeed * Time.deltaTime);
            }

            else if (Input.GetKey(KeyCode.D) == true)
            {
                transform.Rotate(Vector3.up, rotationSpeed * Time.deltaTime);
            }

        }

    }
    void FixedUpdate()
    {
        if (isDead == false)
        {
            // Converts moveAmount to world space and scales it to one step. At speed 6 with a 0.02
            // s step, that is 0.12 units.
            Vector3 localMove = transform.TransformDirection(moveAmount) * Time.fixedDeltaTime;
            rb.MovePosition(rb.position + localMove);


        }
    }
    /// <summary>
    /// Only the first call fires the Died trigger and sets isDead.
    /// </summary>
    public void Die()
    {
        if (isDead == false)
        {
            animator.SetTrigger("Died");
            isDead = true;
            Debug.Log("Player has died! Rip bozo");
        }

    }

    void Jump()
    {
        grounded = false;
        // Impulse along local up, so the jump points away from the planet.
        rb.AddForce(transform.up * jumpForce, ForceMode.Impulse);
    }

    void Boost()
    {
        if (running == false)
        {
            if (Time.time - lastRun > runDelay)
            {
                lastRun = Time.time;
                animator.SetBool("isRunning", true);
                running = true;
            }
        }
    }
}
