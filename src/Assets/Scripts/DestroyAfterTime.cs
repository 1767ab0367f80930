/*
 * Destroys this object delayTime seconds after Start when onStart is set, or after DestroyObject
 * is called.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour {
    public float delayTime = 3f;
    public bool onStart = true;
    public void DestroyObject()
    {
        Destroy(gameObject, delayTime);
    }

    private void Start() {
        if (onStart)
        {
            Destroy(gameObject, delayTime);
        }
    }
}
