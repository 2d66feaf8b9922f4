/*
 * Runs one pooled traffic car on a road made of straight segments. While inUse, each frame it
 * plays a looping engine clip and drives forward along local -Z at speed. Once it is more than 110
 * units from the player it hands itself back to TrafficCarsController.unUsedCarsS and parks below
 * the map. A trigger named TrafficCarsTurnPoint starts a 90-degree turn whose side comes from the
 * next queued RoadGenerator intersection. When canOvertake is set, a random roll can start an
 * overtake: the blinker flashes for 0.5 s, then the car steers out to midVal and back until it
 * reaches the target lane's position from defines.lanePosition.
 */
using UnityEngine;

public class ScriptTrafficCars:MonoBehaviour
{
    public GameObject playerCar;
    public GameObject leftFlicker;
    public GameObject rightFlicker;
    /// <summary>
    /// Cached transform; every movement and rotation in this script goes through it.
    /// </summary>
    private Transform m_transform;
    private Transform playerTransform;
    /// <summary>
    /// True from 0.5 s after an overtake's blinking starts until the target lane is reached or the
    /// overtake is cancelled.
    /// </summary>
    private Vector3 m_pos;
    public Vector3 centerOfTheRoad;
    private bool changeLane;
    private bool startFlicker;
    /// <summary>
    /// Second phase of a lane change: false while steering out toward targetRotation, true while
    /// steering back to myAngle.
    /// </summary>
    private bool goBack;
    private bool detected;
    public bool inUse;
    public bool canOvertake;
    public bool startTurning;
    private bool playOnce;
    public int direction;
    public int currentLine;
    public int targetLine;
    /// <summary>
    /// +1 when the target lane's lanePosition is greater than the current lane's, otherwise -1;
    /// used for midVal, targetRotation and the blinker side.
    /// </summary>
    public int sign;
    private int flickerCount;
    private int laneStep;
    private int flickerSign;
    private float startFlicherTime;
    private float savedAngle;
    public float initialRotation;
    public float changeLaneSpeed;
    public float changeLaneRotationSpeed;
    private float changeLaneOffset;
    private float deltaTime;
    public float targetAngle;
    public float myAngle;
    private float initialDistance;
    private float speed;
    private float rotationSpeed;
    private float changeLaneCount;
    public float distance;
    public float lane1Pos;
    public float lane2Pos;
    public float lane3Pos;
    public float lane4Pos;
    public float targetRotation;
    public float finalLanePos;
    /// <summary>
    /// Cross-axis coordinate (x or z, per axis) where the car stops steering out and starts
    /// straightening: current position plus sign*0.82.
    /// </summary>
    public float midVal;
    public string axis;
    public AudioSource engineSource;
    public AudioClip[] carEngine;
    public AudioClip[] truckEngine;
    public Vector3 gizmoA;

    private void Start()//first run function
    {
        //innit vars
        playerCar = defines.playerCar;
        playerTransform = playerCar.transform;
        m_transform = transform;
        goBack = false;
        speed = 10f;
        inUse = false;
        playOnce = false;
        rotationSpeed = 5f;

        engineSource.loop = true;
        // PlayerPrefs "soundStatus" defaults to 1, so the engine is at full volume unless it is
        // stored as 0, which mutes it.
        engineSource.volume = PlayerPrefs.GetInt("soundStatus", 1);
        startTurning = false;
        changeLaneCount = 0;
        changeLaneRotationSpeed = 0.85f;
        gizmoA = new Vector3(0, 0, 0);

        leftFlicker.SetActive(false);
        rightFlicker.SetActive(false);

    }//close Start function

    void OnTriggerEnter(Collider other)
    {
        // The turn cancels any overtake in progress; the heading toward savedAngle is then applied
        // each frame by turnController.
        if (other.gameObject.name == "TrafficCarsTurnPoint")
        {
            changeLane = false;
            StopFlickers();
            canOvertake = false;
            startTurning = true;
            // Peek reads the next intersection without removing it. With an empty queue savedAngle
            // keeps its previous value.
            if (RoadGenerator.usedInters.Count > 0)
            {
                // A left branch turns to myAngle - 90, otherwise to myAngle + 90; for example
                // myAngle 90 gives 0 or 180.
                if (RoadGenerator.usedInters.Peek().hasLeft)
                {
                    savedAngle = myAngle - 90.0f;
                }
                else
                {
                    savedAngle = myAngle + 90.0f;
                }
            }

        }
    }//close OnTriggerEnter

