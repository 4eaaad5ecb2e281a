/*
 * Jitters the object each frame by 0.05 units right, left, up or down from the local position
 * saved in Start. Each direction is about equally likely, so the object never rests at that saved
 * position.
 */
using UnityEngine;

public class GlitchController : MonoBehaviour 
{
    private Vector3 _initialPosition;
    
    void Start ()
    {
        _initialPosition = transform.localPosition;
    }

    void Update () 
    {
        float randomOption = Random.value;

        if(randomOption > 0.75f )
        {
            transform.localPosition = _initialPosition + Vector3.right * 0.05f;
        }
        else if(randomOption > 0.5f)
        {
            transform.localPosition = _initialPosition + Vector3.left * 0.05f;
        }
        else if (randomOption > 0.25f)
        {
            transform.localPosition = _initialPosition +  Vector3.up * 0.05f;
        }
        else
        {
            transform.localPosition = _initialPosition +  Vector3.down * 0.05f;
        }
    }
}
