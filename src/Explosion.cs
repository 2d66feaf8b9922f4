using UnityEngine;

public class Explosion : MonoBehaviour {
    string FxName;
    
    public void Awake()
    {
        // The frame number becomes part of the name.
        this.name = "FxExplo" + Time.frameCount;
        FxName = this.name;
    }

    public void Main() {
    }

    public void Update() {
        transform.Find("ExploLight").light.range -= 6.5f * Time.deltaTime;
        // The light range drops 6.5 units per second until the object is destroyed.
        Destroy(this.gameObject, 5);
    }
}
