/*
 * MonoBehaviour holding only a private speed and a shaking flag.
 */
using UnityEngine;

public class ShakeEffet : MonoBehaviour 
{
    private float speed;    
    private bool isShaking;
}