    void soundController()
    {
        if (inUse)
        {
            // A new clip is picked only when nothing is playing. Because the source loops, that
            // happens after checkPosition stops it, so a reused car gets a fresh random clip.
            // playOnce is reset here too, which re-arms the pass sound.
            if (engineSource.isPlaying == false)
            {
                playOnce = false;
                if (transform.name.Contains("Truck"))
                {
                    // Random.Range with int arguments excludes the upper bound, so the index is
                    // always inside the array.
                    engineSource.clip = truckEngine[Random.Range(0, truckEngine.Length)];
                }
                else
                {
                    engineSource.clip = carEngine[Random.Range(0, carEngine.Length)];
                }
                engineSource.Play();
            }
        }
    }//close soundController function

    void checkPosition()//comparing car position with playerposition
    {
        // Called only while inUse, and it clears inUse, so the car is added to the unused list
        // once each time it leaves use.
        if (Vector3.Distance(m_transform.position, playerTransform.position) > 110.0f)
        {
            inUse = false;
            TrafficCarsController.unUsedCarsS.Add(this);
            changeLane = false;
            engineSource.Stop();
            StopFlickers();
        }
    }//close checkPosition function

    void blockOvertaking()
    {
        if (myAngle != 0 || myAngle != 360)
        {
            // Cancels the overtake when the steer-out heading differs from myAngle by more than 10
            // degrees in magnitude; for myAngle 90 and targetRotation 100 the difference is
            // exactly 10, so the overtake is allowed.
            if (Mathf.Abs(Mathf.Abs(myAngle) - Mathf.Abs(targetRotation)) > 10)
            {
                changeLane = false;
                canOvertake = false;
                StopFlickers();
            }
        }

        // At heading 0 the target can wrap, to 350 or to -10 as stored. This case allows only
        // values up to 10 or from 350 upward; anything between cancels the overtake.
        if (myAngle == 0 || myAngle == 360)
        {
            if (targetRotation > 10 && targetRotation < 180)
            {

                changeLane = false;
                canOvertake = false;
                StopFlickers();
            }

            if (targetRotation < 350 && targetRotation > 180)
            {
                canOvertake = false;
                changeLane = false;
                StopFlickers();
            }
        }

        // Only moves to an adjacent lane are allowed; a jump such as lane 1 to 3 is cancelled.
        if (Mathf.Abs(targetLine - currentLine) > 1)
        {
            canOvertake = false;
            changeLane = false;
            StopFlickers();
        }
    }//close blockOvertaking function

    void calculateLanesAndSign()
    {
        if (axis == "x")
        {
            if (centerOfTheRoad.x + defines.lanePosition(currentLine) < centerOfTheRoad.x + defines.lanePosition(targetLine))
            {
                sign = 1;
            }
            else
            {
                sign = -1;
            }
            // Example: at x = 1.0 with sign 1, midVal is 1.82. If that point is more than 2.45
            // from the road centre, compared by absolute values, the overtake is cancelled.
            midVal = m_transform.position.x + sign * 0.82f;
            if (Mathf.Abs(Mathf.Abs(centerOfTheRoad.x) - Mathf.Abs(midVal)) > 2.45f)
            {
                canOvertake = false;
                changeLane = false;
                StopFlickers();
            }
        }

        if (axis == "z")
        {
            if (centerOfTheRoad.x + defines.lanePosition(currentLine) < centerOfTheRoad.x + defines.lanePosition(targetLine))
            {
                sign = 1;
            }
            else
            {
                sign = -1;
            }
            midVal = m_transform.position.z + sign * 0.82f;
            if (Mathf.Abs(Mathf.Abs(centerOfTheRoad.z) - Mathf.Abs(midVal)) > 2.45f)
            {
                canOvertake = false;
                changeLane = false;
                StopFlickers();
            }
        }

        goBack = false;
        // The heading is snapped to myAngle before targetRotation is read back. Unity returns
        // eulerAngles.y in 0..360, so myAngle -90 reads back as 270.
        initialRotation = m_transform.eulerAngles.y;
        m_transform.eulerAngles = new Vector3(0, myAngle, 0);

        // The steer-out heading is 10 degrees off the travel heading. For example, heading 0 with
        // sign 1 gives targetRotation -10, and heading 180 with sign 1 gives 190.
        if (myAngle == 0 || myAngle == 270 || myAngle == -90)
        {
            targetRotation = m_transform.eulerAngles.y - sign * 10;
        }

        if (myAngle == 180 || myAngle == -180 || myAngle == 90 || myAngle == -270)
        {
            targetRotation = m_transform.eulerAngles.y + sign * 10;
        }

        // Runs after targetRotation is set, because the cancel checks compare it against myAngle.
        blockOvertaking();

    }//close calculateLanesAndSign function

