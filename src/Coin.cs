/*
 * Spinning coin pickup that credits the player on contact. When a collider whose name contains
 * "Player" touches it, the coin's value is added to the saved AllCoins total and to the run's
 * count in defines. The coin then rises each physics step, and a coroutine puts it back at its
 * start position after one second. Spinning pauses with the game, or while the coin is below y =
 * 0.
 */
using UnityEngine;
using System.Collections;

public class Coin : MonoBehaviour
{
    bool animate;
    Transform m_transform;
    Transform carTransform;
    float m_angle;
    float m_speed;
    float intersection_position;
    float initialHeight;
    float rotationSpeed;
    float deltaTime;
    int coinValue;
    Vector3 initialPos;
    Vector3 pos;


    void Start()
    {
        carTransform = defines.playerTransform;
        animate = false;
        initialHeight = transform.position.y;
        m_transform = gameObject.transform;
        // Staggers each coin's starting spin by its x position: x = 40 gives 40 / 80 * 720 = 360
        // degrees.
        m_angle = m_transform.position.x / 80.0f * 720.0f;
        rotationSpeed = 300.0f;
        initialPos = m_transform.localPosition;
        // Names other than coin1 to coin4 leave the value at 0, so such coins credit nothing.
        switch(m_transform.name)
        {
            case "coin1":
                coinValue = 1;
                break;
            case "coin2":
                coinValue = 5;
                break;
            case "coin3":
                coinValue = 10;
                break;
            case "coin4":
                coinValue = 50;
                break;
        }
    }

    void OnTriggerEnter(Collider other)
    {

        if (other.name.Contains("Player"))
        {
            animate = true;
            PlayerPrefs.SetInt("AllCoins", PlayerPrefs.GetInt("AllCoins", 0) + coinValue);
            defines.coinsColected += coinValue;
            defines.playCoinClip = true;
            StartCoroutine(backToPosition());
        }

    }

    IEnumerator backToPosition()
    {
        yield return new WaitForSeconds(1.0f);
        animate = false;
        m_transform.localPosition = initialPos;
    }

    void Update()
    {
        if (m_transform.position.y < 0.0f)
            return;
        if (defines.gamePause || defines.takeTheRace || defines.showSelectCheckPoint)
            return;
        deltaTime = Time.deltaTime;
        m_angle += rotationSpeed * deltaTime;
        if (m_angle > 360.0f)
        {
            m_angle = m_angle % 360.0f;
        }
        m_transform.eulerAngles = new Vector3(0.0f, m_angle, 90.0f);
    }

    void FixedUpdate()
    {
        if (animate)
        {
            pos = transform.position;
            // Uses the frame delta saved in Update rather than the fixed step, so the rise speed
            // follows the frame rate.
            transform.position = new Vector3(pos.x, pos.y + 25 * deltaTime, pos.z);
        }
    }

}
