/*
 * Drives the chase camera for the player car in phases. It starts behind and above the car's spawn
 * point. Once the car passes it along z, it flies to a spot above and ahead of the car. It then
 * follows by standing on the car and backing off distance along a yaw chosen from
 * Player.angleOfCar, the car's direction and the rotation flags in defines. When defines asks for
 * it, the camera instead drifts around a ragdoll until it gets too close or too far, which raises
 * the save screen. Start copies all tuning values from defines, overwriting inspector values.
 */
using UnityEngine;

public class CameraSmoothFollow : MonoBehaviour
{
    public GameObject car;
    Player playerTracker;
    public Transform target;
    private Transform m_transform;
    private Transform ragdollTransform;
    public float cameraRotationSpeed;
    public float distance;
    public float height;
    public float targetHeightRatio;
    public float heightDamping;
    public float rotationdamping;
    float deviation;
    float rotationSpeed;
    float initialAngle;
    float sineOutput;
    private Vector3 startingPosition;
    private Vector3 auxPosition;
    private Vector3 cameraChasePosition;
    public bool dynamicHeight;
    private bool moveToPosition = false;
    private bool positionReached = false;
    private bool rotateAroundRagdoll = false;
    private bool checkToLockRotation = false;

    void Start()
    {
        car = defines.playerCar;
        playerTracker = car.GetComponent<Player>();
        height = defines.cameraHeight;
        distance = defines.cameraDistance;
        cameraRotationSpeed = defines.cameraRotationSpeed;
        targetHeightRatio = defines.cameraTargetHeightRatio;
        heightDamping = defines.cameraHeightDamping;
        rotationdamping = defines.cameraRotationDamping;
        target = car.transform;
        m_transform = transform;
        startingPosition = new Vector3(car.transform.position.x + 3, car.transform.position.y + 3,
            car.transform.position.z - 35.0f);
        m_transform.position = startingPosition;
        moveToPosition = false;
        positionReached = false;
        checkToLockRotation = false;
        rotateAroundRagdoll = false;
    }
    
    /// <summary>
    /// Wraps an angle into 0 to 360. Because C#'s % keeps the sign, -450 becomes -90 and then 270,
    /// while 720 becomes 0.
    /// </summary>
    private float returnCorrectAngle(float angle)
    {
        if (Mathf.Abs(angle) >= 360.0f)
        {
            angle = angle % 360.0f;
        }
        if (angle < 0.0f)
        {
            angle = 360.0f + angle;
        }
        return (angle);
    }

    /// <summary>
    /// Ends the ragdoll orbit and hands off to the save screen, stamping the time it started.
    /// </summary>
    private void stopMovement()
    {
        rotateAroundRagdoll = false;
        defines.showSaveScreen = true;
        defines.saveMeStartTime = Time.time;
        checkToLockRotation = false;
    }

    /// <summary>
    /// Picks a point one unit from the ragdoll, on the side set by the car's heading. Along the
    /// other horizontal axis the point swings up to 5 units either way as cos(time) runs, and its
    /// height stays at the camera's own y. An angleOfCar other than 0, 90, 180 or 270 leaves the
    /// previous point in place.
    /// </summary>
    private void calculatePositions()
    {
        sineOutput = Mathf.Cos(Time.time) * 5f;
        switch(Player.angleOfCar)
        {
            case 0:
                cameraChasePosition = new Vector3(ragdollTransform.position.x - 1.0f, 
                    m_transform.position.y, ragdollTransform.position.z + sineOutput);
                break;
            case 90:
                cameraChasePosition = new Vector3(ragdollTransform.position.x + sineOutput, 
                    m_transform.position.y, ragdollTransform.position.z + 1.0f);
                break;
            case 180:
                cameraChasePosition = new Vector3(ragdollTransform.position.x + 1.0f, 
                    m_transform.position.y, ragdollTransform.position.z + sineOutput);
                break;
            case 270:
                cameraChasePosition = new Vector3(ragdollTransform.position.x + sineOutput, 
                    m_transform.position.y, ragdollTransform.position.z - 1.0f);
                break;
        }
        // Coming within height + 0.75 of the ragdoll, or moving beyond 10 units from it, ends the
        // orbit.
        if (Vector3.Distance(m_transform.position, ragdollTransform.position) < height + 0.75f ||
            Vector3.Distance(m_transform.position, ragdollTransform.position) > 10.0f)
        {
            stopMovement();
        }
    }