    void interpolateRotation(float angle)
    {
        // A Slerp factor of 3.2*deltaTime closes a share of the remaining angle each frame. At 60
        // fps that is about 5.3%, so the turn eases in rather than snapping.
        m_transform.rotation = Quaternion.Slerp(m_transform.rotation, Quaternion.Euler(0, angle, 0), 3.2f * Time.deltaTime);
    }//close interpolateRotation function

    void turnController()
    {
        interpolateRotation(savedAngle);
    }//close turnController function

    void StopFlickers()
    {
        startFlicker = false;
        leftFlicker.SetActive(false);
        rightFlicker.SetActive(false);
    }//close StopFlickers function

    void setFlickerSign()
    {
        // The (int) cast truncates myAngle. A heading not in this list leaves flickerSign at its
        // last value.
        switch ((int)myAngle)
        {
            case 0: flickerSign = sign; break;
            case 270: flickerSign = sign; break;
            case 180: flickerSign = -sign;break;
            case 90: flickerSign= -sign; break;
            case -90: flickerSign = sign; break;
            case -180: flickerSign = -sign; break;
            case -270: flickerSign = -sign; break;
        }


    }//close setFlickerSign function

    void Update()
    {
        // While paused or in these menu states, nothing moves, blinks or plays, and the pool check
        // is skipped.
        if (defines.gamePause || defines.takeTheRace || defines.showSelectCheckPoint)
        {
            return;
        }
        if (inUse == false)
        {
            // Hidden cars are parked at y -1000. The y > -10 test moves the car only once instead
            // of every frame.
            if (m_transform.position.y > -10)
            {
                m_transform.position = new Vector3(0, -1000, 0);
                leftFlicker.SetActive(false);
                rightFlicker.SetActive(false);
            }
        }
        if (inUse == false) return;
        soundController();
        checkPosition();

        if (startTurning)
        {
            turnController();
        }

        deltaTime = Time.deltaTime;
        //random trigger for overtaking
        if (changeLane == false && canOvertake == true && Random.Range(0, 100) < 5)
        {
            // Starting an overtake ends any turn in progress and restores speed 10, which may have
            // been zeroed by the drift check further down.
            startTurning = false;
            speed = 10.0f;
            flickerCount = 0;
            startFlicker = true;
            startFlicherTime = Time.time;
            if (currentLine == 1)//if on lane 1 change to lane 2
            {
                targetLine = 2;
            }
            if (currentLine == 4)
            {
                targetLine = 3;
            }
            if (currentLine == 2 || currentLine == 3)//is on lane 2 or 3 change randomly to one of the middle lines
            {
                if (Random.Range(0, 2) == 0)
                {
                    laneStep = -1;
                }
                else
                {
                    laneStep = 1;
                }
                // From lane 2 or 3 the car moves one lane either way with equal odds, so lanes 1
                // to 4 are never left.
                targetLine = currentLine + laneStep;
            }
            // May clear canOvertake, in which case the abort branch below cancels the overtake on
            // the next check.
            calculateLanesAndSign();
        }
        if (startFlicker == true)
        {
            setFlickerSign();
            // The blinker timing counts frames, not time: the lamp is on for frames 1-10, off for
            // 11-20, and the counter restarts at 21, so the blink rate depends on frame rate.
            flickerCount++;
            // A flickerSign of 1 lights the left lamp and -1 the right; setFlickerSign turns the
            // lane direction into a lamp side for each heading.
            if (flickerSign == 1 && rightFlicker.activeSelf == false)
            {
                if (flickerCount <= 10 && leftFlicker.activeSelf == false)
                {
                    leftFlicker.SetActive(true);
                }
                if (flickerCount > 10 && flickerCount <= 20 && leftFlicker.activeSelf == true)
                {
                    leftFlicker.SetActive(false);
                }
            }

            if (flickerSign == -1 && leftFlicker.activeSelf == false)
            {
                if (flickerCount <= 10 && rightFlicker.activeSelf == false)
                {
                    rightFlicker.SetActive(true);
                }
                if (flickerCount > 10 && flickerCount <= 20 && rightFlicker.activeSelf == true)
                {
                    rightFlicker.SetActive(false);
                }
            }
            if (flickerCount > 20)
            {
                flickerCount = 0;
            }


        }
        
        // The car blinks for half a second before it starts steering.
        if (startFlicker == true && startFlicherTime + 0.5f < Time.time && changeLane == false)
        {
            
            changeLane = true;
        }
        // Any cancel that cleared canOvertake ends the lane change here and snaps the car straight
        // to myAngle.
        if (changeLane == true && canOvertake == false)
        {
            changeLane = false;
            StopFlickers();
            m_transform.rotation = Quaternion.Euler(0, myAngle, 0);
        }
        //interpolate to changeLanePosition
        if (changeLane == true)
        {
            // Each heading watches its cross axis: headings 0 and 180 track x, headings 90 and 270
            // track z. The switch on the truncated myAngle runs only for these four values.
            switch ((int)myAngle)
            {
                //Z+ angle=0
                case 0:
                    if (goBack == false)
                    {
                        m_transform.rotation = Quaternion.Slerp(m_transform.rotation, Quaternion.Euler(0, targetRotation, 0), changeLaneRotationSpeed * Time.deltaTime);
                        // Positions are compared by absolute value within 0.1. Once the car
                        // reaches midVal it starts straightening.
                        if (Mathf.Abs(Mathf.Abs(m_transform.position.x) - Mathf.Abs(midVal)) < 0.1f)
                        {
                            goBack = true;
                        }
                    }
                    if (goBack == true)
                    {
                        m_transform.rotation = Quaternion.Slerp(m_transform.rotation, Quaternion.Euler(0, myAngle, 0), changeLaneRotationSpeed * Time.deltaTime);
                        // Completion is when the cross-axis position is within 0.1 of the target
                        // lane. The heading is then snapped, the blinker stops, and currentLine
                        // becomes targetLine, so the next overtake starts from the new lane.
                        if (Mathf.Abs(Mathf.Abs(m_transform.position.x) - Mathf.Abs(centerOfTheRoad.x + defines.lanePosition(targetLine))) < 0.1f)
                        {
                            m_transform.rotation = Quaternion.Euler(0, myAngle, 0);
                            changeLane = false;
                            StopFlickers();
                            currentLine = targetLine;	//change actual line
                        }
                    }

                    break;
                //X+ angle=90
                case 90:
                    if (goBack == false)
                    {
                        m_transform.rotation = Quaternion.Slerp(m_transform.rotation, Quaternion.Euler(0, targetRotation, 0), changeLaneRotationSpeed * Time.deltaTime);
                        if (Mathf.Abs(Mathf.Abs(m_transform.position.z) - Mathf.Abs(midVal)) < 0.1f)
                        {
                            goBack = true;
                        }
                    }
                    if (goBack == true)
                    {
                        m_transform.rotation = Quaternion.Slerp(m_transform.rotation, Quaternion.Euler(0, myAngle, 0), changeLaneRotationSpeed * Time.deltaTime);
                        if (Mathf.Abs(Mathf.Abs(m_transform.position.z) - Mathf.Abs(centerOfTheRoad.z + defines.lanePosition(targetLine))) < 0.1f)
                        {
                            m_transform.rotation = Quaternion.Euler(0, myAngle, 0);
                            changeLane = false;
                            StopFlickers();
                            currentLine = targetLine;	//change actual line
                        }
                    }

                    break;
                //z- angle=180
                case 180:
                    if (goBack == false)
                    {
                        m_transform.rotation = Quaternion.Slerp(m_transform.rotation, Quaternion.Euler(0,targetRotation , 0), changeLaneRotationSpeed * Time.deltaTime);
                        if (Mathf.Abs(Mathf.Abs(m_transform.position.x) - Mathf.Abs(midVal)) < 0.1f)
                        {
                            goBack = true;
                        }
                    }
                    if (goBack == true)
                    {
                        m_transform.rotation = Quaternion.Slerp(m_transform.rotation, Quaternion.Euler(0, myAngle, 0), changeLaneRotationSpeed * Time.deltaTime);
                        if (Mathf.Abs(Mathf.Abs(m_transform.position.x) - Mathf.Abs(centerOfTheRoad.x + defines.lanePosition(targetLine))) < 0.1f)
                        {
                            m_transform.rotation = Quaternion.Euler(0, myAngle, 0);
                            changeLane = false;
                            StopFlickers();
                            currentLine = targetLine;	//change actual line
                        }
                    }

                    break;
                //x- angle=270
                case 270:
                    if (goBack == false)
                    {
                        m_transform.rotation = Quaternion.Slerp(m_transform.rotation, Quaternion.Euler(0,targetRotation , 0), changeLaneRotationSpeed * Time.deltaTime);
                        if (Mathf.Abs(Mathf.Abs(m_transform.position.z) - Mathf.Abs(midVal)) < 0.1f)
                        {
                            goBack = true;
                        }
                    }
                    if (goBack == true)
                    {
                        m_transform.rotation = Quaternion.Slerp(m_transform.rotation, Quaternion.Euler(0, myAngle, 0), changeLaneRotationSpeed * Time.deltaTime);
                        if (Mathf.Abs(Mathf.Abs(m_transform.position.z) - Mathf.Abs(centerOfTheRoad.z + defines.lanePosition(targetLine))) < 0.1f)
                        {
                            m_transform.rotation = Quaternion.Euler(0, myAngle, 0);
                            changeLane = false;
                            StopFlickers();
                            currentLine = targetLine;	//change actual line
                        }
                    }

                    break;
            }

            //TerminateOvertaking function
            if (axis == "x")
            {
                // If the car drifts more than 2.5 from the road centre, it is stopped with speed
                // 0. canOvertake is cleared, so the abort branch above ends the lane change on the
                // next frame, and speed stays 0 until a new overtake start sets it back to 10.
                if (Mathf.Abs(Mathf.Abs(m_transform.position.x) - Mathf.Abs(centerOfTheRoad.x)) > 2.5f)
                {
                    canOvertake = false;
                    StopFlickers();
                    speed = 0.0f;
                }
            }
            if (axis == "z")
            {
                if (Mathf.Abs(Mathf.Abs(m_transform.position.z) - Mathf.Abs(centerOfTheRoad.z)) > 2.5f)
                {
                    canOvertake = false;
                    StopFlickers();
                    speed = 0.0f;
                }
            }
            //TerminateOvertaking function.END
        }
        // Translate works in local space, so the car moves along its own -Z; at speed 10 and 60
        // fps that is about 0.17 units per frame.
        m_transform.Translate(0, 0, -speed * deltaTime);//move forward

        // defines.playPassCar is raised only once per engine-clip cycle, since playOnce is cleared
        // only when soundController starts a new clip.
        if (Vector3.Distance(playerTransform.position, m_transform.position) < 5 && playOnce == false)
        {
            defines.playPassCar = true;
            playOnce = true;
        }


    }//close Update function
}//script close
