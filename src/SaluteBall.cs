using UnityEngine;

public class SaluteBall : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void FixedUpdate()
    {
        // Swings between -90 and 90 degrees around Y, a full cycle every π seconds.
        float rotateDegree = Mathf.Sin(Time.time*2) * 90;
        transform.eulerAngles = new Vector3(0, rotateDegree, 0f);
    }
}