    void LateUpdate()
    {
        if (!target)
            return;
        // The request flag is consumed here, so the orbit starts once per request and then runs on
        // the local flag.
        if (defines.rotateAroundRagdoll && defines.ragdollTransform)
        {
            rotateAroundRagdoll = true;
            initialAngle = m_transform.eulerAngles.y;
            ragdollTransform = defines.ragdollTransform;
            defines.rotateAroundRagdoll = false;
        }
        if (rotateAroundRagdoll)
        {
            calculatePositions();
            m_transform.position = Vector3.MoveTowards(m_transform.position, cameraChasePosition, 2.0f * Time.deltaTime);
            m_transform.LookAt(ragdollTransform.position);
            return;
        }
        // The camera waits at its start position until the car drives past it along z. The two
        // phase flags keep this from triggering again.
        if (car.transform.position.z < m_transform.position.z && !moveToPosition && !positionReached)
        {
            moveToPosition = true;
        }
        if (moveToPosition == true)
        {
            auxPosition = new Vector3(car.transform.position.x, car.transform.position.y + height,
                car.transform.position.z + distance);
            m_transform.position = Vector3.MoveTowards(m_transform.position, auxPosition, 41.0f * Time.deltaTime);
            // MoveTowards lands exactly on the target once it is within one step, so this equality
            // does end the flight.
            if (m_transform.position == auxPosition)
            {
                moveToPosition = false;
                positionReached = true;
            }
        }
        if (positionReached)
        {
            float wantedRotationAngle = target.eulerAngles.y;
            float wantedHeight = target.position.y + height;

            float currentRotationAngle = m_transform.eulerAngles.y;
            float currentHeight = m_transform.position.y;

            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationdamping * Time.deltaTime);

            // Without dynamicHeight the camera keeps whatever height it already has.
            if (dynamicHeight)
                currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

            // The follow position is built in steps: stand on the target, push back distance
            // opposite the chosen yaw, then override the height.
            m_transform.position = target.position;
            if (defines.cameraRotation)
            {
                // The turn only advances while rotateCameraOnce is set. Otherwise the speed is
                // zero and the camera holds its yaw.
                if(!defines.rotateCameraOnce)
                { rotationSpeed = 0.0f; }
                else { rotationSpeed = cameraRotationSpeed; }
                if (playerTracker.direction == 2)
                {
                    deviation = 0.0f;
                    // When the goal yaw angleOfCar + 90 wraps to 0, both sides are shifted by 90
                    // so the comparison does not jump at the wrap. With angleOfCar 270 and camera
                    // yaw 350, 80 is compared with 90, and the turn continues.
                    if (returnCorrectAngle(Player.angleOfCar + 90) == 0.0f)
                    {
                        deviation = 90.0f;
                    }
                    if (returnCorrectAngle(m_transform.eulerAngles.y + deviation) <
                        (returnCorrectAngle(Player.angleOfCar + 90 + deviation)))
                    {
                        m_transform.eulerAngles += new Vector3(0.0f, rotationSpeed * Time.deltaTime, 0.0f);
                    }
                    // Once the goal is reached or passed, the yaw snaps to it and both rotation
                    // flags are cleared, which ends the turn.
                    if (returnCorrectAngle(m_transform.eulerAngles.y + deviation) >=
                        (returnCorrectAngle(Player.angleOfCar + 90 + deviation)))
                    {
                        m_transform.eulerAngles = new Vector3(0.0f, Player.angleOfCar + 90);
                        defines.cameraRotation = false;
                        defines.rotateCameraOnce = false;
                    }
                }
                // Mirrors the case above, turning the yaw down instead. Here the 90 shift also
                // applies when the camera yaw is exactly 0.
                if (playerTracker.direction == 1)
                {
                    deviation = 0.0f;
                    if (returnCorrectAngle(Player.angleOfCar + 90) == 0.0f ||
                        m_transform.eulerAngles.y == 0.0f)
                    {
                        deviation = 90.0f;
                    }
                    if (returnCorrectAngle(m_transform.eulerAngles.y + deviation) >
                        (returnCorrectAngle(Player.angleOfCar + 90 + deviation)))
                    {
                        m_transform.eulerAngles += new Vector3(0.0f, - rotationSpeed * Time.deltaTime, 0.0f);
                    }
                    if (returnCorrectAngle(m_transform.eulerAngles.y + deviation) <=
                        (returnCorrectAngle(Player.angleOfCar + 90 + deviation)))
                    {
                        m_transform.eulerAngles = new Vector3(0.0f, Player.angleOfCar + 90);
                        defines.cameraRotation = false;
                        defines.rotateCameraOnce = false;
                    }
                }
                Quaternion cameraRot = Quaternion.Euler(0, m_transform.eulerAngles.y, 0);
                m_transform.position -= cameraRot * Vector3.forward * distance;
            }
            else
                if(!defines.mentainRotation)
                {
                    // With no turn in progress and mentainRotation off, the camera sits at
                    // angleOfCar + 90, the same yaw a finished turn snaps to.
                    Quaternion cameraRot = Quaternion.Euler(0, Player.angleOfCar + 90, 0);
                    m_transform.position -= cameraRot * Vector3.forward * distance;
                }
                    else
                    {
                        // With mentainRotation set, the car's direction moves the yaw 90 degrees
                        // either way from that default. Any other direction value leaves the
                        // camera standing on the target.
                        if (playerTracker.direction == 1)
                        {
                            Quaternion cameraRot = Quaternion.Euler(0, Player.angleOfCar + 180, 0);
                            m_transform.position -= cameraRot * Vector3.forward * distance;
                        }
                        if (playerTracker.direction == 2)
                        {
                            Quaternion cameraRot = Quaternion.Euler(0, Player.angleOfCar, 0);
                            m_transform.position -= cameraRot * Vector3.forward * distance;
                        }
                    }
            m_transform.position = new Vector3(m_transform.position.x, currentHeight, m_transform.position.z);
            if (target.rigidbody)
                m_transform.LookAt(target.rigidbody.worldCenterOfMass + Vector3.up * height * targetHeightRatio);
            else
                m_transform.LookAt(target.position + Vector3.up * height * targetHeightRatio);
        }
        else
        {
            // Until the intro flight ends, the camera only turns to watch, and this path needs the
            // target to have a rigidbody.
            m_transform.LookAt(target.rigidbody.worldCenterOfMass + Vector3.up * height * targetHeightRatio);
        }
    }
}
