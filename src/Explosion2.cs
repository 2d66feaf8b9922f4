/*
 * Explosion effect. It takes a frame-numbered name and a random yaw, shrinks its ExploLight
 * child's range by 6.5 per second, and schedules its own destruction five seconds out.
 */
using UnityEngine;
using System;

public class Explosion2 : MonoBehaviour
{
    string FxName;

    public void Awake()
    {
        // The frame number becomes part of the name.
        this.name = "FxExplo" + Time.frameCount;
        FxName = this.name;
        transform.eulerAngles = new Vector3(0, UnityEngine.Random.Range(0,360),0);
    }

    public void Main()
    {
    }

    public void Update()
    {
        transform.Find("ExploLight").light.range -= 6.5f * Time.deltaTime;
        Destroy(this.gameObject, 5);
    }
}
