/*
 * Empty Start and Update; attaching it adds no behaviour.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
