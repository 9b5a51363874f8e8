using UnityEngine;

public class DelyDisactive : MonoBehaviour
{
    public float Dely = 2f;
    // Use this for initialization
    void Start()
    {
        // Start runs only once per component, so reactivating via Reset does not schedule another
        // hide.
        Invoke("_disactive", Dely);
    }

    void _disactive()
    {
        gameObject.SetActive(false);
    }

    public void Reset()
    {
        gameObject.SetActive(true);
    }
}
