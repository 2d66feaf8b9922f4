using UnityEngine;
using System;

public class Explosion2 : MonoBehaviour
{
    string FxName;

    public void Awake()
    {
        // The frame number becomes part of the name, so Update can find the light as a child path.
        this.name = "FxExplo" + Time.frameCount;
        FxName = this.name;
        // The int overload of Random.Range excludes its maximum, so the yaw is a whole degree from
        // 0 to 359.
        GameObject.Find(FxName).transform.eulerAngles = new Vector3(0, UnityEngine.Random.Range(0,360),0);
    }

    public void Main()
    {
    }

    public void Update()
    {
        GameObject.Find(FxName + "/ExploLight").light.range -= 6.5f * Time.deltaTime;
        Destroy(this.gameObject, 5);
    }
}
