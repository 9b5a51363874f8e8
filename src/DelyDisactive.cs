using UnityEngine;

public class DelyDisactive : MonoBehaviour
{
    public float Dely = 2f;
    // Use this for initialization
    void Start()
    {
        // Start runs only once per component, so Reset schedules the hide again itself.
        Invoke("_disactive", Dely);
    }

    void _disactive()
    {
        gameObject.SetActive(false);
    }

    public void Reset()
    {
        gameObject.SetActive(true);
        Invoke("_disactive", Dely);
    }
}
