/*
 * Turns on automatic physics simulation when this object starts.
 */
using UnityEngine;

public class ActivatePhysic : MonoBehaviour {
    private void Start() {
        Physics.autoSimulation = true;
    }

    private void Update() {
        
    }
}
